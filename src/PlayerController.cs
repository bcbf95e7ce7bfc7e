/*
 * Drives a Rigidbody character from the Move action, applying its own gravity, a ground check,
 * knockback, facing and animation choice. Update runs input, ground check, movement, visuals and
 * the timer in that order, so movement uses this frame's ground state. Other scripts set
 * PuedeMoverse to freeze horizontal motion and animation. While hurtTimer runs it suspends input
 * control and jumping and switches the ground mask. Input callbacks call Jump and Pause.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    [Header("Basic Movement")]
    [SerializeField] float moveSpeed = 8f;
    [SerializeField] float jumpSpeed = 8f;
    [SerializeField] float gravity = 1f;
    [SerializeField] float fallGravityMult = 3f;
    [SerializeField] float maxFallSpeed = 30f;
    [SerializeField] float groundCheckRadius = 0.2f;
    public bool PuedeMoverse { get; set; } = true;
    private bool estaSiendoEmpujado = false;

    Rigidbody rb;
    Animator anim;
    SpriteRenderer sr;
    PlayerInput playerInput;
    Vector2 input;
    bool lookBack = false;
    public Vector3 playerRespawnPoint;

    [Header("Ground Check")]
    [SerializeField] Transform groundCheck;
    [SerializeField] LayerMask groundLayer;
    [SerializeField] LayerMask groundWhenHurtLayer;
    bool isGrounded = false;

    [Header("Hurt")]
    [SerializeField] float hurtTime;
    float hurtTimer = 0;

    [Header("Sounds")]
    [SerializeField] AudioClip JumpSound;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
        playerInput = GetComponent<PlayerInput>();

        playerRespawnPoint = transform.position;
    }

    void Update()
    {
        ManageInputs();
        CheckPlayerLocation();
        GeneralMovement();
        Visuals();
        ManageTimer();
    }

    private void CheckPlayerLocation()
    {
        // While hurt, a separate layer mask counts as ground. isGrounded is true when any collider
        // overlaps the sphere.
        Collider[] c = Physics.OverlapSphere(groundCheck.position, groundCheckRadius, hurtTimer <= 0 ? groundLayer : groundWhenHurtLayer);
        isGrounded = c.Length != 0;
    }

    private void GeneralMovement()
    {
        Vector3 v = rb.linearVelocity;

        if (PuedeMoverse)
        {
            // Input y maps to world z. Air speed is 20% higher: with moveSpeed 8, full input gives
            // 8 on the ground and 9.6 in the air.
            Vector2 moveDir = input.normalized * moveSpeed * (isGrounded ? 1f : 1.2f);

            // Input sets velocity only when the player is neither pushed nor hurt. Otherwise, on
            // the ground, horizontal speed loses 10% per frame so knockback fades, and in the air
            // it is kept.
            if (estaSiendoEmpujado == false && hurtTimer <= 0)
            {
                (v.x, v.z) = (moveDir.x, moveDir.y);
            }
            else if (isGrounded)
            {
                (v.x, v.z) = (0.9f * v.x, 0.9f * v.z);
            }
        }
        else
        {
            (v.x, v.z) = (0, 0);
        }

        // Gravity is gravity * 60 * deltaTime per frame, so gravity 1 at 60 fps adds -1 per frame.
        // While falling it is multiplied by fallGravityMult, 3 by default.
        float grav = -(v.y < 0 ? fallGravityMult : 1) * gravity * 60 * Time.deltaTime;
        // Downward speed is capped at maxFallSpeed. Upward speed is capped at 1000.
        v.y = System.Math.Clamp(rb.linearVelocity.y + grav, -maxFallSpeed, 1000);

        rb.linearVelocity = v;
    }

    private void Visuals()
    {
        if (PuedeMoverse)
        {
            if (rb.linearVelocity.x > 0)
            {
                // Facing flips with a 180-degree turn about Y for negative x velocity. Zero x
                // keeps the previous facing.
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else if (rb.linearVelocity.x < 0)
            {
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }

            if (rb.linearVelocity.z != 0)
            {
                // lookBack keeps its last value when z velocity is zero, so the back or front pose
                // stays while standing.
                lookBack = rb.linearVelocity.z > 0;
            }
        }


        ManageAnimations();
    }

    private void ManageAnimations()
    {
        // With movement off, the animator keeps the last clip it played.
        if (!PuedeMoverse) return;

        Vector3 velAux = rb.linearVelocity;
        velAux.y = 0;

        if (hurtTimer > 0 || estaSiendoEmpujado)
        {
            if (isGrounded)
            {
                anim.Play("Hurt_Ground");
            }
            else
            {
                anim.Play("Hurt_Fall");
            }

            return;
        }

        if (isGrounded)
        {
            // Clip names are built from state and facing, for example Walk_Back or Idle_Front.
            // These states must exist in the Animator.
            anim.Play((velAux.magnitude > 0 ? "Walk" : "Idle") + "_" + (lookBack ? "Back" : "Front"));
        }
        else
        {
            anim.Play((rb.linearVelocity.y > 0 ? "Jump" : "Fall") + "_" + (lookBack ? "Back" : "Front"));
        }
    }

    private void ManageInputs()
    {
        input = playerInput.actions["Move"].ReadValue<Vector2>();
    }

    private void ManageTimer()
    {
        if (hurtTimer > 0)
        {
            hurtTimer -= Time.deltaTime;

            if (hurtTimer <= 0)
            {
                // Setting excludeLayers to 0 lets the Rigidbody collide with every layer again.
                rb.excludeLayers = 0;
            }
        }
    }

    public void Jump(InputAction.CallbackContext callbackContext)
    {
        if (rb == null) return;
        if (callbackContext.performed)
        {
            if (isGrounded && PuedeMoverse && hurtTimer <= 0)
            {
                // The Vector2 converts to a Vector3 with z = 0. GeneralMovement sets z again from
                // input on the next Update.
                rb.linearVelocity = new Vector2(rb.linearVelocity.x, jumpSpeed);

                if (AudioManager.Instance != null)
                {
                    AudioManager.Instance.PlaySoundFXClip(JumpSound, transform.position);
                }
                Debug.Log("Jump");
            }
        }
        // Releasing jump while rising cuts upward speed to a quarter, for example from 8 to 2, so
        // short presses give short hops.
        if (callbackContext.canceled)
        {
            if (rb.linearVelocity.y > 0 && !isGrounded)
            {
                rb.linearVelocity = new Vector2(rb.linearVelocity.x, rb.linearVelocity.y * 0.25f);
            }
        }
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        Gizmos.color = isGrounded ? Color.green : Color.red;
        Gizmos.DrawWireSphere(groundCheck.position, groundCheckRadius);
    }

    public void EstablecerEmpuje(float fuerza, bool estaSiendoEmpujado)
    {
        // Writes the flag only while it is false, so once it is true this method cannot set it
        // back.
        if(!this.estaSiendoEmpujado)
        {
            this.estaSiendoEmpujado = estaSiendoEmpujado;
        }
    }

    public void EstablecerEmpujeDireccion(float fuerza, Vector3 direction, bool ignoreHurtTimer = false)
    {
        // Knockback applies only when the player is not already hurt, unless ignoreHurtTimer is
        // true. It replaces the whole velocity and restarts the hurt timer.
        if (hurtTimer <= 0 | ignoreHurtTimer)
        {
            hurtTimer = hurtTime;
            rb.linearVelocity = fuerza * direction;
        }
    }

    /// <summary>
    /// True once the hurt timer has run out.
    /// </summary>
    public bool CanBeHurted()
    {
        return hurtTimer <= 0;
    }

    /// <summary>
    /// Starts the hurt timer without changing velocity.
    /// </summary>
    public void Hurt()
    {
        hurtTimer = hurtTime;
    }

    public void Pause(InputAction.CallbackContext callbackContext)
    {
        // Pausing is ignored while a MainMenu exists and the game has not started.
        if (MainMenu.Instance != null)
        {
            if (MainMenu.Instance.GetGameStarted() == false)
            {
                return;
            }
        }

        if (callbackContext.performed)
        {
            if (Pausa.Instance != null)
            {
                Pausa.Instance.AlternPause();
            }
        }
    }
}
