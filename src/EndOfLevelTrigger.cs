/*
 * Ends the level when a collider carrying an RFR_PlayerController enters this trigger, after first
 * telling the player it has finished.
 */
using UnityEngine;

public class EndOfLevelTrigger : MonoBehaviour 
{
    void OnTriggerEnter(Collider other) 
    {
        RFR_PlayerController playerController = other.GetComponent<RFR_PlayerController>();
        
        if(playerController != null)
        {
            Debug.Log("End-of-level-reached.");
            
            playerController.OnFinished();
            RFR_GameManager.Instance.EndLevel();
        } 
    }
}
