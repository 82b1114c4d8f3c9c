/*
 * Holds game-wide state: a lazily created, persistent manager that loads the save data, tracks
 * turbo mode and graphics settings, answers chapter-progress questions and forwards level-end and
 * caught events to the current level. The Instance getter builds the object on first use. Adding
 * the component runs Awake, which calls InitialiseGame, so the save file is loaded before the
 * getter returns.
 */
using UnityEngine;

public enum MachineProperties
{
	lowSpec,
	lowMidiumSpec,
	hiMidiumSpec,
	hiSpec,
	tegra3,
	iphone,
	spec_ipad
};

public class RFR_GameManager : MonoBehaviour 
{
	public bool gameInitialised = false;
	public bool bertFallen = false;
	public GameSaveData gameSaveData = new GameSaveData();
	public GameMode currentGameMode;
	
	static RFR_GameManager instance = null;
	public static RFR_GameManager Instance
	{
		get
		{
			if(instance == null) 
			{
				GameObject go = new GameObject();
				instance = go.AddComponent(typeof(RFR_GameManager)) as RFR_GameManager;
				// Runs after Awake has already initialised the game.
				instance.IsTurbo = false;
				
				go.AddComponent<RFR_AchievementTracker>();
				
				go.name = "Game Manager";
			}
		
			return instance;
		}
	}
	
	public int TurboLevelsCompleted
	{
		get
		{
			int completeTurboLevels = 0;
			// Counts levels with the turbo-completed flag; an empty list gives 0.
			foreach(LevelData data in gameSaveData.levelDatas)
			{
				if(data.isCompletedInTurboMode)
				{
					completeTurboLevels++;
				}
			}
			return completeTurboLevels;
		}	
	}
	
	public bool IsTurbo {get; set;}
	
	public bool IsLowPowerDevice
	{
		get
		{
			if(gameSaveData.graphicSettings == GraphicsSettings.low) {
				return true;
			}
			else {
				return false;
			}
		}		
	}
	
	public bool IsLowFillrateDevice
	{
		get
		{
			if(gameSaveData.graphicSettings == GraphicsSettings.mid) {
				return true;
			}
			else {
			return false;
			}
		}		
	}
	
	public bool IsReallyHiRes
	{
		get
		{
			return Screen.width > 2000;
		}		
	}
	
	public int[] ComicUnlockAmounts { get ; set; }
	
	//Things that kick everything off
	public void InitialiseGame()
	{
		gameInitialised = true;
		
		// Game center controller
		GameCenterCentre.SignIn();
		
		// Keeps the manager across scene loads, so one instance persists.
		DontDestroyOnLoad(this);
		useGUILayout = false;
		//Limit FPS to make anims and physics more consistent
		Application.targetFrameRate = 30;

		//Load the save file from disk
		gameSaveData = SaveLoadData.Load();
	}
	
	void Awake()
	{
		if(! gameInitialised)
			InitialiseGame();
	}
	
	
	//Called from RFR_TIger
	public void GottenByTiger()
	{
		RFR_GameLevel.instance.LoseSummaryInstance.ShowLoseSummary();
	}

	//Called from RFR_Finishline
	public void EndLevel()
	{
		RFR_GameLevel.instance.LevelSummary.ShowLevelSummary(IsTurbo);

	}
	
	public void SaveData()
	{
		SaveLoadData.Save(gameSaveData);
	}
	
	/// <summary>
	/// Twelve levels per chapter: IDs 0–11 give 0, 12–23 give 1, and anything from 24 up, including
	/// IDs past 35, gives 2.
	/// </summary>
	public int CurrentChapter (int levelID)
	{
		int chapterNum = 0;
		if (levelID < 12)
		{
			chapterNum = 0;
		}
		else if(levelID < 24) 
		{
			chapterNum = 1;
		}
		else
		{
			chapterNum = 2;
		}
		return chapterNum;
	}
	
	//Description: checks the current chapter, the levelID that was just
	//			   played is required
	public bool IsCurrentChapterComplete (int levelID)
	{
		int FirstLevelID;
		int LastLevelID;
		// For levelID 17 the loop checks entries 12 to 23; the list must hold at least 36 entries
		// for the last chapter.
		if (levelID < 12)
		{
			FirstLevelID = 0;
			LastLevelID = 11;
		}
		else if (levelID < 24)
		{
			FirstLevelID = 12;
			LastLevelID = 23;
		}
		else
		{
			FirstLevelID = 24;
			LastLevelID = 35;
		}
		
		bool allChapterItemsCollected = true;
		
		//start from FirstLevelID and loop through until we reach LastLevel's ID
		for (int i = FirstLevelID; i < (LastLevelID + 1); i ++)
		{
			//if one of the chapters is not completed
			if (gameSaveData.levelDatas[i].medal == Medal.locked ||
			    gameSaveData.levelDatas[i].medal == Medal.none) {
				allChapterItemsCollected = false;
			}
		}
		
		
		return allChapterItemsCollected;
		}
	
 	void OnApplicationPause(bool isPaused)
	{
		// Writes the save file whenever the application is paused.
		if(isPaused)
		{
			SaveData();
		}
	}
}
