/*
 * Builds one chapter's grid of level buttons and matching turbo level buttons, plus a level-name
 * label, from the serialized layout values. Initialise must run before any other method, because
 * the Show, Hide and Disable methods loop over the arrays it fills. Each level's normal and turbo
 * button are created at the same screen position, so callers show one set or the other. Hiding
 * fades the label first and then uses a coroutine hosted on the level select's front end to set it
 * hidden after the fade time.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  Class to hold levels and level select screen
/// </summary>
[Serializable]
public class UILevel
{
	// Number of levels
	public int numberOfLevels;
	
	// Number of columns
	public int numberOfColumns;
	
	// How much the level should bias towards the centre
	public float columnCentreBias = 0;
	/// <summary>
	/// Fraction of screen height added to every row's Y after the centre bias, so 0.1 on a 600
	/// pixel screen moves the grid down by 60.
	/// </summary>
	public float yOffset = 0;
	
	// How much the level should bias towards the centre
	public float rowCentreBias = 0;
	
	// The name of the level
	public string name;
	
	UILevelSelect uiLevelSelect;
	
	UILevelButton[] uiLevelButtons;
	UILevelTurboButton[] uiLevelTurboButtons;
	
	UITextInstance nameText;
	
	float fadeTime;

	float _uiScale;
	
	public void Initialise(int id, UILevelSelect uiLevelSelect)
	{
		this.uiLevelSelect = uiLevelSelect;
		
		// Store the fade time
		fadeTime = uiLevelSelect.fadeTime;
		
		_uiScale = UI.instance.scaleFactor;

		// Create the level select buttons
		uiLevelButtons =  new UILevelButton[numberOfLevels];
		
		uiLevelTurboButtons =  new UILevelTurboButton[numberOfLevels];
		
		// Create the level select buttons

		// Calculate the number of rows
		int numberOfRows = Mathf.CeilToInt((float)numberOfLevels/numberOfColumns);
		
		// Index of the next level to place; it runs across rows, so the last row can be partly
		// filled, e.g. 10 levels in 4 columns gives 3 rows with 2 buttons in the last.
		int counter = 0;
		
		// Loop through the rows
		for (int i = 0; i < numberOfRows; i++)
		{
			for (int j = 0; j < numberOfColumns; j++)
			{
				// Skips the empty cells of a partly filled last row.
				if (counter < numberOfLevels)
				{
					// Screen.width is an int, so the division truncates before rounding: a 1024
					// pixel width with 4 columns gives 1024/5 = 204, placing the columns at 204,
					// 408, 612 and 816, before being pulled towards the centre by
					// columnCentreBias.
					int columnX = Mathf.RoundToInt((Screen.width/(numberOfColumns+1))*(j+1));	
					columnX = Mathf.RoundToInt(Mathfx.Lerp(columnX, 0.5f*Screen.width, columnCentreBias));
					
					// Rows are spaced the same way, using the row count worked out above.
					int rowY = Mathf.RoundToInt((Screen.height/(numberOfRows+1))*(i+1));
					rowY = Mathf.RoundToInt(Mathfx.Lerp(rowY, 0.5f*Screen.height, rowCentreBias));
					rowY = Mathf.RoundToInt(rowY + yOffset*Screen.height);
					
					// Create level button
					uiLevelButtons[counter] = new UILevelButton();
					// counter is the level's index within this chapter; the button adds the
					// earlier chapters' level counts to find its save data.
					uiLevelButtons[counter].Initialise(uiLevelSelect, counter, id, columnX, rowY);
					
					// Create turbo button
					uiLevelTurboButtons[counter] = new UILevelTurboButton();
					uiLevelTurboButtons[counter].Initialise(uiLevelSelect, counter, id, columnX, rowY);
					
					counter++;
				}
			}
		}
		
		// These alignment settings stay on the shared UIText and apply to any text added through
		// it afterwards.
		uiLevelSelect.uiText.alignMode = UITextAlignMode.Left;
		uiLevelSelect.uiText.verticalAlignMode = UITextVerticalAlignMode.Middle;
		// messageTextX and messageTextY are ratios of the screen size, not pixels.
		int levelNameX = Mathf.RoundToInt(Screen.width*uiLevelSelect.messageTextX);
		int levelNameY = Mathf.RoundToInt(Screen.height*uiLevelSelect.messageTextY);
		nameText = uiLevelSelect.uiText.addTextInstance(name , levelNameX, levelNameY, _uiScale);	
		// Starts transparent and hidden, so that ShowButtons can fade it in.
		nameText.setColorForAllLetters(Color.white.Transparent());
		nameText.hidden = true;
	}
	
	public void ShowButtons()
	{
		foreach (UILevelButton uiLevelButton in uiLevelButtons)
		{
			uiLevelButton.Show();
		}
		// The label must be unhidden before its colour fade, or the fade would not be seen.
		nameText.hidden = false;
		nameText.colorTo(fadeTime, Color.white, Easing.Circular.easeIn);
	}
	
	public void HideButton()
	{
		foreach (UILevelButton uiLevelButton in uiLevelButtons)
		{
			uiLevelButton.Hide();
		}
		
		nameText.colorTo(fadeTime, Color.white.Transparent(), Easing.Circular.easeIn); 
		// UILevel is not a MonoBehaviour, so the front end hosts the coroutine that hides the
		// label once the fade has finished.
		uiLevelSelect.frontEnd.StartCoroutine(HideButtonCoroutine());
	}
	
	/// <summary>
	/// Stops input only; the buttons stay visible.
	/// </summary>
	public void DisableButtons()
	{
		foreach (UILevelButton uiLevelButton in uiLevelButtons)
		{
			uiLevelButton.Disable();
		}
	}

	/// <summary>
	/// Unlike ShowButtons, this leaves the name label alone.
	/// </summary>
	public void ShowTurboButtons()
	{
		foreach (UILevelTurboButton uiLevelTurboButton in uiLevelTurboButtons)
		{
			uiLevelTurboButton.Show();
		}
	}
	
	public void HideTurboButtons()
	{
		foreach (UILevelTurboButton uiLevelTurboButton in uiLevelTurboButtons)
		{
			uiLevelTurboButton.Hide();
		}
	}
	
	public void DisableTurboButtons()
	{
		foreach (UILevelTurboButton uiLevelTurboButton in uiLevelTurboButtons)
		{
			uiLevelTurboButton.Disable();
		}
	}
	
	IEnumerator HideButtonCoroutine()
	{
		// Wait
		yield return new WaitForSeconds(fadeTime);
		
		nameText.hidden = true;
	}
}
