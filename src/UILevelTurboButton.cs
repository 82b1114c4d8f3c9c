using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  Class for handling a level select button
/// </summary>
public class UILevelTurboButton
{
	// How much we will loose for completing the level
	public float weightloss;
	
	UILevelSelect uiLevelSelect;
	int id;
	
	// UI elements
	UIButton uiButton;
	
	// Star rating for this level
	UISprite lightningSprite;
	UITextInstance idText;
	
	// Level medal
	bool isLocked;
	bool isCompleted;
	
	// The amount of time to fade things in/out
	float fadeTime;

	// For changed based on resolution
	float _uiScale;
	
	/// <summary>
	/// The save index is found the same way as in UILevelButton: earlier chapters' sizes plus id.
	/// </summary>
	public void Initialise(UILevelSelect uiLevelSelect, int id, int chapter,  int x, int y)
	{
		this.uiLevelSelect = uiLevelSelect;
		
		// Store the id
		this.id = id;
		
		// Remember the fade time
		fadeTime = uiLevelSelect.fadeTime;
		
		_uiScale = UI.instance.scaleFactor;

		// Work out the global index for this level
		int globalId = 0;
		for (int s = 0; s < chapter; s++)
			globalId += uiLevelSelect.uiChapters[s].uiLevel.numberOfLevels;
		globalId += id;
		
		// Get the lightning bolt (-1 locked) (0 not got star) (other number earned > 0)
		isCompleted = RFR_GameManager.Instance.gameSaveData.levelDatas[globalId].isCompletedInTurboMode;
		isLocked = (RFR_GameManager.Instance.gameSaveData.levelDatas[globalId].medal < Medal.none) ? false : true;
		
		// Create the ui button
		uiButton = UIButton.create(UIToolkitManager.instance.uiToolKitBackground, uiLevelSelect.smallButtonTexture, uiLevelSelect.smallButtonPressedTexture, 0, 0);
		uiButton.centerize();
		uiButton.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
		uiButton.localPosition = new Vector3(x, -y, 0);
		uiButton.onTouchUpInside += OnButtonPressed;
		uiButton.color = Color.white.Transparent();
		uiButton.hidden = true;
		uiButton.disabled = true;
		
		// Create the star - depending on if the level is locked or not
		string lightningString = string.Empty;
		
		// The sprite depends on state. Locked levels get the padlock. Otherwise a turbo completion
		// gives the bolt and anything else the empty bolt.
		if (isLocked)
		{
			lightningString = uiLevelSelect.lockTextureSmall;
		}
		else
		{
			if (isCompleted)
			{
				lightningString = uiLevelSelect.lightningTexture;
			}
			else
			{
				lightningString = uiLevelSelect.noLightningTexture;
			}
		}
		
		lightningSprite = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(lightningString, x, y, 0, true);
		lightningSprite.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
		lightningSprite.color = Color.white.Transparent();
		lightningSprite.hidden = true;

		// Level id
		int idY = y + Mathf.RoundToInt(_uiScale * uiLevelSelect.levelSelectIdY);
		
		idText = uiLevelSelect.uiText.addTextInstance((id+1).ToString(), x, idY, _uiScale);
		idText.setColorForAllLetters(Color.white.Transparent());
		idText.hidden = true;
	}
	
	// Control methods
	public void Hide()
	{
		// The button is disabled at once so it cannot be pressed during the fade-out.
		uiButton.disabled = true;
		
		uiButton.colorTo(fadeTime, Color.white.Transparent(), Easing.Circular.easeIn);
		
		lightningSprite.colorTo(fadeTime, Color.white.Transparent(), Easing.Circular.easeIn);
		
		// Wait for fade to complete, then turn off the buttons
		uiLevelSelect.frontEnd.StartCoroutine(HideCoroutine());
		
		idText.colorTo(fadeTime, Color.white.Transparent(), Easing.Circular.easeIn);
	}
	
	public void Disable()
	{
		uiButton.disabled = true;
	}
	
	IEnumerator HideCoroutine()
	{
		// Wait for the fade
		yield return new WaitForSeconds(fadeTime);
		
		// Hide the button
		uiButton.hidden = true;
		
		// Hide the star sprite
		lightningSprite.hidden = true;
		
		// Hide the text
		idText.hidden = true;
	}
	
	public void Show()
	{
		// A locked level shows only its sprite and button. It stays disabled and shows no number.
		if (!isLocked)
		{
			uiButton.disabled = false;
			
			// Show the message text
			idText.hidden = false;
			idText.colorTo(fadeTime, Color.white, Easing.Circular.easeIn);
		}
		
		// Show the star
		lightningSprite.hidden = false;
		lightningSprite.colorTo(fadeTime, Color.white, Easing.Circular.easeIn);
		
		// Show the button
		uiButton.hidden = false;
		uiButton.colorTo(fadeTime, Color.white, Easing.Circular.easeIn);
	}
	
	// Call back - for Press and hold version
	void OnButtonPressed(UIButton sender)
	{
		// This passes the index within the chapter, not the global index.
		uiLevelSelect.OnLevelTurboButtonPressed(id);
	}
}
