/*
 * Flashes a renderer off and on every 0.05 s for a given number of seconds, then hides it, freezes
 * its rigidbody and disables its collider.
 */
using UnityEngine;
using System.Collections;

public class RFR_FragKiller : MonoBehaviour
{

	Renderer _renderer;

	//Flash the item for 'time' seconds, then kill it off
	public void KillFrag(float time)
	{
		_renderer = this.renderer;
		StartCoroutine(KillFragCoroutine(time));
	}
	
	IEnumerator KillFragCoroutine(float time)
	{
		var targetTime = Time.realtimeSinceStartup + time;
		// Checked against real time; a one-second call gives about ten flashes.
		while(Time.realtimeSinceStartup < targetTime)
		{
			_renderer.enabled = false;
			yield return new WaitForSeconds(0.05f);
			_renderer.enabled = true;
			yield return new WaitForSeconds(0.05f);
		}
		_renderer.enabled = false;
		rigidbody.isKinematic = true;
		collider.enabled = false;
	}
}
