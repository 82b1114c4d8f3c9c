/*
 * Exposes frame delta time, either raw or capped at 0.03333 s; with the cap, a 0.1 s frame counts
 * as 0.03333 s.
 */
using UnityEngine;

public static class GameTime 
{
    
    #region public
    public static float ClampedDeltaTime
    {
        get
        {
            return  Mathf.Min(Time.deltaTime, 0.03333f);
        }
    }
    #endregion
    
    #region public
    public static float DeltaTime
    {
        get
        {
            return  Time.deltaTime;
        }
    }
    #endregion
}
