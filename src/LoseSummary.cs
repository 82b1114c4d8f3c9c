/*
 * Sets up the lose screen's Menu and Retry buttons in Start, hidden and disabled. When
 * ShowLoseSummary is called, it fades in the attached music, fires the pause event, shows a random
 * summary remark and reveals the buttons two seconds later. The music source is registered with
 * Music on Start and deregistered when the object is destroyed. Menu loads scene index 1 and Retry
 * reloads the scene that is currently loaded.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/UI/LoseSummary")]
public class LoseSummary : MonoBehaviour 
{
	public float buttonsYPos;
	
	public float buttonsXOffset;


	public float musicFadeTime;

	AudioSource music;

	UIButton buttonQuit;

	UIButton buttonRetry;

	LevelSummaryComments _levelSummaryComments;
	
	float _uiScale;
	
	void Start () 
	{
		music = GetComponent<AudioSource>();
        Music.RegisterMusic(music);      
		
		_uiScale = UI.instance.scaleFactor;

		_levelSummaryComments = GetComponent<LevelSummaryComments>();

		// Stops early, because ShowLoseSummary needs this component to pick a remark.
		if(!_levelSummaryComments)
		{
			throw new System.ArgumentNullException("Level summary comments component on LoseSummary.");
		}


		buttonQuit = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround,"Button_Menu.png","Button_Menu_pressed.png",0,0);
		buttonQuit.centerize();

		// The buttons sit symmetrically about the screen centre; e.g. a width of 1000 and an
		// offset of 0.2 put Menu at x 300 and Retry at x 700.
		int xButton = Mathf.RoundToInt(Screen.width / 2 - (buttonsXOffset * Screen.width));
		// buttonsYPos is a fraction of the screen height; it is negated when the position is set.
		int yButton = Mathf.RoundToInt(Screen.height * buttonsYPos);

	    buttonQuit.localPosition = new Vector3(xButton, -yButton, 0);
		buttonQuit.localScale = new Vector3(_uiScale,_uiScale,_uiScale);
		
		buttonQuit.onTouchUpInside += LoadMainMenu;

		// The buttons stay hidden and unpressable until ShowLoseSummary reveals them.
		buttonQuit.disabled = true;
		buttonQuit.hidden = true;


		buttonRetry = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround,"Button_Retry.png","Button_Retry_pressed.png",0,0);
		buttonRetry.centerize();
		
		xButton = Mathf.RoundToInt(Screen.width / 2 + (buttonsXOffset * Screen.width));

	    buttonRetry.localPosition = new Vector3(xButton, -yButton, 0);
		buttonRetry.localScale = new Vector3(_uiScale,_uiScale,_uiScale);
		
		buttonRetry.onTouchUpInside += Restart;

		buttonRetry.disabled = true;
		buttonRetry.hidden = true;
    }

	public void ShowLoseSummary ()
	{
		StartCoroutine(ShowLoseSummaryCoroutine());
	}

	IEnumerator ShowLoseSummaryCoroutine ()
	{		
		// Keeps the configured volume as the fade target before muting, so the music starts silent
		// and rises to that level over musicFadeTime.
		float originalVolume = music.volume;
		
		music.volume = 0;
		
		music.Play();
		
		music.FadeTo(this, originalVolume, musicFadeTime);

		RFR_Messager.FireEventPaused();
		
		RFR_MessageBoxManager.Instance.DrawMessage(_levelSummaryComments.RandomComment.comment,MessagePosition.atLeftEdge);
		
		// The remark is shown alone for two seconds before the buttons appear.
		yield return new WaitForSeconds(2);
		
		buttonQuit.disabled = false;
		buttonQuit.hidden = false;
		
		buttonRetry.disabled = false;
		buttonRetry.hidden = false;
	}


    void LoadMainMenu(UIButton sender)
	{
		UI.instance.playSound(UI.instance.buttonClick);
		
		RFR_LoadManager.Instance.LoadLevel(1);
	}



	void Restart(UIButton sender)
    {
        UI.instance.playSound(UI.instance.buttonClick);

        RFR_LoadManager.Instance.LoadLevel(Application.loadedLevel);
    }

    void OnDestroy()
    {
        Music.DeregisterMusic(music);
    }
}
