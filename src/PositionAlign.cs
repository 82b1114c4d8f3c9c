/*
 * Copies parentTransform's world position onto this object every frame, leaving rotation and scale
 * alone.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Bert/Position Align")]
public class PositionAlign : MonoBehaviour
{
	public Transform parentTransform;
	
	private Transform _transform;

    private void Start()
    {
		_transform = transform;
	}

    private void Update()
    {
        _transform.position = parentTransform.position;
    }
}
