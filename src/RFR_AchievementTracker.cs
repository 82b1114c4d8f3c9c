/*
 * Shows short tutorial hints. Once the player controller is found, each of four player or
 * combo-button events displays its own text through the message box manager, passing the value 3.
 */
using UnityEngine;
using System.Collections;

public class RFR_AchievementTracker : MonoBehaviour {
	
	const string willpowerTutorial = "Tap Bert to Charge.";
	const string stumbleTutorial = "If Bert barges without hitting anything, he trips over.";
	const string getUpTutorial = "Swipe up to stop rolling.";
	const string greedTutorial = "Tap Bert to Bodyslam.";
	
	private RFR_PlayerController _player;
	private RFR_ComboButton _comboButton;
	
	private RFR_GameManager _gameManager;
	
	void Start()
	{
		StartCoroutine(OnLevelWasLoaded(Application.loadedLevel));
	}
	
	IEnumerator OnLevelWasLoaded(int level) {
		// Start runs this coroutine itself, so the search happens 0.1 seconds after the scene
		// begins. If no player controller exists by then, this call hooks up no hints.
		yield return new WaitForSeconds(0.1f);
		_player = FindObjectOfType(typeof(RFR_PlayerController)) as RFR_PlayerController;
		if(_player != null)
		{
			_comboButton = _player._comboButton;
			_comboButton.GotWillpower += OnGotWillpower;
			_comboButton.GotBodySlamPower += OnGotGreed;
			_player.Stumbled += OnStumbled;
			_player.GotUpAutomatically += OnStoodUp;
		}
	}
	
	void OnGotWillpower()
	{
		RFR_MessageBoxManager.Instance.ShowMessage(willpowerTutorial,3);
	}
	
	void OnStumbled()
	{
		RFR_MessageBoxManager.Instance.ShowMessage(stumbleTutorial,3);
	}
	
	void OnGotGreed()
	{
		RFR_MessageBoxManager.Instance.ShowMessage(greedTutorial,3);
	}
	
	void OnStoodUp()
	{
		RFR_MessageBoxManager.Instance.ShowMessage(getUpTutorial,3);
	}
}
