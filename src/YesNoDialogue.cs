/*
 * Shows a yes/no prompt with an optional countdown and runs the callback for the chosen answer.
 * Start builds the buttons and labels hidden, so AskQuestion must come after Start. AskQuestion
 * draws the question through the message box manager, stores the callbacks and unhides the
 * controls. A button press, or the countdown running out, hides everything, clears the message and
 * calls the stored callback. HideUI fires when the prompt appears and ShowUI when it goes, so
 * listeners can hide other UI in the meantime.
 */
using System;
using System.Collections;
using UnityEngine;

public class YesNoDialogue : MonoBehaviour
{
    public GameObject messageBoxPrefab;

    public float x;
    public float y;
    public float offset;

    public string buttonTexture;
    public string buttonHighlightTexture;

    public float yOffset;

    public string yesText = "Yes";
    public string noText = "No";

    //UI
    private UIText _uiText;
    private UITextInstance _countdownUIText;
    private UIButton _yesButton;
    private UIButton _noButton;
    private UITextInstance _yesUIText;
    private UITextInstance _noUIText;

    private Action _YesMethod;
    private Action _NoMethod;

    float _uiScale;


    public event Action HideUI;
    public event Action ShowUI;

    private void Start()
    {
        var msgBox = Instantiate(messageBoxPrefab);

        _uiScale = UI.instance.scaleFactor;
        
        // Text will be centred within the middle ground
        _uiText = new UIText(UIToolkitManager.instance.uiToolKitMiddleGround, "Hobo_24", "Hobo_24_0.png");

        // x and y are ratios of the screen, while offset is in pixels scaled by the UI scale: with
        // an 800 pixel width, x 0.5, offset 100 and scale 1, Yes sits at 300 and No at 500.
        int _y = Mathf.RoundToInt(Screen.height * y);
        int _yesx = Mathf.RoundToInt(Screen.width * x - offset*_uiScale);
        int _nox = Mathf.RoundToInt(Screen.width * x + offset*_uiScale);

        // Create a new ui button
        _yesButton = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, buttonTexture, buttonHighlightTexture, _yesx, _y, 0);
        _yesButton.centerize();
        _yesButton.localPosition = new Vector3(_yesx, -_y, 0);
        _yesButton.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        _yesButton.onTouchUpInside += OnPressedYes;
        _yesButton.hidden = true;

        _noButton = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, buttonTexture, buttonHighlightTexture, _nox, _y, 0);
        _noButton.centerize();
        _noButton.localPosition = new Vector3(_nox, -_y, 0);
        _noButton.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        _noButton.onTouchUpInside += OnPressedNo;
        _noButton.hidden = true;

        _yesUIText = _uiText.addTextInstance(yesText, _yesx, _y, _uiScale, 0, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
        _yesUIText.hidden = true;
        
		_noUIText = _uiText.addTextInstance(noText, _nox, _y, _uiScale, 0, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		_noUIText.hidden = true;

        // The countdown label is centred horizontally, and yOffset, scaled like the buttons,
        // shifts it away from the button row.
        _countdownUIText = _uiText.addTextInstance(" ", Screen.width / 2, _y + yOffset * _uiScale, _uiScale, 0, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
        _countdownUIText.hidden = true;
    }

    public void AskQuestion(string question, Action yesMethod, Action noMethod)
    {
        // A time of 0 means no countdown, so the prompt waits until a button is pressed.
        AskQuestion(question, yesMethod, noMethod, 0);
    }

    public void AskQuestion(string question, Action yesMethod, Action noMethod, int time)
    {
        RFR_MessageBoxManager.Instance.DrawMessage(question, MessagePosition.atLeftEdge);
        // An earlier question's countdown must not answer this one.
        StopCountdown();
        if (time > 0)
            StartCoroutine(CountDown(question, time));

        _YesMethod = yesMethod;
        _NoMethod = noMethod;
        FadeIn();
    }


    private void FadeIn()
    {
        _noButton.hidden = false;
        _yesButton.hidden = false;
        _noUIText.hidden = false;
        _yesUIText.hidden = false;
        _countdownUIText.hidden = false;
        // HideUI is raised on showing, which lets other screens step aside while the question is
        // open.
        if (HideUI != null) HideUI();
    }

    private void FadeOut()
    {
        _noButton.hidden = true;
        _yesButton.hidden = true;
        _noUIText.hidden = true;
        _yesUIText.hidden = true;
        _countdownUIText.hidden = true;
        RFR_MessageBoxManager.Instance.ClearMessage();
        if (ShowUI != null) ShowUI();

    }

    IEnumerator CountDown(string message, int time)
    {
        // Each number is shown for one second: a time of 3 shows 3, 2 and 1, and after about three
        // seconds the answer is taken as No.
        while (time > 0)
        {
            _countdownUIText.text = time.ToString();
            time--;
            yield return new WaitForSeconds(1);
        }

        StopCountdown();
        // Running out of time takes the same path as pressing No, with no sender.
        OnPressedNo(null);
    }

    void StopCountdown()
    {
        // This stops every coroutine on this component; CountDown is the only one it starts.
        StopAllCoroutines();
        _countdownUIText.clear();
    }

    private void OnPressedYes(UIButton sender)
    {
        // The countdown is stopped before anything else, so a timer cannot answer after the user
        // has. The callback runs last, so it can open a new question without FadeOut hiding it.
        StopCountdown();
        FadeOut();
        if (_YesMethod != null) _YesMethod();
    }

    private void OnPressedNo(UIButton sender)
    {
        StopCountdown();
        FadeOut();
        if (_NoMethod != null) _NoMethod();
    }
}
