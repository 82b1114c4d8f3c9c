using UnityEngine;

/// <summary>
/// The camera's post effect: on for any graphics setting above low. QualitySelector calls Awake
/// again after each change.
/// </summary>
public class IOSPostEffects : MonoBehaviour
{
	public void Awake()
	{
		enabled = RFR_GameManager.Instance.gameSaveData.graphicSettings > GraphicsSettings.low;
	}
}
