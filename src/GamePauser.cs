using UnityEngine;

public static class GamePauser 
{
	private static float _fixedDeltaTime;
    private static bool _gamePaused;
    
    public static void PauseGame()
    {
        _gamePaused = true;
		// Fixed step is saved so unpausing restores it; physics stops updating while it is zero.
		// A second pause finds it zero and keeps the step saved by the first.
		if (Time.fixedDeltaTime > 0.0f)
			_fixedDeltaTime = Time.fixedDeltaTime;
        Time.timeScale = 0.0f;
		Time.fixedDeltaTime = 0.0f;
    }
    
    public static void UnPauseGame()
    {
        // Does nothing if not paused. Unpausing always sets timeScale to 1, not to any earlier
        // value.
        if(_gamePaused)
        {
            _gamePaused = false;
            Time.timeScale = 1.0f;
			Time.fixedDeltaTime = _fixedDeltaTime;
        }
    }
}
