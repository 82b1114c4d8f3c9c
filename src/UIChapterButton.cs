/*
 * Draws one chapter tile on the level-select screen: a button with screenshot, name, gold-star
 * count and padlock, all created transparent and hidden. Initialise derives the chapter's first
 * level index and lock state from save data. Show fades the tile in, Hide fades it out and hides
 * it once the fade has run, and a press passes the chapter id back to the level select.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class UIChapterButton
{
	public string name;
	public string levelScreenshotTexture;

	[HideInInspector]
	public int id;

	private UIButton uiButton;
	private UITextInstance nameTextInstance;
	private UITextInstance goldStarsTextInstance;
	private UISprite levelScreenshot;
	private UILevelSelect uiLevelSelect;
	private UISprite goldStar;
	private UISprite padlock;

	private float numberOfGoldStars;
	/// <summary>
	/// Fixed maximum shown after the slash; the count in Initialise also scans exactly 12 levels.
	/// </summary>
	private float numberOfGoldStarsMax = 12;
	private float fadeTime;
	private bool locked;
	private float _uiScale;

	public void Initialise(int x, int y, UILevelSelect uiLevelSelect, int id)
	{
		// Calculate starting positions of screen center UI elements
		_uiScale = UI.instance.scaleFactor;
		this.uiLevelSelect = uiLevelSelect;
		this.id = id;

		LevelData[] levelDatas=RFR_GameManager.Instance.gameSaveData.levelDatas;

		// The chapter's first level index is the sum of the level counts of the chapters before
		// it: with 12 levels per chapter, chapter 2 starts at 24.
		int levelDataId = 0;
		for (int i=0; i<id; i++) {
			levelDataId+=uiLevelSelect.uiChapters[i].uiLevel.numberOfLevels;
		}

		// The whole chapter counts as locked when its first level is.
		if (levelDatas[levelDataId].medal == Medal.locked) 
		{
			locked=true;
		}

		// Counts gold medals in the 12 levels from the chapter start, regardless of this chapter's
		// numberOfLevels.
		for (int i = levelDataId; i < levelDataId + 12; i++) 
		{
			if (levelDatas [i].medal == Medal.gold) 
			{
				numberOfGoldStars ++;
			}
		}

		fadeTime=uiLevelSelect.fadeTime;

		uiButton = UIButton.create (UIToolkitManager.instance.uiToolKitBackground, uiLevelSelect.buttonTexture, uiLevelSelect.buttonPressedTexture, 0, 0);
		uiButton.centerize ();
		uiButton.localScale = new Vector3 (_uiScale, _uiScale, _uiScale);
		uiButton.localPosition = new Vector3 (x, -y);
		uiButton.onTouchUpInside += OnButtonPressed;
		uiButton.color = Color.white.Transparent ();
		uiButton.hidden = true;
		uiButton.disabled = true;
			

		padlock = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite (uiLevelSelect.padlockTexture, x, y, 0, true);
		padlock.localScale = new Vector3 (_uiScale, _uiScale, _uiScale);
		padlock.hidden = true;
		padlock.color = Color.white.Transparent ();

		//Level Screenshot
		int levelScreenshotY = Mathf.RoundToInt (y + (uiLevelSelect.screenShotY * _uiScale));
		levelScreenshot = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite (levelScreenshotTexture, 0, 0);
		levelScreenshot.centerize ();
		levelScreenshot.localScale = new Vector3 (_uiScale, _uiScale, _uiScale);
		levelScreenshot.localPosition = new Vector3 (x, -levelScreenshotY);
		levelScreenshot.color = Color.white.Transparent ();
		levelScreenshot.hidden = true;



		// Chapter Name
		int textX = x;
		int textY = Mathf.RoundToInt (y + (uiLevelSelect.titleY * _uiScale));
		// Alignment is set on the uiText shared with the level select, so it also applies to text
		// added to it afterwards.
		uiLevelSelect.uiText.alignMode = UITextAlignMode.Center;
		uiLevelSelect.uiText.verticalAlignMode = UITextVerticalAlignMode.Top;
		nameTextInstance = uiLevelSelect.uiText.addTextInstance (name, textX, textY, _uiScale);
		nameTextInstance.setColorForAllLetters (Color.white.Transparent ());
		nameTextInstance.hidden = true;

		// Stars
		int goldStarX = Mathf.RoundToInt (x + (uiLevelSelect.starX * _uiScale));
		int goldStarY = Mathf.RoundToInt (y + (uiLevelSelect.starY * _uiScale));
		goldStar = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite (uiLevelSelect.goldStarTexture, goldStarX, goldStarY, 0, true);
		goldStar.localScale = new Vector3 (_uiScale, _uiScale, _uiScale);
		goldStar.color = Color.white.Transparent ();
		goldStar.hidden = true;

		// Stars number text
		int textX2 = Mathf.RoundToInt (x + (uiLevelSelect.starTextX * _uiScale));
		int textY2 = Mathf.RoundToInt (y + (uiLevelSelect.starTextY * _uiScale));
		// A whole float formats without decimals, so this reads like 5/12.
		string totaltext = numberOfGoldStars + "/" + numberOfGoldStarsMax;
		goldStarsTextInstance = uiLevelSelect.uiText.addTextInstance (totaltext, textX2, textY2, _uiScale);
		goldStarsTextInstance.setColorForAllLetters (Color.white.Transparent ());
		goldStarsTextInstance.hidden = true;
	}

	/// <summary>
	/// Fades everything out and disables the button at once; the actual hiding waits in HideCo
	/// until the fade has run. That coroutine runs on the front end's MonoBehaviour, since this
	/// plain class cannot start one itself.
	/// </summary>
	public void Hide()
	{
		uiButton.colorTo (fadeTime, Color.white.Transparent (), Easing.Circular.easeIn);
		uiButton.disabled = true;
		levelScreenshot.colorTo (fadeTime, Color.white.Transparent (), Easing.Circular.easeIn);
		nameTextInstance.colorTo (fadeTime, Color.white.Transparent (), Easing.Circular.easeIn);
		goldStar.colorTo (fadeTime, Color.white.Transparent (), Easing.Circular.easeIn);
		goldStarsTextInstance.colorTo (fadeTime, Color.white.Transparent (), Easing.Circular.easeIn);
		padlock.colorTo (fadeTime, Color.white.Transparent (), Easing.Circular.easeIn);

		uiLevelSelect.frontEnd.StartCoroutine (HideCo ());
	}

	IEnumerator HideCo()
	{
		yield return new WaitForSeconds (fadeTime);
		uiButton.hidden = true;
		levelScreenshot.hidden = true;
		nameTextInstance.hidden = true;
		goldStar.hidden = true;
		goldStarsTextInstance.hidden = true;
		padlock.hidden = true;
	}

	public void Show()
	{
		// The button is always shown so a locked tile still appears, but it stays disabled and
		// only the padlock is added.
		uiButton.hidden = false;

		if (!locked) 
		{
			uiButton.disabled = false;
			levelScreenshot.hidden = false;
			nameTextInstance.hidden = false;
			goldStar.hidden = false;
			goldStarsTextInstance.hidden = false;
		} 
		else 
		{
			padlock.hidden = false;
		}

		// All elements get the fade-in, including those left hidden, which stay invisible.
		levelScreenshot.colorTo (fadeTime, Color.white, Easing.Circular.easeIn);
		uiButton.colorTo (fadeTime, Color.white, Easing.Circular.easeIn);
		nameTextInstance.colorTo (fadeTime, Color.white, Easing.Circular.easeIn);
		goldStar.colorTo (fadeTime, Color.white, Easing.Circular.easeIn);
		goldStarsTextInstance.colorTo (fadeTime, Color.white, Easing.Circular.easeIn);
		padlock.colorTo (fadeTime, Color.white, Easing.Circular.easeIn);
	}

	void OnButtonPressed (UIButton sender)
	{
		// Reports this chapter's id to the level select.
		uiLevelSelect.OnChapterButtonPressed (id);
	}
}
