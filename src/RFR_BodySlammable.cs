/*
 * Relays OnSlammed calls to BodySlammed subscribers, and does nothing when there are none.
 */
using UnityEngine;

public class RFR_BodySlammable : MonoBehaviour {

    public event System.Action BodySlammed;

	public void OnSlammed()
	{
		if (BodySlammed != null)
			BodySlammed();
	}
}
