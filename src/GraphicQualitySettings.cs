/*
 * A serializable named graphics preset with screen capture and low fill rate flags.
 */
using System;
using UnityEngine;

[Serializable]
public class GraphicQualitySettings
{
	public string qualityName;

	public bool isUsingScreenCapture;

	public bool isLowFillRateDevice;
}
