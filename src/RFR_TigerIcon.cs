/*
 * Draws an off-screen indicator for this object: a sprite at a fixed x and clamped height, with a
 * two-digit distance to the player and a "ft" label. Start prebuilds hidden text instances for
 * every digit in each slot, and UpdatePosition toggles which ones show. DrawSprite runs shortly
 * after game start or when the object leaves the camera view, repositioning each frame until the
 * renderer is visible again or Hide clears _enabled, then hides everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class RFR_TigerIcon : MonoBehaviour
{
    public float    fadeTime            = 0.5f;             // time to fade to a new location

    public float    lowerScreenLimit    = 0.2f;             // lower screen limit
    public float    upperScreenLimit    = 0.8f;             // upper screen limit
    public float    spriteXOffset;
    public int      textPixelOffset;
    public int      characterPixelOffset;
    public int      TextYPixelOffset;
    public int      fPixelOffset;

    private         bool            _enabled        = true;

    /// <summary>
    /// Digits shown now and those shown last frame, used to hide the previous pair before showing
    /// the new one.
    /// </summary>
    private         int      leftDigit;
    private         int      oldLeftDigit;
    private         int      rightDigit;
    private         int      oldRightDigit;

    private         float               uiScale = 1.0f;         // scaleToWidthHeight
    private         Transform           _transform;
    private         Transform           _playerTransform;
    private         RFR_GameLevel       _gameLevel;
    private         UIText              text;
    private         UITextInstance      textInstance;
    private         UISprite            sprite;
    /// <summary>
    /// One entry per digit 0–9, each with a ready text instance for the tens slot and one for the
    /// units slot.
    /// </summary>
    private         IconText[]          iconTexts = new IconText[10];

    struct  IconText
    {
        public UITextInstance leftCharacter;
        public UITextInstance rightCharacter;
    }
    

    void Start()
    {
        _gameLevel      = GameObject.FindObjectOfType(typeof(RFR_GameLevel)) as RFR_GameLevel;
        uiScale       = UI.instance.scaleFactor;    //scaleToWidthHeight
        _transform      = transform;
        _playerTransform = (GameObject.FindObjectOfType(typeof(RFR_PlayerController)) as RFR_PlayerController).transform;

        RFR_Messager.EventGameStarted += OnGameStart;
        _gameLevel.LevelSummary.LevelSummaryStarted += Hide;
        RFR_Messager.EventKnockedByTiger  += Hide;

        text = new UIText(UIToolkitManager.instance.uiToolKitMiddleGround, "Hobo_24", "Hobo_24_0.png");
        textInstance = text.addTextInstance("ft", 0f, 0f, uiScale);
        textInstance.hidden = true;

        for (int i = 0; i<10; i++)
        {
            iconTexts[i].leftCharacter = text.addTextInstance(i.ToString(), 0f, 0f, uiScale);
            iconTexts[i].leftCharacter.hidden = true;
            iconTexts[i].rightCharacter = text.addTextInstance(i.ToString(), 0f, 0f, uiScale);
            iconTexts[i].rightCharacter.hidden = true;
        }

        // A blank tens character, so distances under 10 show a single digit, e.g. 7 rather than
        // 07.
        iconTexts[0].leftCharacter.text = " ";

        sprite = UIToolkitManager.instance.uiToolKitBackground.addSprite("TigerIndicator.png", 0, 0); // load the sprite
        sprite.centerize(); // centerize the pivot

        sprite.localScale = new Vector3(uiScale, uiScale, uiScale);
        sprite.hidden = true;
    }

    IEnumerator DrawSprite()
    {
        // show the sprite
        UpdatePosition();
        FadeInText();
        
        // The first UpdatePosition and fade-in run before this check, so the icon appears at once;
        // the loop then lasts while the object is off screen.
        while (!renderer.isVisible)
        {
            UpdatePosition();
            if (!_enabled){ break;}
            yield return null;
        }
        FadeOutText();
    }
    

    void FadeInText()
    {
        sprite.hidden = false;
        textInstance.hidden = false;
    }
    
    void FadeOutText()
    {
        sprite.hidden = true;
        textInstance.hidden = true;
        // Hides the digit pair shown last, which the indices still point to.
        iconTexts[rightDigit].rightCharacter.hidden = true;
        iconTexts[leftDigit].leftCharacter.hidden = true;
    }

    // update the position of the sprite while it's fading in or out
    void UpdatePosition()
    {
        // translate the world position to screen position
        Vector3 screenPoint = Camera.mainCamera.WorldToScreenPoint(_transform.position);

        // limit the position to the top or bottom part of the screen
        screenPoint.y = Mathf.Clamp(screenPoint.y, Screen.height * lowerScreenLimit, Screen.height * upperScreenLimit);

        // Distance ahead of the player less 3 units, then clamped to 0–99 so it fits two digits.
        float distanceToVictim = _transform.position.x - _playerTransform.position.x - 3.0f;

        distanceToVictim = Mathf.Clamp(distanceToVictim,0.0f,99.0f);

        // Splits into tens and units: 47.6 gives 4 and 7, while 150 clamps to 99, giving 9 and 9.
        leftDigit = (int)(distanceToVictim/10f);
        rightDigit = (int)(distanceToVictim%10);

        leftDigit  = Mathf.Clamp(leftDigit,0,9);
        rightDigit = Mathf.Clamp(rightDigit,0,9);

        iconTexts[oldLeftDigit].leftCharacter.hidden = true; //turning off the previous digit
        iconTexts[leftDigit].leftCharacter.hidden = false; //showing the new digit

        iconTexts[oldRightDigit].rightCharacter.hidden = true; //turning off the previous digit
        iconTexts[rightDigit].rightCharacter.hidden = false; //showing the new digit

        oldLeftDigit = leftDigit;
        oldRightDigit = rightDigit;

        // get the x position and translate y (top left origin -> bottom left origin)
        float x = Mathf.RoundToInt(spriteXOffset * Screen.width);
        // Converts the bottom-left screen origin to a top-left one; the sprite then takes -y, as
        // positions downward are negative.
        float y = Screen.height - screenPoint.y;

        sprite.localPosition = new Vector3(x, -y, 0.0f);
        
        // The text is offset from the sprite by pixel amounts scaled by uiScale.
        y -= TextYPixelOffset * uiScale;
        x += textPixelOffset * uiScale;

        // The label's two characters go at x plus fPixelOffset and characterPixelOffset; the tens
        // and units digits go at x minus two and one characterPixelOffset, all scaled by uiScale.
        textInstance                            .textSpriteAtIndex(0).localPosition = new Vector3(x+fPixelOffset*uiScale, -y, 0.0f);
        textInstance                            .textSpriteAtIndex(1).localPosition = new Vector3(x+characterPixelOffset*uiScale, -y, 0.0f);
        iconTexts[leftDigit].leftCharacter      .textSpriteAtIndex(0).localPosition = new Vector3(x-characterPixelOffset*uiScale*2.0f, -y, 0.0f);
        iconTexts[rightDigit].rightCharacter    .textSpriteAtIndex(0).localPosition = new Vector3(x-characterPixelOffset*uiScale, -y, 0.0f);
    }

    void OnBecameVisible()
    {

    }

    void OnBecameInvisible()
    {
        // Drawing starts only while Hide has not been called and the GameObject is active.
        if(_enabled == true && this.gameObject.active == true) // start drawing the sprite in the new position
        { 
            StartCoroutine(DrawSprite());
        }
    }

    void OnGameStart()
    {
        StartCoroutine(OnGameStartCoroutine());
    }

    IEnumerator OnGameStartCoroutine()
    {
        // Waits 0.1 seconds after game start before the first draw.
        yield return StartCoroutine(WaitABit());
        StartCoroutine(DrawSprite());
    }

    IEnumerator WaitABit()
    {
        yield return new WaitForSeconds(0.1f);
    }

    void Hide()
    {
        // Clearing this ends a running DrawSprite loop on its next frame and keeps
        // OnBecameInvisible from starting a new one.
        _enabled= false;
    }

    void OnDestroy()
    {
        // Removes the static messager handlers so they stop calling this destroyed component.
        RFR_Messager.EventGameStarted -= OnGameStart;
        RFR_Messager.EventKnockedByTiger  -= Hide;
    }
}
