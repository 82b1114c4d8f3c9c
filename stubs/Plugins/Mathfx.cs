// Replacement for the Mathfx plug-in (outside code that is not here): written from its callers in src/.
using UnityEngine;

public static class Mathfx
{
	/// <summary>Linear interpolation with t clamped to 0..1.</summary>
	public static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * Mathf.Clamp(t, 0f, 1f);
	}

	/// <summary>Sine ease-out interpolation: fast at the start, slowing into the end.</summary>
	public static float Sinerp(float from, float to, float t)
	{
		return Mathf.Lerp(from, to, Mathf.Sin(t * Mathf.PI * 0.5f));
	}
}
