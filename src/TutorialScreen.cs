/*
 * Sizes a GUITexture to cover a fraction of the screen with its aspect ratio kept. ShowTutorial
 * pauses the game, shows the image and waits for a tap before hiding it and unpausing. Taps made
 * in the first 1.5 real seconds are discarded.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Level Components/Tutorial Screen")]
public class TutorialScreen : MonoBehaviour
{
	bool hasTapped = false;

	GUITexture guiTexture;
	
	public float width = 1f;
		
	void Awake()
	{
		guiTexture = base.guiTexture;
        
        float textureWidth = guiTexture.texture.width;
		float textureHeight = guiTexture.texture.height;
        
        float newTextureRatio = textureWidth / textureHeight;

        int newWidth = Mathf.RoundToInt(width * Screen.width);
        int newHeight = Mathf.RoundToInt(newWidth / newTextureRatio);
		
		// If fitting to the width makes the image too tall, it is fitted to the height instead;
		// e.g. on 800x600, a 2:1 texture becomes 800x400, while a 1:1 texture gives 800x800 and so
		// becomes 600x600.
		if (newHeight > Screen.height)
		{
			newHeight = Mathf.RoundToInt(Screen.height * width);
			newWidth = Mathf.RoundToInt(newHeight * newTextureRatio);
		}

		// The insets centre the image, e.g. 600 wide on an 800 wide screen gives x 100.
		int insetX = Mathf.RoundToInt(Screen.width / 2 - newWidth /2 );
		int insetY = Mathf.RoundToInt(Screen.height / 2 - newHeight /2);

		guiTexture.pixelInset = new Rect(insetX,insetY,newWidth,newHeight);
	}

	void Start () 
	{
		// Hidden until ShowTutorial runs; the tap handler is subscribed once, here.
		guiTexture.enabled = false;

        RFR_TouchInput.Instance.Tapped += OnTapped;
	}

	public IEnumerator ShowTutorial ()
	{
		GamePauser.PauseGame ();

		guiTexture.enabled = true;

		// Uses real time, because the game is paused while this waits.
		float targetTime = Time.realtimeSinceStartup + 1.5f;

		while(Time.realtimeSinceStartup < targetTime)
			yield return 0;
		
		// Clears any tap made during the delay, so only a later tap dismisses the screen.
		hasTapped = false;

		while(!hasTapped)
		{
			yield return 0;
		}

        guiTexture.enabled = false;

		GamePauser.UnPauseGame ();
	}

	void OnTapped()
	{
		hasTapped = true;
	}
}
