/*
 * Holds one comic menu button's UI parts and its lock and turbo fields; pressing the button loads
 * the level whose name is stored in levelName.
 */
using System;

[Serializable]
public class ComicButton
{
	public string description;
	
	public string levelName;
	
	public UIButton uiButton;
	
	public UITextInstance uiTextInstance;
	
	public UISprite uiLockedSprite;

	public UISprite turboSprite;

	public int turboLevelsToUnlock;
	
	public bool IsLocked
	{
		set;
		get;
	}
	

	public void OnComicButtonPressed(UIButton sender)
	{
		RFR_LoadManager.Instance.LoadLevel(levelName);		
	}
}
