/*
 * Plays the game by sending typed host commands (taps, presses, swipes, waits, looks) and then
 * checks both the printed screen and the live game objects. Each test gets a fresh world from
 * World's constructor, and most seed progress with Save before booting so the game loads that save
 * on start. Helpers turn world positions into screen taps: Mash steers Bert by tapping ahead of
 * him, and NextFood and PastFood choose the lane. A test that needs a second run calls
 * Host.Setup(saveDir) again; the world is reset but the same save folder is reused, so stored
 * progress and settings carry over.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Each part of the game played as a person plays: typed host commands (taps, presses, swipes,
// waits) from the cover on, with the save written first where a test needs progress.
public class PlayTests : World
{
	// ------------------------------------------------------------------ helpers

	static RFR_PlayerController Bert { get { return RFR_GameLevel.instance.PlayerController; } }

	/// <summary>
	/// A fresh GameSaveData is filled in, so every field that edit leaves alone keeps a new save's
	/// default; the stored save is replaced, not merged.
	/// </summary>
	static void Save(Action<GameSaveData> edit)
	{
		GameSaveData data = new GameSaveData();
		edit(data);
		SaveLoadData.Save(data);
	}

	/// <summary>
	/// InvariantCulture keeps a '.' decimal separator whatever the machine's culture, so a tap at
	/// 204.5 is sent as "204.5" and the command parser reads it as one number.
	/// </summary>
	void Tap(float x, float y)
	{
		Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", x, y));
	}

	// Boots and taps past the title to the front end's main menu.
	void MainMenu()
	{
		// Scene 0 is the cover, which moves on to FrontEnd by itself (see GameStart); the centre
		// tap dismisses "Tap Screen to Start".
		Boot();
		Do("wait 2", "tap 512 384", "wait 1");
	}

	// Writes a save with every level before `id` won (plus `edit`), then picks the level through the
	// front end: Play, its chapter (turbo or not), its button; waits for the run to start.
	void StartLevel(int id, bool turbo = false, Action<GameSaveData> edit = null)
	{
		// Runs before MainMenu boots the game, so the front end reads this save at start.
		Save(data =>
		{
			for (int i = 0; i < id; i++)
				data.levelDatas[i].medal = Medal.gold;
			// Medal.none marks the chosen level as open but not yet won, the same state
			// ChapterFinish checks for the level after a win.
			data.levelDatas[id].medal = Medal.none;
			// edit runs last so it can override the defaults above; TurboFinish uses this to give
			// the chosen level a bronze medal.
			if (edit != null)
				edit(data);
		});
		MainMenu();
		Do("press Button_Play.png", "wait 1");
		// Twelve levels to a chapter, with chapter buttons 256 px apart; y 461 is the normal row
		// and 261 the turbo row (see Play). Example: id 35 gives chapter 2, so x = 768.
		Tap(256 * (id / 12 + 1), turbo ? 261 : 461);
		Do("wait 1");
		int n = id % 12;
		// n is the slot within the chapter: four columns from x 204 to 816, and rows 192 px apart
		// going down from y 538. Example: id 11 gives n = 11, column 3 at x 816, row 2 at y 154.
		Tap(new[] { 204, 408, 612, 816 }[n % 4], 538 - 192 * (n / 4));
		Do("wait 5");
		// Level id 0 is scene 2 (Play checks this for a new save), so every level's scene index is
		// its id plus 2.
		Assert.Equal(id + 2, Application.loadedLevel);
	}

	// Mashes the screen for `seconds`, each tap just ahead of Bert in lane z (where he steers to).
	void Mash(float seconds, Func<float> lane = null)
	{
		// Sends one tap for every two frame steps of the requested span.
		for (float t = 0; t < seconds; t += 2 * Engine.frameStep)
		{
			Vector3 p = Bert.transform.position;
			// Bert runs toward negative x (Running checks this), so x - 6 is in front of him. The
			// point is projected again on every tap because the camera moves with him; with no
			// lane given, z stays 0.
			Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(p.x - 6, 0, lane == null ? 0 : lane()));
			Tap(at.x, at.y);
		}
	}

	// Mashes until the level summary has shown its buttons (or `limit` seconds pass), then watches
	// its queued messages go by; returns what was seen.
	string MashToFinish(float limit = 60)
	{
		// Checks for the summary's Retry button once per second of mashing, so a run that never
		// finishes still stops after limit seconds.
		for (float t = 0; t < limit && !Look().Contains("Button_Retry.png"); t += 1)
			Mash(1);
		string seen = "";
		// Both the wait output and the look output are kept for 36 half-second steps (18 s), so
		// summary messages that appear and then go are still captured.
		for (int i = 0; i < 36; i++)
			seen += Do("wait 0.5", "look");
		return seen;
	}

	static Vector3 NextFood()
	{
		// Only food whose collider is still on counts, and only food no more than one unit behind
		// Bert; the largest x is the nearest one ahead. When none is left, the result is
		// Vector3.zero, which means lane 0.
		return FindAll<RFR_Food>().Where(f => f.collider.enabled && f.transform.position.x < Bert.transform.position.x + 1)
			.OrderByDescending(f => f.transform.position.x).Select(f => f.transform.position).DefaultIfEmpty(Vector3.zero).First();
	}

	// A lane that passes the next food by, close enough to smell it but not to eat it.
	static float PastFood()
	{
		// Takes the side opposite the food: food at z 2 gives lane -1.2, and food at z -1 gives
		// lane 1.2.
		return -1.2f * Mathf.Sign(NextFood().z);
	}

	// Level 1 as a new player meets it: Play, skip the walk-in, tap the tutorial away.
	void StartFirstLevel()
	{
		MainMenu();
		// The first tap skips the walk-in cutscene and the second dismisses the tutorial, which
		// holds Time.timeScale at 0 until then (see LevelStart).
		Do("press Button_Play.png", "wait 3.5", "tap 500 300", "wait 4", "tap 500 300", "wait 0.5");
	}

	// Waits, not tapping, until the tiger has caught Bert and drags him off.
	void WaitForTiger()
	{
		// Polls for up to 300 × 0.1 s = 30 s, then waits 1.5 s more so the drag-off has begun
		// before the caller checks states.
		for (int i = 0; i < 300 && !RFR_GameManager.Instance.bertFallen; i++)
			Do("wait 0.1");
		Do("wait 1.5");
	}

	void TapBert()
	{
		// Aims one unit above Bert's position rather than at the position itself.
		Vector3 at = Camera.main.WorldToScreenPoint(Bert.transform.position + Vector3.up);
		Tap(at.x, at.y);
	}

	static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	static T[] FindAll<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	static UISprite Sprite(string name)
	{
		// First throws if no toolkit has a sprite with that name, so a missing sprite fails the
		// test at this call.
		return UIToolkit.all.SelectMany(t => t.sprites).First(s => s.spriteName == name);
	}

	static UITextInstance StopwatchText()
	{
		// Matches visible text that is eight characters long with ':' at index 2, the stopwatch's
		// format; Last takes the final match, which is how StopWatch reaches the watch it creates
		// itself.
		return UIToolkit.all.SelectMany(t => t.textInstances).Last(t => t.text != null && t.text.Length == 8 && t.text[2] == ':' && !t.hidden);
	}

	// ------------------------------------------------------------------ front end

	[Fact]
	public void GameStart()
	{
		// Written before Boot so the assertions below show that the game loaded the stored flag.
		Save(data => data.isEasyModeOn = true);
		Boot();
		Assert.Equal("Cover", Application.loadedLevelName);
		Do("wait 1");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Assert.True(RFR_GameManager.Instance.gameInitialised);
		Assert.True(RFR_GameManager.Instance.gameSaveData.isEasyModeOn);
		Assert.True(Social.localUser.authenticated);
	}

	[Fact]
	public void Title()
	{
		Boot();
		Do("wait 2");
		string title = Look();
		Assert.Contains("Tap Screen to Start", title);
		Assert.DoesNotContain("Button_Play.png", title);
		// Compares the R sprite's scale 0.1 s apart to show that the title letters are animating.
		Vector3 scale = Sprite("R.png").localScale;
		Do("wait 0.1");
		Assert.NotEqual(scale, Sprite("R.png").localScale);
		Do("tap 512 384", "wait 1");
		string menu = Look();
		Assert.DoesNotContain("Tap Screen to Start", menu);
		Assert.Contains("sprite Button_Play.png 102 115", menu);
		Assert.Contains("sprite Button_Credits.png", menu);
	}

	[Fact]
	public void Options()
	{
		MainMenu();
		// Checkbox_Frame switches easy mode, Button_Audio mutes effects and Button_Music mutes
		// music, as the next assertion shows.
		Do("press Button_Options.png", "wait 1", "press Checkbox_Frame.png", "press Button_Audio.png", "press Button_Music.png", "wait 0.5");
		GameSaveData save = RFR_GameManager.Instance.gameSaveData;
		Assert.True(save.isEasyModeOn && save.isSoundFXMute && save.isMusicMute);
		Assert.True(Find<RFR_FrontEnd>().music.mute);
		Assert.Contains("Checkbox_Tick.png", Look());
		Do("press Button_Back.png", "wait 1");
		Assert.Contains("Button_Play.png", Look());
		Assert.DoesNotContain("Easy Mode", Look());
		// The application-pause signal makes the game write its save; Load then reads what was
		// stored on disk.
		Engine.SendApplicationPause(true);
		GameSaveData saved = SaveLoadData.Load();
		Assert.True(saved.isEasyModeOn && saved.isSoundFXMute && saved.isMusicMute);
		// Restarts the world on the same save folder, so the new front end must pick up the muted
		// setting from disk.
		Host.Setup(saveDir);
		MainMenu();
		Assert.True(UI.instance.audio.mute);                    // the new scene's clicks stay muted
	}

	[Fact]
	public void GraphicsQuality()
	{
		MainMenu();
		IOSPostEffects effects = Find<IOSPostEffects>();
		GameSaveData save = RFR_GameManager.Instance.gameSaveData;
		// From low quality, Quality_Off asks before raising the setting.
		Do("press Button_Options.png", "wait 1", "press Quality_Off.png", "wait 0.5");
		Assert.Contains("Raising quality settings", Look());
		Do("press Button_Dialogue.png", "wait 0.5");                       // Yes
		Assert.Equal(GraphicsSettings.mid, save.graphicSettings);
		Assert.True(effects.enabled);
		Assert.Contains("Do you wish to keep these settings?", Look());
		Do("wait 6");                                                       // the countdown answers No
		Assert.Equal(GraphicsSettings.low, save.graphicSettings);
		Assert.False(effects.enabled);
		// This time both dialogues are answered Yes, so waiting out the countdown keeps mid.
		Do("press Quality_Off.png", "wait 0.5", "press Button_Dialogue.png", "wait 0.5", "press Button_Dialogue.png", "wait 6");
		Assert.Equal(GraphicsSettings.mid, save.graphicSettings);         // kept
		Assert.True(effects.enabled);
		Do("press Quality_On.png", "wait 0.5");                             // off at once
		Assert.Equal(GraphicsSettings.low, save.graphicSettings);
		Assert.False(effects.enabled);
		// The tap lands on the disclaimer's No button by its position.
		Do("press Quality_Off.png", "wait 0.5", "tap 612 422", "wait 0.5"); // disclaimer: No
		Assert.Equal(GraphicsSettings.low, save.graphicSettings);
		Assert.Contains("sprite Quality_Off.png", Look());                 // the toggle shows what is set
	}

	[Fact]
	public void Comics()
	{
		// Three gold levels done in turbo, plus the thin-ending flag, are enough to unlock the
		// comics checked below.
		Save(data => { for (int i = 0; i < 3; i++) { data.levelDatas[i].medal = Medal.gold; data.levelDatas[i].isCompletedInTurboMode = true; } data.isThinEndingUnlocked = true; });
		MainMenu();
		Do("press Button_Comics.png", "wait 1");
		string grid = Look();
		Assert.Contains("\"The Beginning\"", grid);
		Assert.Contains("\"The Chase\"", grid);      // 3 turbo levels unlock it
		Assert.Contains("\"6 x\"", grid);            // the next still needs 6
		Assert.Contains("\"Thin Ending\"", grid);    // the ending flag unlocks it
		Assert.Contains("\"0 x\"", grid);            // the fat ending is still locked
		// The second grid slot.
		Tap(662, 538);                                // The Chase
		Do("wait 2");
		Assert.Equal("Comic1", Application.loadedLevelName);
		AnimationState panel = Find<CutScenePauseEvent>().animation["Comic1"];
		Assert.Equal(0, panel.speed);                 // held on the first panel
		// Four taps move through panels without leaving the comic; the fifth tap below ends it.
		for (int i = 0; i < 4; i++)
			Do("tap 500 300", "wait 1.5");
		Assert.Equal("Comic1", Application.loadedLevelName);
		Do("tap 500 300", "wait 2");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
	}

	[Fact]
	public void Credits()
	{
		MainMenu();
		Do("press Button_Credits.png", "wait 2");
		Assert.Equal("Credits", Application.loadedLevelName);
		// Keeps a reference to this text so its on-screen y can be compared after scrolling.
		UITextInstance design = UIToolkit.all.SelectMany(t => t.textInstances).First(t => t.text == "Design");
		float y = design.screenPosition.y;
		Do("wait 1");
		Assert.True(design.screenPosition.y > y + 100);   // scrolls up
		Do("tap 500 300", "wait 2");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		// The title tap is needed again because returning to FrontEnd brings back the title
		// screen; wait 15 lets the scroll run to its end.
		Do("tap 512 384", "wait 1", "press Button_Credits.png", "wait 15");
		Assert.Equal("FrontEnd", Application.loadedLevelName);   // the end of the scroll returns too
	}

	[Fact]
	public void Play()
	{
		MainMenu();
		Do("press Button_Play.png", "wait 1");
		Assert.Equal(2, Application.loadedLevel);            // a new save goes straight to level 1

		// This save holds one turbo gold win and an open level 1, so Play now shows the chapter
		// screen instead of going straight into a level.
		Save(data => { data.levelDatas[0].medal = Medal.gold; data.levelDatas[0].isCompletedInTurboMode = true; data.levelDatas[1].medal = Medal.none; });
		Host.Setup(saveDir);
		MainMenu();
		Do("press Button_Play.png", "wait 1");
		string chapters = Look();
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Assert.Contains("sprite ChapterButton.png 256 461", chapters);
		Assert.Contains("sprite ChapterButtonTurbo.png 256 261", chapters);
		Assert.Contains("sprite Star_Gold.png", chapters);
		Assert.Contains("text \"1/12\" 276 401", chapters);     // gold stars
		Assert.Contains("text \"1/12\" 276 261", chapters);     // turbo levels
		Assert.Contains("sprite Padlock.png 512 461", chapters);
	}

	[Fact]
	public void LevelSelect()
	{
		// Level 0 gold, level 1 silver, level 2 open; every later level stays locked.
		Save(data => { data.levelDatas[0].medal = Medal.gold; data.levelDatas[1].medal = Medal.silver; data.levelDatas[2].medal = Medal.none; });
		MainMenu();
		Do("press Button_Play.png", "wait 1", "press ChapterButton.png", "wait 1");
		string levels = Look();
		Assert.Contains("sprite Star_Silver.png 408 538", levels);
		Assert.Contains("sprite LevelLockedSmall.png 816 538", levels);
		Tap(408, 538);
		Do("wait 1.5");
		// Scene 3 is level id 1.
		Assert.Equal(3, Application.loadedLevel);
		Assert.False(RFR_GameManager.Instance.IsTurbo);

		// Turbo opens the levels already won; the one not yet won stays locked.
		Host.Setup(saveDir);
		MainMenu();
		Do("press Button_Play.png", "wait 1", "press ChapterButtonTurbo.png", "wait 1");
		string turbo = Look();
		Assert.Contains("sprite Lightning_None.png 408 538", turbo);
		Assert.Contains("sprite LevelLockedSmall.png 612 538", turbo);
		// Tapping a locked turbo level leaves the game on FrontEnd, which is scene 1.
		Tap(612, 538);
		Do("wait 1.5");
		Assert.Equal(1, Application.loadedLevel);
		Tap(408, 538);
		Do("wait 1.5");
		Assert.Equal(3, Application.loadedLevel);
		Assert.True(RFR_GameManager.Instance.IsTurbo);
		Assert.Equal(1.425f, RFR_GameLevel.instance.Tiger.TurboSpeedMultiplier);
	}

	// ------------------------------------------------------------------ levels

	[Fact]
	public void LevelStart()
	{
		MainMenu();
		Do("press Button_Play.png", "wait 1");
		// Black.png is the fade overlay still covering the screen.
		Assert.Contains("Black.png", Look());                 // fading in
		IntroCutscene cutscene = Find<IntroCutscene>();
		Do("wait 2");
		Assert.DoesNotContain("Black.png", Look());
		Assert.True(cutscene.music.isPlaying);
		Assert.Equal(RFR_PlayerController.state.cutscene, Bert.CurrentState);
		Do("tap 500 300", "wait 3");                            // skips the walk-in
		Assert.False(cutscene.music.isPlaying);
		Assert.Equal(0f, Time.timeScale);                       // the tutorial holds the game
		Assert.True(Find<TutorialScreen>().guiTexture.enabled);
		Do("wait 2", "tap 500 300", "wait 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(RFR_GameLevel.instance.levelMusic.isPlaying);
		Assert.Equal(RFR_PlayerController.state.running, Bert.CurrentState);
	}

	[Fact]
	public void Running()
	{
		StartLevel(1);
		RFR_Tiger tiger = RFR_GameLevel.instance.Tiger;
		Vector3 start = Bert.transform.position;
		Vector3 camera = Camera.main.transform.position;
		// The bar's x is recorded so its movement after mashing can be checked.
		float bar = Sprite("Speedometer_Bar.png").screenCentre.x;
		Mash(3);
		Assert.True(Bert.ButtonMashForce > 50);
		Assert.True(Bert.transform.position.x < start.x - 5);
		Assert.True(Camera.main.transform.position.x < camera.x - 5);   // the camera follows
		Assert.True(Sprite("Speedometer_Bar.png").screenCentre.x > bar);
		Assert.Equal(RFR_Tiger.state.chasing, tiger.currentState);
		// The tiger's start in x is not checked; this only requires it to be below 14.
		Assert.True(tiger.transform.position.x < 14);
		Assert.True(Bert.GetComponent<BertsFeetFX>().leftFootSmoke.isPlaying || Bert.GetComponent<BertsFeetFX>().leftFootSparks.isPlaying);
		Assert.Contains(Bert.GetComponentsInChildren<AudioSource>(), a => a.lastOneShot != null && a.lastOneShot.name.StartsWith("Bert_Footstep"));
		Mash(5);
		// The tiger's x is larger because both run toward negative x, so a gap of 3 to 20 units
		// means it is close behind.
		Assert.InRange(tiger.transform.position.x - Bert.transform.position.x, 3, 20);   // close behind
	}

	[Fact]
	public void FoodAndCombos()
	{
		// Greed: steer onto each food in turn; three in a row make the devil combo.
		StartFirstLevel();
		RFR_ComboButton combo = Bert.GetComponent<RFR_ComboButton>();
		int calories = 0;
		// Every calorie count Bert reports is added up, so the exact total below shows which foods
		// were eaten.
		Bert.AteFood += c => calories += c;
		string seen = "";
		for (int i = 0; i < 25 && !combo.isActive; i++)
		{
			Mash(1, () => NextFood().z);
			seen += Look();
		}
		// Exactly 1200 means only a donut, a burger and a cake were eaten before the combo came
		// on.
		Assert.Equal(300 + 500 + 400, calories);                 // donut, burger, cake
		Assert.Contains("Donut:  300 calories", seen);
		Assert.Equal(ComboType.food, combo.currentComboType);
		Assert.Contains("Combo_Devil_glow.png", Look());
		TapBert();
		Do("wait 0.5");
		Assert.Equal(RFR_PlayerController.state.bodyslam, Bert.CurrentState);
		Assert.Equal(RFR_Tiger.state.fallingOver, RFR_GameLevel.instance.Tiger.currentState);   // slammed
		Mash(3);
		Assert.Contains("TigerIndicator.png", Look());          // left behind, off screen

		// Willpower: pass three foods by; the angel combo makes a tap on Bert charge.
		Host.Setup(saveDir);
		// Fresh world, same save folder: level 1 again, with no food eaten.
		StartFirstLevel();
		combo = Bert.GetComponent<RFR_ComboButton>();
		for (int i = 0; i < 25 && !combo.isActive; i++)
			Mash(1, PastFood);
		Assert.Equal(ComboType.will, combo.currentComboType);
		Assert.Contains("Combo_Angel_glow.png", Look());
		Assert.Contains("Tap Bert to Charge.", Look());
		TapBert();
		Do("wait 0.2");
		Assert.Equal(RFR_PlayerController.state.charging, Bert.CurrentState);
		// Charging sets the mash force to 125.
		Assert.Equal(125f, Bert.ButtonMashForce);
	}

	[Fact]
	public void Moves()
	{
		StartLevel(1);
		RFR_Crowd crowd = Find<RFR_Crowd>();
		Vector3 crowdStart = crowd.transform.position;
		Mash(2);
		Assert.NotEqual(crowdStart, crowd.transform.position);        // the crowd runs too
		Do("swipe right");
		Assert.Equal(RFR_PlayerController.state.smashing, Bert.CurrentState);
		Do("wait 0.8");
		Assert.Equal(RFR_PlayerController.state.stumbling, Bert.CurrentState);   // nothing hit
		Mash(1);
		Do("swipe down");
		Assert.Equal(RFR_PlayerController.state.rolling, Bert.CurrentState);
		Do("swipe up", "wait 0.1");
		Assert.Equal(RFR_PlayerController.state.running, Bert.CurrentState);

		// Barge the crate in lane 3 at x = -45.
		RFR_Fraggable crate = FindAll<RFR_Fraggable>().First(c => c.transform.position.x > -50);
		// Keeps to lane 3 in 0.1 s steps until Bert is within 4 units of the crate, then barges
		// it.
		while (Bert.transform.position.x > crate.transform.position.x + 4)
			Mash(0.1f, () => 3);
		Do("swipe right", "wait 0.5");
		Assert.False(crate.collider.enabled);
		Assert.NotEmpty(FindAll<RFR_FragKiller>());

		// The old lady sets off once Bert passes her start trigger.
		RFR_OldLady lady = Find<RFR_OldLady>();
		Vector3 ladyStart = lady.transform.position;
		// Lane 2 keeps Bert on the path past the old lady's start trigger.
		Mash(3, () => 2);
		Assert.NotEqual(ladyStart, lady.transform.position);
	}

	[Fact]
	public void PauseMenu()
	{
		StartLevel(1);
		Mash(1);
		Do("press Button_Pause.png", "wait 0.5");
		Assert.Equal(0f, Time.timeScale);
		string paused = Look();
		Assert.Contains("Paused.png", paused);
		Assert.Contains("Button_Resume.png", paused);
		// The mute buttons are pressed while the game is paused; music is checked at once, effects
		// after resuming.
		Do("press Button_Music.png", "press Button_Audio.png");
		Assert.True(RFR_GameManager.Instance.gameSaveData.isMusicMute);
		Assert.True(RFR_GameLevel.instance.levelMusic.mute);
		Do("press Button_Resume.png", "wait 0.5");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(RFR_GameManager.Instance.gameSaveData.isSoundFXMute);
		Assert.True(Bert.transform.Find("Footsteps").GetComponent<AudioSource>().mute);   // effects muted
		Assert.DoesNotContain("Paused.png", Look());

		RFR_GameLevel level = RFR_GameLevel.instance;
		// Retry works from the pause menu and reloads scene 3 as a new level object.
		Do("press Button_Pause.png", "press Button_Retry.png", "wait 2");
		Assert.Equal(3, Application.loadedLevel);
		Assert.NotSame(level, RFR_GameLevel.instance);           // restarted
		// The restart has stored the mute, so it was not only held in memory.
		Assert.True(SaveLoadData.Load().isMusicMute);
		Do("wait 4", "press Button_Pause.png", "press Button_Menu.png", "wait 2");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		// Leaving through Menu while paused sets timeScale back to 1.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ChapterFinish()
	{
		// The last level of chapter 1: winning it completes the chapter.
		StartLevel(11);
		RFR_FatGuy fatGuy = Find<RFR_FatGuy>();
		string seen = MashToFinish();
		Assert.Contains("New high score!", seen);
		Assert.Contains("New chapter high score!", seen);
		Assert.Contains("New level unlocked!", seen);
		Assert.Contains("New chapter unlocked!", seen);
		Assert.Equal(RFR_FatGuy.state.beingDraggedOff, fatGuy.CurrentState);   // the tiger took him
		string summary = Look();
		Assert.Contains("Medal_Gold.png", summary);
		Assert.Contains("Button_Next.png", summary);
		LevelData won = SaveLoadData.Load().levelDatas[11];
		Assert.Equal(Medal.gold, won.medal);
		Assert.True(won.escapedBy > 20);
		Assert.Equal(Medal.none, SaveLoadData.Load().levelDatas[12].medal);   // the next level is open
		// The reported score is the stored escapedBy value, posted to board "L01" for this level.
		Assert.Contains(Social.reportedScores, s => s.board == "L01" && s.score == (long)won.escapedBy);
		Do("press Button_Next.png", "wait 2");
		// The Next button loads level id 12, scene 14.
		Assert.Equal(14, Application.loadedLevel);
	}

	[Fact]
	public void TurboFinish()
	{
		// Levels 0 and 1 are already turbo wins, so winning this one makes three, the count Comics
		// shows a comic needs.
		StartLevel(2, true, data => { data.levelDatas[0].isCompletedInTurboMode = true; data.levelDatas[1].isCompletedInTurboMode = true; data.levelDatas[2].medal = Medal.bronze; });
		MashToFinish();
		string summary = Look();
		Assert.Contains("Medal_Lightning.png", summary);
		Assert.Contains("New comic unlocked!", summary);
		Assert.True(SaveLoadData.Load().levelDatas[2].isCompletedInTurboMode);
		Assert.Equal(Medal.bronze, SaveLoadData.Load().levelDatas[2].medal);  // turbo keeps the medal

		Host.Setup(saveDir);
		// Without those two earlier turbo wins, this one alone leaves two more to collect.
		StartLevel(2, true, data => data.levelDatas[2].medal = Medal.bronze);
		Assert.Contains("Collect 2 more lightning strikes", MashToFinish());
	}

	[Fact]
	public void Lose()
	{
		StartLevel(1);
		RFR_Tiger tiger = RFR_GameLevel.instance.Tiger;
		WaitForTiger();                                          // no tapping: the tiger gets him
		Assert.Equal(RFR_PlayerController.state.beingDraggedOff, Bert.CurrentState);
		Assert.Equal(RFR_Tiger.state.draggingOffVictim, tiger.currentState);
		Do("wait 6");
		string lost = Look();
		Assert.Contains("Button_Retry.png", lost);
		// One of the hint texts shown on a loss must appear.
		Assert.Contains(new[] { "Keep tapping", "Tap faster", "did not." }, lost.Contains);
		Do("press Button_Retry.png", "wait 2");
		Assert.Equal(3, Application.loadedLevel);
		Assert.NotSame(tiger, RFR_GameLevel.instance.Tiger);
		// Reads the private static event with reflection to see which handlers are still attached
		// after the restart.
		Delegate knocked = (Delegate)typeof(RFR_Messager).GetField("EventKnockedByTiger", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		// No handler may target a stopwatch object that now tests false, such as the first run's
		// watch from the scene that was replaced.
		Assert.DoesNotContain(knocked.GetInvocationList(), d => d.Target is RFR_StopWatch && !(RFR_StopWatch)d.Target);
		WaitForTiger();
		// The red colour after the restart shows the new stopwatch does get the catch.
		Assert.Equal(Color.red, StopwatchText().color);
		Do("wait 6", "press Button_Menu.png", "wait 2");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
	}

	[Fact]
	public void SaveSurvivesRestart()
	{
		StartLevel(1);
		MashToFinish();
		// After the win, the player goes back to the menu, past the title and into Options to
		// switch on easy mode.
		Do("press Button_Menu.png", "wait 2", "tap 512 384", "wait 1", "press Button_Options.png", "wait 1", "press Checkbox_Frame.png");
		Engine.SendApplicationPause(true);                       // the player leaves the app
		Host.Setup(saveDir);
		MainMenu();
		GameSaveData save = RFR_GameManager.Instance.gameSaveData;
		Assert.Equal(Medal.gold, save.levelDatas[1].medal);
		Assert.Equal(Medal.none, save.levelDatas[2].medal);
		Assert.True(save.isEasyModeOn);
		Do("press Button_Play.png", "wait 1", "press ChapterButton.png", "wait 1");
		Assert.Contains("sprite Star_Gold.png 408 538", Look());
	}

	[Fact]
	public void Endings()
	{
		// Eight levels with weight gained make the fat ending; none make the thin one.
		foreach (bool fat in new[] { false, true })
		{
			Host.Setup(saveDir);
			// Level 35 is the last level. Fat runs give the first eight levels weightloss -1 and
			// thin runs give them 1.
			StartLevel(35, false, data => { for (int i = 0; i < 8; i++) data.levelDatas[i].weightloss = fat ? -1 : 1; });
			MashToFinish();
			Do("press Button_Next.png", "wait 2");
			Assert.Equal(fat ? "OutroFat" : "OutroThin", Application.loadedLevelName);
			Assert.True(fat ? SaveLoadData.Load().isFatEndingUnlocked : SaveLoadData.Load().isThinEndingUnlocked);
			// Tapping the outro goes through the cover scene and ends on FrontEnd.
			Do("tap 500 300", "wait 2");                       // via the cover
			Assert.Equal("FrontEnd", Application.loadedLevelName);
		}
	}

	[Fact]
	public void InLevelMessages()
	{
		StartLevel(1);
		Mash(1.5f, PastFood);
		Assert.Contains("Tap fast to run!", Look());
		// Runs until Bert reaches x -41, close to the first crate, where the barge hint appears.
		while (Bert.transform.position.x > -41)
			Mash(0.2f, PastFood);
		Assert.Contains("Swipe right to barge through crates.", Look());
		// Waits up to 5 s while a message box is still showing, so the barge swipe below triggers
		// the trip tip by itself.
		for (int i = 0; i < 10 && Look().Contains("MessageBox.png"); i++)
			Mash(0.5f, PastFood);
		Do("swipe right", "wait 1");                             // barging into nothing: a tip
		Assert.Contains("If Bert barges without hitting anything, he trips over.", Look());

		// A message drawn while the tip fades out stays up.
		Do("wait 0.5");
		// Waits for the box's alpha to drop below 1, so the new message is drawn during the fade.
		for (int i = 0; i < 50 && Sprite("MessageBox.png").color.a == 1; i++)
			Do("wait 0.1");
		RFR_MessageBoxManager.Instance.DrawMessage("Caught!", MessagePosition.atLeftEdge);
		Do("wait 1");
		Assert.Contains("text \"Caught!\"", Look());
	}

	[Fact]
	public void StopWatch()
	{
		StartLevel(1);
		UITextInstance watch = StopwatchText();
		string before = watch.text;
		Do("wait 1");
		Assert.NotEqual(before, watch.text);
		// The "00:0" prefix shows under ten seconds have passed.
		Assert.StartsWith("00:0", watch.text);
		Do("wait 12");                                           // caught by the tiger
		Assert.Equal(Color.red, watch.color);
		Do("wait 5");
		// Some time after the catch, the watch text is blank or the watch is hidden.
		Assert.True(string.IsNullOrWhiteSpace(watch.text) || watch.hidden);

		RFR_StopWatch own = RFR_StopWatch.Create();
		own.Go();
		Do("wait 2");
		own.Stop();
		// Substring(3) drops the "mm:" part; two seconds of waiting should read between 1.9 and
		// 2.1.
		Assert.InRange(float.Parse(StopwatchText().text.Substring(3), CultureInfo.InvariantCulture), 1.9f, 2.1f);
		Assert.Equal(Color.green, StopwatchText().color);
	}
}
