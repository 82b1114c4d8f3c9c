/*
 * A trigger on the player character that reports any RFR_Shovable entering it through HitBert,
 * passing this transform. Start makes this collider ignore every other collider under the same
 * root object.
 */
using UnityEngine;

public class RFR_BertCollider : MonoBehaviour 
{	
	
   public delegate void EventHandlerShovableTransform( RFR_Shovable s, Transform t );
    public event EventHandlerShovableTransform HitBert;

    void Start()
	{
		Collider[] characterColliders = transform.root.GetComponentsInChildren<Collider>();
		foreach(Collider c in characterColliders)
		{
			if(c != collider)
				Physics.IgnoreCollision(collider, c);
		}
	}
	
	void OnTriggerEnter( Collider other )
	{
		RFR_Shovable shovableComponent = other.GetComponent<RFR_Shovable>();
		if(shovableComponent != null)
			if(HitBert != null)
				HitBert(shovableComponent, this.transform);
	}
}
