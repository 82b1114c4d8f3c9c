/*
 * Shakes this object's rotation through iTween when the tiger roars, the player body-slams or the
 * player charges. Start subscribes to those events, so the level and its player controller must
 * exist by then.
 */
using UnityEngine;

public class CameraShakerController : MonoBehaviour 
{
	void Start () 
	{
        RFR_Messager.EventTigerRoared += OnTigerRoared;
        RFR_GameLevel.instance.PlayerController.BodySlammed +=  OnBodySlam;
        RFR_GameLevel.instance.PlayerController.Charged +=  OnCharged;
	}
    
    void OnTigerRoared()
    {
        iTween.ShakeRotation(gameObject, new Vector3(2, 2, 0), 1.0f);
    }
    
    void OnBodySlam(Vector3 pos)
    {
        iTween.ShakeRotation(gameObject, new Vector3(1, 1, 0), 0.75f);
    }
    
    void OnCharged()
    {
        Shake(0.25f, 2);
    }
    
    public void Shake(float strength, float time)
    {
        // Z stays 0, so only the x and y axes shake.
        Vector3 shakeValues = new Vector3(strength, strength, 0);
        iTween.ShakeRotation(gameObject, shakeValues, time);
    }
    
    void OnDestroy()
    {
        RFR_Messager.EventTigerRoared -= OnTigerRoared;
    }
}
