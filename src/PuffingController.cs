/*
 * Sets the breathing loop's pitch every frame from the player's speed along negative x. A
 * coroutine started in Start maps that speed from BertMinSpeed..BertMaxSpeed onto
 * BreatheMinPitch..BreatheMaxPitch.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu("Scripts/Sound/Puffing")]
public class PuffingController : MonoBehaviour
{
    public GameObject breatheInsGameObject;
    public GameObject breatheOutsGameObject;
    public RFR_PlayerController Bert;
    public float BertMaxSpeed;
    public float BertMinSpeed;
    public float BreatheMinPitch;
    public float BreatheMaxPitch;
    public AudioSource breatheLoop;
    private AudioSource currentClip;

    private void Start()
    {
        StartCoroutine(ModulatePitch());
    }

   

    private IEnumerator ModulatePitch()
    {
        while(true)
        {
            Debug.Log(-Bert.Controller.velocity.x);
            // InverseLerp clamps: with min 0 and max 10, speed 5 gives the middle pitch, and
            // anything outside stays at an end.
            var lerpFactor = Mathf.InverseLerp(BertMinSpeed, BertMaxSpeed, -Bert.Controller.velocity.x);
            breatheLoop.pitch = Mathf.Lerp(BreatheMinPitch, BreatheMaxPitch, lerpFactor);
            yield return null;
        }
    }
}
