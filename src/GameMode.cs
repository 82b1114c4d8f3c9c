/*
 * The game modes; normal is the only value, so it is 0.
 */
using UnityEngine;

public enum GameMode
{
	normal
}
