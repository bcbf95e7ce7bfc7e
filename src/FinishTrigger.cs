/*
 * Ends the game through BossLevelManager on interaction, then destroys itself. Without a manager
 * it returns false and stays.
 */
using UnityEngine;

public class FinishTrigger : Interactable
{
    
    public override bool Interact()
    {
        if (BossLevelManager.Instance != null)
        {
            BossLevelManager.Instance.FinishGame();
            Debug.Log("Finish Game");
        }
        else
        {
            return false;
        }
        Destroy(gameObject);
        return true;
    }
}
