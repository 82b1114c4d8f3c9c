/*
 * Drives the game from standard input. Main picks a save folder and calls Setup, which registers
 * every scene index. It then loads scene 0 and hands each input line to Execute until the input
 * ends or a quit command arrives. Execute dispatches to the wait, tap, press, swipe and look
 * helpers. After each pointer change those helpers step the engine one frame, so the game sees
 * presses, moves and releases in separate frames.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// The start: plays Unity's part. Holds the scene list, sets the screen, save folder and layers,
// steps frames at 30 per second and passes typed commands in as pointer input.
public static class Host
{
	/// <summary>
	/// Levels take scene indices 2 to 37 (loop index i goes to scene i + 2), so the scenes after
	/// them start at 38.
	/// </summary>
	public const int levelCount = 36;

	/// <summary>
	/// Kept across Setup calls so that a second Setup disposes the old writer before it opens a new
	/// game.log.
	/// </summary>
	static TextWriter _log;

	public static void Main()
	{
		string saveDir = Environment.GetEnvironmentVariable("RFR_SAVE_DIR");
		// An unset or empty variable falls back to a "save" folder under the working directory.
		if (string.IsNullOrEmpty(saveDir))
			saveDir = Path.Combine(Directory.GetCurrentDirectory(), "save");

		Setup(saveDir);
		Engine.LoadScene(0);

		string line;
		// ReadLine returns null at end of input, so closing the input ends the loop just as "quit"
		// does. Both paths still reach the pause and the flush below.
		while ((line = Console.ReadLine()) != null)
		{
			if (!Execute(line, Console.Out))
				break;
		}
		// The player leaves the app: the game hears it as a pause, as on a phone.
		Engine.SendApplicationPause(true);
		_log.Flush();
	}

	// Registers every scene and sets the engine up as the player settings would.
	public static void Setup(string saveDir)
	{
		Engine.Reset();
		Directory.CreateDirectory(saveDir);
		Engine.dataPath = saveDir;
		if (_log != null)
			_log.Dispose();
		// StreamWriter(path) overwrites any earlier game.log. AutoFlush pushes each write to the
		// file at once.
		_log = new StreamWriter(Path.Combine(saveDir, "game.log")) { AutoFlush = true };
		Engine.log = _log;

		// One Step advances about 0.0333 seconds of game time.
		Engine.frameStep = 1 / 30f;
		Engine.SetScreen(1024, 768);
		Engine.SetLayer(8, "Lanes");
		Engine.SetLayer(11, "Ground");
		Engine.SetLayer(12, "DropShadows");

		Engine.RegisterScene(0, "Cover", Scenes.Cover);
		Engine.RegisterScene(1, "FrontEnd", Scenes.FrontEnd);
		for (int i = 0; i < levelCount; i++)
		{
			// The copy gives each lambda its own value, because a for-loop variable is shared by
			// all iterations. For example, levelId 0 becomes "Level01" at scene 2.
			int levelId = i;
			Engine.RegisterScene(i + 2, "Level" + (i + 1).ToString("00"), () => LevelScene.Build(levelId));
		}
		// Starts at 38. CutsceneSelector to ComicIntro then take 38 to 42, and the comic strips
		// follow from 43.
		int index = levelCount + 2;
		Engine.RegisterScene(index++, "CutsceneSelector", Scenes.CutsceneSelectorScene);
		Engine.RegisterScene(index++, "OutroThin", Scenes.OutroThin);
		Engine.RegisterScene(index++, "OutroFat", Scenes.OutroFat);
		Engine.RegisterScene(index++, "Credits", Scenes.CreditsScene);
		Engine.RegisterScene(index++, "ComicIntro", Scenes.ComicIntro);
		// Starts at 1, so comicScenes[0] is not registered by this loop.
		for (int i = 1; i < Scenes.comicScenes.Length; i++)
		{
			string name = Scenes.comicScenes[i];
			Engine.RegisterScene(index++, name, () => Scenes.ComicStrip(name));
		}
	}

	// Runs one typed command; false once the input asks to quit.
	public static bool Execute(string line, TextWriter output)
	{
		// A null separator splits on any whitespace. RemoveEmptyEntries drops runs of spaces, so a
		// blank line has no words and is ignored.
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;

		switch (words[0])
		{
			case "wait":
				Engine.Run(Number(words[1]));
				break;
			case "tap":
				Tap(Number(words[1]), Number(words[2]));
				break;
			case "press":
				// Takes everything after the five letters of "press", so a sprite name containing
				// spaces stays whole. For example, "press Play Button.png" yields "Play
				// Button.png".
				Press(line.Trim().Substring(5).Trim(), output);
				break;
			case "swipe":
				Swipe(words[1]);
				break;
			case "look":
				Look(output);
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	static float Number(string word)
	{
		// The invariant culture makes "0.5" parse the same on every system locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static void Tap(float x, float y)
	{
		// A tap takes two frames: the pointer is down for one step and up for the next.
		Engine.SetPointer(true, x, y);
		Engine.Step();
		Engine.SetPointer(false, x, y);
		Engine.Step();
	}

	static void Press(string spriteName, TextWriter output)
	{
		// The first visible, enabled touchable sprite with the name wins, in toolkit order and
		// then sprite order.
		foreach (UIToolkit toolkit in UIToolkit.all)
		{
			foreach (UISprite sprite in toolkit.sprites)
			{
				UITouchableSprite button = sprite as UITouchableSprite;
				if (button != null && !button.hidden && !button.disabled && button.spriteName == spriteName)
				{
					Tap(button.screenCentre.x, button.screenCentre.y);
					return;
				}
			}
		}
		output.WriteLine("no button " + spriteName);
	}

	static void Swipe(string direction)
	{
		float x = Screen.width / 2f;
		float y = Screen.height / 2f;
		float dx = 0, dy = 0;
		switch (direction)
		{
			// At 1024 by 768, "up" moves 153.6 pixels. Any other word, "left" included, leaves dx
			// and dy at 0 and gives a press and release in place.
			case "up": dy = 0.2f * Screen.height; break;
			case "down": dy = -0.2f * Screen.height; break;
			case "right": dx = 0.2f * Screen.width; break;
		}

		Engine.SetPointer(true, x, y);
		Engine.Step();
		// Moves in quarters: at 1024 by 768 "right" visits 51.2, 102.4, 153.6 and 204.8 pixels
		// past the centre, one frame each.
		for (int i = 1; i <= 4; i++)
		{
			Engine.SetPointer(true, x + dx * i / 4, y + dy * i / 4);
			Engine.Step();
		}
		Engine.SetPointer(false, x + dx, y + dy);
		Engine.Step();
	}

	// Whether any part of the sprite lies on the screen.
	static bool OnScreen(UISprite sprite)
	{
		Vector2 centre = sprite.screenCentre;
		// Abs lets a sprite with negative size still count. For example, centre x -10 and width 30
		// give a right edge of 5, which is on screen.
		float halfWidth = Mathf.Abs(sprite.width) / 2;
		float halfHeight = Mathf.Abs(sprite.height) / 2;
		return centre.x + halfWidth > 0 && centre.x - halfWidth < Screen.width
			&& centre.y + halfHeight > 0 && centre.y - halfHeight < Screen.height;
	}

	static void Look(TextWriter output)
	{
		output.WriteLine("scene " + Application.loadedLevel + " " + Application.loadedLevelName);
		foreach (UIToolkit toolkit in UIToolkit.all)
		{
			foreach (UISprite sprite in toolkit.sprites)
			{
				if (sprite.hidden || sprite.color.a <= 0 || !OnScreen(sprite))
					continue;
				output.WriteLine("sprite " + sprite.spriteName + " " + Mathf.RoundToInt(sprite.screenCentre.x) + " " + Mathf.RoundToInt(sprite.screenCentre.y));
			}
			foreach (UITextInstance text in toolkit.textInstances)
			{
				Vector2 at = text.screenPosition;
				// Text is tested only at its position point, with the screen edges counting as
				// inside. Empty or whitespace text is skipped.
				if (text.hidden || text.color.a <= 0 || string.IsNullOrWhiteSpace(text.text)
					|| at.x < 0 || at.x > Screen.width || at.y < 0 || at.y > Screen.height)
					continue;
				output.WriteLine("text \"" + text.text + "\" " + Mathf.RoundToInt(text.screenPosition.x) + " " + Mathf.RoundToInt(text.screenPosition.y));
			}
		}
		// Full-screen pictures, such as the tutorial and the roar, are GUITextures.
		foreach (GUITexture picture in UnityEngine.Object.FindObjectsOfType(typeof(GUITexture)))
		{
			if (picture.enabled)
				output.WriteLine("picture " + picture.name);
		}
	}
}
