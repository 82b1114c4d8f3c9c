/*
 * Three text placements for a message; atLeftEdge is value 0.
 */
using UnityEngine;

public enum MessagePosition
{
	atLeftEdge,
	roomForButton,
	centred
}
