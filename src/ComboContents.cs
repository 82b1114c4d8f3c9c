/*
 * Lists what a combo slot can hold: nothing, an angel or a devil.
 */
using UnityEngine;

public enum ComboContents
{
	empty,
	angel,
	devil
}
