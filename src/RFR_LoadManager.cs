/*
 * Fades the screen to black before loading a scene and back in afterwards, using one foreground
 * sprite created with the lazily built singleton. Both LoadLevel overloads follow the same steps.
 * They fade sound and music over 0.5 s and raise the sprite's alpha to 1. They then wait one more
 * frame and load.
 */
using UnityEngine;
using System.Collections;

//Handles transitions
public class RFR_LoadManager : MonoBehaviour 
{
	UISprite fadeToBlack;
	
	static RFR_LoadManager instance = null;
	public static RFR_LoadManager Instance
	{
		get
		{
			if(instance == null) 
			{
				GameObject go = new GameObject();
				instance = go.AddComponent(typeof(RFR_LoadManager)) as RFR_LoadManager;
				go.name = "Load Manager";
				
				instance.fadeToBlack = UIToolkitManager.instance.uiToolKitForeGround.addSprite("Black.png", 0, 0, 0);
				instance.fadeToBlack.centerize();
				instance.fadeToBlack.color = Color.white;
				//Make it bigger than the screen to avoid gaps
				instance.fadeToBlack.setSize(Screen.width*3, Screen.height*3);
				instance.fadeToBlack.hidden = true;
			}
		
			return instance;
		}
	}
	
	public void LoadLevel (int level)
	{
		StartCoroutine(LoadLevelCo(level));
	}
	
	IEnumerator LoadLevelCo(int level)
	{
		fadeToBlack.hidden = false;
		float time = 0;
		float fadeLength = 0.5f;
		
		//fade out sound
		SoundFX.FadeAllDown(this, fadeLength);
		Music.FadeAll(this, 0, fadeLength);
		
		
		while(time < fadeLength)
		{
			time += GameTime.ClampedDeltaTime;
			// Clamping lets the last frame reach an alpha of exactly 1; with 1/30 s frames the
			// fade takes 15 frames.
			time = Mathf.Min(time, fadeLength);
			fadeToBlack.color = new Color(1, 1, 1, time / fadeLength);
			
			yield return null;
		}
		
		// One extra frame lets the fully opaque sprite render before loading starts.
		yield return null;
		Application.LoadLevel(level);
	}
	
	public void LoadLevel(string levelName)
	{
		StartCoroutine(LoadLevelCo(levelName));
	}
	
	IEnumerator LoadLevelCo(string levelName)
	{
		fadeToBlack.hidden = false;
		float time = 0;
		float fadeLength = 0.5f;
		
		//fade out sound
		Music.FadeAll(this, 0, fadeLength);
		SoundFX.FadeAllDown(this, fadeLength);
		
		while(time < fadeLength)
		{
			time += GameTime.ClampedDeltaTime;
			time = Mathf.Min(time, fadeLength);
			fadeToBlack.color = new Color(1, 1, 1, time / fadeLength);
			
			yield return null;
		}
		
		yield return null;
		Application.LoadLevel(levelName);
	}
	
	/// <summary>
	/// Reverses the overlay over 2 s and hides it at the end, while sound comes back over the same
	/// 2 s.
	/// </summary>
	public void FadeIn()
	{
		SoundFX.FadeAllUp(this, 2f);
		StartCoroutine(FadeInCo());
	}
	
	IEnumerator FadeInCo()
	{
		fadeToBlack.hidden = false;
		float time = 0;
		float fadeLength = 2f;
		
		while(time < fadeLength)
		{
			time += GameTime.ClampedDeltaTime;
			time = Mathf.Min(time, fadeLength);
			fadeToBlack.color = new Color(1, 1, 1, 1 -(time / fadeLength));
			
			yield return null;
		}
		
		fadeToBlack.hidden = true;
		yield return null;
	}
}
