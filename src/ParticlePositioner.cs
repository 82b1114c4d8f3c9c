/*
 * Each frame moves particleParent to this object's position plus offset and resets its rotation to
 * face world forward, so it follows without turning.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Bert/Particle Positioner")]
public class ParticlePositioner : MonoBehaviour 
{
    public Transform particleParent;
    public Vector3 offset;

	private Transform _transform;

    private void Start()
    {
		_transform = transform;
	}
	
    private void Update()
    {
        particleParent.rotation = Quaternion.LookRotation(Vector3.forward);
        particleParent.position = _transform.position + offset;
    }
}
