/*
 * Runs the end-of-level results screen. Start builds every sprite, text and button hidden, and
 * subscribes to the player's food, calorie and tiger-escape events so the totals build up during
 * play. ShowLevelSummary then runs one of two coroutines, normal or turbo. Each reveals the pieces
 * on timers, shows a medal with a star burst, queues messages and finally enables the buttons.
 * UpdateGameData writes the result into the shared save data and saves it. Start must have run
 * before ShowLevelSummary, since the coroutines use the objects it creates.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("Scripts/UI/LevelSummary")]
public class RFR_LevelSummary : MonoBehaviour 
{
	/// <summary>
	/// Thresholds copied from the level in Start; escapedBy must be strictly greater than each to
	/// earn silver or gold.
	/// </summary>
	private float silverStarDistance;
	private float goldStarDistance;

	/// <summary>
	/// Running totals fed by OnAteFood and OnBurntCalory during play and turned into weightloss at
	/// the end of the normal summary.
	/// </summary>
	private int caloriesIn;
	private int caloriesOut;
	private float weightloss;
	/// <summary>
	/// Last distance reported by the EscapedTiger event; the summary counts up to it and it becomes
	/// the saved score.
	/// </summary>
	private float escapedBy;

	private UISprite background;
	private UISprite medalSprite;
	private UISprite[] medalFXSprites;
	private UISprite ribbon;
	private UISprite scales;
	private UISprite bert;
	private UISprite tiger;
	private UISprite angelOrDevilSprite;
	
	private UIText summaryText;
	private UITextInstance escapedByTextInstance;
	private UIButton mainMenu;
	private UIButton keepPlaying;
	private UIButton retry;

	private RFR_GameLevel _gameLevel;
	/// <summary>
	/// Volume of the music source when Start runs; FadeUp fades back up to this level.
	/// </summary>
	private float musicLevel;
	/// <summary>
	/// Set on the first ShowLevelSummary call and never cleared here, so later calls do nothing.
	/// </summary>
	private bool _isactive;
	private QueueMessager _queueMessager;

	/// <summary>
	/// Starts bronze and is changed only by the normal summary's distance and easy-mode checks;
	/// UpdateGameData stores it.
	/// </summary>
	private Medal medal = Medal.bronze;

	private float uiScale = 1.0f;

	public AudioSource music;
	public AudioSource soundFX;

	public AudioClip scoreCounterAudio;
	public float scoreCounterVolume = 1.0f;

	public AudioClip starRevealAudio;
	public float starRevealVolume = 1.0f;

	public AudioClip starBurstAudio;
	public float starBurstVolume = 1.0f;

	public LevelSummaryComments levelSummaryComments;

	public float musicFadeTime = 0.5f;
	/// <summary>
	/// Distance units added per second while counting, and also the click rate of PlayScoreSound,
	/// so the sound keeps step with the count.
	/// </summary>
	public float scoreCounterIncrement = 3.0f;

	public float starAnimateScale = 3f;
	public Vector3 starAnimatePosition = Vector3.zero;
	public float starAnimateTime = 1.0f;

	public int numberOfFxStars = 8;
	public float FxStarMovement = 50.0f;
	public float FxStarMovementTime = 3.0f;

	public int caloriesBurntWithEachStep;

	public string angelTexture;
	public string devilTexture;

	public string mainMenuTexture;
	public string mainMenuHighlightTexture;
	public string retryTexture;
	public string retryHighlightTexture;
	public string keepPlayingTexture;
	public string keepPlayingHighlightTexture;

	public string goldTexture;
	public string silverTexture;
	public string bronzeTexture;
	public string lightningTexture;

	public string littleGoldTexture;
	public string littleSilverTexture;
	public string littleBronzeTexture;
	public string littleLightningTexture;

	public string ribbonTexture;
	public string bertTexture;
	public string tigerTexture;
	public string scalesTexture;
	public string comicsTexture;
	public string comicsHighlightTexture;

	public string unlockedLevelMessage = "TEMP  New level unlocked.";
	public string newHighScoreMessage = "TEMP New high score.";
	public string unlockedComicMessage = "TEMP New Comic Unlocked.";
	public string unlockedChapterMessage = "TEMP New Chapter Unlocked.";
	public string newChapterHighScore = "TEMP New Chapter high score.";

	public float backgroundSpriteXPos;
	public float backgroundSpriteYPos;
	public float buttonYPos;
	public float buttonInset;
	public float scalesYPos;
	public float poundsPerCalorie;
	public int medalYOffset;
	public int angelOrDevilYOffset;
	public int weightlossYOffset;
	public int escapedByYOffset;
	public float ribbonYPos;
	public int bertXOffset;
	public int bertYOffset;
	public int tigerXOffset;
	public int tigerYOffset;

	public string weightlossText;
	public string weightgainText;
	public string weightSuffixText;
	public string distanceSuffixText;

	public float suffixScale;

	public string [] bertLostWeightMessages;
	public string [] bertGainedWeightMessages;

	public event Action LevelSummaryStarted;

	void Start()
	{
		// Register audio sources
		SoundFX.RegisterAudioSource(soundFX);
		Music.RegisterMusic(music);

		silverStarDistance = RFR_GameLevel.instance.silverStarDistance;
		goldStarDistance = RFR_GameLevel.instance.goldStarDistance;

		musicLevel = music.volume;
		uiScale = UI.instance.scaleFactor;

		_gameLevel = RFR_GameLevel.instance;
		_queueMessager = _gameLevel.QueueMessagerInstance;

		// These handlers only add to the totals, so they must be attached before play for the
		// summary to cover the whole run.
		_gameLevel.PlayerController.AteFood += OnAteFood;
		_gameLevel.PlayerController.BurntCalory += OnBurntCalory;
		_gameLevel.PlayerController.EscapedTiger += OnEscapedTiger;

		// Draw text

		summaryText = new UIText(UIToolkitManager.instance.uiToolKitMiddleGround, "Hobo_24", "Hobo_24_0.png");
		summaryText.alignMode = UITextAlignMode.Center;

		// The ribbon row is laid out around the horizontal screen centre at ribbonYPos of the
		// screen height; every offset is multiplied by uiScale so the layout follows the UI scale
		// factor.
		int centerX = Mathf.RoundToInt(Screen.width / 2);
		int centerY = Mathf.RoundToInt(Screen.height * ribbonYPos);

		// Draw background sprite
		ribbon = UIToolkitManager.instance.uiToolKitBackground.addSprite(ribbonTexture, centerX, centerY, 0, true);
		ribbon.hidden = true;
		ribbon.localScale = new Vector3(uiScale, uiScale, uiScale);

		escapedByTextInstance = summaryText.addTextInstance("0.0", centerX, centerY + (escapedByYOffset * uiScale), uiScale);
		escapedByTextInstance.hidden = true;

		bert = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(bertTexture, (int)(centerX + (bertXOffset * uiScale)), (int)(centerY + (bertYOffset * uiScale)));
		bert.hidden = true;
		bert.localScale = new Vector3(uiScale, uiScale, uiScale);

		tiger = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(tigerTexture, Mathf.RoundToInt(centerX + (tigerXOffset * uiScale)), Mathf.RoundToInt(centerY + (tigerYOffset * uiScale)));
		tiger.hidden = true;
		tiger.localScale = new Vector3(uiScale, uiScale, uiScale);

		// Draw medals
		medalSprite = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(bronzeTexture, centerX, (int)(centerY + (medalYOffset * uiScale)), 0, true);
		medalSprite.hidden = true;
		medalSprite.localScale = new Vector3(uiScale, uiScale, uiScale);
		
		// One small star per FX slot, all stacked on the medal position; PlayStarBurst later sends
		// each outward in its own direction.
		medalFXSprites = new UISprite[numberOfFxStars];
		for (int i = 0; i < medalFXSprites.Length; i++)
		{
			medalFXSprites[i] = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(littleBronzeTexture, centerX, (int)(centerY + (medalYOffset * uiScale)), 0, true);
			medalFXSprites[i].localScale = new Vector3(uiScale, uiScale, uiScale);
			medalFXSprites[i].hidden = true;
		}

		// Draw score card
		centerY = Mathf.RoundToInt(Screen.height * scalesYPos);
		scales = UIToolkitManager.instance.uiToolKitBackground.addSprite(scalesTexture, centerX, centerY, 0, true);
		scales.hidden = true;
		scales.localScale = new Vector3(uiScale, uiScale, uiScale);

		angelOrDevilSprite = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(angelTexture, centerX, (int)(centerY + (angelOrDevilYOffset * uiScale)), 0, true);
		angelOrDevilSprite.hidden = true;
		angelOrDevilSprite.localScale = new Vector3(uiScale, uiScale, uiScale);
		
		// Draw buttons
		int x = Mathf.RoundToInt(centerX + (uiScale * buttonInset));
		int y = Mathf.RoundToInt(Screen.height * buttonYPos);
		
		mainMenu = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, mainMenuTexture, mainMenuHighlightTexture, x, y);
		mainMenu.centerize();
		mainMenu.localPosition = new Vector3(x, -y, 0);
		mainMenu.localScale = new Vector3(uiScale, uiScale, uiScale);

		mainMenu.onTouchUpInside += ReturnToMainMenu;
		mainMenu.hidden = true;
		mainMenu.disabled = true;
		
		x = (int)(centerX - (uiScale * buttonInset));
		retry = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, retryTexture, retryHighlightTexture, 0, 0);
		retry.centerize();
		retry.localPosition = new Vector3(x, -y, 0);
		retry.localScale = new Vector3(uiScale, uiScale, uiScale);

		retry.onTouchUpInside += RetryLevel;
		retry.hidden = true;
		retry.disabled = true;

		keepPlaying = UIButton.create(UIToolkitManager.instance.uiToolKitMiddleGround, keepPlayingTexture, keepPlayingHighlightTexture, centerX, 0);
		keepPlaying.centerize();
		keepPlaying.localPosition = new Vector3(centerX, -y, 10);
		keepPlaying.localScale = new Vector3(uiScale, uiScale, uiScale);
		keepPlaying.hidden = true;
		keepPlaying.disabled = true;

		keepPlaying.onTouchUpInside += NextLevel;
	}

	/// <summary>
	/// isTurboMode picks the shorter turbo sequence, which shows a lightning medal instead of one
	/// earned by distance.
	/// </summary>
	public void ShowLevelSummary(bool isTurboMode)
	{
		if (!_isactive)
		{
			_isactive=true;
			
			if (isTurboMode)
			{
				StartCoroutine(ShowLevelSummaryTurboModeCoroutine());
			}
			else
			{
				StartCoroutine(ShowLevelSummaryCoroutine());
			}
		}
	}
	
	IEnumerator ShowLevelSummaryCoroutine()
	{
		// Fade up
		music.volume = 0;
		// Volume is zeroed before playing so the fade starts from silence.
		music.Play();
		music.FadeTo(this, 1.0f, musicFadeTime);
		
		// Draw a random, meaningless comment while numbers are added
		DisplayRandomCompletionMessage();
		// Subscribers are told as soon as the summary begins, before any delay.
		if(LevelSummaryStarted!=null)
			LevelSummaryStarted();
		
		yield return new WaitForSeconds(1.0f);
		
		// Draw scoresheet
		ribbon.hidden = false;
		bert.hidden = false;
		tiger.hidden = false;
		escapedByTextInstance.hidden = false;
		
		yield return new WaitForSeconds(1.0f);
		
		// Tally distance to tiger
		float scoreCounter = 0.0f;
		// Started by name so the StopCoroutine call by the same name can end this endless loop.
		StartCoroutine("PlayScoreSound");
		while (scoreCounter < escapedBy)
		{
			escapedByTextInstance.clear();
			escapedByTextInstance.text = scoreCounter.ToString("0.#");
			scoreCounter += scoreCounterIncrement * GameTime.ClampedDeltaTime;
			scoreCounter = Mathf.Min(scoreCounter, escapedBy);
			yield return null;
		}
		
		StopCoroutine("PlayScoreSound");
		// The final value replaces whatever partial count the last frame showed, with the distance
		// suffix added.
		escapedByTextInstance.text = escapedBy.ToString("0.#" + distanceSuffixText);
		
		yield return new WaitForSeconds(1.5f);

		escapedByTextInstance.hidden = true;

		// Reveal star/s
		if (escapedBy > silverStarDistance)
		{
			medalSprite.setSpriteImage(silverTexture);
			medal = Medal.silver;
			foreach (UISprite littleMedal in medalFXSprites)
			{
				littleMedal.setSpriteImage(littleSilverTexture);
			}
		}

		if (escapedBy > goldStarDistance)
		{
			medalSprite.setSpriteImage(goldTexture);
			medal = Medal.gold;
			foreach (UISprite littleMedal in medalFXSprites)
			{
				littleMedal.setSpriteImage(littleGoldTexture);
			}
		}

		if(RFR_GameManager.Instance.gameSaveData.isEasyModeOn)
		{
			medalSprite.setSpriteImage(bronzeTexture);
			medal = Medal.bronze;
			foreach (UISprite littleMedal in medalFXSprites)
			{
				littleMedal.setSpriteImage(littleBronzeTexture);
			}
		}
		
		// Waits only for the medal to land, not for the small stars to finish flying out.
		yield return StartCoroutine(PlayStarBurst());
		yield return new WaitForSeconds(1.5f);

		// The calorie difference is taken in integers before scaling: 500 out, 300 in and
		// poundsPerCalorie 0.001 give 0.2, a loss. A result of exactly zero queues no message.
		weightloss = ((caloriesOut - caloriesIn) * poundsPerCalorie);
		
		if (weightloss > 0)
		{
			// Random.Range with integer arguments excludes the upper bound, so the index stays
			// below the array length.
			int randomIndex = UnityEngine.Random.Range(0, bertLostWeightMessages.Length);  
			_queueMessager.QueueMessage(bertLostWeightMessages[randomIndex]);
		}
		
		if (weightloss < 0)
		{
			int randomIndex = UnityEngine.Random.Range(0, bertGainedWeightMessages.Length);  
			_queueMessager.QueueMessage(bertGainedWeightMessages[randomIndex]);
		}
		
		mainMenu.hidden = false;
		mainMenu.disabled = false;
		keepPlaying.hidden = false;
		keepPlaying.disabled = false;
		retry.hidden = false;
		retry.disabled = false;
		
		// Runs in the same frame the buttons become active, so the result is saved before any
		// button can change scene.
		UpdateGameData(false);
	}
	
	
	IEnumerator ShowLevelSummaryTurboModeCoroutine()
	{
		if(LevelSummaryStarted != null)
			LevelSummaryStarted();
		
		// Turbo always shows the lightning medal; the medal field is left alone and
		// UpdateGameData(true) does not record it.
		medalSprite.setSpriteImage(lightningTexture);
		
		foreach (UISprite littleMedal in medalFXSprites)
		{
			littleMedal.setSpriteImage(littleLightningTexture);
		}
		
		// Fade up
		StartCoroutine(FadeUp(0.5f));
		
		LevelData[] leveldatas = RFR_GameManager.Instance.gameSaveData.levelDatas;
		// Only the first turbo completion of this level counts toward comic unlocks.
		if (!leveldatas [_gameLevel.Id].isCompletedInTurboMode)
		{
			bool unlockedComic=false;
			leveldatas [_gameLevel.Id].isCompletedInTurboMode = true;
			
			int lightningStrikeCount=0;
			// Counts turbo completions across all levels, including the one just marked.
			foreach (LevelData data in leveldatas)
			{
				if(data.isCompletedInTurboMode)
					lightningStrikeCount++;
			}
			
			// Every threshold equal to the new count shows the unlock message.
			foreach (int unlockAmount in RFR_GameManager.Instance.ComicUnlockAmounts)
			{
				if(lightningStrikeCount == unlockAmount)
				{
					unlockedComic=true;
					RFR_MessageBoxManager.Instance.DrawMessage(unlockedComicMessage, MessagePosition.atLeftEdge);
				}
			}
			
			// Otherwise the first threshold in array order above the count gives the progress
			// message: thresholds {3, 6} with a count of 4 report 2 more. Nothing is shown once
			// the count is past every threshold.
			if(!unlockedComic)
				for(int i = 0; i < RFR_GameManager.Instance.ComicUnlockAmounts.Length ; ++i)
			{
				if(lightningStrikeCount < RFR_GameManager.Instance.ComicUnlockAmounts[i])
				{
					int lightningStrikesToGo = RFR_GameManager.Instance.ComicUnlockAmounts[i] - lightningStrikeCount;
					
					RFR_MessageBoxManager.Instance.DrawMessage("Collect " + lightningStrikesToGo + " more lightning strikes to unlock the next thrilling comic strip.", MessagePosition.atLeftEdge);
					break;
				}
			}
		}
		
		yield return new WaitForSeconds(1.0f);
		
		// Draw scoresheet
		ribbon.hidden = false;
		
		yield return StartCoroutine(PlayStarBurst());
		yield return new WaitForSeconds(1.0f);
		
		// Keep playing stays hidden in turbo mode; only main menu and retry are enabled.
		mainMenu.hidden = false;
		mainMenu.disabled = false;
		retry.hidden = false;
		retry.disabled = false;
		
		UpdateGameData(true);
		
		yield return null;
	}

	void DisplayRandomCompletionMessage () 
	{
		Comment comment = levelSummaryComments.RandomComment;
		
		// An empty heading selects the message overload without a heading.
		if (comment.heading.Length == 0)
		{
			RFR_MessageBoxManager.Instance.DrawMessage(comment.comment, MessagePosition.atLeftEdge);
		}
		else
		{
			RFR_MessageBoxManager.Instance.DrawMessage(comment.heading, comment.comment, MessagePosition.atLeftEdge);
		}
	}

	/// <summary>
	/// Starts the medal offset by starAnimatePosition, scaled to starAnimateScale and fully
	/// transparent, then tweens it back to its laid-out position, scale and full colour while the
	/// reveal sound plays.
	/// </summary>
	IEnumerator PlayStarBurst()
	{
		// Captured before the offset is applied so the tween returns the medal to where Start
		// placed it.
		Vector3 finalPosition = medalSprite.localPosition;
		Vector3 finalScale = medalSprite.localScale;

		Vector3[] finalPositions = new Vector3[numberOfFxStars];
		for(int i = 0; i < finalPositions.Length; i++)
		{
			// Directions are spaced around the z axis starting from the left: 8 stars give steps
			// of 45 degrees. The step uses integer division, so 7 stars step by 51 degrees.
			Vector3 directionOffset = Quaternion.Euler(0.0f, 0.0f, (360 / finalPositions.Length) * i) * Vector3.left;
			finalPositions[i] = medalFXSprites[i].localPosition + (FxStarMovement * uiScale * directionOffset);
		}

		medalSprite.localPosition = finalPosition + (starAnimatePosition * uiScale);
		medalSprite.localScale = new Vector3(starAnimateScale, starAnimateScale, starAnimateScale);
		medalSprite.color = Color.white.Transparent();
		medalSprite.hidden = false;
		soundFX.volume = starRevealVolume;
		soundFX.PlayOneShot(starRevealAudio);
		 
		medalSprite.positionTo(starAnimateTime, finalPosition, Easing.Circular.easeIn);
		medalSprite.scaleTo(starAnimateTime, finalScale, Easing.Circular.easeIn);
		medalSprite.colorTo(starAnimateTime, Color.white, Easing.Circular.easeIn);
		
		yield return new WaitForSeconds(starAnimateTime);

		// After the medal lands, the small stars all fly to their ring positions and fade out
		// together; the coroutine ends without waiting for these tweens.
		soundFX.volume = starBurstVolume;
		soundFX.PlayOneShot(starBurstAudio);
		for(int i = 0; i < medalFXSprites.Length; i++)
		{
			medalFXSprites[i].hidden = false;
			medalFXSprites[i].positionTo(FxStarMovementTime, finalPositions[i], Easing.Circular.easeOut);
			medalFXSprites[i].colorTo(FxStarMovementTime, Color.white.Transparent(), Easing.Circular.easeOut);
		}
	}

	void OnBurntCalory () 
	{
		// Each step adds a fixed amount, so caloriesOut is the step count times
		// caloriesBurntWithEachStep.
		caloriesOut += caloriesBurntWithEachStep;
	}
	
	void OnAteFood(int calories)
	{
		caloriesIn += calories;
	}
	
	void ReturnToMainMenu (UIButton sender)
	{
		UI.instance.playSound(UI.instance.buttonClick);

		// Scene index 37 returns to CutsceneSelector; every other scene returns to FrontEnd.
		if (Application.loadedLevel == 37)
		{
			RFR_LoadManager.Instance.LoadLevel("CutsceneSelector");
		}
		else
		{
			RFR_LoadManager.Instance.LoadLevel("FrontEnd");
		}
	}
	
	void NextLevel (UIButton sender)
	{
		UI.instance.playSound(UI.instance.buttonClick);
		// Loads the scene one index after the current one in build order.
		RFR_LoadManager.Instance.LoadLevel(Application.loadedLevel + 1);
	}
	
	void RetryLevel (UIButton sender)
	{
		UI.instance.playSound(UI.instance.buttonClick);
		RFR_LoadManager.Instance.LoadLevel(Application.loadedLevel);
	}
	
	void OnEscapedTiger (float distance)
	{
		escapedBy = distance;
	}

	/// <summary>
	/// Turbo mode skips all score and unlock updates and only saves; normal mode always stores
	/// weightloss for the level, even without a new best distance.
	/// </summary>
	void UpdateGameData(bool isTurboMode)
	{
		// Only extend score in normal game play mode
		if(!isTurboMode)
		{
			LevelData currentLevelData = RFR_GameManager.Instance.gameSaveData.levelDatas [_gameLevel.Id];

			currentLevelData.weightloss = weightloss;

			// A new best is recorded only outside easy mode and only when the distance strictly
			// beats the stored one.
			if (!RFR_GameManager.Instance.gameSaveData.isEasyModeOn && escapedBy >  currentLevelData.escapedBy) 
			{
				// Record medal
				if (medal < currentLevelData.medal)
				{
					currentLevelData.medal = medal;
				}
				
				_queueMessager.QueueMessage(newHighScoreMessage);
				// Record score
				currentLevelData.escapedBy = escapedBy;
				
				if (RFR_GameManager.Instance.IsCurrentChapterComplete (_gameLevel.Id)) 
				{
					_queueMessager.QueueMessage(newChapterHighScore);
					int currentChapter = RFR_GameManager.Instance.CurrentChapter (_gameLevel.Id);
					// The cast drops the fraction, so 42.7 is uploaded as 42.
					GameCenterCentre.UploadChapterScore (currentChapter, (Int64)escapedBy);
				}
			}
			
			// Unlock next level
			if (_gameLevel.Id != 35) 
			{
				LevelData nextLevelData = RFR_GameManager.Instance.gameSaveData.levelDatas [_gameLevel.Id + 1];
				
				// A locked next level is unlocked once; later completions find it unlocked and
				// queue nothing.
				if (nextLevelData.medal == Medal.locked) 
				{
					nextLevelData.medal = Medal.none;
					_queueMessager.QueueMessage(unlockedLevelMessage);
					
					// Reaching level id 12 or 24 also queues the chapter message.
					if (_gameLevel.Id + 1 == 12 || _gameLevel.Id + 1 == 24)
					{
						_queueMessager.QueueMessage(unlockedChapterMessage);
					}
				}
			}
		}

		// Save data
		RFR_GameManager.Instance.SaveData ();
	}

	/// <summary>
	/// Raises the volume by 1/time per second until it reaches musicLevel: time 0.5 with musicLevel
	/// 0.8 takes about 0.4 seconds.
	/// </summary>
	IEnumerator FadeUp(float time)
	{
		music.volume = 0.0f;
		music.Play();
		
		while(music.volume < musicLevel)
		{
			music.volume = Mathf.Min(musicLevel, music.volume + (1/time) * GameTime.ClampedDeltaTime);
			yield return null;
		}
		yield break;
	}
	
	/// <summary>
	/// Lowers the volume by 1/time per second, clamped so it stops at zero.
	/// </summary>
	IEnumerator FadeDown(float time)
	{
		while (music.volume > 0.0f)
		{
			music.volume = Mathf.Max(0.0f, music.volume - (1/time) * GameTime.ClampedDeltaTime);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Plays one click every 1/scoreCounterIncrement seconds, three a second for an increment of 3,
	/// and never ends on its own.
	/// </summary>
	IEnumerator PlayScoreSound()
	{
		soundFX.volume = scoreCounterVolume;
		
		for (;;)
		{
			soundFX.PlayOneShot(scoreCounterAudio);
			yield return new WaitForSeconds(1.0f / scoreCounterIncrement);
		}
	}

	/// <summary>
	/// Undoes the registrations made in Start.
	/// </summary>
	void OnDestroy () 
	{
		Music.DeregisterMusic(music);
		SoundFX.DeregisterAudioSource(soundFX);
	}
}
