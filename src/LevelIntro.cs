/*
 * Plays the short per-level intro. The player and tiger are held at their current transforms as
 * cutscene poses, and the player shifts one unit along x and pants. The tiger roars after two
 * seconds, and the panting audio stops a second later. Awake creates and registers the panting
 * AudioSource, and OnDestroy deregisters it.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Cutscenes/Level Intro")]
public class LevelIntro : Cutscene
{
    private RFR_PlayerController _playerController;
	private RFR_PlayerAnimator _playerAnimator;
    private RFR_Tiger _tiger;
    
	private AudioSource _audioSource;
	
	public AudioClip bertsPantingAudio;

    #region public
    void Awake()
    {
        _playerController = RFR_GameLevel.instance.PlayerController;
		_playerAnimator = _playerController.GetComponent<RFR_PlayerAnimator>();
        _tiger = RFR_GameLevel.instance.Tiger;
		
		_audioSource = gameObject.AddComponent<AudioSource>();
		_audioSource.clip = bertsPantingAudio;
		_audioSource.playOnAwake = false;
		SoundFX.RegisterAudioSource(_audioSource);
    }

    public override IEnumerator Play ()
    {
		// Seeding from the current transforms makes the one-unit shift below relative to where the
		// player stood.
		_playerController.CutscenePosition = _playerController.transform.position;
        _playerController.CutsceneRotation = _playerController.transform.rotation;
		
		_audioSource.Play();
		
        _tiger._cutscenePosition = _tiger.transform.position;
        _tiger._cutsceneRotation = _tiger.transform.rotation;
        RFR_Messager.FireEventCutsceneStarted();
        
        _playerController.CutscenePosition = _playerController.CutscenePosition + new Vector3(1, 0, 0);
        
        yield return new WaitForSeconds(0.016f);
        _playerAnimator.OnCutsceneAnimation("pant_copy", 0);
		
        yield return new WaitForSeconds(2);
        RFR_Messager.FireEventTigerRoared();
        
		yield return new WaitForSeconds(1);
		
		_audioSource.Stop();
    }
    #endregion
    
    void OnDestroy()
    {
        SoundFX.DeregisterAudioSource(_audioSource);
    }
}
