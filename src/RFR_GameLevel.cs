/*
 * Sets up and starts a level scene. Awake publishes this component as the static instance, finds
 * the player, tiger, camera and camera shaker, and spawns the summary, pause, message, shadow
 * cache and any tutorial or cutscene prefabs as children. Start applies turbo tuning, fades in,
 * and plays the cutscene and tutorial in turn. Only after both finish does it fire the panic and
 * game-started messages that the camera and crowd listen for. It then starts the stopwatch and the
 * music, and fades the music out when the summary starts or the tiger knocks the player down.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Level Components/Game Level")]
public class RFR_GameLevel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null once this level has been destroyed,
    /// until another level wakes.
    /// </summary>
    public static RFR_GameLevel instance;

    public float tigerSpeed;
    public float tigerRubberBand;
    public float fatguySpeed;
    public GameObject shadowCachePrefab;
    public GameObject loseSummaryPrefab;
    public GameObject messageBoxPrefab;
    public GameObject levelSummaryPrefab;
    public GameObject pauseMenuPrefab;
    public GameObject cutscenePrefab;
    public GameObject tutorialPrefab;
    public GameObject queueMessagerPrefab;
    public float goldStarDistance;
    public float silverStarDistance;
    public AudioSource levelMusic;
    private TutorialScreen _tutorialScreen;
    private Cutscene _cutscene;
    private CameraShakerController _cameraShaker;
    private bool isTurboMode;
    private RFR_StopWatch _stopWatch;

    public bool isBargingEnabled = true;
    public bool isRollingEnabled = true;

    public CameraShakerController CameraShaker
    {
        get { return _cameraShaker; }
    }

    public RFR_PlayerController PlayerController { get; private set; }

    public RFR_LevelSummary LevelSummary { get; private set; }

    public RFR_Tiger Tiger { get; private set; }

    public LoseSummary LoseSummaryInstance { get; private set; }

    public RFR_CameraController CameraController { get; private set; }

    public RFR_PauseMenu PauseMenu { get; private set; }

    public QueueMessager QueueMessagerInstance { get; private set; }

    public int Id { get; set; }

    private void Awake()
    {
        instance = this;
        isTurboMode = RFR_GameManager.Instance.IsTurbo;
        PlayerController = FindObjectOfType(typeof (RFR_PlayerController)) as RFR_PlayerController;
        Tiger = FindObjectOfType(typeof (RFR_Tiger)) as RFR_Tiger;
        CameraController = FindObjectOfType(typeof (RFR_CameraController)) as RFR_CameraController;
        _cameraShaker = FindObjectOfType(typeof (CameraShakerController)) as CameraShakerController;

        LoseSummaryInstance = ((GameObject) Instantiate(loseSummaryPrefab)).GetComponent<LoseSummary>();
        LoseSummaryInstance.transform.parent = transform;

        LevelSummary = ((GameObject) Instantiate(levelSummaryPrefab)).GetComponent<RFR_LevelSummary>();
        LevelSummary.transform.parent = transform;

        PauseMenu = ((GameObject) Instantiate(pauseMenuPrefab)).GetComponent<RFR_PauseMenu>();
        PauseMenu.transform.parent = transform;

        QueueMessagerInstance = ((GameObject) Instantiate(queueMessagerPrefab)).GetComponent<QueueMessager>();
        QueueMessagerInstance.transform.parent = transform;

        var spawned = (GameObject) Instantiate(shadowCachePrefab);
        spawned.transform.parent = transform;

        spawned = (GameObject) Instantiate(messageBoxPrefab);
        spawned.transform.parent = transform;

        if (this.tutorialPrefab != null)
        {
            _tutorialScreen = ((GameObject) Instantiate(this.tutorialPrefab)).GetComponent<TutorialScreen>();
            _tutorialScreen.transform.parent = transform;
        }

        if (this.cutscenePrefab != null)
        {
            _cutscene = ((GameObject) Instantiate(this.cutscenePrefab)).GetComponent<Cutscene>();
            _cutscene.transform.parent = transform;
        }

        // The Id is the scene index minus two; for example, scene 3 gets Id 1.
        Id = Application.loadedLevel - 2;
    }

    private IEnumerator Start()
    {
        if (isTurboMode)
        {
            // Turbo sets the tiger multiplier to 1.425 and multiplies the player's existing
            // multiplier by 1.35, so a value of 1 becomes 1.35.
            Tiger.TurboSpeedMultiplier = 1.425f;
            Tiger.playerHeadStart = 0.5f;

            PlayerController.CamsSpeedMultiplier *= 1.35f;
        }
        else
        {
            Tiger.TurboSpeedMultiplier = 1;
        }

        Music.RegisterMusic(this.levelMusic);

        RFR_LoadManager.Instance.FadeIn();

        // Each nested coroutine is awaited, so the cutscene finishes before the tutorial starts,
        // and both finish before the game-started message fires.
        if (_cutscene != null)
            yield return StartCoroutine(_cutscene.Play());

        if (_tutorialScreen != null)
            yield return StartCoroutine(_tutorialScreen.ShowTutorial());
        
        RFR_Messager.FireEventPanic();
        RFR_Messager.FireEventGameStarted();

        // The stopwatch times the run: it stops green at the summary and turns red when the tiger strikes.
        _stopWatch = RFR_StopWatch.Create();
        _stopWatch.Go();
        LevelSummary.LevelSummaryStarted += _stopWatch.Stop;
        RFR_Messager.EventKnockedByTiger += _stopWatch.Die;

        if (levelMusic != null)
        {
            // The inspector volume is kept as the fade target. The music starts silent and is
            // faded to that volume, for example from 0 to 0.8, with a duration argument of 0.5.
            float volume = levelMusic.volume;
            levelMusic.volume = 0.0f;
            levelMusic.Play();
            levelMusic.FadeTo(this, volume, .5f);
        }

        // These are added only after the music has started, so either ending of the run fades it
        // to zero.
        LevelSummary.LevelSummaryStarted += TurnOffMusic;
        RFR_Messager.EventKnockedByTiger += TurnOffMusic;
    }

    private void TurnOffMusic()
    {
        if (levelMusic != null)
        {
            levelMusic.FadeTo(this, 0.0f, .5f);
        }
    }

    private void OnApplicationPause(bool isPaused)
    {
        // Only a pause is handled here; resuming the application does nothing in this method.
        if (isPaused && PauseMenu != null)
        {
            PauseMenu.PauseGame(null, true);
        }
    }

    private void OnDestroy()
    {
        // Static events outlive this scene, so the handlers added in Start are removed here.
        Music.DeregisterMusic(this.levelMusic);
        RFR_Messager.EventKnockedByTiger -= TurnOffMusic;
        // Compared as a plain reference, since the stopwatch may already be destroyed with the scene.
        if ((object) _stopWatch != null)
            RFR_Messager.EventKnockedByTiger -= _stopWatch.Die;
        instance = null;
    }
}
