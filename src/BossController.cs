/*
 * Drives a boss fight as a per-frame state machine: nothing runs until BossActive is set, the
 * hands ease to rest while the Animator plays Spawn, and reaching Idle enables attacks and boss
 * music. ManageAttack picks one of four hand attacks, widening the choice as HP drops, and each
 * attack steps through phases kept in attackPhase with attackTimer counting down; EndAttack resets
 * both and starts a random cooldown. Damage, called by the hands, removes one HP and speeds the
 * hands up. At zero HP, Update runs a death sequence that flies Lanzon along an arc and then ends
 * the fight.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class BossController : MonoBehaviour
{
    public bool BossActive = false;

    /// <summary>
    /// Rest positions for the hands during spawn, cooldown and death; the right hand rests on
    /// negative x.
    /// </summary>
    Vector3 BossHandRInitialPos = new Vector3(-13.5f, 3.5f, 9.5f);
    Vector3 BossHandLInitialPos = new Vector3(13.5f, 3.5f, 9.5f);

    /// <summary>
    /// Point Lanzon flies to after the boss dies, before its arc starts.
    /// </summary>
    Vector3 LanzonInitialPos = new Vector3(0, 4, 18);

    /// <summary>
    /// Set once, on the first frame the Animator is in Idle, and never cleared; it gates attacks
    /// and the hand returns.
    /// </summary>
    bool CanMove = false;

    [Header("Boss Life")]
    [SerializeField] float maxHP = 3;

    Animator anim;

    [Header("Boss Parts")]

    [SerializeField] Rigidbody BossHandR;

    [SerializeField] Rigidbody BossHandL;

    [SerializeField] Transform Lanzon;

    float currentHP;

    [SerializeField] Slider HPSlider;

    /// <summary>
    /// Seconds until the next attack may begin; it only counts down while no attack is running.
    /// </summary>
    float cooldownTimer;

    [Header("Boss Behavior")]

    [Range(0, 10)]
    [SerializeField] float cooldownMinTime = 1;

    [Range(0, 10)]
    [SerializeField] float cooldownMaxTime = 2;

    [Range(1, 10)]
    [SerializeField] float handsInitialSpeed = 1;

    [Range(1, 10)]
    [SerializeField] float handsFinalSpeed = 2;

    /// <summary>
    /// Multiplier on all hand movement, raised by Damage from handsInitialSpeed toward
    /// handsFinalSpeed.
    /// </summary>
    float handsSpeed;

    /// <summary>
    /// 0 is the one-hand stomp, 1 the sweep, 2 the double stomp and 3 the rampage; the value is
    /// kept after the attack ends and ManageTimers reads it.
    /// </summary>
    int currentAttack;

    /// <summary>
    /// Step within the current attack or the death sequence; 0 means the attack's setup branch has
    /// not run yet.
    /// </summary>
    int attackPhase = 0;

    /// <summary>
    /// Seconds left in the current phase, shared by every attack and by the death sequence.
    /// </summary>
    float attackTimer = 0;
    bool attacking = false;

    /// <summary>
    /// Picks the hand for one-hand attacks; the rampage flips it between strikes.
    /// </summary>
    bool RightHand = false;
    /// <summary>
    /// True while the player is above y 10, treated as standing on the boss.
    /// </summary>
    bool OnBossHead = false;


    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        currentHP = maxHP;
        handsSpeed = handsInitialSpeed;
        // The slider holds the HP fraction, 1 at full health.
        HPSlider.value = currentHP / maxHP;
    }

    void Update()
    {
        // Hand movement stays frozen too until BossLevelManager.StartBossFight sets this.
        if (!BossActive) { return; }
        

        // The death sequence reuses attackPhase and attackTimer and returns before any attack
        // logic runs.
        if (currentHP <= 0)
        {
            // Both hands sink to 15 units below their rest positions.
            BossHandL.transform.position = Vector3.MoveTowards(BossHandL.transform.position, BossHandLInitialPos + new Vector3(0, -15, 0), 20 * Time.deltaTime);
            BossHandR.transform.position = Vector3.MoveTowards(BossHandR.transform.position, BossHandRInitialPos + new Vector3(0, -15, 0), 20 * Time.deltaTime);

            if (attackPhase == 0 && attackTimer < 0)
            {
                attackPhase = 1;
                attackTimer = 2;
            }

            if (attackPhase == 1)
            {
                // Detaching lets Lanzon move independently of its former parent.
                Lanzon.SetParent(null);
                Lanzon.position = Vector3.MoveTowards(Lanzon.position, LanzonInitialPos, 8 * Time.deltaTime);

                // Moves on after 2 seconds, or sooner once Lanzon is within 3 units of
                // LanzonInitialPos.
                if (attackTimer < 0 || (LanzonInitialPos - Lanzon.position).magnitude < 3)
                {
                    attackPhase = 2;
                    attackTimer = 4;
                }
            }

            if (attackPhase == 2)
            {
                // longitudinal grows from 0 to 12 as the timer runs from 4 to 0, and the height
                // traces a parabola: l 0 gives y 8-9 = -1, l 6 gives 8, l 12 gives -1 again, while
                // z moves back 12 units from LanzonInitialPos.
                float longitudinal = 3 * (4 - attackTimer);
                Vector3 lanzonNextPos = new Vector3(0, (float)(8 - 0.25 * Math.Pow(longitudinal - 6, 2)), -longitudinal);
                lanzonNextPos += LanzonInitialPos;
                // MoveTowards caps the follow speed at 8 units per second, so Lanzon can trail the
                // arc point.
                Lanzon.position = Vector3.MoveTowards(Lanzon.position, lanzonNextPos, 8 * Time.deltaTime);

                if (attackTimer < 0)
                {
                    attackPhase = 3;
                    // Phase 3 triggers no further transitions; only the spin below continues.
                    BossLevelManager.Instance.StopBossFight();
                }
            }

            if (attackPhase >= 2)
            {
                Lanzon.rotation = Quaternion.Euler(0, Lanzon.rotation.eulerAngles.y + 60 * Time.deltaTime, 0);
            }

            // The timer stops once it goes non-positive, so the later checks keep seeing the same
            // value.
            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            return;
        }

        // While the base layer plays Spawn, the hands ease toward their rest positions.
        if (anim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Spawn")
        {
            BossHandL.transform.position = Vector3.MoveTowards(BossHandL.transform.position, BossHandLInitialPos, 1.2f * Time.deltaTime * handsSpeed);
            BossHandR.transform.position = Vector3.MoveTowards(BossHandR.transform.position, BossHandRInitialPos, 1.2f * Time.deltaTime * handsSpeed);
        }

        // The first Idle frame enables attacks and switches to the looping boss music, which
        // happens only once.
        if (!CanMove && anim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Idle")
        {
            CanMove = true;
            BossLevelManager.Instance.PlayBossMusic();
        }

        if (currentHP > 0)
            ManageAttack();

        // Runs on every living frame, including during Spawn, but its work is gated by CanMove.
        ManageTimers();
    }

    void ManageAttack()
    {
        if (CanMove)
        {
            // Read every frame, so moving onto or off the head mid-attack changes the hover height
            // and whether the hand can hurt the head.
            OnBossHead = BossLevelManager.Instance.Player.transform.position.y > 10 ? true : false;

            if (!attacking && cooldownTimer <= 0)
            {
                // The integer Random.Range excludes its upper bound; with maxHP 3, HP 3 allows
                // attacks 0-1, HP 2 (<= (int)(0.5*4) = 2) allows 0-2, and HP 1 allows 0-3.
                currentAttack = UnityEngine.Random.Range(0, currentHP <= 1 ? 4 : currentHP <= (int)(0.5f * (maxHP + 1)) ? 3 : 2);

                // On the head, the one-hand stomp is always chosen.
                if (OnBossHead) { currentAttack = 0; }

                RightHand = UnityEngine.Random.Range(0, 2) == 0 ? true : false;
                attacking = true;

                Debug.Log("Current Attack: " + currentAttack);
            }

            // Each attack method runs every frame and branches on attackPhase itself.
            if (attacking)
            {
                switch (currentAttack)
                {
                    case 0:
                        OneHandStomp();
                        break;
                    case 1:
                        OneHandSweep();
                        break;
                    case 2:
                        DoubleHandStomp();
                        break;
                    case 3:
                        DoubleHandRampage();
                        break;
                }
            }
        }
    }

    void OneHandStomp()
    {
        if (attackPhase == 0)
        {
            Debug.Log("OneHandStomp");
            // The HP factor shortens timings from 1 at full HP to 0.5 at 1 HP; with maxHP 3 it is
            // 1, 0.75 and 0.5, so this window is 7, 5.25 or 3.5 seconds, and the clamp keeps the
            // divisor at least 1.
            attackTimer = 7 * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100)); // Tiempo maximo en encontrar al jugador
            attackPhase = 1;
            Debug.Log("Starting Phase 1");
        }

        if (attackPhase == 1)
        {
            Rigidbody choosenHand = RightHand ? BossHandR : BossHandL;

            Vector3 posHand = BossLevelManager.Instance.Player.transform.position;
            // The hand hovers at 15, or at 25 when the player is on the head.
            posHand.y = OnBossHead ? 25 : 15;

            // Tracking lasts until only 0.5×factor seconds remain; that remainder is a still hold
            // before the drop.
            if (attackTimer >= 0.5f * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100))) //Nos movemos mas rapido hacia el jugador si no hemos atacado recientemente
            {
                choosenHand.transform.position = Vector3.MoveTowards(choosenHand.transform.position, posHand, 7 * Time.deltaTime * handsSpeed);
                if ((posHand - choosenHand.transform.position).magnitude < 3)
                {
                    attackTimer = 0.5f * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100));  //Si estamos lo suficientemente cerca, salta a la fase 2 con menos espera
                }
            }
            else if (OnBossHead) { choosenHand.GetComponent<BossHand>().SetCanDamageBoss(true); } //La mano puede atacar a la cabeza, a una distancia menor

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                // The quarter weight gives, with maxHP 3, 1.5 s at full HP down to 1.125 s at 1
                // HP.
                attackTimer = 1.5f * (1 - 0.25f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100)); //Tiempo para revolcar a la mano
                attackPhase = 2;
                // Hits are enabled only for the drop, and BossHand turns them off again when the
                // hand touches the Ground layer.
                choosenHand.GetComponent<BossHand>().SetCanHit(true);
                if (OnBossHead) { choosenHand.GetComponent<BossHand>().SetCanDamageBoss(true); } //La mano puede dañar a la cabeza
                Debug.Log("Starting Phase 2");
            }
        }
        else if (attackPhase == 2)
        {
            Rigidbody choosenHand = RightHand ? BossHandR : BossHandL;

            // The velocity is reassigned every frame, so a collision that changes it is
            // overwritten on the next frame.
            choosenHand.linearVelocity = 40 * handsSpeed * Vector3.down;

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                EndAttack();
            }
        }
    }

    void OneHandSweep()
    {
        if (attackPhase == 0)
        {
            Debug.Log("OneHandSweep");
            attackTimer = 7 * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100)); //Tiempo maximo alinearse con el jugador
            attackPhase = 1;
            Debug.Log("Starting Phase 1");
        }

        Rigidbody choosenHand;
        Rigidbody otherHand;

        // Both roles stay fixed from RightHand for the whole sweep.
        choosenHand = RightHand ? BossHandR : BossHandL;
        otherHand = RightHand ? BossHandL : BossHandR;

        if (attackPhase == 1)
        {
            // The right hand lines up at x -23 and later sweeps toward +x; the left mirrors this.
            Vector3 choosenHandPos = new Vector3(RightHand ? -23 : 23, 15, Math.Clamp(BossLevelManager.Instance.Player.transform.position.z, -4, 4)); //Limitamos nuestra posicion para que coincida con la del jugador
            Vector3 otherHandPos = new Vector3(RightHand ? 13.5f : -13.5f, 4, 9.5f); //La otra mano se mueve a una posicion segura

            if (attackTimer >= 0.5f * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100))) //Nos movemos mas rapido hacia el jugador si no hemos atacado recientemente
            {
                choosenHand.transform.position = Vector3.MoveTowards(choosenHand.transform.position, choosenHandPos, 10 * Time.deltaTime * handsSpeed);
                otherHand.transform.position = Vector3.MoveTowards(otherHand.transform.position, otherHandPos, 20 * Time.deltaTime * handsSpeed);

                // Both hands count as in place once their summed distance is under 6.
                if ((choosenHandPos - choosenHand.transform.position).magnitude + (otherHandPos - otherHand.transform.position).magnitude < 6)
                {
                    attackTimer = 0.5f * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100)); //Si estamos lo suficientemente cerca, salta a la fase 2 con menos espera
                }
            }

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                attackTimer = 2f * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100)); //Tiempo para revolcar a la mano
                attackPhase = 2;
                choosenHand.GetComponent<BossHand>().SetCanHit(true); //La mano puede hacer daño
                Debug.Log("Starting Phase 2");
            }
        }
        else if (attackPhase == 2)
        {
            Vector3 otherHandInicialSweepPos = new Vector3(RightHand ? 13.5f : -13.5f, -2, 9.5f); //Posicion de la otra mano relativa a la mano que realiza la sweep

            otherHand.transform.position = Vector3.MoveTowards(otherHand.transform.position, otherHandInicialSweepPos, 14 * Time.deltaTime * handsSpeed); //Otra mano se coloca por debajo de la mano en cuestion
            choosenHand.linearVelocity = 40 * handsSpeed * Vector3.down; //La mano baja en la direccion Y

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                // This is set again because touching the Ground layer during the drop turns hits
                // off in BossHand.
                choosenHand.GetComponent<BossHand>().SetCanHit(true); //Estamos seguros de que la mano puede hacer daño
                attackTimer = 1 * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100));
                attackPhase = 3;
                Debug.Log("Starting Phase 3");
            }
        }
        else if (attackPhase == 3)
        {
            Vector3 otherHandFinalSweepPos = new Vector3(RightHand ? 10.8f : -10.8f, 9, 9.5f); //Posicion de la otra mano relativa a la mano que realiza la sweep

            otherHand.transform.position = Vector3.MoveTowards(otherHand.transform.position, otherHandFinalSweepPos, 14 * Time.deltaTime * handsSpeed);
            // Phase 3 lasts 1×factor seconds; with handsSpeed 1 at full HP that covers 60 units.
            choosenHand.linearVelocity = 60 * handsSpeed * (RightHand ? Vector3.right : Vector3.left); //Mano hace el sweep

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                EndAttack();
            }
        }
    }

    void DoubleHandStomp()
    {
        if (attackPhase == 0)
        {
            Debug.Log("DoubleHandStomp");
            attackTimer = 7 * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100));
            attackPhase = 1;
            Debug.Log("Starting Phase 1");
        }

        if (attackPhase == 1)
        {
            // Both hands line up at the player's clamped z, the right at x -23 and the left at
            // +23.
            Vector3 handsPos = new Vector3(0, 15, Math.Clamp(BossLevelManager.Instance.Player.transform.position.z, -4, 4));

            if (attackTimer >= 0.5f * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100)))
            {
                BossHandR.transform.position = Vector3.MoveTowards(BossHandR.transform.position, handsPos - new Vector3(23, 0, 0), 10 * Time.deltaTime * handsSpeed);
                BossHandL.transform.position = Vector3.MoveTowards(BossHandL.transform.position, handsPos + new Vector3(23, 0, 0), 10 * Time.deltaTime * handsSpeed);
                if ((handsPos - new Vector3(23, 0, 0) - BossHandR.transform.position).magnitude + (handsPos + new Vector3(23, 0, 0) - BossHandL.transform.position).magnitude < 6)
                {
                    attackTimer = 0.5f * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100));
                }
            }

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                attackTimer = 2 * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100));
                attackPhase = 2;
                BossHandR.GetComponent<BossHand>().SetCanHit(true);
                BossHandL.GetComponent<BossHand>().SetCanHit(true);
                Debug.Log("Starting Phase 2");
            }
        }
        else if (attackPhase == 2)
        {
            // Both hands drop; phase 3 then drives them toward each other along x.
            BossHandR.linearVelocity = 40 * handsSpeed * Vector3.down;
            BossHandL.linearVelocity = 40 * handsSpeed * Vector3.down;

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                BossHandR.GetComponent<BossHand>().SetCanHit(true);
                BossHandL.GetComponent<BossHand>().SetCanHit(true);

                // From phase 3 either hand damages the boss if it touches an object tagged
                // BossHead during the inward sweep.
                BossHandR.GetComponent<BossHand>().SetCanDamageBoss(true);
                BossHandL.GetComponent<BossHand>().SetCanDamageBoss(true);

                attackTimer = 1 * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100));
                attackPhase = 3;
                Debug.Log("Starting Phase 3");
            }
        }
        else if (attackPhase == 3)
        {
            BossHandR.linearVelocity = 60 * handsSpeed * Vector3.right;
            BossHandL.linearVelocity = 60 * handsSpeed * Vector3.left;

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                EndAttack();
            }
        }
    }

    void DoubleHandRampage()
    {
        if (attackPhase == 0)
        {
            Debug.Log("DoubleHandRampage");
            // Phase 0 becomes 1 before the modulo tests, so the swap branch is not taken on the
            // first frame.
            attackTimer = 2 * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100));
            attackPhase = 1;
            Debug.Log("Starting Phase 1");
        }

        // attackPhase cycles in threes: remainder 1 tracks, 2 drops and 0 swaps hands, and
        // reaching 19 ends the attack, giving six strikes with alternating hands.
        if (attackPhase % 3 == 1)
        {
            Rigidbody choosenHand;
            choosenHand = RightHand ? BossHandR : BossHandL;

            Vector3 posHand = BossLevelManager.Instance.Player.transform.position;
            posHand.y = OnBossHead ? 25 : 15;

            if (attackTimer >= 0.5f * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100))) //Nos movemos mas rapido hacia el jugador si no hemos atacado recientemente
            {
                // With no close-enough shortcut, each strike tracks until only the 0.5×factor hold
                // remains.
                choosenHand.transform.position = Vector3.MoveTowards(choosenHand.transform.position, posHand, 14 * Time.deltaTime * handsSpeed);
            }

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                attackTimer = 0.8f * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100)); //Tiempo para revolcar a la mano
                attackPhase++;
                choosenHand.GetComponent<BossHand>().SetCanHit(true);
                Debug.Log("Starting Phase 2");
            }
        }
        else if (attackPhase % 3 == 2)
        {
            Rigidbody choosenHand;
            choosenHand = RightHand ? BossHandR : BossHandL;

            choosenHand.linearVelocity = 40 * handsSpeed * Vector3.down;

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                attackPhase++;
                // The hand stops hurting after each drop, and the next strike enables it again.
                choosenHand.GetComponent<BossHand>().SetCanHit(false); //La mano no puede hacer daño
                Debug.Log("Starting Phase 1");
            }
        }
        else if (attackPhase % 3 == 0)
        {
            Debug.Log("ChangeHands");
            RightHand = RightHand ? false : true;
            attackTimer = 2 * (1 - 0.5f * (maxHP - currentHP) / Math.Clamp(maxHP - 1, 1, 100));
            attackPhase++;
        }

        if (attackPhase > 6*3)
        {
            EndAttack();
        }
    }

    public void EndAttack()
    {
        attacking = false;
        // The upper bound shrinks with HP; with maxHP 3, min 1 and max 2, HP 3 gives Range(1, 2),
        // HP 2 gives Range(1, 1.5) and HP 1 gives exactly 1.
        cooldownTimer = UnityEngine.Random.Range(cooldownMinTime, cooldownMinTime + (currentHP - 1) * (cooldownMaxTime - cooldownMinTime) / Math.Clamp(maxHP - 1, 1, 100));
        BossHandL.linearVelocity = Vector3.zero;
        BossHandR.linearVelocity = Vector3.zero;
        BossHandR.GetComponent<BossHand>().SetCanHit(false);
        BossHandL.GetComponent<BossHand>().SetCanHit(false);
        BossHandR.GetComponent<BossHand>().SetCanDamageBoss(false);
        BossHandL.GetComponent<BossHand>().SetCanDamageBoss(false);
        // Resetting to 0 makes the next attack run its setup branch.
        attackPhase = 0;
        Debug.Log("Attack ended");
    }

    void ManageTimers()
    {
        if (CanMove)
        {
            // During cooldown both hands return to rest. Outside it, attacks 0 and 3 move only one
            // hand at a time, so the other (the left when RightHand is set) is pulled back, while
            // the sweep and the double stomp drive both hands themselves.
            if (cooldownTimer > 0 || (RightHand && currentAttack != 2 && currentAttack != 1)) //Regresa la mano a su posición inicial en caso de ser necesario
            {
                BossHandL.transform.position = Vector3.MoveTowards(BossHandL.transform.position, BossHandLInitialPos, 14 * Time.deltaTime * handsSpeed);
            }
            if (cooldownTimer > 0 || (!RightHand && currentAttack != 2 && currentAttack != 1)) //Regresa la mano a su posición inicial en caso de ser necesario
            {
                BossHandR.transform.position = Vector3.MoveTowards(BossHandR.transform.position, BossHandRInitialPos, 14 * Time.deltaTime * handsSpeed);
            }

            // The cooldown freezes while an attack runs.
            if (cooldownTimer > 0 && !attacking)
            {
                cooldownTimer -= Time.deltaTime;
            }
        }
    }

    public void Damage()
    {
        // Calls are ignored while dead or while Hurt plays, so contact that lasts through the hurt
        // animation costs one HP.
        if (currentHP <= 0 || anim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Hurt") { return; }

        // EndAttack runs before the decrement, so its cooldown uses the HP from before this hit.
        EndAttack();
        currentHP -= 1;
        HPSlider.value = currentHP / maxHP;
        if (currentHP > 0)
        {
            // Speed rises linearly with lost HP; with maxHP 3 and speeds 1 to 2, HP 2 gives 1.5
            // and HP 1 gives 2.
            handsSpeed = handsInitialSpeed + (maxHP - currentHP) * (handsFinalSpeed - handsInitialSpeed) / Math.Clamp(maxHP - 1, 1, 100);
            anim.Play("Hurt");
            Debug.Log("Boss damaged");
        }
        else
        {
            anim.Play("Death");
            Debug.Log("Boss defeated");
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.StopAudio();
            }
            // Phase 0 with a 2-second timer starts the death sequence in Update, which waits out
            // the timer before moving Lanzon.
            attackPhase = 0;
            attackTimer = 2;
        }
    }
}
