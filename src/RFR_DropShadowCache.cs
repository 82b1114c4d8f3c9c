using UnityEngine;

public class RFR_DropShadowCache : MonoBehaviour
{
	//The object to instantiate at every recorded point
	//For testing purposes only
	public Object testObject;
	public bool deBug;
	public float downwardsCastDistance = 50.0f;
	public string collisionLayerName = "Ground";
	public float verticalBias = 0.1f;
	
	//Shadow objects to reposition
	public Object shadowObject;
	
	//The singleton instance
	public static RFR_DropShadowCache instance;
	
	//The collisions table
	CollisionPoint[] collisionPoints;
	
	//Offset to work with negative x values into the table
	int _xOffset;
	
	void Awake()
	{
		instance = this;
		
		//Calculate the bounds of the enclosed area (the collision area)
		var bounds = new Bounds(Vector3.zero, Vector3.zero);
		foreach(Renderer r in FindObjectsOfType(typeof(Renderer))) 
		{
			if(r.gameObject.layer == LayerMask.NameToLayer(collisionLayerName))	
				bounds.Encapsulate(r.bounds);	
		}
		// The table covers every integer x from the floor of the ground bounds' left edge up to,
		// but not including, the floor of the right edge. For example, min.x -3.4 and max.x 7.9
		// give x from -4 to 6, which is 11 entries.
		var boundsMinX = Mathf.Floor(bounds.min.x);
		var boundsMaxX = Mathf.Floor(bounds.max.x);
		// Rays start one unit above the highest ground so that they begin outside every ground
		// collider.
		var boundsMaxY = bounds.max.y + 1;
		int numCollisions = (int)(boundsMaxX - boundsMinX);
		
		// This converts the layer index into a bit mask. Layer 8, for example, gives 256.
		int collisionLayerMask = (int)Mathf.Pow(2, LayerMask.NameToLayer(collisionLayerName));
		
		//Create the table of collision points, one for every integer along the ground
		collisionPoints = new CollisionPoint[numCollisions];
		// Shifting by the negated minimum puts boundsMinX at index 0. With a minimum of -4, x = -4
		// maps to index 0.
		_xOffset = (int)(-boundsMinX);
	
		for (float x = boundsMinX; x < boundsMaxX; x++)
		{
			//setup the source
			Vector3 source = new Vector3(x, boundsMaxY, 0.0f);
			RaycastHit hitResult;
			//cast towards the ground
			Physics.Raycast(source, Vector3.down, out hitResult, downwardsCastDistance, collisionLayerMask);
			//Record points hit
			CollisionPoint cp = new CollisionPoint();
			// If a ray misses, hitResult stays default, so the height is just verticalBias and the
			// normal is zero. The zero normal is why the rotation below is guarded.
			cp.height = hitResult.point.y + verticalBias;
			cp.normal = hitResult.normal;
			cp.x = x;
			cp.rotation = Quaternion.identity;
			//Using the normal as the forward direction (prim2D always faces left, so we use right as the up vector)
			if (cp.normal != Vector3.zero)
				cp.rotation = Quaternion.LookRotation(cp.normal, Vector3.right);
			int index = (int)x + _xOffset;
			collisionPoints[index] = cp;	
		}
		
		//Instantiate objects debug mode only
		if(deBug)
		{
			foreach(CollisionPoint cp in collisionPoints)
			{
				Vector3 position = new Vector3(cp.x, cp.height, 0);
				GameObject.Instantiate(testObject, position, cp.rotation);	
			}	
		}
	}
	
	//@xValue The x value to lookup
	//Returns the interpolated collision point for the shadows. Outside the collision boundaries the table index is clamped to the boundary.
	public static CollisionPoint LookUpCollisionPoint(float xValue)
	{
		// Without an instance in the scene, callers get a default point, which has zero height,
		// zero normal and a zero quaternion.
		if(instance != null)
		{
			//Work out which x values to lerp between
			float floor = Mathf.Floor(xValue);
			int index = (int)floor + instance._xOffset;
			// The upper limit is Length - 2 so that index + 1 is always valid. Because of the
			// clamp, x values past either end read the end pair. The table needs at least two
			// entries.
			index = Mathf.Clamp(index, 0, instance.collisionPoints.Length - 2);
			float ceiling = floor + 1;
			//Lerp between adjecent x value points on the table
			float t = Mathf.InverseLerp(floor, ceiling, xValue);
			
			CollisionPoint collisionPoint = new CollisionPoint();
			collisionPoint.height = Mathf.Lerp(instance.collisionPoints[index].height, 
					instance.collisionPoints[index + 1].height, t);
			collisionPoint.normal = Vector3.Lerp(instance.collisionPoints[index].normal, 
					instance.collisionPoints[index + 1].normal, t);
			collisionPoint.rotation = Quaternion.Lerp(instance.collisionPoints[index].rotation, 
					instance.collisionPoints[index + 1].rotation, t);
			return collisionPoint;
		}
		else
			return default(CollisionPoint);
	}
	
	//In case there are multiple scenes, each having its own instance	
	void OnDestroy()
	{
		instance = null;	
	}
}
