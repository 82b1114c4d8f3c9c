/*
 * Starts the RFR_OldLady on its parent when a collider carrying RFR_PlayerController enters.
 */
using UnityEngine;

public class RFR_StartTrigger : MonoBehaviour {

	RFR_OldLady _enemyToTrigger;
	void Start () {
		_enemyToTrigger = transform.parent.GetComponent<RFR_OldLady>();
	}

	void OnTriggerEnter (Collider other) {
		if (other.GetComponent<RFR_PlayerController>() != null) {
			_enemyToTrigger.OnStartTrigger();
		}
	}
}
