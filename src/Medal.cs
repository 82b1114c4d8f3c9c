using UnityEngine;

/// <summary>
/// A lower value is a better medal: a new medal is kept only when it is less than the saved one.
/// </summary>
public enum Medal
{
	gold,
	silver,
	bronze,
	none,
	locked
}
