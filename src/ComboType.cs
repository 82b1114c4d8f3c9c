using UnityEngine;

/// <summary>
/// food is the devil combo (body slam), will the angel combo (charge).
/// </summary>
public enum ComboType
{
	food,
	will
}
