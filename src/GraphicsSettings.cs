using UnityEngine;

/// <summary>
/// low is 0, so any setting above zero means the higher quality.
/// </summary>
public enum GraphicsSettings
{
	low,
	mid
}
