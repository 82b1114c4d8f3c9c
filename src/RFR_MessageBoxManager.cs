/*
 * Shows one on-screen message box with body text and an optional heading, fading them in and out
 * over half a second. The fades are timed with Time.realtimeSinceStartup, so they advance even
 * while Time.timeScale is zero. ShowMessage posts a timed message that is refused while another is
 * visible and clears itself after its length, unless a DrawMessage call has since taken over the
 * box. The DrawMessage overloads replace whatever is shown and stay until ClearMessage is called.
 * _isBusy is raised by the fade-in and lowered only when a clear fade finishes.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// This class handles textual display of messages during the level.
/// </summary>
public class RFR_MessageBoxManager : MonoBehaviour
{
    public string messageBoxTexture;
    public float messageBoxYPos;
    public float messageBoxXSize;
    public float messageBoxYSize;
    public float messageTextXPos;
    public float messageTextXPosLeftEdge;
    public float messageTextWrapWidth;
    public float messageTextWrapWidthAtEdge;
    public float lineHeight;
    public int textYOffset;

    private UISprite gameMessageBox;
    private UIText gameMessageText;
    private UITextInstance gameMessageInstance;
    private UITextInstance HeadingInstance;
    private float _uiScale;
    /// <summary>
    /// True when the text on screen came from a DrawMessage overload; a timed message checks it
    /// after its wait to decide whether to clear the box.
    /// </summary>
    private bool _isHighPriority = true;
    private static RFR_MessageBoxManager instance;
    public static RFR_MessageBoxManager Instance { get { return instance; } }
    /// <summary>
    /// Gates ShowMessage from the start of a fade-in until the end of ClearMessageCo.
    /// </summary>
    private bool _isBusy;
    /// <summary>
    /// Holds the running timed-message coroutine so the next ShowMessage can stop it.
    /// </summary>
    private Coroutine _showMessageCo;

    // line positions
    private float _lineTopY;
    private float _lineMiddleY;
    private float _lineBottomY;

    // this is to bring this out of thr scheduler
    void Awake()
    {
        // Set in Awake so that other scripts can already reach Instance in their own Start.
        instance = this;
    }

    void Start()
    {
        _uiScale = UI.instance.scaleFactor;
        // lineHeight is scaled in place, and the box height and the line positions below all use
        // this scaled value.
        lineHeight *= _uiScale;
        gameMessageText = new UIText(UIToolkitManager.instance.uiToolKitMiddleGround, "Hobo_24", "Hobo_24_0.png");
        gameMessageText.wrapMode = UITextLineWrapMode.MinimumLength;
        gameMessageText.lineWrapWidth = messageTextWrapWidth * Screen.width;

        // sprite
        int posY = Mathf.RoundToInt(Screen.height * messageBoxYPos);
        gameMessageBox = UIToolkitManager.instance.uiToolKitBackground.addSprite(messageBoxTexture, 0, 0, 0, true);
        gameMessageBox.localPosition = new Vector3((Screen.width / 2), -posY, 0);
        // The box is three scaled lines tall: with lineHeight 20 and scale 2, the height is 40 × 3
        // = 120 pixels.
        gameMessageBox.setSize(Mathf.Round(messageBoxXSize * Screen.width), lineHeight * 3.0f);
        gameMessageBox.color = Color.white.Transparent();
        gameMessageBox.hidden = true;

        // text

        gameMessageInstance = gameMessageText.addTextInstance(" ", 0, 0, _uiScale, 0);
        gameMessageInstance.hidden = true;
        HeadingInstance = gameMessageText.addTextInstance(" ", 0, 0, _uiScale, 0);
        HeadingInstance.hidden = true;

        // set out line heights
        _lineTopY = -gameMessageBox.localPosition.y - (lineHeight * 1.5f) + textYOffset;
        _lineMiddleY = -gameMessageBox.localPosition.y - (lineHeight * 0.5f);
    }

    public void ShowMessage(string message, float length)
    {
        // The message is dropped, not queued, while another is shown or still fading out.
        if (_isBusy)
            return;

        _isHighPriority = false;

        // An earlier timed message's wait may still run after an early clear; it must not clear this one.
        StopCoroutine(_showMessageCo);
        _showMessageCo = StartCoroutine(ShowMessageCoroutine(message, length));
    }

    private IEnumerator ShowMessageCoroutine(string message, float length)
    {
        float posX = Mathf.RoundToInt(Screen.width * messageTextXPos);
        float messageWrap = messageTextWrapWidth;

        gameMessageInstance.alignMode = UITextAlignMode.Left;
        gameMessageText.lineWrapWidth = messageWrap * Screen.width;
        gameMessageInstance.xPos = posX;
        gameMessageInstance.yPos = _lineMiddleY;
        gameMessageInstance.clear();
        gameMessageInstance.text = message;

        // The wait starts at the same time as the fade-in. WaitForSeconds uses scaled time, so it
        // stalls while Time.timeScale is 0.
        StartCoroutine(DrawMessageCo(false));

        yield return new WaitForSeconds(length);

        // clear the message only if not priority message
        if (!_isHighPriority)
        {
            // Started by name so that the StopCoroutine("ClearMessageCo") in DrawMessageCo can
            // cancel it.
            StartCoroutine("ClearMessageCo");
        }

    }

    public void DrawMessage(string message)
    {
        // DrawMessage does not check _isBusy: it overwrites any message shown and stops a pending
        // timed message from clearing it.
        _isHighPriority = true;
        float posX = Mathf.RoundToInt(Screen.width * messageTextXPos);

        gameMessageText.lineWrapWidth = messageTextWrapWidth * Screen.width;
        gameMessageInstance.xPos = posX;
        gameMessageInstance.yPos = _lineTopY;
        gameMessageInstance.clear();
        gameMessageInstance.text = message;

        StartCoroutine(DrawMessageCo(false));
    }

    public void DrawMessage(string message, MessagePosition position)
    {
        _isHighPriority = true;
        float posX = 0;
        float posY = 0;
        float wrapWidth = 0;

        // A position with no case here leaves posX, posY and the wrap width at 0.
        switch (position)
        {
            case MessagePosition.atLeftEdge:
                posX = Mathf.RoundToInt(Screen.width * messageTextXPosLeftEdge);
                posY = _lineTopY;
                wrapWidth = messageTextWrapWidthAtEdge;
                gameMessageInstance.alignMode = UITextAlignMode.Left;
                break;
            case MessagePosition.roomForButton:
                posX = Mathf.RoundToInt(Screen.width * messageTextXPos);
                posY = _lineTopY;
                wrapWidth = messageTextWrapWidth;
                gameMessageInstance.alignMode = UITextAlignMode.Left;
                break;
            case MessagePosition.centred:
                posX = Mathf.RoundToInt(Screen.width / 2);
                posY = _lineTopY;
                wrapWidth = messageTextWrapWidth;
                gameMessageInstance.alignMode = UITextAlignMode.Center;
                break;
        }
        gameMessageText.lineWrapWidth = wrapWidth * Screen.width;
        gameMessageInstance.xPos = posX;
        gameMessageInstance.yPos = posY;
        gameMessageInstance.clear();
        gameMessageInstance.text = message;

        StartCoroutine(DrawMessageCo(false));
    }

    public void DrawMessage(string heading, string message, MessagePosition position)
    {
        _isHighPriority = true;

        float posX = 0;
        float wrapWidth = 0;

        // Only two positions are handled here; any other position, centred included, leaves posX
        // and wrapWidth at 0.
        switch (position)
        {
            case MessagePosition.atLeftEdge:
                posX = Mathf.RoundToInt(Screen.width * messageTextXPosLeftEdge);
                wrapWidth = messageTextWrapWidthAtEdge;
                break;
            case MessagePosition.roomForButton:
                posX = Mathf.RoundToInt(Screen.width * messageTextXPos);
                wrapWidth = messageTextWrapWidth;
                break;
        }
        gameMessageText.lineWrapWidth = wrapWidth * Screen.width;
        gameMessageInstance.xPos = posX;
        // With a heading, the body moves to the middle line and the heading takes the top line.
        gameMessageInstance.yPos = _lineMiddleY;
        gameMessageInstance.clear();
        gameMessageInstance.text = message;

        HeadingInstance.xPos = posX;
        HeadingInstance.yPos = _lineTopY;
        HeadingInstance.clear();
        HeadingInstance.text = heading;

        StartCoroutine(DrawMessageCo(true));
    }

    /// <summary>
    /// Fades the box and text in. The heading is tinted orange only when hasHeading is true, and it
    /// is made visible only in that case.
    /// </summary>
    IEnumerator DrawMessageCo(bool hasHeading)
    {
        // ClearMessageCo is always started by name, so this stops any clear fade still running.
        StopCoroutine("ClearMessageCo");
        _isBusy = true;
        gameMessageBox.hidden = false;
        gameMessageInstance.hidden = false;
        if (hasHeading)
            HeadingInstance.hidden = false;
        float timer = 0;
        float deltaTime = 0;
        float currentTime = Time.realtimeSinceStartup;
        float oldTime = currentTime;

        // The first pass has a zero delta and so starts at alpha 0. The timer is clamped at 0.5
        // and alpha is timer × 2, so after 0.25 real seconds the alpha is 0.5, and the loop ends
        // at full opacity.
        while (timer < 0.5f)
        {
            currentTime = Time.realtimeSinceStartup;
            deltaTime = currentTime - oldTime;
            timer += deltaTime;
            timer = Mathf.Clamp(timer, 0, 0.5f);
            gameMessageBox.color = new Color(1.0f, 1.0f, 1.0f, timer * 2.0f);
            gameMessageInstance.setColorForAllLetters(new Color(1, 1, 1, timer * 2.0f));
            if (hasHeading)
                HeadingInstance.setColorForAllLetters(new Color(1.0f, 0.75f, 0.3f, timer * 2.0f));

            oldTime = currentTime;
            yield return null;
        }
    }

    public void ClearMessage()
    {
        StartCoroutine("ClearMessageCo");
    }
    /// <summary>
    /// Mirrors the fade-in with alpha 1 - timer × 2. At the end it clears the text, hides every
    /// element and lowers _isBusy so ShowMessage works again.
    /// </summary>
    IEnumerator ClearMessageCo()
    {
        float currentTime = Time.realtimeSinceStartup;
        float timer = 0;
        float oldTime = Time.realtimeSinceStartup;
        float deltaTime = 0;

        while (timer < 0.5f)
        {
            currentTime = Time.realtimeSinceStartup;
            deltaTime = currentTime - oldTime;
            timer += deltaTime;
            timer = Mathf.Clamp(timer, 0, 0.5f);
            gameMessageBox.color = new Color(1.0f, 1.0f, 1.0f, (1.0f - (timer * 2.0f)));
            gameMessageInstance.setColorForAllLetters(new Color(1, 1, 1, 1 - (timer * 2.0f)));
            // The heading is only faded if it is visible, which is only the case after the heading
            // overload of DrawMessage.
            if (!HeadingInstance.hidden)
                HeadingInstance.setColorForAllLetters(new Color(1.0f, 0.75f, 0.3f, 1 - (timer * 2.0f)));
            oldTime = currentTime;
            yield return null;
        }

        // clear message after
        gameMessageInstance.clear();
        gameMessageBox.hidden = true;
        gameMessageInstance.hidden = true;
        HeadingInstance.hidden = true;
        _isBusy = false;
    }

    void OnDestroy()
    {
        // Clears the shared text and destroys the box sprite created in Start.
        gameMessageInstance.clear();
        gameMessageBox.destroy();
    }
}
