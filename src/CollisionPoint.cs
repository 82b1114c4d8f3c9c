using UnityEngine;

/// <summary>
/// One entry of the ground table: a value type, so a default point has zero height and normal.
/// </summary>
public struct CollisionPoint
{
	public float x;
	public float height;
	public Vector3 normal;
	public Quaternion rotation;
}
