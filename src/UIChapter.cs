/*
 * Groups a chapter's button, its turbo button placed turboChapterButtonOffset lower (scaled by the
 * UI factor) and its level list, and initialises all three with one chapter id.
 */
using UnityEngine;


[System.Serializable]
public class UIChapter
{
	public UIChapterButton uiChapterButton;

	public UIChapterTurboButton uiChapterTurboButton;

	public UILevel uiLevel;

	public void Initialise (int x, int y, UILevelSelect uiLevelSelect, int id)
	{
		uiChapterButton.Initialise (x, y, uiLevelSelect, id);
		uiChapterTurboButton.Initialise (x, (int)(y + uiLevelSelect.turboChapterButtonOffset*UI.instance.scaleFactor), uiLevelSelect, id);
		uiLevel.Initialise (id, uiLevelSelect);
	}
}
