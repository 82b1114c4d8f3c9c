/*
 * Shows a high graphics quality toggle on the front end and switches the saved graphic setting
 * between low and mid through yes/no dialogues. Turning the toggle on first asks the disclaimer;
 * accepting sets mid and then asks whether to keep it, and the other answer returns the setting to
 * low. Every change calls iosPostEffects.Awake again after writing the save data. The toggle and
 * its label follow the front end dialogue's ShowUI and HideUI events and start hidden.
 */
using System;
using UnityEngine;

public class QualitySelector : MonoBehaviour
{
    public GraphicQualitySettings[] graphicQualitySettings;

	public string qualityDisclaimer = "Raising quality settings may have unpredictable results on low-power Android devices.  Continue?";

	public string areYouSure = "Do you wish to keep these settings?";
	
	public string qualityToggleString = "High Graphics Quality";

	public float yPos;
	
	public float xOffset;

	public float qualityToggleXPos;

	public float qualityToggleYPos;

	public string leftArrowTexture;

	public string leftArrowHighlightedTexture;

	public string rightArrowTexture;

	public string rightArrowHighlightedTexture;

	public string qualityToggleOffTexture;

	public string qualityToggleOnTexture;

	public string qualityToggleHighlightedTexture;
    
	UIText _uiText;

	UIToggleButton qualityToggle;

	UITextInstance qualityToggleTextInstance;
	
	GraphicsSettings oldSettings;

	RFR_FrontEnd _frontEnd;

	float _uiScale;

	GraphicsSettings graphicsSettings;

	IOSPostEffects iosPostEffects;

	void Start()
	{
		// This cached copy is what RevertSettings, UpdateText and CheckIfSwitchingOnScreenCapture
		// use; it is separate from the live save value.
		graphicsSettings = RFR_GameManager.Instance.gameSaveData.graphicSettings;
		iosPostEffects = (IOSPostEffects)FindObjectOfType(typeof(IOSPostEffects));

        _frontEnd = (RFR_FrontEnd)FindObjectOfType(typeof(RFR_FrontEnd));

        _uiScale = UI.instance.scaleFactor;
		
	    _uiText = new UIText (UIToolkitManager.instance.uiToolKitMiddleGround, "Hobo_24", "Hobo_24_0.png");
	    _uiText.alignMode = UITextAlignMode.Center;
	    _uiText.verticalAlignMode = UITextVerticalAlignMode.Middle;
         
		int xPos = Mathf.RoundToInt(qualityToggleXPos * Screen.width);
	    int yPos = Mathf.RoundToInt(qualityToggleYPos * Screen.height);
	
	    qualityToggle = UIToggleButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, qualityToggleOffTexture, qualityToggleOnTexture, qualityToggleHighlightedTexture, 0, 0);

	    // A saved setting above zero makes the toggle start selected.
	    if(RFR_GameManager.Instance.gameSaveData.graphicSettings > 0)
	    {
		    qualityToggle.selected = true;
	    }
	
	    qualityToggle.centerize();
	    qualityToggle.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
	    qualityToggle.localPosition = new Vector3(xPos, -yPos,0);
	
	    qualityToggle.onToggle += OnToggle;
	
	    // The label starts to the right of the toggle by two thirds of its scaled width, e.g. a
	    // width of 90 at scale 1 shifts it 60 pixels.
	    xPos += Mathf.RoundToInt(qualityToggle.width * _uiScale/1.5f);
	    qualityToggleTextInstance = _uiText.addTextInstance(qualityToggleString,xPos,yPos,_uiScale,0,Color.white,UITextAlignMode.Left,UITextVerticalAlignMode.Middle);

        // Subscribed here so that the toggle hides and shows along with the dialogue's own UI.
        _frontEnd.yesOrNoDialogue.HideUI += Hide;
        _frontEnd.yesOrNoDialogue.ShowUI += Show;
        
		// Starts hidden until the dialogue raises ShowUI.
		Hide();
	}


    public void Show()
    {
        qualityToggle.hidden = false;
	    qualityToggleTextInstance.hidden = false;
    }



    public void Hide()
    {
		qualityToggle.hidden = true;
	    qualityToggleTextInstance.hidden = true;
    }


	void ToggleOnEffects ()
	{
		// This runs as a dialogue answer, not from the toggle itself, so it sets the selected
		// state explicitly.
		qualityToggle.selected = true;
		
		RFR_GameManager.Instance.gameSaveData.graphicSettings = GraphicsSettings.mid;
		
		iosPostEffects.Awake();
		
		// Confirmation question: the first answer has no action and keeps mid, while the other one
		// goes back to low through ToggleOffEffects.
		_frontEnd.yesOrNoDialogue.AskQuestion(areYouSure, null,ToggleOffEffects,5);
	}
	
	void ToggleOffEffects ()
	{		
		qualityToggle.selected = false;
		
		RFR_GameManager.Instance.gameSaveData.graphicSettings = GraphicsSettings.low;
		
		iosPostEffects.Awake();
	}

	void RevertSettings()
	{
		graphicsSettings = oldSettings;
		
		// Writes the restored value into the save data, then refreshes the post effects the same
		// way the toggle paths do.
		RFR_GameManager.Instance.gameSaveData.graphicSettings = graphicsSettings;

		iosPostEffects.Awake();
	}



	void UpdateText()
	{		
		RFR_GameManager.Instance.gameSaveData.graphicSettings = graphicsSettings;

		iosPostEffects.Awake();
	}



	void CheckIfSwitchingOnScreenCapture(Action action)
	{
		// The action waits for the disclaimer only when the cached setting is low; otherwise it
		// runs at once, and a null action is skipped.
		if(graphicsSettings == GraphicsSettings.low)
		{
			_frontEnd.yesOrNoDialogue.AskQuestion(qualityDisclaimer,action,null);
		}
		else
		{
			if(action != null)
			{
				action();
			}
		}
	}

	void OnToggle(UIToggleButton sender,bool selected)
	{
		// Selecting does not commit anything by itself: the disclaimer decides, and declining runs
		// ToggleOffEffects, which deselects the toggle again.
		if(selected)
		{
			_frontEnd.yesOrNoDialogue.AskQuestion(qualityDisclaimer,ToggleOnEffects,ToggleOffEffects);
		}
		else
		{
			ToggleOffEffects();
		}
	}
}
