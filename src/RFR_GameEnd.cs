using UnityEngine;

public class RFR_GameEnd : MonoBehaviour {
	
	bool loading;
	
	// Update is called once per frame
	public void Update () {
		// The loading flag makes a held or repeated tap start only one return to the menu.
		if(!loading && Input.GetButtonDown("Fire1")) {
			loading = true;
			RFR_MessageBoxManager.Instance.ClearMessage();
			RFR_LoadManager.Instance.LoadLevel(0);
		}
	}
}
