/*
 * Plays a puffing breath sound driven by a smoothed heart rate that follows the player's
 * button-mash force. Start looks up the player controller, takes and registers the AudioSource on
 * puffingGameObject, and starts a coroutine that runs once per frame for the object's life. Each
 * pass eases _heartRate toward ButtonMashForce, stops the sound once running with a high rate no
 * longer holds (unless panting), and starts it when both hold or when panting. OnDestroy
 * deregisters the source.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Bert/Puffing")]
public class BertsHeart : MonoBehaviour 
{
    public float upperPitch;
    public float lowerPitch;
    public float heartDeltaRate;
    public float puffingThreshold;
    public GameObject puffingGameObject;
        
    private RFR_PlayerController _playerController;
	private float _heartRate;
    private AudioSource _puffingSound;

    private void Start()
    {
        _playerController = RFR_GameLevel.instance.PlayerController;

        _puffingSound = puffingGameObject.GetComponent<AudioSource>();

        SoundFX.RegisterAudioSource(_puffingSound);

        StartCoroutine(UpdateCoroutine());
    }

    private IEnumerator UpdateCoroutine()
    {
        while(true)
        {
            // When GameTime.ClampedDeltaTime times heartDeltaRate reaches 1, Mathf.Lerp clamps and
            // the rate jumps straight to the force.
            _heartRate = Mathf.Lerp(_heartRate, _playerController.ButtonMashForce, GameTime.ClampedDeltaTime * heartDeltaRate);

            var isInPuffingState = _playerController.CurrentState == RFR_PlayerController.state.running;
            var isheartRateHigh = _heartRate > puffingThreshold; 
            var isPanting = _playerController.CurrentState == RFR_PlayerController.state.panting;    

            // we stop puffing this way
            if (_puffingSound.isPlaying)
            {
                if (!isInPuffingState || !isheartRateHigh)
                {
                    // unless we're panting then we don't stop
                    if (!isPanting)
                    {
                        _puffingSound.Stop();
                    }
                }
            }

            // we start playing only this way
            if (!_puffingSound.isPlaying)
            {
                // or if we're panting, the user doesn't have to be running to recharge
                if (( isheartRateHigh && isInPuffingState ) || isPanting )
                {
                    _puffingSound.Play();

                    // Pitch is set only when the sound starts. With puffingThreshold 40 and
                    // _heartRate 70 the factor is 0.5, halfway between lowerPitch and upperPitch;
                    // rates of 100 or more give upperPitch.
                    var lerpFactor = Mathf.InverseLerp(puffingThreshold, 100.0f, _heartRate); 
                    _puffingSound.pitch = Mathf.Lerp(lowerPitch, upperPitch, lerpFactor);
                }
            }


            yield return null;
        }
    }

    private void OnDestroy()
    {
        SoundFX.DeregisterAudioSource(_puffingSound);
    }
}
