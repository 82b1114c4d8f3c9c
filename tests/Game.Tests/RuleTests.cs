/*
 * Checks game rules by driving the running game frame by frame. Most tests either load a level
 * through Rules.RunLevel, force its end with Rules.Finish and gather the texts shown with
 * Rules.Watch, or boot to the front end and send command strings such as "wait 1", "tap x y",
 * "press sprite" and "swipe right" through Do, then read the screen listing from Look. Assertions
 * read the live save through Rules.Save, reload the written file through SaveLoadData.Load, or
 * count events raised by the game's components. The helpers reach the game through singletons such
 * as RFR_GameManager.Instance, RFR_GameLevel.instance and RFR_TouchInput.Instance rather than
 * keeping references of their own. SaveRules alone edits the save file's XML between writing and
 * loading it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using Xunit;
using State = RFR_PlayerController.state;

// Tests of the rules the play tests rest on, one class per area.

// Moves the rule tests share.
static class Rules
{
	/// <summary>
	/// The save held in memory by the game manager; tests change it before a run to set up records
	/// and read it afterwards, while SaveLoadData.Load shows what reached the file.
	/// </summary>
	public static GameSaveData Save
	{
		get { return RFR_GameManager.Instance.gameSaveData; }
	}

	// Loads level id (scene id + 2) and steps until the hero runs.
	public static RFR_PlayerController RunLevel(int id)
	{
		// Scene index is id + 2, so level 0 is scene 2 and level 1, which most tests here use, is
		// scene 3, the scene TouchRules and the cutscene test load directly.
		Engine.LoadScene(id + 2);
		RFR_PlayerController player = RFR_GameLevel.instance.PlayerController;
		// Up to 300 frames for the opening to hand over to running; if it never does, the assert
		// below fails the test instead of looping forever.
		for (int i = 0; i < 300 && player.CurrentState != State.running; i++)
			Engine.Step();
		Assert.Equal(State.running, player.CurrentState);
		return player;
	}

	// Ends the level as the end trigger does, the tiger escapedBy units behind the hero. The tiger is
	// then held still so that it cannot catch the resting hero while the summary runs.
	public static void Finish(float escapedBy)
	{
		RFR_GameLevel level = RFR_GameLevel.instance;
		// The 3 units come on top of escapedBy, so escapedBy 5 puts the tiger 8 units along x from
		// the hero; the medal tests then expect the saved escapedBy to equal the argument.
		level.Tiger.transform.position = level.PlayerController.transform.position + new Vector3(3 + escapedBy, 0, 0);
		level.Tiger.enabled = false;
		// The hero is told first, then the manager; the summary these start is what sets the
		// medal, record and file the tests check after Watch.
		level.PlayerController.OnFinished();
		RFR_GameManager.Instance.EndLevel();
	}

	// Steps that many seconds; returns every text shown meanwhile.
	public static HashSet<string> Watch(float seconds)
	{
		HashSet<string> seen = new HashSet<string>();
		// realtimeSinceStartup is not scaled by Time.timeScale, so the wait still ends if the game
		// pauses or slows time during the summary.
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
		{
			Engine.Step();
			foreach (UIToolkit toolkit in UIToolkit.all)
				foreach (UITextInstance text in toolkit.textInstances)
					if (!text.hidden && text.color.a > 0 && text.text != null)
						seen.Add(text.text);
		}
		return seen;
	}

	// Whether a sprite showing that image is on screen (as the host's look lists it).
	public static bool Shows(string look, string spriteName)
	{
		// The trailing space stops a name matching as the prefix of a longer one: "sprite
		// ChapterButton.png " does not match a ChapterButtonTurbo.png line.
		return look.Contains("sprite " + spriteName + " ");
	}

	// The host commands tapping a screen point, and the hero's middle.
	public static string Tap(Vector2 at)
	{
		// InvariantCulture keeps a dot as the decimal mark, so the command reads 512.5 and not
		// 512,5 on machines with a comma locale.
		return string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", at.x, at.y);
	}

	public static string TapHero()
	{
		// WorldToScreenPoint returns a Vector3 whose z is depth; passing it to Tap converts it to
		// Vector2, which drops z.
		return Tap(Camera.main.WorldToScreenPoint(RFR_GameLevel.instance.PlayerController.transform.position + Vector3.up));
	}
}

public class SaveRules : World
{
	/// <summary>
	/// Sets each flag to true, graphics to mid, level 0 to gold and all four fields of level 7 away
	/// from the defaults the missing-field tests expect, so a field lost or read from the wrong
	/// level shows as a mismatch.
	/// </summary>
	static GameSaveData Full()
	{
		GameSaveData save = new GameSaveData();
		save.isMusicMute = true;
		save.isSoundFXMute = true;
		save.isEasyModeOn = true;
		save.isThinEndingUnlocked = true;
		save.isFatEndingUnlocked = true;
		save.graphicSettings = GraphicsSettings.mid;
		save.levelDatas[0].medal = Medal.gold;
		save.levelDatas[7].medal = Medal.silver;
		save.levelDatas[7].escapedBy = 14.5f;
		save.levelDatas[7].weightloss = -2.25f;
		save.levelDatas[7].isCompletedInTurboMode = true;
		return save;
	}

	static string Levels(GameSaveData save)
	{
		// Flattens all levels into one string, level 7 reading "silver,14.5,-2.25,True", so one
		// Assert.Equal compares every level and prints the whole list on a mismatch.
		return string.Join(";", save.levelDatas.Select(l => l.medal + "," + l.escapedBy + "," + l.weightloss + "," + l.isCompletedInTurboMode));
	}

	/// <summary>
	/// Keys are the XML element names of the save's top-level fields, so the theory below can drop
	/// one element by its key and check only that field changed.
	/// </summary>
	static readonly Dictionary<string, Func<GameSaveData, object>> fields = new Dictionary<string, Func<GameSaveData, object>>
	{
		{ "graphicSettings", s => s.graphicSettings },
		{ "isMusicMute", s => s.isMusicMute },
		{ "isSoundFXMute", s => s.isSoundFXMute },
		{ "isEasyModeOn", s => s.isEasyModeOn },
		{ "isThinEndingUnlocked", s => s.isThinEndingUnlocked },
		{ "isFatEndingUnlocked", s => s.isFatEndingUnlocked },
		{ "levelDatas", s => Levels(s) },
	};

	string SaveFile
	{
		// Must be the file SaveLoadData writes, or SaveWithout would edit a file the loader never
		// reads.
		get { return Path.Combine(saveDir, "SaveData.xml"); }
	}

	// Writes the save, then takes out of the file what pick names, as a save from an older version lacks it.
	GameSaveData SaveWithout(GameSaveData save, Func<XElement, XElement> pick)
	{
		SaveLoadData.Save(save);
		XDocument xml = XDocument.Load(SaveFile);
		// The callers pick with Single, which throws if the name is missing or appears twice, so a
		// renamed field fails here instead of passing unnoticed.
		pick(xml.Root).Remove();
		xml.Save(SaveFile);
		return SaveLoadData.Load();
	}

	[Fact]
	public void SaveComesBackAsWritten()
	{
		GameSaveData saved = Full();
		SaveLoadData.Save(saved);
		GameSaveData loaded = SaveLoadData.Load();

		foreach (KeyValuePair<string, Func<GameSaveData, object>> field in fields)
			Assert.Equal(field.Value(saved), field.Value(loaded));
		// 36 levels, three chapters of 12, as ChaptersSplitAtLevels12And24 expects.
		Assert.Equal(36, loaded.levelDatas.Length);
	}

	[Theory]
	[InlineData("graphicSettings")]
	[InlineData("isMusicMute")]
	[InlineData("isSoundFXMute")]
	[InlineData("isEasyModeOn")]
	[InlineData("isThinEndingUnlocked")]
	[InlineData("isFatEndingUnlocked")]
	[InlineData("levelDatas")]
	public void ASaveMissingAFieldTakesItsDefaultAndKeepsTheRest(string key)
	{
		GameSaveData loaded = SaveWithout(Full(), root => root.Elements().Single(e => e.Name.LocalName == key));

		GameSaveData fresh = new GameSaveData();
		GameSaveData saved = Full();
		foreach (KeyValuePair<string, Func<GameSaveData, object>> field in fields)
			Assert.Equal(field.Value(field.Key == key ? fresh : saved), field.Value(loaded));
	}

	[Theory]
	[InlineData("medal")]
	[InlineData("escapedBy")]
	[InlineData("weightloss")]
	[InlineData("isCompletedInTurboMode")]
	public void ALevelMissingAFieldTakesItsDefaultAndKeepsTheRest(string key)
	{
		// Removes one child of the eighth level element (index 7), which Full filled, leaving
		// level 0 and the top-level flags as controls.
		GameSaveData loaded = SaveWithout(Full(), root => root.Elements().Single(e => e.Name.LocalName == "levelDatas")
			.Elements().ElementAt(7).Elements().Single(e => e.Name.LocalName == key));

		LevelData level = loaded.levelDatas[7];
		// A dropped field reads as its default, locked, 0, 0 and false; for key "medal", level 7
		// comes back locked but keeps 14.5, -2.25 and true.
		Assert.Equal(key == "medal" ? Medal.locked : Medal.silver, level.medal);
		Assert.Equal(key == "escapedBy" ? 0f : 14.5f, level.escapedBy);
		Assert.Equal(key == "weightloss" ? 0f : -2.25f, level.weightloss);
		Assert.Equal(key != "isCompletedInTurboMode", level.isCompletedInTurboMode);
		// Level 0 and the save's flags show that a level missing a field does not reset the rest
		// of the file.
		Assert.Equal(Medal.gold, loaded.levelDatas[0].medal);
		Assert.True(loaded.isEasyModeOn);
	}
}

public class MedalRules : World
{
	/// <summary>
	/// One distance per medal band; the thresholds between bands are not pinned here.
	/// </summary>
	[Theory]
	[InlineData(5f, Medal.bronze, "Medal_Bronze.png")]
	[InlineData(15f, Medal.silver, "Medal_Silver.png")]
	[InlineData(25f, Medal.gold, "Medal_Gold.png")]
	public void TheMedalFollowsTheDistanceEscaped(float escapedBy, Medal medal, string sprite)
	{
		Rules.RunLevel(1);
		Rules.Finish(escapedBy);
		// Ten seconds is the time the summary gets to show the medal and the high score text.
		HashSet<string> seen = Rules.Watch(10);

		Assert.True(Rules.Shows(Look(), sprite));
		Assert.Contains("New high score!", seen);
		Assert.Equal(medal, Rules.Save.levelDatas[1].medal);
		// Precision 3 rounds both to three decimals, since the saved distance comes back from
		// float positions; 5 must come back within half a thousandth.
		Assert.Equal(escapedBy, Rules.Save.levelDatas[1].escapedBy, 3);
		// Reloading the file shows the medal was written, not only set in memory.
		Assert.Equal(medal, SaveLoadData.Load().levelDatas[1].medal);
	}

	[Fact]
	public void EasyModeShowsBronzeAndKeepsTheRecord()
	{
		// The old record, silver at 14, is below the 25 about to be run, so a counted easy-mode
		// run would replace both.
		Rules.Save.isEasyModeOn = true;
		Rules.Save.levelDatas[1].medal = Medal.silver;
		Rules.Save.levelDatas[1].escapedBy = 14;

		Rules.RunLevel(1);
		Rules.Finish(25);
		Rules.Watch(10);

		string look = Look();
		// Bronze although 25 gives gold outside easy mode, as the theory above shows.
		Assert.True(Rules.Shows(look, "Medal_Bronze.png"));
		Assert.False(Rules.Shows(look, "Medal_Gold.png"));
		Assert.Equal(Medal.silver, Rules.Save.levelDatas[1].medal);
		Assert.Equal(14, Rules.Save.levelDatas[1].escapedBy);
	}

	[Fact]
	public void AShorterEscapeKeepsTheBestRecord()
	{
		// A record of 30 beats the 15 about to be run, so neither medal nor distance may drop to
		// silver and 15.
		Rules.Save.levelDatas[1].medal = Medal.gold;
		Rules.Save.levelDatas[1].escapedBy = 30;

		Rules.RunLevel(1);
		Rules.Finish(15);
		HashSet<string> seen = Rules.Watch(10);

		Assert.DoesNotContain("New high score!", seen);
		Assert.Equal(Medal.gold, Rules.Save.levelDatas[1].medal);
		Assert.Equal(30, Rules.Save.levelDatas[1].escapedBy);
	}

	// Levels 12 and 24 open chapters 2 and 3.
	[Theory]
	[InlineData(11, true)]
	[InlineData(12, false)]
	[InlineData(23, true)]
	public void FinishingUnlocksTheNextLevelOnce(int id, bool opensChapter)
	{
		Rules.RunLevel(id);
		Rules.Finish(5);
		HashSet<string> seen = Rules.Watch(18);

		// None is what an unlocked but unwon level holds here, unlike locked; finishing level 11
		// leaves level 12 at none.
		Assert.Equal(Medal.none, Rules.Save.levelDatas[id + 1].medal);
		Assert.Contains("New level unlocked!", seen);
		Assert.Equal(opensChapter, seen.Contains("New chapter unlocked!"));
		// The chapter's other levels hold no medal in this save, so nothing is uploaded;
		// CompletingAChapterUploadsItsScore fills them first.
		Assert.Empty(Social.reportedScores);

		// Once won, the next level keeps its medal when this one is finished again.
		Rules.Save.levelDatas[id + 1].medal = Medal.gold;
		// The manager's save carries over to the second load, so this finish sees the gold set
		// above.
		Rules.RunLevel(id);
		Rules.Finish(8);
		seen = Rules.Watch(18);

		Assert.Equal(Medal.gold, Rules.Save.levelDatas[id + 1].medal);
		Assert.DoesNotContain("New level unlocked!", seen);
		Assert.DoesNotContain("New chapter unlocked!", seen);
	}

	[Fact]
	public void FinishingTheLastLevelUnlocksNothing()
	{
		Rules.RunLevel(35);
		Rules.Finish(5);
		HashSet<string> seen = Rules.Watch(14);

		// levelDatas has 36 entries, so unlocking level id + 1 here would index past the end; any
		// exception a frame threw lands in Engine.exceptions.
		Assert.Empty(Engine.exceptions);
		Assert.Equal(Medal.bronze, Rules.Save.levelDatas[35].medal);
		Assert.DoesNotContain("New level unlocked!", seen);
	}

	[Fact]
	public void CompletingAChapterUploadsItsScore()
	{
		// Levels 12 to 22 won, so finishing 23 completes chapter 2, levels 12 to 23.
		for (int i = 12; i < 23; i++)
			Rules.Save.levelDatas[i].medal = Medal.bronze;

		Rules.RunLevel(23);
		Rules.Finish(25.7f);
		HashSet<string> seen = Rules.Watch(14);

		Assert.Contains("New chapter high score!", seen);
		// 25.7 reaches the board as 25, without the fraction; the other levels hold 0 distance, so
		// a chapter total would be the same.
		Assert.Equal(new[] { (25L, "L02") }, Social.reportedScores);
	}

	[Fact]
	public void ATurboFinishRecordsLightningAndTellsOfANewComic()
	{
		// The front end sets the comic unlock amounts (0, 3, 6, 9 turbo levels in the host's scene).
		Boot();
		// The wait lets the front end set the amounts before the level loads.
		Do("wait 1");
		// Two turbo levels already done; finishing level 4 in turbo makes three, the amount the
		// second comic needs.
		Rules.Save.levelDatas[0].isCompletedInTurboMode = true;
		Rules.Save.levelDatas[1].isCompletedInTurboMode = true;
		RFR_GameManager.Instance.IsTurbo = true;

		Rules.RunLevel(4);
		Rules.Finish(25);
		HashSet<string> seen = Rules.Watch(5);

		Assert.True(Rules.Shows(Look(), "Medal_Lightning.png"));
		Assert.Contains("New comic unlocked!", seen);
		Assert.True(SaveLoadData.Load().levelDatas[4].isCompletedInTurboMode);
		// The turbo finish leaves the normal medal as it was, locked, while the lightning shows
		// and the turbo flag reaches the file.
		Assert.Equal(Medal.locked, Rules.Save.levelDatas[4].medal);
	}
}

public class ChapterRules : World
{
	[Fact]
	public void ChaptersSplitAtLevels12And24()
	{
		RFR_GameManager manager = RFR_GameManager.Instance;

		// These cases fit id / 12: 11 gives 0, 12 gives 1, 24 gives 2.
		Assert.Equal(0, manager.CurrentChapter(11));
		Assert.Equal(1, manager.CurrentChapter(12));
		Assert.Equal(1, manager.CurrentChapter(23));
		Assert.Equal(2, manager.CurrentChapter(24));
		Assert.Equal(2, manager.CurrentChapter(35));
	}

	[Fact]
	public void AChapterIsCompleteWhenEachOfItsLevelsHasAMedal()
	{
		RFR_GameManager manager = RFR_GameManager.Instance;
		for (int i = 12; i < 24; i++)
			manager.gameSaveData.levelDatas[i].medal = Medal.bronze;
		// One unwon level among twelve bronzes keeps chapter 2 incomplete.
		manager.gameSaveData.levelDatas[17].medal = Medal.none;

		Assert.False(manager.IsCurrentChapterComplete(12));

		manager.gameSaveData.levelDatas[17].medal = Medal.gold;

		Assert.True(manager.IsCurrentChapterComplete(12));
		Assert.True(manager.IsCurrentChapterComplete(23));
		// 11 and 24 lie in chapters whose levels have no medals set here, so each id is checked
		// against its own chapter only.
		Assert.False(manager.IsCurrentChapterComplete(11));
		Assert.False(manager.IsCurrentChapterComplete(24));
	}

	// A chapter's turbo button opens once one of its levels has a medal.
	[Fact]
	public void AWonChapterOpensItsTurboButton()
	{
		// Chapter 1 all gold, chapter 2's first level open but unwon.
		GameSaveData save = new GameSaveData();
		for (int i = 0; i < 12; i++)
			save.levelDatas[i].medal = Medal.gold;
		save.levelDatas[12].medal = Medal.none;
		SaveLoadData.Save(save);
		Boot();
		Do("wait 1", "tap 512 384", "wait 1", "press Button_Play.png", "wait 1");

		string look = Look();
		// The x 256 place is taken here as chapter 1's turbo button and x 512 as chapter 2's,
		// which has no medal.
		Assert.Contains("sprite ChapterButtonTurbo.png 256 261", look);
		Assert.DoesNotContain("sprite ChapterButtonTurbo.png 512 261", look);
	}
}

public class ComboRules : World
{
	[Fact]
	public void ThreeOfAKindGivesThePowerAndADifferentOneLosesIt()
	{
		RFR_ComboButton combo = Rules.RunLevel(1).GetComponent<RFR_ComboButton>();
		int willpower = 0, bodySlam = 0, lost = 0;
		combo.GotWillpower += () => willpower++;
		combo.GotBodySlamPower += () => bodySlam++;
		combo.LostCombo += () => lost++;

		combo.AddWillpowerCombo();
		combo.AddWillpowerCombo();
		// Two of a kind is not yet a combo.
		Assert.False(combo.isActive);

		combo.AddWillpowerCombo();
		// The fourth of the same kind keeps the combo, and GotWillpower has still fired only once,
		// on the third.
		combo.AddWillpowerCombo();
		Assert.True(combo.isActive);
		Assert.Equal(ComboType.will, combo.currentComboType);
		Assert.Equal(1, willpower);
		Assert.All(combo.comboBoxes, box => Assert.False(box.comboGlow.hidden));   // a fourth keeps the glow

		// A different kind breaks the combo, fires LostCombo and starts a new count, so two more
		// foods make three.
		combo.AddFoodCombo();
		Assert.False(combo.isActive);
		Assert.Equal(1, lost);

		combo.AddFoodCombo();
		combo.AddFoodCombo();
		Assert.True(combo.isActive);
		Assert.Equal(ComboType.food, combo.currentComboType);
		Assert.Equal(1, bodySlam);

		combo.AddWillpowerCombo();
		Assert.False(combo.isActive);
		Assert.Equal(2, lost);
	}

	[Theory]
	[InlineData(ComboType.will, State.charging)]
	[InlineData(ComboType.food, State.bodyslam)]
	public void TappingTheHeroUsesThePowerOnce(ComboType type, State power)
	{
		RFR_PlayerController player = Rules.RunLevel(1);
		RFR_ComboButton combo = player.GetComponent<RFR_ComboButton>();
		for (int i = 0; i < 3; i++)
		{
			if (type == ComboType.will)
				combo.AddWillpowerCombo();
			else
				combo.AddFoodCombo();
		}

		Do(Rules.TapHero());
		// One Step lets the tap change the state.
		Engine.Step();
		Assert.Equal(power, player.CurrentState);

		// Four seconds outlasts the power, returning the hero to running with the combo spent.
		Do("wait 4");
		Assert.Equal(State.running, player.CurrentState);
		Assert.False(combo.isActive);

		// With no combo left, a second tap leaves the hero running.
		Do(Rules.TapHero());
		Engine.Step();
		Assert.Equal(State.running, player.CurrentState);
	}
}

public class PlayerRules : World
{
	[Fact]
	public void SwipeRightBargesThenStumblesWhenItHitsNothing()
	{
		RFR_PlayerController player = Rules.RunLevel(1);

		Do("swipe right");
		Assert.Equal(State.smashing, player.CurrentState);

		// Records each distinct state in order over 60 frames, long enough for the barge and the
		// stumble to end.
		List<State> states = new List<State> { player.CurrentState };
		for (int i = 0; i < 60; i++)
		{
			Engine.Step();
			if (player.CurrentState != states[states.Count - 1])
				states.Add(player.CurrentState);
		}
		Assert.Equal(new[] { State.smashing, State.stumbling, State.running }, states);
	}

	[Fact]
	public void SwipeDownRollsUntilSwipeUpOrTooSlow()
	{
		RFR_PlayerController player = Rules.RunLevel(1);
		int gotUp = 0;
		player.GotUpAutomatically += () => gotUp++;

		// Both rolls get the same taps first, so they start alike and differ only in how they end.
		for (int i = 0; i < 20; i++)
			Do("tap 512 600");
		Do("swipe down");
		Assert.Equal(State.rolling, player.CurrentState);
		// The player ends the first roll, so GotUpAutomatically stays at 0.
		Do("swipe up");
		Assert.Equal(State.running, player.CurrentState);
		Assert.Equal(0, gotUp);

		for (int i = 0; i < 20; i++)
			Do("tap 512 600");
		Do("swipe down");
		Assert.Equal(State.rolling, player.CurrentState);
		// Five seconds with no swipe up: the hero gets up alone and the event fires once.
		Do("wait 5");
		Assert.Equal(State.running, player.CurrentState);
		Assert.Equal(1, gotUp);
	}

	[Fact]
	public void SwipesDoNothingDuringTheCutscene()
	{
		// Scene 3 is level 1; half a second in, the cutscene is still running.
		Engine.LoadScene(3);
		Do("wait 0.5");
		RFR_PlayerController player = RFR_GameLevel.instance.PlayerController;
		Assert.Equal(State.cutscene, player.CurrentState);

		Do("swipe right", "swipe down", "swipe up");
		Assert.Equal(State.cutscene, player.CurrentState);
	}
}

public class FrontEndRules : World
{
	void ToMainMenu()
	{
		Boot();
		Do("wait 1", "tap 512 384", "wait 1");
	}

	[Fact]
	public void BackReturnsThroughTheScreensPushed()
	{
		GameSaveData save = new GameSaveData();
		// Level 0 left unwon makes the level screen show Star_None.png, which marks that screen
		// being up.
		save.levelDatas[0].medal = Medal.none;
		SaveLoadData.Save(save);
		ToMainMenu();

		Do("press Button_Play.png", "wait 1", "press ChapterButton.png", "wait 1");
		Assert.True(Rules.Shows(Look(), "Star_None.png"));

		// Each back leaves one screen: levels to chapters, then chapters to the main menu.
		Do("press Button_Back.png", "wait 1");
		string look = Look();
		Assert.True(Rules.Shows(look, "ChapterButton.png"));
		Assert.False(Rules.Shows(look, "Star_None.png"));

		Do("press Button_Back.png", "wait 1");
		look = Look();
		Assert.True(Rules.Shows(look, "Button_Play.png"));
		Assert.False(Rules.Shows(look, "ChapterButton.png"));
	}

	// Two pushes in one frame (no pointer can make them): only the first is taken.
	[Fact]
	public void OnlyOneChangeAFrame()
	{
		ToMainMenu();
		RFR_FrontEnd frontEnd = (RFR_FrontEnd)UnityEngine.Object.FindObjectOfType(typeof(RFR_FrontEnd));
		MethodInfo push = typeof(RFR_FrontEnd).GetMethod("PushState", BindingFlags.NonPublic | BindingFlags.Instance);

		// Options first, comics second: only the options screen shows, and one back reaches the
		// main menu, so the second push was not stacked either.
		push.Invoke(frontEnd, new object[] { RFR_FrontEnd.state.options });
		push.Invoke(frontEnd, new object[] { RFR_FrontEnd.state.comicsMenu });
		Do("wait 1");
		string look = Look();
		Assert.True(Rules.Shows(look, "Button_Audio.png"));
		Assert.False(Rules.Shows(look, "ComicIcon.png"));

		Do("press Button_Back.png", "wait 1");
		Assert.True(Rules.Shows(Look(), "Button_Play.png"));
	}

	// Ten levels in four columns take three rows, the last one half full.
	[Fact]
	public void AChapterLaysOutLevelsThatDoNotFillTheLastRow()
	{
		GameSaveData save = new GameSaveData();
		save.levelDatas[0].medal = Medal.none;
		SaveLoadData.Save(save);
		Boot();
		// Waits for scene 1, the front end, so its objects exist before the layout is changed.
		while (Application.loadedLevel != 1)
			Engine.Step();
		RFR_FrontEnd frontEnd = (RFR_FrontEnd)UnityEngine.Object.FindObjectOfType(typeof(RFR_FrontEnd));
		// Set before the level screen opens; the test expects exactly 10 level buttons and no
		// exception from the part-filled row.
		frontEnd.uiLevelSelect.uiChapters[0].uiLevel.numberOfLevels = 10;
		Do("wait 1", "tap 512 384", "wait 1", "press Button_Play.png", "wait 1", "press ChapterButton.png", "wait 1");

		string look = Look();
		Assert.Equal(10, look.Split('\n').Count(line => line.StartsWith("sprite LevelSelectButtonSmall.png ")));
		Assert.Empty(Engine.exceptions);
	}
}

public class DialogueRules : World
{
	// Options, quality on, yes to the disclaimer: the keep-settings question counts down from 5.
	void AskToKeepSettings()
	{
		Boot();
		Do("wait 1", "tap 512 384", "wait 1", "press Button_Options.png", "wait 1", "press Quality_Off.png", "wait 0.5",
			"press Button_Dialogue.png", "wait 0.5");
		// Yes applies mid at once; the countdown that follows decides whether it stays.
		Assert.Equal(GraphicsSettings.mid, Rules.Save.graphicSettings);
	}

	[Fact]
	public void TheCountdownAnswersNo()
	{
		AskToKeepSettings();

		// At 4 of the 5 seconds the question is still up; one more second runs it out, which
		// answers no and returns quality to low.
		Do("wait 4");
		Assert.Equal(GraphicsSettings.mid, Rules.Save.graphicSettings);
		Assert.True(Rules.Shows(Look(), "Button_Dialogue.png"));

		Do("wait 1");
		string look = Look();
		Assert.Equal(GraphicsSettings.low, Rules.Save.graphicSettings);
		Assert.False(Rules.Shows(look, "Button_Dialogue.png"));
		Assert.True(Rules.Shows(look, "Quality_Off.png"));
	}

	[Fact]
	public void YesStopsTheCountdown()
	{
		AskToKeepSettings();

		// Yes during the countdown keeps mid past where the countdown would have ended.
		Do("press Button_Dialogue.png", "wait 6");
		Assert.Equal(GraphicsSettings.mid, Rules.Save.graphicSettings);
		Assert.False(Rules.Shows(Look(), "Button_Dialogue.png"));
	}

	// No to the disclaimer: quality stays low and its toggle shows off.
	[Fact]
	public void NoToTheDisclaimerLeavesQualityOff()
	{
		Boot();
		Do("wait 1", "tap 512 384", "wait 1", "press Button_Options.png", "wait 1", "press Quality_Off.png", "wait 0.5");
		// Of the two Button_Dialogue sprites up, the second in toolkit order is taken as the no
		// button.
		UISprite no = UIToolkit.all.SelectMany(t => t.sprites).Where(s => s.spriteName == "Button_Dialogue.png").ElementAt(1);
		Do(Rules.Tap(no.screenCentre), "wait 1");

		string look = Look();
		Assert.Equal(GraphicsSettings.low, Rules.Save.graphicSettings);
		Assert.True(Rules.Shows(look, "Quality_Off.png"));
		Assert.False(Rules.Shows(look, "Quality_On.png"));
	}
}

public class ComicRules : World
{
	[Fact]
	public void ComicsUnlockByTurboLevelsAndEndingsByTheirFlag()
	{
		GameSaveData save = new GameSaveData();
		for (int i = 0; i < 3; i++)
			save.levelDatas[i].isCompletedInTurboMode = true;
		save.isThinEndingUnlocked = true;
		SaveLoadData.Save(save);
		Boot();
		Do("wait 1");

		// The host's comics need 0, 3, 6 and 9 turbo levels, then the thin and fat endings.
		ComicButton[] comics = ((RFR_FrontEnd)UnityEngine.Object.FindObjectOfType(typeof(RFR_FrontEnd))).comicButtons;
		// With 3 turbo levels the comics needing 0 and 3 open while 6 and 9 stay locked; the thin
		// ending opens and the fat one does not.
		Assert.Equal(new[] { false, false, true, true, false, true }, comics.Select(c => c.IsLocked));
		// The endings' amounts are 0 yet the fat ending is locked, so endings go by their flags,
		// not by a count.
		Assert.Equal(new[] { 0, 3, 6, 9, 0, 0 }, RFR_GameManager.Instance.ComicUnlockAmounts);

		// A locked comic's button takes no tap; an open one loads its scene.
		Do("tap 512 384", "wait 1", "press Button_Comics.png", "wait 1");
		// Tapping locked comic 2 leaves scene 1 loaded.
		Do(Rules.Tap(comics[2].uiButton.screenCentre), "wait 2");
		Assert.Equal(1, Application.loadedLevel);

		// Open comic 1 loads the scene named Comic1.
		Do(Rules.Tap(comics[1].uiButton.screenCentre), "wait 2");
		Assert.Equal("Comic1", Application.loadedLevelName);
	}
}

public class SoundRules : World
{
	AudioSource FrontEndMusic()
	{
		Boot();
		Do("wait 1");
		return ((RFR_FrontEnd)UnityEngine.Object.FindObjectOfType(typeof(RFR_FrontEnd))).music;
	}

	[Fact]
	public void MuteCoversTheUISourceAndSourcesRegisteredLater()
	{
		AudioSource frontEndMusic = FrontEndMusic();
		Do("tap 512 384", "wait 1", "press Button_Options.png", "wait 1", "press Button_Audio.png", "press Button_Music.png");
		Assert.True(UI.instance.audio.mute);
		Assert.True(frontEndMusic.mute);

		// Sources created by the newly loaded level come up muted one Step after loading.
		Engine.LoadScene(3);
		Engine.Step();
		Assert.True(RFR_GameLevel.instance.LevelSummary.soundFX.mute);
		Assert.True(RFR_GameLevel.instance.QueueMessagerInstance.audioSource.mute);
		Assert.True(RFR_GameLevel.instance.levelMusic.mute);
		Assert.True(RFR_GameLevel.instance.LevelSummary.music.mute);

		// Unmuting reaches the UI source and the level's sources alike.
		SoundFX.UnMute();
		Music.UnMute();
		Assert.False(UI.instance.audio.mute);
		Assert.False(RFR_GameLevel.instance.LevelSummary.soundFX.mute);
		Assert.False(RFR_GameLevel.instance.levelMusic.mute);
	}

	[Fact]
	public void DipsRestoreAndFadesReachTheirTarget()
	{
		AudioSource music = FrontEndMusic();
		MonoBehaviour host = (MonoBehaviour)UnityEngine.Object.FindObjectOfType(typeof(RFR_FrontEnd));

		// A second dip keeps the volume to restore.
		float volume = music.volume;
		Music.DipVolume();
		float dipped = music.volume;
		Music.DipVolume();
		Assert.True(dipped < volume);
		Assert.Equal(dipped, music.volume);
		Music.RestoreVolume();
		// Restore returns the volume from before the first dip, not the dipped one.
		Assert.Equal(volume, music.volume);

		// Taken here as a fade to 0.25 over 1 second: at 0.5 s the volume is between, at 1.1 s
		// exactly 0.25.
		Music.FadeAll(host, 0.25f, 1);
		Do("wait 0.5");
		Assert.InRange(music.volume, 0.3f, 0.95f);
		Do("wait 0.6");
		Assert.Equal(0.25f, music.volume);

		AudioSource effect = new GameObject("Effect").AddComponent<AudioSource>();
		effect.volume = 0.6f;
		SoundFX.RegisterAudioSource(effect);
		// The source registered at 0.6 drops to 0 when the fade starts and ends at its own 0.6.
		SoundFX.FadeAllUp(host, 1);
		Assert.Equal(0, effect.volume);
		Do("wait 1.1");
		Assert.Equal(0.6f, effect.volume);
	}
}

public class TouchRules : World
{
	/// <summary>
	/// Counters the input events add to; xUnit makes a new instance for each test, so they start at
	/// zero.
	/// </summary>
	int taps, tapsOnHero, up, down, right;

	RFR_TouchInput Listen()
	{
		Engine.LoadScene(3);
		Engine.Step();
		RFR_TouchInput input = RFR_TouchInput.Instance;
		input.Tapped += () => taps++;
		input.TappedBert += () => tapsOnHero++;
		input.SwipedUp += () => up++;
		input.SwipedDown += () => down++;
		input.SwipedRight += () => right++;
		return input;
	}

	// Presses at from, moves to to and holds there for seconds, then lets go.
	static void Press(float fromX, float fromY, float toX, float toY, float seconds)
	{
		// Down at from for one frame, pressed at to for seconds, then released for one more frame,
		// so start point, end point and hold time are all set.
		Engine.SetPointer(true, fromX, fromY);
		Engine.Step();
		Engine.SetPointer(true, toX, toY);
		Engine.Run(seconds);
		Engine.SetPointer(false, toX, toY);
		Engine.Step();
	}

	[Fact]
	public void AShortStillPressIsATap()
	{
		Listen();

		// A 15-pixel move in 0.2 s still counts as a tap, but a still press held 0.6 s does not.
		Press(500, 650, 515, 650, 0.2f);
		Assert.Equal(1, taps);
		Press(500, 650, 500, 650, 0.6f);
		Assert.Equal(1, taps);
		Assert.Equal(0, tapsOnHero);

		// A tap on the hero raises both Tapped and TappedBert, and no swipe.
		Do(Rules.TapHero());
		Assert.Equal(2, taps);
		Assert.Equal(1, tapsOnHero);
		Assert.Equal(0, up + down + right);
	}

	[Fact]
	public void ADragPastTheThresholdSwipesTheWayItMostlyWent()
	{
		Listen();

		// Moves of (18, 116), (-12, -84) and (188, 36) swipe up, down and right by their larger
		// part; (-212, 0), to the left, raises none of the three and no tap.
		Press(512, 384, 530, 500, 0.1f);
		Assert.Equal(1, up);
		Press(512, 384, 500, 300, 0.1f);
		Assert.Equal(1, down);
		Press(512, 384, 700, 420, 0.1f);
		Assert.Equal(1, right);
		Press(512, 384, 300, 384, 0.1f);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { up, down, right });
		Assert.Equal(0, taps);

		// A flick: the pointer moves only on the frame it lets go.
		Engine.SetPointer(true, 512, 384);
		Engine.Step();
		Engine.SetPointer(false, 512, 500);
		Engine.Step();
		// The 116-pixel rise read on the release frame alone still counts as a swipe up, the
		// second.
		Assert.Equal(2, up);
		Assert.Equal(0, taps);
	}
}
