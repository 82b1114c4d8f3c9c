/*
 * Relays OnSquashed to Squashed subscribers with the squashing transform and strength unchanged,
 * and does nothing when there are none.
 */
using System;
using UnityEngine;

public class RFR_Squashable : MonoBehaviour
{
	public event System.Action<Transform, float> Squashed;
	
	public void OnSquashed(Transform enemyTransform, float squashStrength)
	{
		if (Squashed != null)
			Squashed(enemyTransform, squashStrength);
	}
}
