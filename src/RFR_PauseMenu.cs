/*
 * Builds a pause toggle plus restart, main-menu, sound-mute and music-mute buttons and a paused
 * sprite. The pause toggle appears when the game starts and hides on a tiger knock or when the
 * level summary starts. Pausing shows the other buttons, dips the music and sets Time.timeScale
 * and Time.fixedDeltaTime to 0; unpausing, restarting or leaving restores the fixedDeltaTime saved
 * in Start. The music-mute state is written to save data on each toggle, but the sound-effect
 * state only when unpausing, restarting or going to the main menu.
 */
using UnityEngine;

/// <summary>
/// Manages the pause menu for the game.  Like you're game.
/// Provides a chance to to exit.
/// </summary>
public class RFR_PauseMenu : MonoBehaviour
{
	public string pauseTexture;
    public string pauseHighlightTexture;
    public string mainMenuTexture;
    public string mainMenuHighlightTexture;
    public string resumeGameTexture;
    public string muteTexture;
    public string muteHighlightTexture;
    public string unMuteTexture;
    public string musicMuteTexture;
    public string musicMuteHighlighTexture;
    public string musicMuteSelectedTexture;
    public string pausedTexture;
    public string restartTexture;
    public string restartHighlightTexture;

    public float buttonY;
    public float pauseX;
    public int buttonSpacingX;
    public float mainMenuX;
    public float muteX;
    public float restartX;

    private UIToggleButton _pauseButton;
    private UIButton _mainMenuButton;
    private UIToggleButton _muteButton;
    private UIToggleButton _musicMuteButton;
    private UIButton _restartButton;
    private RFR_GameLevel _gameLevel;
    private UISprite _pausedSprite;
    /// <summary>
    /// Captured in Start, before any pause sets Time.fixedDeltaTime to 0, so later calls can
    /// restore the real value.
    /// </summary>
    private float _fixedDeltaTime;
    private bool _isMute;
    private float _uiScale;

    void Start()
    {
        _gameLevel = RFR_GameLevel.instance;
        _uiScale = UI.instance.scaleFactor;

        int posX = (int)(Screen.width * pauseX);
        int posY = (int)(Screen.height * buttonY);
        _pauseButton = UIToggleButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, pauseTexture, resumeGameTexture, pauseHighlightTexture, posX, posY);
        _pauseButton.centerize();
        _pauseButton.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        _pauseButton.localPosition = new Vector3(posX, -posY, 0);
        _pauseButton.onToggle += PauseGame;
        _pauseButton.hidden = true;

        // Restart mirrors the pause x from the right edge, and each following button steps left by
        // buttonSpacingX scaled. With width 1000, pauseX 0.1, spacing 80 and scale 1, pause sits
        // at 100, restart at 900, main menu at 820, sound mute at 740 and music mute at 660.
        posX = (int)(Screen.width * (1.0f - pauseX));
        _restartButton = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, restartTexture, restartHighlightTexture, posX, posY, 0);
        _restartButton.centerize();
        _restartButton.localPosition = new Vector3(posX, -posY, 0);
        _restartButton.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        _restartButton.hidden = true;
        _restartButton.onTouchUpInside += RestartLevel;

        posX -= (int)(buttonSpacingX * _uiScale);
        _mainMenuButton = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, mainMenuTexture, mainMenuHighlightTexture, posX, posY, 20);
        _mainMenuButton.centerize();
        _mainMenuButton.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        _mainMenuButton.localPosition = new Vector3(posX, -posY, 0);
        _mainMenuButton.onTouchUpInside += GotoMainMenu;
        _mainMenuButton.hidden = true;

        posX -= (int)(buttonSpacingX * _uiScale);
        _muteButton = UIToggleButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, muteTexture, unMuteTexture, muteHighlightTexture, posX, posY);
        _muteButton.centerize();
        _muteButton.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        _muteButton.localPosition = new Vector3(posX, -posY, 0);
        // The toggles start from the saved mute flags.
        _muteButton.selected = RFR_GameManager.Instance.gameSaveData.isSoundFXMute;
        _muteButton.onToggle += MuteSoundFX;
        _muteButton.hidden = true;
        posX -= (int)(buttonSpacingX * _uiScale);
        _musicMuteButton = UIToggleButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, musicMuteTexture, musicMuteSelectedTexture, musicMuteHighlighTexture, posX, posY);
        _musicMuteButton.centerize();
        _musicMuteButton.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        _musicMuteButton.localPosition = new Vector3(posX, -posY, 0);
        _musicMuteButton.selected = RFR_GameManager.Instance.gameSaveData.isMusicMute;
        _musicMuteButton.onToggle += MuteMusic;
        _musicMuteButton.hidden = true;

        // sprite
        posX = Screen.width / 2;
        posY = Screen.height / 2;
        _pausedSprite = UIToolkitManager.instance.uiToolKitBackground.addSprite(pausedTexture, posX, posY, 0, true);
        _pausedSprite.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        _pausedSprite.hidden = true;

        _fixedDeltaTime = Time.fixedDeltaTime;

        RFR_Messager.EventGameStarted += Show;
        RFR_Messager.EventKnockedByTiger += Hide;
        _gameLevel.LevelSummary.LevelSummaryStarted += Hide;
    }

    private void Show()
    {
        _pauseButton.hidden = false;
    }

    private void Hide()
    {
        _pauseButton.hidden = true;
    }

	/// <summary>
	/// A null sender means a call from code, which skips the click sound. Pausing only takes effect
	/// while the pause button is visible, but unpausing always runs.
	/// </summary>
	public void PauseGame( UIToggleButton sender, bool selected )
    {
        if (sender != null)
            UI.instance.playSound(UI.instance.buttonClick);

        if ( !_pauseButton.hidden && selected )
        {
            _mainMenuButton.hidden = false;
            _restartButton.hidden = false;
            _muteButton.hidden = false;
            _musicMuteButton.hidden = false;
            _pausedSprite.hidden = false;
            _pauseButton.selected = true;
            // If sound effects are not muted, they are silenced for the pause while the UI audio
            // source stays on, so menu clicks remain audible.
            if (!_muteButton.selected)
            {
                SoundFX.Mute();
                UI.instance.audio.mute = false;
            }

            Music.DipVolume();
            // Both time values are zeroed, which stops scaled time and physics steps until unpause
            // restores them.
            Time.timeScale = 0.0f;
            Time.fixedDeltaTime = 0.0f;
        }

        if ( !selected )
        {
            _mainMenuButton.hidden = true;
            _restartButton.hidden = true;
            _muteButton.hidden = true;
            _musicMuteButton.hidden = true;
            _pausedSprite.hidden = true;
            // Reapplies the sound-effect mute from the toggle and stores it, which undoes the
            // pause-time SoundFX.Mute when the toggle is off.
            UpdateSoundMute();
            Music.RestoreVolume();
            Time.timeScale = 1.0f;
            Time.fixedDeltaTime = _fixedDeltaTime;
        }
    }
    /// <summary>
    /// Only switches the UI audio source; SoundFX and the saved flag follow later through
    /// UpdateSoundMute.
    /// </summary>
    private void MuteSoundFX( UIToggleButton sender, bool selected )
    {
        if (selected)
            UI.instance.audio.mute = true;
        else
            UI.instance.audio.mute = false;
            
    }

    private void MuteMusic(UIToggleButton sender, bool selected)
    {
        // The music setting is saved into game data at once, unlike the sound-effect setting.
        RFR_GameManager.Instance.gameSaveData.isMusicMute = selected;
        if (selected)
            Music.Mute();
        else
            Music.UnMute();
    }

    private void GotoMainMenu( UIButton sender )
    {
        UI.instance.playSound(UI.instance.buttonClick);
        // Time is restored before loading so that the next scene does not start frozen. All
        // buttons are then disabled so they cannot be pressed again while the load runs.
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = _fixedDeltaTime;

        _restartButton.disabled = true;
        _muteButton.disabled = true;
        _mainMenuButton.disabled = true;
        _pauseButton.disabled = true;
        _musicMuteButton.disabled = true;
        UpdateSoundMute();
        RFR_GameManager.Instance.SaveData();
        // Saves first, then loads the scene at build index 1.
        RFR_LoadManager.Instance.LoadLevel( 1 );
    }

    private void RestartLevel(UIButton sender)
    {
        UI.instance.playSound(UI.instance.buttonClick);
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = _fixedDeltaTime;

        _restartButton.disabled = true;
        _muteButton.disabled = true;
        _mainMenuButton.disabled = true;
        _pauseButton.disabled = true;
        _musicMuteButton.disabled = true;

        UpdateSoundMute();
        RFR_GameManager.Instance.SaveData();
        // Reloads the scene that is currently loaded.
        RFR_LoadManager.Instance.LoadLevel(Application.loadedLevel);
    }

    private void UpdateSoundMute()
    {
        RFR_GameManager.Instance.gameSaveData.isSoundFXMute = _muteButton.selected;
        if (!_muteButton.selected)
            SoundFX.UnMute();
        else
            SoundFX.Mute();
    }

    void OnDestroy()
    {
        // The null checks cover the case where the component is destroyed before Start has created
        // the buttons.
        if (_pauseButton != null)
            _pauseButton.destroy();
        if (_mainMenuButton != null)
            _mainMenuButton.destroy();
        if (_muteButton != null)
            _muteButton.destroy();
        if (_restartButton != null)
            _restartButton.destroy();
        if (_musicMuteButton != null)
            _musicMuteButton.destroy();
        if (_pausedSprite != null)
            _pausedSprite.destroy();

        // The static events would otherwise keep calling Show and Hide on this destroyed
        // component.
        RFR_Messager.EventGameStarted -= Show;
        RFR_Messager.EventKnockedByTiger -= Hide;

        _gameLevel.LevelSummary.LevelSummaryStarted -= Hide;
    }
}
