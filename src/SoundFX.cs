using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Registry of the sound effect sources, so they can be muted and faded together.
/// </summary>
public static class SoundFX
{
	static List<AudioSource> sources = new List<AudioSource>();

	//Unassigned sources are passed in too, and ignored
	public static void RegisterAudioSource(AudioSource source)
	{
		if (source == null)
			return;
		sources.Add(source);
		source.mute = RFR_GameManager.Instance.gameSaveData.isSoundFXMute;
	}

	public static void DeregisterAudioSource(AudioSource source)
	{
		sources.Remove(source);
	}

	// The UI source is muted too; the pause menu unmutes it afterwards so clicks still play.
	public static void Mute()
	{
		SetMute(true);
	}

	public static void UnMute()
	{
		SetMute(false);
	}

	static void SetMute(bool mute)
	{
		foreach (AudioSource source in sources)
		{
			if (source)
				source.mute = mute;
		}
		UI.instance.audio.mute = mute;
	}

	public static void FadeAllDown(MonoBehaviour host, float seconds)
	{
		foreach (AudioSource source in sources)
		{
			if (source)
				source.FadeTo(host, 0, seconds);
		}
	}

	//Each source rises from silence to the volume it has now. Every scene fades in here, so its
	//new UI source takes the saved mute too.
	public static void FadeAllUp(MonoBehaviour host, float seconds)
	{
		UI.instance.audio.mute = RFR_GameManager.Instance.gameSaveData.isSoundFXMute;
		foreach (AudioSource source in sources)
		{
			if (source)
			{
				float volume = source.volume;
				source.volume = 0;
				source.FadeTo(host, volume, seconds);
			}
		}
	}
}
