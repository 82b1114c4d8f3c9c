/*
 * Relays OnShoved to Shoved subscribers, passing the shoving transform; isShovable is only stored
 * here.
 */
using System;
using UnityEngine;

public class RFR_Shovable : MonoBehaviour {

	public event System.Action<UnityEngine.Transform> Shoved;
	public bool isShovable = true;
	
	public void OnShoved(Transform enemyTransform)
	{
		if (Shoved != null)
			Shoved(enemyTransform);
	}
}
