using UnityEngine;

/// <summary>
/// A trigger volume that shows its message in the message box when the player walks in.
/// </summary>
public class TriggerMessager : MonoBehaviour
{
	public string message;
	public float messageLength = 3f;

	void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<RFR_PlayerController>() != null)
		{
			RFR_MessageBoxManager.Instance.ShowMessage(message, messageLength);
		}
	}
}
