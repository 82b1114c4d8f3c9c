using UnityEngine;

public class RFR_Finishline : MonoBehaviour
{
	//Refences
	public BoxCollider boxCollider;
	
	void OnTriggerEnter(Collider other)
	{
		//If it's the player, tell the event
		if(other.GetComponent<RFR_PlayerController>() != null)
		{
			RFR_Messager.FireEventFinished();
			//one time only
			collider.enabled = false;
		}
	}
	
	void OnDrawGizmos()
	{
		var x = boxCollider.size.x;
		var y = boxCollider.size.y;
		var z = boxCollider.size.z;
		Gizmos.DrawWireCube(transform.position, new Vector3(x, y, z));
	}
}
