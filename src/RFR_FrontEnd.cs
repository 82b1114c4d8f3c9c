/*
 * Drives a Unity front-end menu. Start lays out the title letters, the main-menu buttons, the
 * options toggles, a message box and a comic grid, mostly hidden or parked below the screen, then
 * wires button and level-select events. Update wobbles the title and runs a small state machine
 * whose per-frame, enter and exit handlers sit in arrays indexed by the state enum. Handlers only
 * request a state through GotoState, PushState or PopState; Update then calls ChangeState, whose
 * exit and enter methods start tweens that slide or fade widgets. Level choices become scene
 * indices for the load manager.
 */
using UnityEngine;
using System.Collections;
using Easing;
using System.Collections.Generic;

public class RFR_FrontEnd : MonoBehaviour {

    /// <summary>
    /// Read as a 3 by 2 grid in LayoutComicsButtons, which indexes entries 0 to 5, so the array
    /// needs at least six elements; lock state, UI widgets and unlock counts are written into each
    /// entry there.
    /// </summary>
    public ComicButton[] comicButtons;

    /// <summary>
    /// Its ShowUI and HideUI events are bound in Start to OptionEnter and OptionExit, so the
    /// dialogue can show or hide the options widgets without going through the state machine.
    /// </summary>
    public YesNoDialogue yesOrNoDialogue;

    /// <summary>
    /// Shown on entering the options state and hidden when it is left.
    /// </summary>
    public QualitySelector qualitySelector;

    public string[] credits;

    /// <summary>
    /// Initialised in Start with this object; its chapter and level events feed currentChapter, the
    /// state stack and scene loading.
    /// </summary>
    public UILevelSelect uiLevelSelect;

    /// <summary>
    /// Values double as indices into the three handler arrays, and initial (0) is the start state
    /// because currentState and desiredState both default to it.
    /// </summary>
    public enum state
    {
        initial,
        mainMenu,
        options,
        chapterSelectMenu,
        levelSelectMenu,
        levelSelectTurboMenu,
        comicsMenu,
        credits
    }

    delegate void stateMethod();
    /// <summary>
    /// States to return to when Back is pressed: PushState saves the current state and PopState
    /// restores the top one. The 5 is only the starting capacity.
    /// </summary>
    Stack<state> stateStack = new Stack<state>(5);
    /// <summary>
    /// currentState is the state whose handlers are active and desiredState the one requested. They
    /// differ only between a request and the ChangeState call at the end of the next Update, and
    /// while they differ every further request is ignored.
    /// </summary>
    state currentState;
    state desiredState;
    /// <summary>
    /// Per-frame, enter and exit handlers, one slot per state value; a null slot means that state
    /// does nothing at that point.
    /// </summary>
    stateMethod[] stateMethods;
    stateMethod[] enterStateMethods;
    stateMethod[] exitStateMethods;

    /// <summary>
    /// Chapter index from the last chapter button press, read by the level-select enter and exit
    /// methods and by the scene-index sums.
    /// </summary>
    int currentChapter;

    /// <summary>
    /// Passed to UIRelative.xPercentFrom from the left for Play and the option toggles, and from
    /// the right for Options.
    /// </summary>
    public float mainMenuButtonsDistanceFromSide;
    /// <summary>
    /// Passed to UIRelative.yPercentFrom from the bottom to get the height the main buttons slide
    /// up to.
    /// </summary>
    public float mainMenuButtonDistanceFromBottom;

    /// <summary>
    /// Fraction of screen width for the Back button's x; backButtonY is the fraction of screen
    /// height it slides to when shown.
    /// </summary>
    public float backButtonX;
    public float backButtonY;

    /// <summary>
    /// Fraction of screen height shared by every title letter.
    /// </summary>
    public float titleHeight;

    /// <summary>
    /// messageBoxY and messageBoxXSize are fractions of screen height and width; messageBoxYSize is
    /// a pixel height multiplied by uiScale.
    /// </summary>
    public float messageBoxY;
    public float messageBoxXSize;
    public int messageBoxYSize;

    /// <summary>
    /// wobblePeriod multiplies elapsed time inside Sin, so larger values make the title wobble
    /// faster; wobbleScale is the peak fraction by which each letter's scale leaves 1, giving 0.95
    /// to 1.05 with the defaults.
    /// </summary>
    public float wobblePeriod = 8f;
    public float wobbleScale = 0.05f;
    /// <summary>
    /// Seconds accumulated in Update to drive the wobble.
    /// </summary>
    float _wobbleTime;

    /// <summary>
    /// Each letter's x as a fraction of screen width, turned into pixels in LayoutTitle.
    /// </summary>
    public float rXPos;
    public float uXPos;
    public float nXPos;
    public float fXPos;
    public float aXPos;
    public float tXPos;
    public float t2XPos;
    public float yXPos;
    public float r2XPos;
    public float u2XPos;
    public float n2XPos;

    public string easyModeText;

    /// <summary>
    /// Fraction of screen height for the easy-mode toggle row; the sound and music toggles stack
    /// above it.
    /// </summary>
    public float easyModeY;

    public float muteY;

    public AudioSource music;

    /// <summary>
    /// Pixel x of the first comic column before scaling by uiScale.
    /// </summary>
    public float comicButtonXOffset;

    /// <summary>
    /// Y used to park buttons below the screen; set in LayoutButtons from the screen height and the
    /// Play button height.
    /// </summary>
    float _bottomOfScreen;

    UITextInstance tapScreenText;
    UITextInstance comicButtonText;
    /// <summary>
    /// Shared font object that every text instance in this menu is added to.
    /// </summary>
    UIText messageText;

    UIButton buttonPlay;
    UIButton buttonOptions;
    UIButton buttonStartGame;
    UIButton buttonBack;
    UIButton buttonComics;
    UIButton buttonCredits;
    UISprite messageBox;

    UIToggleButton toggleEasyMode;
    UITextInstance easyModeUIText;

    UIToggleButton mute;
    UIToggleButton muteMusic;

    UISprite r, u, n, f, a, t, t2, y, r2, u2, n2;

    /// <summary>
    /// Copied from UI.instance.scaleFactor in Start and applied to nearly every widget's scale and
    /// spacing.
    /// </summary>
    float uiScale;

    void Start()
    {
        // Initialises the game once if this is the first scene to run, so save data exists before
        // the layout reads it.
        if (!RFR_GameManager.Instance.gameInitialised)
        {
            RFR_GameManager.Instance.InitialiseGame();
        }

        // Order matters: LayoutButtons creates messageText, buttonBack and messageBox, which
        // LayoutComicsButtons and LayoutIntroText then use, and the handler arrays must exist
        // before the first Update.
        uiScale = UI.instance.scaleFactor;
        SetupStateMachine();
        LayoutButtons();
        LayoutComicsButtons();
        LayoutTitle();
        LayoutIntroText();

        uiLevelSelect.Initialise(this);
        // Chapter and level presses arrive as integer ids from uiLevelSelect.
        uiLevelSelect.ChapterButtonPressed += OnChapterButtonPressed;
        uiLevelSelect.ChapterTurboButtonPressed += OnChapterTurboButtonPressed;
        uiLevelSelect.LevelButtonPressed += OnLevelButtonPressed;
        uiLevelSelect.LevelTurboButtonPressed += OnLevelTurboButtonPressed;

        // Registered so the Music mute calls from the options toggle reach this source; OnDestroy
        // deregisters it.
        Music.RegisterMusic(music);
        music.Play();

        RFR_LoadManager.Instance.FadeIn();

        // OptionExit and OptionEnter also run from the state machine, so the options widgets can
        // be shown or hidden by either path.
        yesOrNoDialogue.HideUI += OptionExit;
        yesOrNoDialogue.ShowUI += OptionEnter;        
    }

    void LayoutIntroText()
    {
         // Centred at half the width and two thirds of the way down, since Screen.height / 1.5 is
         // two thirds of the height.
         messageText.alignMode = UITextAlignMode.Center;
        tapScreenText = messageText.addTextInstance("Tap Screen to Start",
                                                    Screen.width / 2,
                                                    Screen.height / 1.5f,
                                                    uiScale,
                                                    5);
    }

    void LayoutTitle()
    {
        // Each letter goes at its own fraction of screen width and the shared title height; rXPos
        // 0.1 on a 1024-pixel-wide screen gives x 102.
        int yPos = Mathf.RoundToInt(titleHeight * Screen.height);

        int xPos = Mathf.RoundToInt(rXPos * Screen.width);
        r = UIToolkitManager.instance.uiToolKitBackground.addSprite("R.png", xPos, yPos, 0);
        
		xPos = Mathf.RoundToInt(uXPos * Screen.width);
		u = UIToolkitManager.instance.uiToolKitBackground.addSprite("u.png", xPos, yPos, 0);
		
		xPos = Mathf.RoundToInt(nXPos * Screen.width);
		n = UIToolkitManager.instance.uiToolKitBackground.addSprite("n.png", xPos, yPos, 0);
		
		xPos = Mathf.RoundToInt(fXPos * Screen.width);
		f = UIToolkitManager.instance.uiToolKitBackground.addSprite("F.png", xPos, yPos, 0);
		
		xPos = Mathf.RoundToInt(aXPos * Screen.width);
		a = UIToolkitManager.instance.uiToolKitBackground.addSprite("a.png", xPos, yPos, 0);
		
		xPos = Mathf.RoundToInt(tXPos * Screen.width);
		t = UIToolkitManager.instance.uiToolKitBackground.addSprite("t.png", xPos, yPos, 0);
		
		xPos = Mathf.RoundToInt(t2XPos * Screen.width);
		t2 = UIToolkitManager.instance.uiToolKitBackground.addSprite("t.png", xPos, yPos, 0);
		
		xPos = Mathf.RoundToInt(yXPos * Screen.width);
		y = UIToolkitManager.instance.uiToolKitBackground.addSprite("y.png", xPos, yPos, 0);
		
		xPos = Mathf.RoundToInt(r2XPos * Screen.width);
		r2 = UIToolkitManager.instance.uiToolKitBackground.addSprite("R.png", xPos, yPos, 0);
		
		xPos = Mathf.RoundToInt(u2XPos * Screen.width);
		u2 = UIToolkitManager.instance.uiToolKitBackground.addSprite("u.png", xPos, yPos, 0);
		
		xPos = Mathf.RoundToInt(n2XPos * Screen.width);
		n2 = UIToolkitManager.instance.uiToolKitBackground.addSprite("n.png", xPos, yPos, 0);

        // Centring the letters makes the per-frame scaling in Update stretch each one about its
        // middle rather than a corner.
        r.centerize();
        u.centerize();
        n.centerize();
        f.centerize();
        a.centerize();
        t.centerize();
        t2.centerize();
        y.centerize();
        r2.centerize();
        u2.centerize();
        n2.centerize();
    }

    void LayoutButtons()
    {
        // Created first because every text instance in the menu, including those added in
        // LayoutComicsButtons and LayoutIntroText, is added to this object.
        messageText = new UIText(UIToolkitManager.instance.uiToolKitMiddleGround, "Hobo_24", "Hobo_24_0.png");

        float xPosition = UIRelative.xPercentFrom(UIxAnchor.Left, mainMenuButtonsDistanceFromSide);

        buttonPlay = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, "Button_Play.png", "Button_Play_pressed.png", 0, 0);
        buttonPlay.onTouchUpInside += OnTouchUpInsidePlayButton;
        buttonPlay.centerize();
        buttonPlay.localScale = new Vector3(uiScale, uiScale, uiScale);

		// Y grows more negative downwards in this UI, so this sits one button height below the
		// screen: height 768 with a 100-pixel button gives -868. Every main button and Back start
		// here and return here when hidden.
		_bottomOfScreen = -Screen.height - buttonPlay.height;

        buttonPlay.localPosition = new Vector3(xPosition, _bottomOfScreen, 10);

        // yPos is a positive distance from the top; each widget is placed at -yPos.
        float yPos = Mathf.Round(Screen.height * easyModeY);

        toggleEasyMode = UIToggleButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, "Checkbox_Frame.png", "Checkbox_Tick.png", "Checkbox_Highlighted.png", 0, 0);
        toggleEasyMode.centerize();
        toggleEasyMode.localScale = new Vector3(uiScale, uiScale, uiScale);
        toggleEasyMode.localPosition = new Vector3(xPosition, -yPos, 0);
        // Options widgets start transparent and hidden; OptionEnter unhides them and fades their
        // colour to white.
        toggleEasyMode.color = Color.white.Transparent();
        toggleEasyMode.hidden = true;
        // Toggle states are loaded from save data so the options screen shows saved choices.
        toggleEasyMode.selected = RFR_GameManager.Instance.gameSaveData.isEasyModeOn;
        toggleEasyMode.onToggle += OnEasyModePressed;

        messageText.verticalAlignMode = UITextVerticalAlignMode.Middle;
        // The label starts right of the checkbox by two thirds of its scaled width: a 60-pixel
        // checkbox at scale 1 puts the text 40 pixels right.
        easyModeUIText = messageText.addTextInstance(easyModeText, xPosition + toggleEasyMode.width / 1.5f * uiScale, yPos, uiScale);
        easyModeUIText.setColorForAllLetters(Color.white.Transparent());
        easyModeUIText.hidden = true;

        // Each later toggle sits one scaled checkbox height higher as yPos shrinks; both steps use
        // the easy-mode checkbox height.
        yPos -= toggleEasyMode.height * uiScale;

        mute = UIToggleButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, "Button_Audio.png", "Button_Mute.png", "Button_Audio_pressed.png", 0, 0);
        mute.centerize();
        mute.localScale = new Vector3(uiScale, uiScale, uiScale);
        mute.localPosition = new Vector3(xPosition, -yPos, 0);
        mute.color = Color.white.Transparent();
        mute.hidden = true;
        mute.selected = RFR_GameManager.Instance.gameSaveData.isSoundFXMute;
        mute.onToggle += OnMutePressed;

        yPos -= toggleEasyMode.height * uiScale;

        muteMusic = UIToggleButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, "Button_Music.png", "Button_Music_mute.png", "Button_Music_pressed.png", 0, 0);
        muteMusic.centerize();
        muteMusic.localScale = new Vector3(uiScale, uiScale, uiScale);
        muteMusic.localPosition = new Vector3(xPosition, -yPos, 0);
        muteMusic.color = Color.white.Transparent();
        muteMusic.hidden = true;
        muteMusic.selected = RFR_GameManager.Instance.gameSaveData.isMusicMute;
        muteMusic.onToggle += OnMuteMusicPressed;

        // Options sits at the right-side offset; Comics and Credits then step left by the scaled
        // width of the button to their right.
        xPosition = UIRelative.xPercentFrom(UIxAnchor.Right, mainMenuButtonsDistanceFromSide);

        //Options
        buttonOptions = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, "Button_Options.png", "Button_Options_pressed.png", 0, 0);
        buttonOptions.onTouchUpInside += OnTouchUpInsideOptionsButton;
        buttonOptions.centerize();
        buttonOptions.localScale = new Vector3(uiScale, uiScale, uiScale);

        buttonOptions.localPosition = new Vector3(xPosition, _bottomOfScreen, 10);

        xPosition -= buttonOptions.width * uiScale;
		
		//Comics
        buttonComics = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, "Button_Comics.png", "Button_Comics_pressed.png", 0, 0);
        buttonComics.centerize();
        buttonComics.localScale = new Vector3(uiScale, uiScale, uiScale);
        buttonComics.localPosition = new Vector3(xPosition, _bottomOfScreen, 0);
        buttonComics.onTouchUpInside += OnTouchUpInsideComicsButton;

        xPosition -= buttonComics.width * uiScale;

        //Credits
        buttonCredits = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, "Button_Credits.png", "Button_Credits_pressed.png", 0, 0);
        buttonCredits.centerize();
        buttonCredits.localScale = new Vector3(uiScale, uiScale, uiScale);
        buttonCredits.localPosition = new Vector3(xPosition, _bottomOfScreen, 0);
        buttonCredits.onTouchUpInside += OnTouchUpInsideCreditsButton;


        //back
        xPosition = Mathf.Round(Screen.width * backButtonX);

        buttonBack = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, "Button_Back.png", "Button_Back_pressed.png", 0, 0);
        buttonBack.centerize();
        buttonBack.localScale = new Vector3(uiScale, uiScale, uiScale);
        buttonBack.onTouchUpInside += OnTouchUpInsideBackButton;
        buttonBack.localPosition = new Vector3(xPosition, _bottomOfScreen, 10);

        //message box
        yPos = Mathf.RoundToInt(Screen.height * messageBoxY);
        // The message box is centred horizontally, sized from screen fractions and uiScale, and
        // starts hidden and transparent until a menu state fades it in.
        messageBox = UIToolkitManager.instance.uiToolKitBackground.addSprite("MessageBox.png", 0, 0, 0);
        messageBox.centerize();
        messageBox.localPosition = new Vector3( Screen.width / 2, -yPos, 0);
        messageBox.setSize(Mathf.Round(messageBoxXSize * Screen.width), Mathf.Round(messageBoxYSize * uiScale));
        messageBox.color = Color.white.Transparent();
        messageBox.hidden = true;

    }

    void LayoutComicsButtons()
    {
        // The comics heading starts at the right edge of the Back button, on the message box's
        // row.
        int xPos = Mathf.RoundToInt(buttonBack.localPosition.x + (buttonBack.width * uiScale * 0.5f));
        int yPos = Mathf.RoundToInt(messageBox.localPosition.y);

        comicButtonText = messageText.addTextInstance("The President's Story", xPos, -yPos, uiScale);
        comicButtonText.color = UnityExtensions.Transparent(Color.white);
        comicButtonText.hidden = true;

        //count up the number of turbo levels Completed
        int turboLevelsCompleted = 0;
        // Counts levels completed in turbo mode; this one number decides the lock state of every
        // comic except the two outros.
        foreach (LevelData level in RFR_GameManager.Instance.gameSaveData.levelDatas)
        {
            if (level.isCompletedInTurboMode == true)
            {
                turboLevelsCompleted++;
            }
        }

        // A comic unlocks when the count reaches its threshold, so 4 completed against a threshold
        // of 5 stays locked. OutroThin and OutroFat then take their lock from the save's ending
        // flags whatever the count. Lock states are computed only here, in Start.
        foreach (ComicButton comicButton in comicButtons)
        {
            if (turboLevelsCompleted >= comicButton.turboLevelsToUnlock)
            {
                comicButton.IsLocked = false;
            }
            else
            {
                comicButton.IsLocked = true;
            }

            if (comicButton.levelName == "OutroThin")
            {
                comicButton.IsLocked = !RFR_GameManager.Instance.gameSaveData.isThinEndingUnlocked;
            }

            if (comicButton.levelName == "OutroFat")
            {
                comicButton.IsLocked = !RFR_GameManager.Instance.gameSaveData.isFatEndingUnlocked;
            }
        }

        xPos = 0;
        yPos = 0;

        // One unlock threshold per grid slot, filled in the loop below; six entries match the 3 by
        // 2 grid.
        RFR_GameManager.Instance.ComicUnlockAmounts = new int[6];
        int count = 0;

        for (int j = 0; j < 3; j++)  //number of rows
        {
            // Rows start at quarter steps of the screen height using integer division, e.g. 200,
            // 400 and 600 on an 800-pixel screen, then Mathfx.Lerp with 0.2 pulls each toward the
            // middle.
            yPos = Mathf.RoundToInt((Screen.height / 4) * (j + 1));
            yPos = Mathf.RoundToInt(Mathfx.Lerp(yPos, Screen.height * 0.5f, 0.2f));

            for (int i = 0; i < 2; i++)    //number of columns
            {
                RFR_GameManager.Instance.ComicUnlockAmounts[count] = comicButtons[count].turboLevelsToUnlock;

                // Column 0 sits at the scaled offset and column 1 half a screen further right:
                // width 1024, offset 100, scale 1 gives x 100 and 612.
                xPos = (int)(i * (Screen.width / 2) + (comicButtonXOffset * uiScale));

                //set up the buttons as scaled and tinted versions of the Level Select Buttons
                comicButtons[count].uiButton = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, "LevelSelectButtonSmall.png", "LevelSelectButtonSmall_pressed.png", 0, 0);
                comicButtons[count].uiButton.centerize();
                comicButtons[count].uiButton.localScale = new Vector3(uiScale, uiScale, uiScale);
                comicButtons[count].uiButton.localPosition = new Vector3(xPos, -yPos, 0);
                // The touch goes to the comic entry's own handler, not to a method of this class.
                comicButtons[count].uiButton.onTouchUpInside += comicButtons[count].OnComicButtonPressed;

                comicButtons[count].uiButton.color = UnityExtensions.Transparent(Color.white);
                comicButtons[count].uiButton.hidden = true;

                //description text and comic icon (or lock icon) skin a small level button
                string levelIcon = "ComicIcon.png";
                string levelText = comicButtons[count].description;

                // Locked comics swap in the lock icon and show the required turbo count, such as
                // "5 x", in place of the description.
                if (comicButtons[count].IsLocked == true)
                {
                    levelIcon = "LevelLockedSmall.png";
                    levelText = comicButtons[count].turboLevelsToUnlock.ToString() + " x";
                }

                comicButtons[count].uiTextInstance = messageText.addTextInstance(levelText,
                                                        0,
                                                        0,
                                                        uiScale * 0.75f);

                // Text is placed half a scaled button width right of the button centre.
                comicButtons[count].uiTextInstance.localPosition = new Vector3(xPos + (comicButtons[count].uiButton.width / 2) * uiScale, -yPos, 0);

                comicButtons[count].uiTextInstance.setColorForAllLetters(UnityExtensions.Transparent(Color.white));
                comicButtons[count].uiTextInstance.hidden = true;

                comicButtons[count].uiLockedSprite = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(levelIcon,
                                                                            xPos,
                                                                            yPos,
                                                                            0);

                comicButtons[count].uiLockedSprite.localScale = new Vector3(uiScale, uiScale, uiScale);
                comicButtons[count].uiLockedSprite.color = UnityExtensions.Transparent(Color.white);
                comicButtons[count].uiLockedSprite.hidden = true;

                // The turbo icon sits 150 scaled pixels right of the comic or lock icon.
                comicButtons[count].turboSprite = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite("TurboIcon.png",
                                                                    xPos + (int)(150f * uiScale),
                                                                    yPos,
                                                                    0);

                comicButtons[count].turboSprite.localScale = new Vector3(uiScale, uiScale, uiScale);
                comicButtons[count].turboSprite.color = UnityExtensions.Transparent(Color.white);
                comicButtons[count].turboSprite.hidden = true;

                // Locked buttons are disabled and their turbo icon unhidden, but it stays
                // transparent until ComicsEnter fades it in.
                if (comicButtons[count].IsLocked == true)
                {
                    comicButtons[count].uiButton.disabled = true;
                    comicButtons[count].turboSprite.hidden = false;
                }
                count++;
            }
        }
    }

    private void Update()
    {
        _wobbleTime += Time.deltaTime;

        // Each scale is 1 plus wobbleScale times a sine; a letter's x and y phases are 0.4 seconds
        // apart so width and height do not peak together, and each letter lags the one before by
        // 0.1.
        float rX = Mathf.Sin(_wobbleTime * wobblePeriod) * wobbleScale + 1f;
        float rY = Mathf.Sin((_wobbleTime + 0.4f) * wobblePeriod) * wobbleScale + 1f;

        float uX = Mathf.Sin((_wobbleTime + 0.1f) * wobblePeriod) * wobbleScale + 1f;
        float uY = Mathf.Sin((_wobbleTime + 0.5f) * wobblePeriod) * wobbleScale + 1f;

        float nX = Mathf.Sin((_wobbleTime + 0.2f) * wobblePeriod) * wobbleScale + 1f;
        float nY = Mathf.Sin((_wobbleTime + 0.6f) * wobblePeriod) * wobbleScale + 1f;

        float fX = Mathf.Sin((_wobbleTime + 0.3f) * wobblePeriod) * wobbleScale + 1f;
        float fY = Mathf.Sin((_wobbleTime + 0.7f) * wobblePeriod) * wobbleScale + 1f;

        r.localScale = new Vector3(rX * uiScale, rY * uiScale, 1);
        u.localScale = new Vector3(uX * uiScale, uY * uiScale, 1);
        n.localScale = new Vector3(nX * uiScale, nY * uiScale, 1);
        f.localScale = new Vector3(fX * uiScale, fY * uiScale, 1);

        // Only four phase pairs exist; later letters reuse them in r, u, n, f order, so a and r2
        // move with r.
        a.localScale = new Vector3(rX * uiScale, rY * uiScale, 1);
        t.localScale = new Vector3(uX * uiScale, uY * uiScale, 1);
        t2.localScale = new Vector3(nX * uiScale, nY * uiScale, 1);

        y.localScale = new Vector3(fX * uiScale, fY * uiScale, 1);

        r2.localScale = new Vector3(rX * uiScale, rY * uiScale, 1);
        u2.localScale = new Vector3(uX * uiScale, uY * uiScale, 1);
        n2.localScale = new Vector3(nX * uiScale, nY * uiScale, 1);

        // The per-frame handler runs first, so a request it makes is acted on by ChangeState in
        // the same frame.
        if (stateMethods[(int)currentState] != null)
        {
            stateMethods[(int)currentState]();
        }

        if (currentState != desiredState)
        {
            ChangeState(desiredState);
        }
    }

    void Initial()
    {
        // Pulses the prompt's alpha between 0 and 1: the sine's range -1..1 is shifted to 0..2 and
        // halved.
        float alpha = (Mathf.Sin(Time.time * 3) + 1) / 2;
        tapScreenText.setColorForAllLetters(new Color(1, 1, 1, alpha));

        // GotoState, not PushState, so the initial state never goes on the stack and Back cannot
        // return to it.
        if (Input.GetButtonDown("Fire1")) 
        {
            GotoState(state.mainMenu);
        }
    }

    /// <summary>
    /// Removes the prompt text; nothing in this class adds it again.
    /// </summary>
    void InitialExit()
    {
        tapScreenText.clear();
    }

    void MainMenuEnter()
    {
        StartCoroutine(MoveMainButtonsOn());
    }

    /// <summary>
    /// Slides Play, Options, Comics and Credits up in turn, 0.05 seconds apart, each over 0.35
    /// seconds, keeping x and changing only y.
    /// </summary>
    IEnumerator MoveMainButtonsOn()
    {
        float yPos = UIRelative.yPercentFrom(UIyAnchor.Bottom, mainMenuButtonDistanceFromBottom);
        float xPos = buttonPlay.localPosition.x;
        buttonPlay.positionTo(0.35f, new Vector3(xPos, -yPos, 10), Easing.Circular.easeOut);

        yield return new WaitForSeconds(0.05f);

        xPos = buttonOptions.localPosition.x;
        buttonOptions.positionTo(0.35f, new Vector3(xPos, -yPos, 10), Easing.Circular.easeOut);

        yield return new WaitForSeconds(0.05f);

        xPos = buttonComics.localPosition.x;
	   	buttonComics.positionTo(0.35f, new Vector3(xPos, -yPos, 0), Easing.Circular.easeOut);

        yield return new WaitForSeconds(0.05f);

        xPos = buttonCredits.localPosition.x;
        buttonCredits.positionTo(0.35f, new Vector3(xPos, -yPos, 0), Easing.Circular.easeOut);
    }

    void MainMenuExit()
    {
        StartCoroutine(MoveMainButtonsOff());
    }

    /// <summary>
    /// Reverse of MoveMainButtonsOn: each button returns to _bottomOfScreen with the same stagger.
    /// </summary>
    IEnumerator MoveMainButtonsOff()
    {
        float xPos = buttonPlay.localPosition.x;
        buttonPlay.positionTo(0.35f, new Vector3(xPos, _bottomOfScreen, 10), Easing.Circular.easeOut);

        yield return new WaitForSeconds(0.05f);

        xPos = buttonOptions.localPosition.x;
        buttonOptions.positionTo(0.35f, new Vector3(xPos, _bottomOfScreen, 10), Easing.Circular.easeOut);

        yield return new WaitForSeconds(0.05f);

        xPos = buttonComics.localPosition.x;
        buttonComics.positionTo(0.35f, new Vector3(xPos, _bottomOfScreen, 10), Easing.Circular.easeOut);

        yield return new WaitForSeconds(0.05f);

        xPos = buttonCredits.localPosition.x;
        buttonCredits.positionTo(0.35f, new Vector3(xPos, _bottomOfScreen, 10), Easing.Circular.easeOut);
    }

    /// <summary>
    /// Both level-select states use currentChapter, which the chapter press set before pushing the
    /// state.
    /// </summary>
    void LevelSelectMenuEnter()
    {
        uiLevelSelect.ShowLevelButtons(currentChapter);
    }

    void LevelSelectMenuExit()
    {
        uiLevelSelect.HideLevelButtons(currentChapter);
    }

    void LevelTurboSelectMenuEnter()
    {
        uiLevelSelect.ShowLevelTurboButtons(currentChapter);
    }

    void LevelTurboSelectMenuExit()
    {
        uiLevelSelect.HideTurboLevelButtons(currentChapter);
    }

    /// <summary>
    /// Back and the message box are shared by chapter select and the level menus pushed from it, so
    /// they come on here.
    /// </summary>
    void ChapterSelectEnter()
    {
        uiLevelSelect.ShowChapterButtons();
        buttonBack.hidden = false;
        float xPosition = buttonBack.localPosition.x;
        float yPosition = Mathf.Round(Screen.height * backButtonY);
        buttonBack.positionTo(0.35f, new Vector3(xPosition, -yPosition, 0), Easing.Circular.easeIn);

        messageBox.hidden = false;
        messageBox.colorTo(0.35f, Color.white, Easing.Circular.easeIn);
    }

    void ChapterSelectExit()
    {
        StartCoroutine(MoveChapterSelectButtonsOff()); 
    }

    /// <summary>
    /// The check runs before the first yield, while ChangeState is still inside the exit call, so
    /// desiredState holds the destination. Only a return to the main menu removes Back and the
    /// message box; moving on to a level menu keeps them.
    /// </summary>
    IEnumerator MoveChapterSelectButtonsOff()
    {
        uiLevelSelect.HideChapterButtons();

        if (desiredState == state.mainMenu)
        {
            float xPosition = buttonBack.localPosition.x;
            float yPosition = _bottomOfScreen;
            buttonBack.positionTo(0.35f, new Vector3(xPosition, yPosition, 0), Easing.Circular.easeIn);

            messageBox.colorTo(0.35f, Color.white.Transparent(), Easing.Circular.easeIn);

            // Hidden only once the 0.35-second fade has finished.
            yield return new WaitForSeconds(0.35f);

            messageBox.hidden = true;
        }

        yield return null;
    }

    /// <summary>
    /// Slides Back in and fades in the three toggles and the label over 0.35 seconds; each is
    /// unhidden first so the fade can be seen.
    /// </summary>
    void OptionEnter()
    {
        buttonBack.hidden = false;
        float xPosition = buttonBack.localPosition.x;
        float yPosition = Mathf.Round(Screen.height * backButtonY);
        buttonBack.positionTo(0.35f, new Vector3(xPosition, -yPosition, 0), Easing.Circular.easeOut);

        mute.hidden = false;
        mute.colorTo(0.35f, Color.white, Easing.Circular.easeInOut);

        muteMusic.hidden = false;
        muteMusic.colorTo(0.35f, Color.white, Easing.Circular.easeInOut);


        toggleEasyMode.hidden = false;
        toggleEasyMode.colorTo(0.35f, Color.white, Easing.Circular.easeInOut);

        easyModeUIText.hidden = false;
        easyModeUIText.colorTo(0.35f, Color.white, Easing.Circular.easeInOut);


        qualitySelector.Show();
    }

    /// <summary>
    /// Hides the quality selector at once, then fades and hides the rest in OptionExitCo.
    /// </summary>
    void OptionExit()
    {
        qualitySelector.Hide();
        StartCoroutine(OptionExitCo());
    }

    IEnumerator OptionExitCo()
    {
        float xPosition = buttonBack.localPosition.x;
        float yPosition = _bottomOfScreen;
        buttonBack.positionTo(0.35f, new Vector3(xPosition, yPosition, 0), Easing.Circular.easeIn);
        mute.colorTo(0.35f, Color.white.Transparent(), Easing.Circular.easeInOut);
        muteMusic.colorTo(0.35f, Color.white.Transparent(), Easing.Circular.easeInOut);
        
        toggleEasyMode.colorTo(0.35f, Color.white.Transparent(), Easing.Circular.easeInOut);
        easyModeUIText.colorTo(0.35f, Color.white.Transparent(), Easing.Circular.easeInOut);
      

        // Matches the 0.35-second tweens so widgets are hidden only once fully transparent.
        yield return new WaitForSeconds(0.35f);

        buttonBack.hidden = true;
        mute.hidden = true;
        muteMusic.hidden = true;
        toggleEasyMode.hidden = true;
        easyModeUIText.hidden = true;
    }

    /// <summary>
    /// Fades in the heading, message box and every comic's button, icon and text, plus turbo icons
    /// for locked comics only.
    /// </summary>
    void ComicsEnter()
    {
        buttonBack.hidden = false;
        float xPosition = buttonBack.localPosition.x;
        float yPosition = Mathf.Round(Screen.height * backButtonY);
        buttonBack.positionTo(0.35f, new Vector3(xPosition, -yPosition, 0), Easing.Circular.easeOut);

        messageBox.hidden = false;
        messageBox.colorTo(0.35f, Color.white, Easing.Circular.easeInOut);

        comicButtonText.hidden = false;
        comicButtonText.colorTo(0.35f, Color.white, Easing.Circular.easeInOut);

        foreach (ComicButton comicButton in comicButtons)
        {
            comicButton.uiButton.hidden = false;
            comicButton.uiLockedSprite.hidden = false;
            comicButton.uiTextInstance.hidden = false;
            buttonBack.hidden = false;

            comicButton.uiButton.colorTo(0.35f, Color.white, Easing.Circular.easeInOut);
            comicButton.uiLockedSprite.colorTo(0.35f, Color.white, Easing.Circular.easeInOut);
            comicButton.uiTextInstance.colorTo(0.35f, Color.white, Easing.Circular.easeInOut);
            buttonBack.colorTo(0.35f, Color.white, Easing.Circular.easeInOut);

            if (comicButton.IsLocked == true)
            {
                comicButton.turboSprite.hidden = false;
                comicButton.turboSprite.colorTo(0.35f, Color.white, Easing.Circular.easeInOut);
            }
        }
    }

    void ComicsExit()
    {
        StartCoroutine(ComicsExitCoroutine());
    }

    /// <summary>
    /// Fades out everything ComicsEnter showed, including all turbo icons, then hides it after 0.35
    /// seconds when the fades end.
    /// </summary>
    IEnumerator ComicsExitCoroutine()
    {
        float xPosition = buttonBack.localPosition.x;
        float yPosition = _bottomOfScreen;
        buttonBack.positionTo(0.35f, new Vector3(xPosition, yPosition, 0), Easing.Circular.easeIn);

        messageBox.colorTo(0.35f, UnityExtensions.Transparent(Color.white), Easing.Circular.easeInOut);
        comicButtonText.colorTo(0.35f, UnityExtensions.Transparent(Color.white), Easing.Circular.easeInOut);

        foreach (ComicButton comicButton in comicButtons)
        {
            comicButton.uiButton.colorTo(0.35f, UnityExtensions.Transparent(Color.white), Easing.Circular.easeInOut);
            comicButton.uiLockedSprite.colorTo(0.35f, UnityExtensions.Transparent(Color.white), Easing.Circular.easeInOut);
            comicButton.uiTextInstance.colorTo(0.35f, UnityExtensions.Transparent(Color.white), Easing.Circular.easeInOut);
            comicButton.turboSprite.colorTo(0.35f, UnityExtensions.Transparent(Color.white), Easing.Circular.easeInOut);
        }

        yield return new WaitForSeconds(0.35f);

        messageBox.hidden = true;
        comicButtonText.hidden = true;

        foreach (ComicButton comicButton in comicButtons)
        {
            comicButton.uiButton.hidden = true;
            comicButton.uiLockedSprite.hidden = true;
            comicButton.uiTextInstance.hidden = true;
            comicButton.turboSprite.hidden = true;
        }
    }

    void CreditsEnter()
    {
    }

    void CreditsExit()
    {
    }

    /// <summary>
    /// Arrays are sized by the enum's value count, eight, so a new state needs only an enum value
    /// and optional entries here. Initial has a per-frame and an exit handler, the menu states have
    /// enter and exit only, and credits has none, so its slots stay null and are skipped.
    /// </summary>
    void SetupStateMachine()
    {
        stateMethods = new stateMethod[System.Enum.GetValues(typeof(state)).Length];
        enterStateMethods = new stateMethod[System.Enum.GetValues(typeof(state)).Length];
        exitStateMethods = new stateMethod[System.Enum.GetValues(typeof(state)).Length];

        stateMethods[(int)state.initial] = Initial;
        exitStateMethods[(int)state.initial] = InitialExit;

        enterStateMethods[(int)state.mainMenu] = MainMenuEnter;
        exitStateMethods[(int)state.mainMenu] = MainMenuExit;

        enterStateMethods[(int)state.levelSelectMenu] = LevelSelectMenuEnter;
        exitStateMethods[(int)state.levelSelectMenu] = LevelSelectMenuExit;

        enterStateMethods[(int)state.chapterSelectMenu] = ChapterSelectEnter;
        exitStateMethods[(int)state.chapterSelectMenu] = ChapterSelectExit;

        enterStateMethods[(int)state.options] = OptionEnter;
        exitStateMethods[(int)state.options] = OptionExit;

        enterStateMethods[(int)state.comicsMenu] = ComicsEnter;
        exitStateMethods[(int)state.comicsMenu] = ComicsExit;

        enterStateMethods[(int)state.levelSelectTurboMenu] = LevelTurboSelectMenuEnter;
        exitStateMethods[(int)state.levelSelectTurboMenu] = LevelTurboSelectMenuExit;
    }

    /// <summary>
    /// Moves without saving the current state. All three request methods return early while a
    /// change is pending, so only the first request before the next Update counts.
    /// </summary>
    void GotoState(state newState)
    {
        if (desiredState != currentState)
        {
            return;
        }
        desiredState = newState;
    }

    void PushState(state newState)
    {
        if (desiredState != currentState)
        {
            return;
        }
        // Saves the state to come back to; PopState restores it.
        stateStack.Push(currentState);
        desiredState = newState;
    }

    void PopState()
    {
        if (desiredState != currentState)
        {
            return;
        }
        // Stack<T>.Pop throws InvalidOperationException on an empty stack; Back is brought
        // on-screen only by states entered through PushState.
        desiredState = stateStack.Pop();
    }

    /// <summary>
    /// The exit handler runs before currentState changes, so it still sees the old state, with the
    /// target in desiredState.
    /// </summary>
    void ChangeState(state newState)
    {
        if (exitStateMethods[(int)currentState] != null)
        {
            exitStateMethods[(int)currentState]();
        }

        currentState = newState;

        if (enterStateMethods[(int)currentState] != null)
        {
            enterStateMethods[(int)currentState]();
        }
    }

    void OnTouchUpInsidePlayButton(UIButton sender)
    {
        // If the first level's medal is still locked, Play skips chapter select and loads scene 2,
        // which by the mapping in OnLevelButtonPressed is chapter 0, level 0.
        RFR_GameManager.Instance.currentGameMode = GameMode.normal;
        LevelData level = RFR_GameManager.Instance.gameSaveData.levelDatas[0];

        if (level.medal == Medal.locked)
        {
            UI.instance.playSound(UI.instance.buttonClick);
            RFR_LoadManager.Instance.LoadLevel(2);
        }
        else
        {
            UI.instance.playSound(UI.instance.buttonClick);
            PushState(state.chapterSelectMenu);
        }
    }

    void OnTouchUpInsideOptionsButton(UIButton sender)
    {
        UI.instance.playSound(UI.instance.buttonClick);
        PushState(state.options);
    }

    void OnTouchUpInsideRankingsButton(UIButton sender)
    {
        UI.instance.playSound(UI.instance.buttonClick);
        GameCenterCentre.ShowLeaderboard();
    }

    void OnTouchUpInsideComicsButton(UIButton sender)
    {
        UI.instance.playSound(UI.instance.buttonClick);
        PushState(state.comicsMenu);
    }

    void OnTouchUpInsideCreditsButton(UIButton sender)
    {
        // Loads the Credits scene by name instead of entering the credits state, and plays no
        // click.
        RFR_LoadManager.Instance.LoadLevel("Credits");
    }

    void OnTouchUpInsideBackButton(UIButton sender)
    {
        UI.instance.playSound(UI.instance.buttonClick);
        PopState();
    }

    void OnChapterButtonPressed(int id)
    {
        // Set before pushing, because the level state's enter method reads it.
        currentChapter = id;
        PushState(state.levelSelectMenu);
        UI.instance.playSound(UI.instance.buttonClick);
    }

    void OnChapterTurboButtonPressed(int id)
    {
        currentChapter = id;
        PushState(state.levelSelectTurboMenu);
        UI.instance.playSound(UI.instance.buttonClick);
    }

    void OnLevelButtonPressed(int id)
    {
        // The chapter's level buttons are disabled before the load starts.
        uiLevelSelect.DisableLevelButtons(currentChapter);
        UI.instance.playSound(UI.instance.buttonClick);
        // Translate Chapter and Level IDs to Scene IDs.
        int sceneId = 0;

        // Scene index is the level count of all earlier chapters, plus the level id, plus 2: with
        // chapters of 10 and 8 levels, chapter 2 level 3 gives 10 + 8 + 3 + 2 = 23.
        for (int i = 0; i < currentChapter; i ++)
        {
            sceneId += uiLevelSelect.uiChapters[i].uiLevel.numberOfLevels;
        }

        sceneId += id;

        // Adjust for Cover and Frontend scenes.
        sceneId += 2;

        RFR_GameManager.Instance.IsTurbo = false;

        RFR_LoadManager.Instance.LoadLevel(sceneId);
    }

    void OnLevelTurboButtonPressed(int id)
    {
        // Same scene mapping as OnLevelButtonPressed; only the disabled button set and the IsTurbo
        // flag differ.
        uiLevelSelect.DisableLevelTurboButtons(currentChapter);
        UI.instance.playSound(UI.instance.buttonClick);
        // Translate Chapter and Level IDs to Scene IDs.
        int sceneId = 0;

        for (int i = 0; i < currentChapter; i++)
        {
            sceneId += uiLevelSelect.uiChapters[i].uiLevel.numberOfLevels;
        }

        sceneId += id;

        // Adjust for Cover and Frontend scenes.
        sceneId += 2;

        RFR_GameManager.Instance.IsTurbo = true;

        RFR_LoadManager.Instance.LoadLevel(sceneId);
    }

    void OnMutePressed(UIToggleButton sender, bool selected)
    {
        // Saves the flag and applies it to SoundFX straight away.
        RFR_GameManager.Instance.gameSaveData.isSoundFXMute = selected;
        if (selected == true)
        {
            SoundFX.Mute();
        }
        else
        {
            SoundFX.UnMute();
        }
        UI.instance.playSound(UI.instance.buttonClick);
    }

    void OnMuteMusicPressed(UIToggleButton sender, bool selected)
    {
        // Same pattern for music, acting on the sources registered with Music, but with no click.
        RFR_GameManager.Instance.gameSaveData.isMusicMute = selected;
        if (selected == true)
        {
            Music.Mute();
        }
        else
        {
            Music.UnMute();
        }
    }

    void OnEasyModePressed(UIToggleButton sender, bool selected)
    {
        // Only stores the flag in save data; this class does not read it again.
        RFR_GameManager.Instance.gameSaveData.isEasyModeOn = selected;
        UI.instance.playSound(UI.instance.buttonClick);
    }

    void OnDestroy()
    {
        // Letter sprites are null-checked since they exist only after LayoutTitle has run.
        if(r!=null)r.destroy();
        if(u!=null)u.destroy();
        if(n!=null)n.destroy();
        if(f!=null)f.destroy();
        if(a!=null)a.destroy();
        if(t!=null)t.destroy();
        if(t2!=null)t2.destroy();
        if(y!=null)y.destroy();
        if(r2!=null)r2.destroy();
        if(u2!=null)u2.destroy();
        if(n2!=null)n2.destroy();

        buttonPlay.destroy();
        buttonOptions.destroy();

        // Pairs with RegisterMusic in Start.
        Music.DeregisterMusic(music);
    }
}
