/*
 * Builds each scene's objects in code and fills their components with fixed inspector values, so
 * no scene file is loaded. Every scene builder except Cover starts with UIRoot, which makes the UI
 * root, its three toolkit layers and the manager that links them. FrontEnd, the outros, the
 * credits and the comics then add a camera from MainCamera and looping music from MusicSource.
 * Private helpers build the nested values: ComicButton entries, the level select with its
 * chapters, and the credit listings. MessageBoxTemplate builds a new template on each call, so
 * FrontEnd's dialogue and OutroFat each get their own.
 */
using UnityEngine;

// The scene builders: each makes the objects its scene file would hold, with plain inspector values.
public static class Scenes
{
	// Comic scenes named by the front end's comic buttons, in button order.
	public static readonly string[] comicScenes = { "ComicIntro", "Comic1", "Comic2", "Comic3" };

	// The UI root every scene but the cover holds: UI (with its AudioSource and click),
	// three toolkit layers as children and the manager pointing at them.
	public static GameObject UIRoot()
	{
		GameObject root = new GameObject("UI");
		// AddComponent runs Awake at once, and UI's Awake adds a source only when none is there.
		// Adding the source before UI means it reuses this one instead of making a second.
		root.AddComponent<AudioSource>();
		UI ui = root.AddComponent<UI>();
		// The second argument is the clip length, as in MusicSource, so the click lasts 0.2
		// seconds.
		ui.buttonClick = new AudioClip("ButtonClick", 0.2f);

		// Each layer is a separate child of the root, made in the order background, middle ground,
		// foreground.
		UIToolkit background = Layer(root, "UIToolkitBackground");
		UIToolkit middle = Layer(root, "UIToolkitMiddleGround");
		UIToolkit fore = Layer(root, "UIToolkitForeGround");

		// The manager is added only after all three layers exist, so each of its fields can be set
		// straight away.
		UIToolkitManager manager = root.AddComponent<UIToolkitManager>();
		manager.uiToolKitBackground = background;
		manager.uiToolKitMiddleGround = middle;
		manager.uiToolKitForeGround = fore;
		return root;
	}

	/// <summary>
	/// Makes a child object with the given name under root and returns the UIToolkit on it. UIRoot
	/// uses the result to fill the manager's fields.
	/// </summary>
	static UIToolkit Layer(GameObject root, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = root.transform;
		return go.AddComponent<UIToolkit>();
	}

	// A camera; the front end's carries the post effects.
	static GameObject MainCamera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.AddComponent<Camera>();
		// The camera sits at (0, 1, -10), ten units back from the origin and one unit up.
		go.transform.position = new Vector3(0, 1, -10);
		return go;
	}

	/// <summary>
	/// Adds a looping source at volume 1 to go and gives it a new clip of the given name and
	/// length. Callers can change the volume afterwards, as ComicStrip does with 0.8.
	/// </summary>
	static AudioSource MusicSource(GameObject go, string clip, float length)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = new AudioClip(clip, length);
		source.volume = 1;
		source.loop = true;
		return source;
	}

	// The message box prefab: the in-game message box the yes/no dialogue and the levels use.
	public static GameObject MessageBoxTemplate()
	{
		// Each call makes a separate template, so callers never share one.
		GameObject go = Engine.CreateTemplate("MessageBoxManager");
		RFR_MessageBoxManager box = go.AddComponent<RFR_MessageBoxManager>();
		box.messageBoxTexture = "MessageBox.png";
		box.messageBoxYPos = 0.15f;
		box.messageBoxXSize = 0.8f;
		box.messageTextXPos = 0.25f;
		box.messageTextXPosLeftEdge = 0.12f;
		box.messageTextWrapWidth = 0.6f;
		box.messageTextWrapWidthAtEdge = 0.76f;
		box.lineHeight = 30;
		box.textYOffset = 0;
		return go;
	}

	// 0: the cover.
	public static void Cover()
	{
		// The cover builds only the Loader object: no UI root, camera or music.
		new GameObject("Loader").AddComponent<Loader>();
	}

	// 1: the front end.
	public static void FrontEnd()
	{
		UIRoot();

		GameObject camera = MainCamera();
		// Only the front end camera gets the post effect, which turns itself on when the saved
		// graphics setting is above low.
		camera.AddComponent<IOSPostEffects>();

		YesNoDialogue dialogue = new GameObject("YesNoDialogue").AddComponent<YesNoDialogue>();
		// The dialogue keeps the template itself as its prefab, while OutroFat places an
		// instantiated copy of its own template in the scene.
		dialogue.messageBoxPrefab = MessageBoxTemplate();
		dialogue.x = 0.5f;
		dialogue.y = 0.45f;
		dialogue.offset = 100;
		dialogue.yOffset = 70;
		dialogue.buttonTexture = "Button_Dialogue.png";
		dialogue.buttonHighlightTexture = "Button_Dialogue_pressed.png";

		QualitySelector quality = new GameObject("QualitySelector").AddComponent<QualitySelector>();
		quality.graphicQualitySettings = new GraphicQualitySettings[]
		{
			new GraphicQualitySettings { qualityName = "Low", isUsingScreenCapture = false, isLowFillRateDevice = false },
			new GraphicQualitySettings { qualityName = "Mid", isUsingScreenCapture = true, isLowFillRateDevice = true },
		};
		quality.qualityToggleXPos = 0.1f;
		quality.qualityToggleYPos = 0.7f;
		quality.qualityToggleOffTexture = "Quality_Off.png";
		quality.qualityToggleOnTexture = "Quality_On.png";
		quality.qualityToggleHighlightedTexture = "Quality_Highlighted.png";
		quality.leftArrowTexture = "Arrow_Left.png";
		quality.leftArrowHighlightedTexture = "Arrow_Left_pressed.png";
		quality.rightArrowTexture = "Arrow_Right.png";
		quality.rightArrowHighlightedTexture = "Arrow_Right_pressed.png";

		GameObject go = new GameObject("FrontEnd");
		RFR_FrontEnd frontEnd = go.AddComponent<RFR_FrontEnd>();
		// The music source goes on the FrontEnd object itself, with a 120-second looping clip.
		frontEnd.music = MusicSource(go, "FrontEndMusic", 120);
		frontEnd.yesOrNoDialogue = dialogue;
		frontEnd.qualitySelector = quality;
		// An empty array rather than null, so the front end gets a list with no credit entries.
		frontEnd.credits = new string[0];

		frontEnd.mainMenuButtonsDistanceFromSide = 0.1f;
		frontEnd.mainMenuButtonDistanceFromBottom = 0.15f;
		frontEnd.backButtonX = 0.1f;
		frontEnd.backButtonY = 0.88f;
		frontEnd.titleHeight = 0.25f;
		frontEnd.messageBoxY = 0.12f;
		frontEnd.messageBoxXSize = 0.8f;
		frontEnd.messageBoxYSize = 100;
		frontEnd.rXPos = 0.12f;
		frontEnd.uXPos = 0.19f;
		frontEnd.nXPos = 0.26f;
		frontEnd.fXPos = 0.38f;
		frontEnd.aXPos = 0.45f;
		frontEnd.tXPos = 0.52f;
		frontEnd.t2XPos = 0.59f;
		frontEnd.yXPos = 0.66f;
		frontEnd.r2XPos = 0.78f;
		frontEnd.u2XPos = 0.85f;
		frontEnd.n2XPos = 0.92f;
		frontEnd.easyModeText = "Easy Mode";
		frontEnd.easyModeY = 0.6f;
		frontEnd.muteY = 0.5f;
		frontEnd.comicButtonXOffset = 150;

		// The first four level names follow comicScenes in the same order and need 0, 3, 6 and 9
		// turbo levels to unlock. Both endings need 0.
		frontEnd.comicButtons = new ComicButton[]
		{
			Comic("The Beginning", "ComicIntro", 0),
			Comic("The Chase", "Comic1", 3),
			Comic("The Feast", "Comic2", 6),
			Comic("The Escape", "Comic3", 9),
			Comic("Thin Ending", "OutroThin", 0),
			Comic("Fat Ending", "OutroFat", 0),
		};

		frontEnd.uiLevelSelect = LevelSelect();
	}

	/// <summary>
	/// Wraps the three button fields in one call, so each array entry above fits on a single line.
	/// </summary>
	static ComicButton Comic(string description, string levelName, int turboLevelsToUnlock)
	{
		ComicButton button = new ComicButton();
		button.description = description;
		button.levelName = levelName;
		button.turboLevelsToUnlock = turboLevelsToUnlock;
		return button;
	}

	static UILevelSelect LevelSelect()
	{
		// A plain object, not a component, stored on the front end's uiLevelSelect field.
		UILevelSelect select = new UILevelSelect();
		select.buttonY = 0.4f;
		select.titleY = -70;
		select.starX = -20;
		select.starY = 60;
		select.starTextX = 20;
		select.starTextY = 60;
		select.lightningX = -20;
		select.lightningTextX = 20;
		select.lightningTextY = 0;
		select.screenShotY = 0;
		select.levelSelectWeightlossY = 0;
		select.levelSelectIdY = 40;
		select.messageTextX = 0.15f;
		select.messageTextY = 0.12f;
		select.fadeTime = 0.35f;
		select.turboChapterButtonOffset = 200;

		select.goldStarTexture = "Star_Gold.png";
		select.silverStarTexture = "Star_Silver.png";
		select.bronzeStarTexture = "Star_Bronze.png";
		select.noStarTexture = "Star_None.png";
		select.lightningTexture = "Lightning.png";
		select.noLightningTexture = "Lightning_None.png";
		select.buttonTexture = "ChapterButton.png";
		select.buttonPressedTexture = "ChapterButton_pressed.png";
		select.turboButtonTexture = "ChapterButtonTurbo.png";
		select.turboButtonPressedTexture = "ChapterButtonTurbo_pressed.png";
		select.smallButtonTexture = "LevelSelectButtonSmall.png";
		select.smallButtonPressedTexture = "LevelSelectButtonSmall_pressed.png";
		select.padlockTexture = "Padlock.png";
		select.lockTexture = "LevelLocked.png";
		select.lockTextureSmall = "LevelLockedSmall.png";
		select.lostString = "Lost";
		select.gainedString = "Gained";

		// Three chapters, each with 12 levels in 4 columns, which makes 3 rows.
		select.uiChapters = new UIChapter[3];
		for (int i = 0; i < 3; i++)
		{
			UIChapter chapter = new UIChapter();
			chapter.uiChapterButton = new UIChapterButton();
			// The index is counted from 1 in names: for i = 0 this gives "Chapter 1" and
			// "Chapter1.png".
			chapter.uiChapterButton.name = "Chapter " + (i + 1);
			chapter.uiChapterButton.levelScreenshotTexture = "Chapter" + (i + 1) + ".png";
			chapter.uiChapterTurboButton = new UIChapterTurboButton();
			chapter.uiLevel = new UILevel();
			chapter.uiLevel.numberOfLevels = 12;
			chapter.uiLevel.numberOfColumns = 4;
			chapter.uiLevel.columnCentreBias = 0;
			chapter.uiLevel.rowCentreBias = 0;
			chapter.uiLevel.yOffset = 0.05f;
			chapter.uiLevel.name = "Chapter " + (i + 1);
			select.uiChapters[i] = chapter;
		}
		return select;
	}

	// 38: picks the ending.
	public static void CutsceneSelectorScene()
	{
		UIRoot();
		// The selector scene gets the UI root only, with no camera or music.
		new GameObject("CutsceneSelector").AddComponent<CutsceneSelector>();
	}

	// The outros: a tap (or the button) goes back to the cover.
	public static void OutroThin()
	{
		UIRoot();
		MainCamera();
		GameObject go = new GameObject("OutroThin");
		MusicSource(go, "OutroThinMusic", 30);
		go.AddComponent<RFR_CutsceneFinal>();
	}

	public static void OutroFat()
	{
		UIRoot();
		MainCamera();
		// The fresh template is left as it was built, and only the copy is placed in the scene.
		Object.Instantiate(MessageBoxTemplate());
		GameObject go = new GameObject("OutroFat");
		MusicSource(go, "OutroFatMusic", 30);
		go.AddComponent<RFR_GameEnd>();
	}

	// Credits: scrolls, a tap or the end goes back to the front end.
	public static void CreditsScene()
	{
		UIRoot();
		MainCamera();
		GameObject go = new GameObject("Credits");
		MusicSource(go, "CreditsMusic", 60);
		Credits credits = go.AddComponent<Credits>();
		CreditData data = new CreditData();
		data.spacing = 40;
		data.creditSpacing = 40;
		data.scrollSpeed = 150;
		// Heading colour: full red, 0.75 green, 0.3 blue, fully opaque.
		data.headingColour = new Color(1f, 0.75f, 0.3f, 1f);
		data.creditListings = new CreditListing[]
		{
			Listing("Design", "The design team"),
			Listing("Programming", "The programming team"),
			Listing("Art", "The art team", "The animation team"),
			Listing("Music and Sound", "The audio team"),
			Listing("Testing", "The test team"),
			Listing("Thanks", "Everyone who played"),
		};
		credits.creditData = data;
	}

	/// <summary>
	/// Takes any number of lines per heading; the Art listing uses two.
	/// </summary>
	static CreditListing Listing(string heading, params string[] lines)
	{
		CreditListing listing = new CreditListing();
		listing.heading = heading;
		listing.description = lines;
		return listing;
	}

	// The intro comic: a tap goes to the first level.
	public static void ComicIntro()
	{
		UIRoot();
		MainCamera();
		GameObject go = new GameObject("ComicIntro");
		MusicSource(go, "ComicMusic", 30);
		go.AddComponent<RFR_CutsceneIntro>();
	}

	// A comic strip: the clip pauses on each panel until a tap; a tap after the end goes back.
	public static void ComicStrip(string name)
	{
		UIRoot();
		MainCamera();
		GameObject go = new GameObject(name);
		// Set after MusicSource, which sets the volume to 1, so the comic music plays at 0.8.
		MusicSource(go, "ComicMusic", 30).volume = 0.8f;
		// A 4-second clip with Pause events at 1, 2 and 3 seconds, which splits it into four
		// stretches of one second each.
		AnimationClip clip = new AnimationClip(name, 4f);
		clip.AddEvent(1f, "Pause");
		clip.AddEvent(2f, "Pause");
		clip.AddEvent(3f, "Pause");
		Animation animation = go.AddComponent<Animation>();
		animation.AddClip(clip, name);
		animation.clip = clip;
		// The clip is assigned but does not start on its own when the scene loads.
		animation.playAutomatically = false;
		go.AddComponent<CutScenePauseEvent>();
	}
}
