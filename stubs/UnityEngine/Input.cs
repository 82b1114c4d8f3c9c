// Stand-in for the Unity engine: Input, Screen, Time, Application, Debug and their enums. Not the real engine.
namespace UnityEngine
{
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	// The pointer (mouse or one touch) set by the host; edges hold for the first frame stepped after a change.
	public static class Input
	{
		static bool down, wentDown, wentUp, downEdge, upEdge;
		static Vector3 position;

		internal static void SetPointer(bool isDown, float x, float y)
		{
			if (isDown && !down)
				wentDown = true;
			if (!isDown && down)
				wentUp = true;
			down = isDown;
			position = new Vector3(x, y, 0);
		}

		internal static void NextFrame()
		{
			downEdge = wentDown;
			upEdge = wentUp;
			wentDown = wentUp = false;
		}

		internal static void Clear()
		{
			down = wentDown = wentUp = downEdge = upEdge = false;
			position = Vector3.zero;
		}

		public static Vector3 mousePosition { get { return position; } }
		/// <summary>
		/// Only button 0 is ever reported here, unlike Unity, which also reports the right and
		/// middle buttons (1 and 2).
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && downEdge; }
		public static bool GetMouseButton(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && upEdge; }
		/// <summary>
		/// Any button name other than "Fire1" simply gives false in this stub, whereas Unity reads
		/// the Input Manager and throws an ArgumentException for a button name that is not set up.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && downEdge; }
		public static bool GetButton(string buttonName) { return buttonName == "Fire1" && down; }
		public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && upEdge; }
		public static DeviceOrientation deviceOrientation { get { return Engine.deviceOrientation; } }
	}

	public static class Screen
	{
		internal static int widthField = 1024, heightField = 768;
		public static int width { get { return widthField; } }
		public static int height { get { return heightField; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float unscaledDeltaTime { get { return Engine.unscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
		public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } set { Engine.fixedDeltaTime = value; } }
		public static int frameCount { get { return Engine.frameCount; } }
	}

	public static class Application
	{
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get { return Engine.dataPath; } }
		public static bool isPlaying { get { return true; } }

		// Loads at the end of the current frame.
		public static void LoadLevel(int index)
		{
			if (Engine.SceneName(index) == null)
				Debug.LogError("Level " + index + " couldn't be loaded");
			else
				Engine.pendingLoad = index;
		}
		public static void LoadLevel(string name)
		{
			int index = Engine.SceneIndex(name);
			if (index < 0)
				Debug.LogError("Level '" + name + "' couldn't be loaded");
			else
				Engine.pendingLoad = index;
		}
	}

	// Writes to Engine.log only, never to the console.
	public static class Debug
	{
		public static void Log(object message) { Engine.log.WriteLine("Log: " + message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Engine.log.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.log.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
