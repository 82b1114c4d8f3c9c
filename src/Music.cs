using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Registry of the music sources, so they can be muted, dipped and faded together.
/// </summary>
public static class Music
{
	const float dipFactor = 0.3f;

	static List<AudioSource> sources = new List<AudioSource>();
	static Dictionary<AudioSource, float> volumesBeforeDip = new Dictionary<AudioSource, float>();

	//Unassigned sources are passed in too, and ignored
	public static void RegisterMusic(AudioSource source)
	{
		if (source == null)
			return;
		sources.Add(source);
		source.mute = RFR_GameManager.Instance.gameSaveData.isMusicMute;
	}

	public static void DeregisterMusic(AudioSource source)
	{
		sources.Remove(source);
	}

	public static void Mute()
	{
		foreach (AudioSource source in sources)
		{
			if (source)
				source.mute = true;
		}
	}

	public static void UnMute()
	{
		foreach (AudioSource source in sources)
		{
			if (source)
				source.mute = false;
		}
	}

	// A second dip before a restore keeps the volumes from before the first.
	public static void DipVolume()
	{
		foreach (AudioSource source in sources)
		{
			if (source && !volumesBeforeDip.ContainsKey(source))
			{
				volumesBeforeDip[source] = source.volume;
				source.volume *= dipFactor;
			}
		}
	}

	public static void RestoreVolume()
	{
		foreach (KeyValuePair<AudioSource, float> pair in volumesBeforeDip)
		{
			if (pair.Key)
				pair.Key.volume = pair.Value;
		}
		volumesBeforeDip.Clear();
	}

	public static void FadeAll(MonoBehaviour host, float volume, float seconds)
	{
		foreach (AudioSource source in sources)
		{
			if (source)
				source.FadeTo(host, volume, seconds);
		}
	}
}
