/*
 * Fades in the intro cutscene and on a tap loads level index 2; _isLoading lets only the first tap
 * or OnTouch call start the load, so repeated input requests it once.
 */
using UnityEngine;

public class RFR_CutsceneIntro : MonoBehaviour 
{
    /****************************************************************************/
    /*** Private or Protected                                                ****/
    /****************************************************************************/
    bool _isLoading;           


    void Start()
    {
        RFR_LoadManager.Instance.FadeIn();
        RFR_TouchInput.Instance.Tapped += LoadNextLevel;
    }

    public void LoadNextLevel()
    {
        if (_isLoading == false)
        {
            _isLoading = true;
            RFR_LoadManager.Instance.LoadLevel(2);
        }
    }

    void OnTouch() 
    {
        LoadNextLevel();
    }
}
