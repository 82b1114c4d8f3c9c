/*
 * Relays OnGottenByTiger calls to GottenByTiger subscribers, and does nothing when there are none.
 */
using UnityEngine;

public class RFR_Edible : MonoBehaviour {

    public event System.Action GottenByTiger;

    public void OnGottenByTiger()
    {
        if (GottenByTiger != null)
            GottenByTiger();
    }
}
