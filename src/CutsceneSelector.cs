/*
 * Picks the ending on scene start: more than seven weight-gained levels (eight or more) unlocks
 * and loads the fat outro, otherwise the thin one, with the unlock flag saved before the load.
 */
using UnityEngine;

public class CutsceneSelector : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        if (RFR_GameManager.Instance.gameSaveData.NumberOfWeightGainedLevels > 7)
        {
            RFR_GameManager.Instance.gameSaveData.isFatEndingUnlocked = true;
            RFR_GameManager.Instance.SaveData();
            Application.LoadLevel("OutroFat");
        }
        else
        {
            RFR_GameManager.Instance.gameSaveData.isThinEndingUnlocked = true;
            RFR_GameManager.Instance.SaveData();
            Application.LoadLevel("OutroThin");
        }
    }
}
