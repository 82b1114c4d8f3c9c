/*
 * Exposes three UI toolkit layers through a static instance that is set on Awake and cleared on
 * destroy.
 */
using UnityEngine;

public class UIToolkitManager : MonoBehaviour
{
	// UIToolkits
	public UIToolkit uiToolKitBackground;
	public UIToolkit uiToolKitMiddleGround;
	public UIToolkit uiToolKitForeGround;
	
	// Singleton
	public static UIToolkitManager instance;
	
	void Awake()
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		instance = null;
	}
}
