using UnityEngine;
using System.Collections;

public static class UnityExtensions
{
	//The same colour with alpha 0
	public static Color Transparent(this Color color)
	{
		color.a = 0;
		return color;
	}

	public static Vector3 SetY(this Vector3 vector, float y)
	{
		vector.y = y;
		return vector;
	}

	/// <summary>
	/// Fades the volume from where it is now to volume over seconds, in a coroutine on host.
	/// </summary>
	public static void FadeTo(this AudioSource source, MonoBehaviour host, float volume, float seconds)
	{
		host.StartCoroutine(FadeToCo(source, volume, seconds));
	}

	static IEnumerator FadeToCo(AudioSource source, float volume, float seconds)
	{
		float startVolume = source.volume;

		for (float time = 0; time < seconds; time += GameTime.ClampedDeltaTime)
		{
			// A source destroyed mid-fade is left alone.
			if (!source)
				yield break;
			source.volume = Mathf.Lerp(startVolume, volume, time / seconds);
			yield return null;
		}

		if (source)
			source.volume = volume;
	}
}
