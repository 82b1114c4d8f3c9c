// Replacement for the UIToolkit sprite plug-in (outside code that is not here): written from its callers in src/.
using System;
using UnityEngine;

/// <summary>
/// The shared base of sprites and text instances: position, colour, hidden and tweens, which
/// the owning toolkit advances each frame.
/// </summary>
public abstract class UIObject
{
	class Tween
	{
		public float duration;
		public float elapsed;
		public Func<float, float> ease;
		public Action<float> apply;
	}

	protected const int PositionTween = 0, ColorTween = 1, ScaleTween = 2;
	Tween[] _tweens = new Tween[3];

	public abstract Vector3 localPosition { get; set; }
	public abstract Color color { get; set; }
	public abstract bool hidden { get; set; }

	public void positionTo(float duration, Vector3 target, Func<float, float> ease)
	{
		Vector3 from = localPosition;
		startTween(PositionTween, duration, ease, t => localPosition = t >= 1f ? target : from + (target - from) * t);
	}

	public void colorTo(float duration, Color target, Func<float, float> ease)
	{
		Color from = color;
		startTween(ColorTween, duration, ease, t => color = t >= 1f ? target : new Color(
			from.r + (target.r - from.r) * t,
			from.g + (target.g - from.g) * t,
			from.b + (target.b - from.b) * t,
			from.a + (target.a - from.a) * t));
	}

	/// <summary>A new tween of a kind replaces the running one of that kind.</summary>
	protected void startTween(int kind, float duration, Func<float, float> ease, Action<float> apply)
	{
		_tweens[kind] = new Tween { duration = duration, ease = ease, apply = apply };
		if (duration <= 0f)
			updateTweens(0f);
	}

	protected void stopTweens()
	{
		Array.Clear(_tweens, 0, _tweens.Length);
	}

	/// <summary>Advances the running tweens; a finished tween lands exactly on its target.</summary>
	internal void updateTweens(float deltaTime)
	{
		for (int i = 0; i < _tweens.Length; i++)
		{
			Tween tween = _tweens[i];
			if (tween == null)
				continue;
			tween.elapsed += deltaTime;
			if (tween.elapsed >= tween.duration - 0.0001f)
			{
				_tweens[i] = null;
				tween.apply(1f);
			}
			else
				tween.apply(tween.ease(tween.elapsed / tween.duration));
		}
	}
}

/// <summary>
/// An image on a toolkit layer. Its position is its top-left corner unless centerize() was
/// called. The art is missing, so every image is a 64 x 64 placeholder frame (times localScale).
/// </summary>
public class UISprite : UIObject
{
	public UIToolkit toolkit;
	/// <summary>The image file the sprite shows now.</summary>
	public string spriteName;

	Vector3 _localPosition;
	Vector3 _localScale = Vector3.one;
	Color _color = Color.white;
	bool _hidden;
	float _width = 64f;
	float _height = 64f;
	bool _centered;

	public UISprite(UIToolkit toolkit, string file)
	{
		this.toolkit = toolkit;
		spriteName = file;
	}

	public override Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
	public override Color color { get { return _color; } set { _color = value; } }
	public override bool hidden { get { return _hidden; } set { _hidden = value; } }
	public virtual Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

	public float width { get { return _width * localScale.x; } }
	public float height { get { return _height * localScale.y; } }

	/// <summary>From now on the position names the sprite's centre.</summary>
	public void centerize()
	{
		_centered = true;
	}

	public void setSize(float width, float height)
	{
		_width = width;
		_height = height;
	}

	public void setSpriteImage(string file)
	{
		spriteName = file;
	}

	public void scaleTo(float duration, Vector3 target, Func<float, float> ease)
	{
		Vector3 from = localScale;
		startTween(ScaleTween, duration, ease, t => localScale = t >= 1f ? target : from + (target - from) * t);
	}

	/// <summary>Removes the sprite from its toolkit.</summary>
	public void destroy()
	{
		stopTweens();
		hidden = true;
		toolkit.remove(this);
	}

	/// <summary>The sprite's centre in pointer coordinates: pixels, bottom-left origin.</summary>
	public Vector2 screenCentre
	{
		get
		{
			float x = localPosition.x;
			float y = localPosition.y;
			if (!_centered)
			{
				x += width / 2f;
				y -= height / 2f;
			}
			return new Vector2(x, Screen.height + y);
		}
	}

	/// <summary>Whether a pointer position (bottom-left origin) lies on the sprite.</summary>
	internal bool contains(float x, float y)
	{
		Vector2 centre = screenCentre;
		return Math.Abs(x - centre.x) <= Math.Abs(width) / 2f && Math.Abs(y - centre.y) <= Math.Abs(height) / 2f;
	}
}

/// <summary>The shared base of the buttons: shows its highlighted image while pressed.</summary>
public class UITouchableSprite : UISprite
{
	protected string normalFile;
	protected string highlightedFile;
	bool _highlighted;

	public bool disabled { get; set; }

	public UITouchableSprite(UIToolkit toolkit, string file, string highlightedFile) : base(toolkit, file)
	{
		normalFile = file;
		this.highlightedFile = highlightedFile;
	}

	internal bool touchable { get { return !hidden && !disabled; } }

	internal bool highlighted
	{
		get { return _highlighted; }
		set { _highlighted = value; refreshImage(); }
	}

	protected void refreshImage()
	{
		spriteName = _highlighted ? highlightedFile : currentFile();
	}

	protected virtual string currentFile()
	{
		return normalFile;
	}

	/// <summary>Called by the toolkit when a press is released on this sprite.</summary>
	internal virtual void touchUpInside()
	{
	}
}

public class UIButton : UITouchableSprite
{
	public event Action<UIButton> onTouchUpInside;

	public UIButton(UIToolkit toolkit, string file, string highlightedFile) : base(toolkit, file, highlightedFile)
	{
	}

	/// <summary>A button at screen pixel (x, y), y counted down from the top; depth becomes z.</summary>
	public static UIButton create(UIToolkit toolkit, string file, string highlightedFile, int x, int y, int depth = 0)
	{
		UIButton button = new UIButton(toolkit, file, highlightedFile);
		toolkit.add(button, x, y, depth);
		return button;
	}

	internal override void touchUpInside()
	{
		if (onTouchUpInside != null)
			onTouchUpInside(this);
	}
}

/// <summary>A button that flips selected on each press; shows selectedFile while selected.</summary>
public class UIToggleButton : UITouchableSprite
{
	string _selectedFile;
	bool _selected;

	public event Action<UIToggleButton, bool> onToggle;

	public UIToggleButton(UIToolkit toolkit, string file, string selectedFile, string highlightedFile) : base(toolkit, file, highlightedFile)
	{
		_selectedFile = selectedFile;
	}

	public static UIToggleButton create(UIToolkit toolkit, string file, string selectedFile, string highlightedFile, int x, int y)
	{
		UIToggleButton toggle = new UIToggleButton(toolkit, file, selectedFile, highlightedFile);
		toolkit.add(toggle, x, y, 0);
		return toggle;
	}

	/// <summary>Setting it from code fires nothing.</summary>
	public bool selected
	{
		get { return _selected; }
		set { _selected = value; refreshImage(); }
	}

	protected override string currentFile()
	{
		return _selected ? _selectedFile : normalFile;
	}

	internal override void touchUpInside()
	{
		selected = !selected;
		if (onToggle != null)
			onToggle(this, selected);
	}
}

/// <summary>
/// A bar whose width follows value (0..1), with a border sprite; both sit in the toolkit and
/// share hidden and localScale.
/// </summary>
public class UIProgressBar : UISprite
{
	UISprite _border;
	float _fullWidth;
	float _fullHeight;
	float _value = 1f;

	/// <summary>Kept for the callers; the placeholder art has no texture to crop, so the bar's
	/// width follows value either way.</summary>
	public bool resizeTextureOnChange;

	public UIProgressBar(UIToolkit toolkit, string barFile) : base(toolkit, barFile)
	{
		_fullWidth = width;
		_fullHeight = height;
	}

	/// <summary>Bar and border at screen pixels, y counted down from the top. rightToLeft is
	/// only ever false (the bar fills from the left).</summary>
	public static UIProgressBar create(UIToolkit toolkit, string barFile, string borderFile, int barX, int barY, int borderX, int borderY, bool rightToLeft)
	{
		UIProgressBar bar = new UIProgressBar(toolkit, barFile);
		bar._border = toolkit.addSprite(borderFile, borderX, borderY);
		toolkit.add(bar, barX, barY, 0);
		return bar;
	}

	public float value
	{
		get { return _value; }
		set
		{
			_value = Mathf.Clamp(value, 0f, 1f);
			setSize(_fullWidth * _value, _fullHeight);
		}
	}

	public override bool hidden
	{
		get { return base.hidden; }
		set { base.hidden = value; if (_border != null) _border.hidden = value; }
	}

	public override Vector3 localScale
	{
		get { return base.localScale; }
		set { base.localScale = value; if (_border != null) _border.localScale = value; }
	}
}
