/*
 * Lays out every credit listing as centred text rows, starting at a y of Screen.height, and then
 * tweens them all by the same distance, raising FinishedScrolling once the scroll time has passed.
 * Initialise must run before StartScrolling, because it creates the shared UIText and moves
 * currentLine past the last listing.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CreditData
{
	public int spacing = 50;
	
	public CreditListing[] creditListings;

	public Color headingColour;

	public event Action FinishedScrolling;

	public int creditSpacing;

	public float scrollSpeed;
	
	UIText _uiText;

	int currentLine;

	Credits _credits;
	
	public void Initialise(Credits credits)
	{
		_credits = credits;
		
		_uiText = new UIText (UIToolkitManager.instance.uiToolKitMiddleGround, "Hobo_24", "Hobo_24_0.png");
	    _uiText.alignMode = UITextAlignMode.Center;

		// Starting y for the first heading; each listing moves it forward, so afterwards it holds
		// the distance that StartScrolling uses.
		currentLine = Screen.height;

		float uiScale = UI.instance.scaleFactor;
		int initialLineGap = 0;
	    for (int i = 0; i < creditListings.Length; i++) 
		{
			initialLineGap += (int)(creditSpacing * uiScale);

			creditListings[i].Initialise(headingColour,_uiText,uiScale, ref currentLine, spacing);
		}
	}

	public void StartScrolling()
	{
		int distance = currentLine;
		// Duration is distance over speed, e.g. 2000 / 100 gives 20 seconds; Abs keeps it positive
		// if scrollSpeed is negative.
		float time = Mathf.Abs(distance/scrollSpeed);
		foreach(CreditListing listing in this.creditListings)
		{
			listing.ScrollTo(distance, time);
		}
		
		// CreditData is not a MonoBehaviour, so the coroutine runs on the Credits component given
		// to Initialise.
		_credits.StartCoroutine(FinishScrolling(time));
	}

	IEnumerator FinishScrolling(float time)
	{
		yield return new WaitForSeconds(time);

		if(FinishedScrolling != null)
		{
			FinishedScrolling();
		}
	}
}
