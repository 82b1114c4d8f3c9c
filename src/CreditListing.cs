/*
 * Places one heading and its description lines as centred text rows, each one scaled spacing step
 * further along y, and later tweens every row by the same amount. Initialise writes the next free
 * y back through the ref parameter, so listings that are initialised one after another stack
 * without overlapping.
 */
using System;
using UnityEngine;

[Serializable]
public class CreditListing
{
	public string heading;
	
	public string[] description;

	UITextInstance _headingTextInstance;
	
	UITextInstance[] _descriptionTextInstances;
	
	public void Initialise(Color headingColor, UIText uiText, float uiScale, ref int currentLine, int spacing)
	{
		int textXPosition = Screen.width / 2;
		
		_headingTextInstance = uiText.addTextInstance(this.heading, textXPosition, currentLine, uiScale, 0, headingColor);

		// Rows are spaced in scaled pixels, e.g. a spacing of 50 at uiScale 1.5 moves 75 per row.
		currentLine += (int)(spacing * uiScale);

		// An empty description array still gives the heading plus two gaps.
		_descriptionTextInstances = new UITextInstance[this.description.Length];
		for (int i=0; i < this.description.Length; i++) 
		{
			_descriptionTextInstances[i] = uiText.addTextInstance(this.description[i], textXPosition, currentLine, uiScale, 0, Color.white);
			currentLine += (int)(spacing * uiScale);
		}
		
		// An extra gap after the last line separates this listing from the next.
		currentLine += (int)(spacing*uiScale);
	}


	public void ScrollTo(int distance, float time)
	{
		int textXPosition = Screen.width / 2;

		// Each target is the row's current y plus distance, so the rows keep their spacing while
		// they move.
		float newY = _headingTextInstance.localPosition.y + distance;
		_headingTextInstance.positionTo(time, new Vector3(textXPosition,newY, 0), Easing.Linear.easeIn);
		
		foreach(UITextInstance uiText in _descriptionTextInstances)
		{
			newY = uiText.localPosition.y + distance;
			uiText.positionTo(time,new Vector3(textXPosition, newY , 0), Easing.Linear.easeIn);
		}
	}
}
