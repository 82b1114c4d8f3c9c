// Replacement for the UIToolkit plug-in (outside code that is not here): written from its callers in src/.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One UI layer. Holds its sprites and text instances, takes the pointer each frame for its
/// buttons and advances their tweens. Positions are in toolkit space: x right, y negative
/// downward from the top-left of the screen.
/// </summary>
public class UIToolkit : MonoBehaviour
{
	static List<UIToolkit> _all = new List<UIToolkit>();

	/// <summary>Live layers in creation order.</summary>
	public static List<UIToolkit> all
	{
		get
		{
			_all.RemoveAll(t => !t);
			return _all;
		}
	}

	public List<UISprite> sprites = new List<UISprite>();
	public List<UITextInstance> textInstances = new List<UITextInstance>();

	UITouchableSprite _pressed;

	void Awake()
	{
		_all.Add(this);
	}

	void OnDestroy()
	{
		_all.Remove(this);
	}

	/// <summary>
	/// Adds a sprite at screen pixel (x, y), y counted down from the top; depth becomes z. With
	/// originInCenter the position names the sprite's centre, else its top-left corner.
	/// </summary>
	public UISprite addSprite(string file, int x, int y, int depth = 0, bool originInCenter = false)
	{
		UISprite sprite = new UISprite(this, file);
		add(sprite, x, y, depth);
		if (originInCenter)
			sprite.centerize();
		return sprite;
	}

	internal void add(UISprite sprite, int x, int y, int depth)
	{
		sprite.localPosition = new Vector3(x, -y, depth);
		sprites.Add(sprite);
	}

	internal void remove(UISprite sprite)
	{
		sprites.Remove(sprite);
		if (_pressed == sprite)
			_pressed = null;
	}

	void Update()
	{
		Vector3 pointer = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			_pressed = touchableAt(pointer.x, pointer.y);
			if (_pressed != null)
				_pressed.highlighted = true;
		}
		if (Input.GetMouseButtonUp(0) && _pressed != null)
		{
			UITouchableSprite touched = _pressed;
			_pressed = null;
			touched.highlighted = false;
			if (sprites.Contains(touched) && touched.touchable && touched.contains(pointer.x, pointer.y))
				touched.touchUpInside();
		}

		// Unscaled time, so the UI still animates while the game is paused with timeScale 0.
		float deltaTime = Time.unscaledDeltaTime;
		foreach (UISprite sprite in sprites.ToArray())
			sprite.updateTweens(deltaTime);
		foreach (UITextInstance textInstance in textInstances.ToArray())
			textInstance.updateTweens(deltaTime);
	}

	/// <summary>The last added visible, enabled button under the pointer (bottom-left origin).</summary>
	UITouchableSprite touchableAt(float x, float y)
	{
		for (int i = sprites.Count - 1; i >= 0; i--)
		{
			UITouchableSprite touchable = sprites[i] as UITouchableSprite;
			if (touchable != null && touchable.touchable && touchable.contains(x, y))
				return touchable;
		}
		return null;
	}
}
