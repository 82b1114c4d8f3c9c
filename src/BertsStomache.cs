/*
 * Tracks a short digestion window: JustEaten starts it, and each Update adds clamped frame time
 * until more than five seconds have passed, which turns HasJustEaten false.
 */
using UnityEngine;

public class BertsStomache
{
    private const float digestionTime = 5.0f;
    
    private bool hasJustEaten;
    private float _timeSinceEating;
    
    #region public
    public bool HasJustEaten 
    {
        get { return hasJustEaten; }
    }
    #endregion
    
    #region public
    public void Update() {
        if (hasJustEaten) {
            // Clamped time means a long frame counts as at most 0.03333 s.
            _timeSinceEating +=  GameTime.ClampedDeltaTime;
            if (_timeSinceEating > digestionTime) {
                hasJustEaten = false;
            }
        }
    }
    #endregion
    
    #region public
    public void JustEaten(){
        _timeSinceEating = 0.0f;
        hasJustEaten = true;
    }
    #endregion
}
