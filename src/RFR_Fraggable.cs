/*
 * Breaks an object into pieces. Frag plays the particle effect if one is assigned, hides the
 * original and disables its collider, and spawns fragObject at the same pose. It then pushes every
 * rigidbody in the spawned object away from origin within radius 5, and calls KillFrag(2) on each
 * RFR_FragKiller it finds.
 */
using UnityEngine;

public class RFR_Fraggable : MonoBehaviour {

	public Transform fragObject;
	public ParticleSystem particleSystem;
	
	private Transform _fragObjectInstance;
	
	private void Start()
	{
		particleSystem.transform.parent.transform.rotation = Quaternion.Euler(-90,180,0);
	}
	
	public void Frag(float strength, Vector3 origin)
	{	
		if(particleSystem)
		{
			particleSystem.Play();
		}
		collider.enabled = false;
		renderer.enabled = false;
		
		_fragObjectInstance = Instantiate(fragObject, transform.position, transform.rotation) as Transform;
		Transform[] children = _fragObjectInstance.GetComponentsInChildren<Transform>();
		foreach (var child in children)
		{
			if(child.rigidbody != null)
			{
				child.rigidbody.AddExplosionForce(strength, origin, 5);
			}
			var killer = child.GetComponent<RFR_FragKiller>();
			if(killer != null)
			{
				killer.KillFrag(2);
			}
		}
	}
		
}
