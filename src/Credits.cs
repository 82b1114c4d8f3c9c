/*
 * Plays the credits scene: it fades in, waits one second, then starts the scroll in creditData.
 * From then on, a tap or the end of the scroll fades the audio out over two seconds and loads the
 * FrontEnd level. Both triggers share one handler, which a flag set by the coroutine gates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Credits : MonoBehaviour 
{
    /****************************************************************************/
    /*** Public fields                                                       ****/
    /****************************************************************************/
    public      CreditData      creditData;


    /*** Private Section                                                    ***/
    private bool                _canBeInterrupted;
    private AudioSource         _audioSource;

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();

        // playCredits
        RFR_TouchInput.Instance.Tapped += LoadFrontEnd;
        creditData.FinishedScrolling += LoadFrontEnd;
        creditData.Initialise(this);
        StartCoroutine(ScrollCredits());
    }

    IEnumerator ScrollCredits()
    {
        RFR_LoadManager.Instance.FadeIn();
        yield return new WaitForSeconds(1.0f);
        creditData.StartScrolling();
        // This is set only after scrolling starts, so taps during the opening fade and wait are
        // ignored.
        _canBeInterrupted = true;
    }

    void LoadFrontEnd()
    {
        if (_canBeInterrupted)
        {
            _audioSource.FadeTo(this, 0.0f, 2.0f);
			RFR_LoadManager.Instance.LoadLevel("FrontEnd");
        }
    }
}
