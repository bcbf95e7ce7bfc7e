/*
 * Starts the boss fight through BossLevelManager on interaction, then destroys itself so it fires
 * once. Without a manager it returns false and stays.
 */
using UnityEngine;

public class BossTrigger : Interactable
{
    
    public override bool Interact()
    {
        if (BossLevelManager.Instance != null)
        {
            BossLevelManager.Instance.StartBossFight();
            Debug.Log("Start Boss Fight");
        }
        else
        {
            return false;
        }
        Destroy(gameObject);
        return true;
    }
}
