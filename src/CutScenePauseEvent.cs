/*
 * Plays this object's animation as a tap-driven cutscene. Start fades in any attached audio and
 * starts the animation frozen. A tap while it still plays resumes it at normal speed, and a tap
 * after it ends fades the audio out and loads levelToLoadWhenComplete.
 */
using UnityEngine;

public class CutScenePauseEvent : MonoBehaviour {
    
    private Animation _animation;
	private AudioSource _audio;
    
	public float audioFadeTime = 1f;
    public string levelToLoadWhenComplete = "FrontEnd";
    
    public void Pause()
    {
        foreach (AnimationState state in _animation)
            state.speed = 0;
    }
    
    void Start()
    {
        _animation = GetComponent<Animation>();
        
        if (!_animation)
            throw new System.NullReferenceException("Make sure this component is attached to a Gameobject with animation.");
        
        _audio = GetComponent<AudioSource>();
        
        RFR_TouchInput.Instance.Tapped += OnTap;
        StartCutscene();
    }
    
    private void StartCutscene()
	{
		if( _audio )
		{
			// The configured volume is read before it is zeroed, so the fade returns to that level
			// over audioFadeTime.
			float audioLevel = _audio.volume;
			_audio.volume = 0;
			_audio.Play ();
			_audio.FadeTo( this, audioLevel, audioFadeTime );
		}
		
		// Speed is zeroed before Play, so the clip starts but holds still until a tap.
		Pause();
		_animation.Play();
		RFR_LoadManager.Instance.FadeIn();
	}

    private void OnTap()
    {
        if(!_animation.isPlaying)
        {
            LoadFrontEnd();
        }
        else
        {
            foreach (AnimationState state in _animation)
                state.speed = 1;
                
            _animation.Play();
        }
        
    }
    
    
    private void LoadFrontEnd()
	{
		if( _audio )
		{
			_audio.FadeTo( this, 0, 1 );
		}
		
		RFR_LoadManager.Instance.LoadLevel (levelToLoadWhenComplete);
	}
}
