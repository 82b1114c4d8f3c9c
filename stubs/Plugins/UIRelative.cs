// Replacement for the UIRelative plug-in (outside code that is not here): written from its callers in src/.
using UnityEngine;

public enum UIxAnchor { Left, Right }
public enum UIyAnchor { Bottom }

/// <summary>
/// Distances from a screen edge as a fraction of the screen, returned in screen pixels counted
/// from the left and from the top (the toolkit's addSprite space).
/// </summary>
public static class UIRelative
{
	public static float xPercentFrom(UIxAnchor anchor, float percent)
	{
		float pixels = Screen.width * percent;
		return anchor == UIxAnchor.Left ? pixels : Screen.width - pixels;
	}

	public static float yPercentFrom(UIyAnchor anchor, float percent)
	{
		return Screen.height - Screen.height * percent;
	}
}
