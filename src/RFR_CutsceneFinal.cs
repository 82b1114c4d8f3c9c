/*
 * Fades in the final cutscene and waits for a tap, which loads level index 0; the _isLoading flag
 * makes repeated taps or OnTouch calls request the load only once.
 */
using UnityEngine;

public class RFR_CutsceneFinal : MonoBehaviour 
{
    /****************************************************************************/
    /*** Private and Protected                                               ****/
    /****************************************************************************/
    bool            _isLoading;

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
            RFR_LoadManager.Instance.LoadLevel(0);
        }
    }

    void OnTouch() 
    {
        LoadNextLevel();
    }
}
