/*
 * Shows a progress bar of the player's button-mash force. Start builds the hidden bar from
 * screen-fraction positions and subscribes to events; game start shows it and starts a per-frame
 * update coroutine, while a tiger knockdown or the level summary hides it and stops that
 * coroutine.
 */
using UnityEngine;
using System.Collections;


public class RFR_PlayerSpeedometer : MonoBehaviour 
{
    public string    borderSpriteName;
    public string    barSpriteName;

    public float     barXPos;
    public float     barYPos;

    public float     borderXPos;
    public float     borderYPos;

    public float     speedMax;

    private UIProgressBar           _uiProgressBar;
    private RFR_PlayerController    _playerController;
    private RFR_GameLevel           _gameLevel;
    private float                   _uiScale;

    void Start()
    {
        _gameLevel = RFR_GameLevel.instance;
        _uiScale = UI.instance.scaleFactor;

        // Positions are fractions of the screen size: barXPos 0.1 on a 1024-pixel-wide screen
        // gives 102 pixels.
        int barXPixelPos    = (int)(barXPos    * Screen.width);
        int barYPixelPos    = (int)(barYPos    * Screen.height);
        int borderXPixelPos = (int)(borderXPos * Screen.width);
        int borderYPixelPos = (int)(borderYPos * Screen.height);

        _uiProgressBar = UIProgressBar.create(UIToolkitManager.instance.uiToolKitMiddleGround, barSpriteName, borderSpriteName, barXPixelPos, barYPixelPos, borderXPixelPos, borderYPixelPos, false);
        _uiProgressBar.localScale = new Vector3(_uiScale, _uiScale, _uiScale); // scale it

        _uiProgressBar.hidden = true;
        _uiProgressBar.resizeTextureOnChange = true;

        _playerController = GetComponent<RFR_PlayerController>();

        RFR_Messager.EventGameStarted  += Show;
        RFR_Messager.EventKnockedByTiger  += Hide;
        _gameLevel.LevelSummary.LevelSummaryStarted += Hide;

    }

    public void Show()
    {
        _uiProgressBar.hidden = false;
        StartCoroutine(UpdateValue());
    }

    public void Hide()
    {
        _uiProgressBar.hidden = true;
        // Stops every coroutine on this component, which ends the UpdateValue loop.
        StopAllCoroutines();
    }

    IEnumerator UpdateValue()
    {
        while (true)
        {
            // Force over speedMax gives the fill fraction, e.g. 30 over 60 gives 0.5.
            float speedPercentage = _playerController.ButtonMashForce / speedMax;
            _uiProgressBar.value = speedPercentage;
            yield return null;
        }

    }

    void OnDestroy()
    {
        // Detaches from the static messager events so they stop calling this destroyed component.
        RFR_Messager.EventGameStarted -= Show;
        RFR_Messager.EventKnockedByTiger  -= Hide;
    }

}
