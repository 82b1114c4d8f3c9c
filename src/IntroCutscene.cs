/*
 * Runs the opening cutscene as a coroutine: the camera pans in along x while the player walks to
 * where he stands when Play begins, then the tiger roars, panic events fire and the tiger runs
 * toward the player. Awake caches the level's camera, player and tiger and subscribes to taps.
 * Start gathers every TriggerMessager and crowd and precomputes where each crowd will be when the
 * walk ends. Once timeUntilInterruptable seconds pass, a tap sets a flag that the walk loop checks
 * each frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Cutscenes/Intro to Bert")]
public class IntroCutscene : Cutscene
{
    /// <summary>
    /// Signed x offset of the player's start from his position when Play begins; -10 starts him 10
    /// units lower on x.
    /// </summary>
    public float introPlayerWalkDistance = -10;
    public float introPlayerWalkTime = 10;
    
    /// <summary>
    /// Signed x offset of the camera at the start of the pan, which is eased to 0 over
    /// introCameraPanTime.
    /// </summary>
    public float introCameraPanDistance = -50;
    public float introCameraPanTime = 8;
    
    public float tigerTargetOffset;
    
    public float timeUntilInterruptable = 1.5f;
    
    public AudioSource music;
    
    private RFR_CameraController _cameraController;
    private RFR_PlayerController _playerController;
	private RFR_PlayerAnimator _playerAnimator;
    private TriggerMessager[]   _messageTriggers;
    private RFR_Crowd[] _crowds;
    private Vector3[] _crowdFinalPositions;
    
    private float _introCutsceneLength;
    private RFR_Tiger _tiger;
    private RFR_TigerAnimator _tigerAnimator;
	private Vector3 _tigerStartPosition;
    private bool    _interuptable;
    private bool    _skipScene;
    
    private Vector3 playerFinish;    
    private Vector3 cameraFinish;
    
    #region public
    void Awake()
    {
        _cameraController = RFR_GameLevel.instance.CameraController;
        _playerController = RFR_GameLevel.instance.PlayerController;
		_playerAnimator = _playerController.GetComponent<RFR_PlayerAnimator>();
        _tiger = RFR_GameLevel.instance.Tiger;
        _tigerAnimator = _tiger.GetComponent<RFR_TigerAnimator>();
        _tigerStartPosition = _tiger.transform.position;

        RFR_TouchInput.Instance.Tapped += OnTap;
    }
    #endregion
    
    #region public
    void Start ()
    {
        
        
        _messageTriggers = FindObjectsOfType(typeof(TriggerMessager)) as TriggerMessager[];
        _crowds = FindObjectsOfType(typeof(RFR_Crowd)) as RFR_Crowd[];
        
        Music.RegisterMusic(music);
        
        // The walk loop runs for the longer of the two times so that both the pan and the walk
        // complete; with 10 and 8 it lasts 10 s.
        if(introPlayerWalkTime > introCameraPanTime)
        {
            _introCutsceneLength = introPlayerWalkTime;
        }
        else
        {
            _introCutsceneLength = introCameraPanTime;
        }
        
        _crowdFinalPositions = new Vector3[_crowds.Length];
        
        for(int i = 0; i < _crowds.Length; i++)
        {
            Vector3 direction = _crowds[i].transform.rotation * Vector3.forward;
            // Each crowd's end point is its position plus its forward direction times walkSpeed
            // times the cutscene length, so walkSpeed 2 over 10 s puts it 20 units ahead. A skip
            // teleports the crowds there.
            _crowdFinalPositions[i] = direction * _crowds[i].walkSpeed * _introCutsceneLength + _crowds[i].transform.position;
        }
    }
    #endregion

    #region public
    public override IEnumerator Play ()
    {
        RFR_Messager.FireEventCutsceneStarted();
        
        // Both helpers run alongside this coroutine, and taps only count after
        // timeUntilInterruptable seconds.
        StartCoroutine(FadeUpMusic(1.0f));
        
        StartCoroutine(countDownInterrupt(timeUntilInterruptable));
        
        _cameraController.OnCutsceneStarted();
        
        playerFinish = _playerController.transform.position;
        
        Vector3 playerStart = playerFinish + new Vector3(introPlayerWalkDistance, 0, 0);
        
        float cameraOffset;
        float animPorgress;
        
        yield return new WaitForSeconds(0.016f);
        
        _playerAnimator.OnCutsceneAnimation("walk_copy", 0);
        
        _tigerAnimator.cutsceneAnimation = "Tiger_run";
		_tiger._cutscenePosition = _tigerStartPosition;
		_tiger._cutsceneRotation = Quaternion.LookRotation(Vector3.left);
        
        // Time advances by clamped delta, so slow frames stretch the cutscene in real time instead
        // of skipping ahead.
        for(float t = 0; t < _introCutsceneLength; t += GameTime.ClampedDeltaTime)
        {
            //caluate camera position for the run scene
            animPorgress = Mathf.InverseLerp(0, introCameraPanTime, t);
            // InverseLerp clamps progress at 1 once t passes introCameraPanTime, so the camera
            // stops moving while a longer walk finishes.
            cameraOffset = Mathfx.Sinerp(introCameraPanDistance, 0,  animPorgress);
            _cameraController.CutscenePosition = CalcCameraPos(cameraOffset);
            _cameraController.CutsceneRotation = Quaternion.Euler(-_cameraController.cameraXRotation, -_cameraController.cameraYRotation, -_cameraController.cameraZRotation);
            
            //caluate player position
            animPorgress = Mathf.InverseLerp(0, introPlayerWalkTime, t);
            _playerController.CutscenePosition =  Vector3.Lerp (playerStart, playerFinish, animPorgress );
            _playerController.CutsceneRotation = Quaternion.LookRotation(Vector3.right);
            
            // On a skip, the player and crowds jump to their end positions, every TriggerMessager
            // collider is disabled and any shown message is cleared. The camera is placed at its
            // final spot one frame later.
            if(_skipScene)
            {
                _playerController.CutscenePosition = playerFinish;
                
                foreach (TriggerMessager trigger in _messageTriggers)
                {
                    trigger.collider.enabled = false;   
                }
                for(int i = 0; i < _crowds.Length; i++)
                {
                    _crowds[i].transform.position = _crowdFinalPositions[i];
                }
                
                RFR_MessageBoxManager.Instance.ClearMessage();
                
                yield return null;
                
                _cameraController.CutscenePosition = CalcCameraPos(0);
                
                break;
            }
            
            yield return null;
            
        }
        // Clearing the flag here stops later taps from setting _skipScene once the walk is over.
        _interuptable = false;
        
        music.Stop();
        
        RFR_Messager.FireEventTigerRoared();
        RFR_Messager.FireEventPanic();
        
        
        _playerAnimator.OnCutsceneAnimation("panic_copy", 0.5f);
        
        StartCoroutine(MoveTiger());
        
        // Waits 0.2 s less than the panic clip, the same span MoveTiger uses, so Play returns
        // about when the tiger reaches its target.
        yield return new WaitForSeconds(_playerAnimator.animation["panic_copy"].length - 0.2f);
    }
    #endregion
    
    
    IEnumerator MoveTiger ()
    {
        float timer = 0;
        float moveTime = _playerAnimator.animation["panic_copy"].length - 0.2f;
        Vector3 startPos = _tigerStartPosition;
        // The target is fixed when the coroutine starts: the player's position at that moment,
        // shifted by tigerTargetOffset on x.
        Vector3 endPos = _playerController.transform.position + new Vector3(tigerTargetOffset, 0,0);
        float normalisedTime;
        
        while(timer < moveTime)
        {
            normalisedTime = timer/moveTime;
			_tiger._cutscenePosition = Vector3.Lerp(startPos, endPos, normalisedTime);
            timer += GameTime.ClampedDeltaTime;
            
            yield return null;
        }
    }
    
    #region private
    private Vector3 CalcCameraPos(float offset)
    {
        Vector3 offsetVec = new Vector3(offset,0,0);
        Vector3 focusPos = _playerController.transform.position;
        // The focus keeps the player's x and y but only 0.35 of his z, so a z of 10 becomes 3.5.
        focusPos.z *= 0.35f;
        
        Quaternion cameraOrientation = Quaternion.Euler(_cameraController.cameraZRotation, _cameraController.cameraXRotation, _cameraController.cameraYRotation);
		
        // The camera sits cameraDistance along the orientation's forward from the focus, then is
        // shifted along x by the pan offset.
        return focusPos + cameraOrientation*Vector3.forward*_cameraController.cameraDistance + offsetVec;
    }
    #endregion
    
    
    private IEnumerator FadeUpMusic(float time)
    {
        float musicLevel = music.volume;
        music.volume = 0.0f;
        music.Play();
        
        while(music.volume < musicLevel) 
        {
            // Volume rises by 1/time per second of clamped time and is capped at the original
            // level; with time 1 and a level of 0.6 it takes 0.6 s.
            music.volume = Mathf.Min(musicLevel, music.volume + 1f/time * GameTime.ClampedDeltaTime);
            yield return null;
        }
    }
    
    private IEnumerator countDownInterrupt(float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);
        _interuptable = true;
    }
    
	#region Event Handlers
	/// <summary>
	/// Handles the tap event.
	/// </summary>
    private void OnTap()
    {
        if(_interuptable == true)
        {
            _skipScene = true;
        }
    }
    
    IEnumerator SkipToEnd ()
    {
		
        _playerController.CutscenePosition = playerFinish;
        _cameraController.CutscenePosition = CalcCameraPos(0);
        
        music.Stop();
        
        RFR_Messager.FireEventTigerRoared();
        RFR_Messager.FireEventPanic();
        
        _playerAnimator.OnCutsceneAnimation("panic_copy", 0.5f);
        
        StartCoroutine(MoveTiger());
        
        yield return new WaitForSeconds(_playerAnimator.animation["panic_copy"].length - 0.2f);
    }   
	
    void OnDestroy()
    {
        Music.DeregisterMusic(music);
    }
	#endregion
}
