// Replacement for the UIToolkit text plug-in (outside code that is not here): written from its callers in src/.
using System.Collections.Generic;
using UnityEngine;

public enum UITextAlignMode { Left, Center }
public enum UITextVerticalAlignMode { Top, Middle }
public enum UITextLineWrapMode { MinimumLength }

/// <summary>
/// A font on a toolkit layer that makes text instances. The font art is missing, so every
/// character is a fixed 16 x 24 pixel cell (times the instance's scale).
/// </summary>
public class UIText
{
	internal const float LetterWidth = 16f;
	internal const float LineHeight = 24f;

	public UIToolkit toolkit;
	public string fontName;
	public string textureFile;

	public UITextAlignMode alignMode;
	public UITextVerticalAlignMode verticalAlignMode;
	public UITextLineWrapMode wrapMode;
	/// <summary>Lines longer than this many pixels break at a space; 0 means no wrapping.</summary>
	public float lineWrapWidth;

	public UIText(UIToolkit toolkit, string fontName, string textureFile)
	{
		this.toolkit = toolkit;
		this.fontName = fontName;
		this.textureFile = textureFile;
	}

	/// <summary>A font on the first toolkit layer.</summary>
	public UIText(string fontName, string textureFile) : this(UIToolkit.all[0], fontName, textureFile)
	{
	}

	/// <summary>Text at screen pixel (x, y), y counted down from the top; depth becomes z.</summary>
	public UITextInstance addTextInstance(string text, float x, float y, float scale = 1f, int depth = 0)
	{
		return addTextInstance(text, x, y, scale, depth, Color.white);
	}

	public UITextInstance addTextInstance(string text, float x, float y, float scale, int depth, Color color)
	{
		return addTextInstance(text, x, y, scale, depth, color, alignMode, verticalAlignMode);
	}

	public UITextInstance addTextInstance(string text, float x, float y, float scale, int depth, Color color, UITextAlignMode alignMode, UITextVerticalAlignMode verticalAlignMode)
	{
		UITextInstance instance = new UITextInstance(this, text, new Vector3(x, -y, depth), scale, color, alignMode, verticalAlignMode);
		toolkit.textInstances.Add(instance);
		return instance;
	}
}

/// <summary>
/// A piece of text laid out as one sprite per character (the letters are not in the toolkit's
/// sprite list). Its position is the anchor that alignMode and verticalAlignMode refer to.
/// </summary>
public class UITextInstance : UIObject
{
	UIText _font;
	string _text = "";
	float _scale;
	Vector3 _localPosition;
	Color _color;
	bool _hidden;
	UITextAlignMode _alignMode;
	UITextVerticalAlignMode _verticalAlignMode;
	List<UISprite> _letters = new List<UISprite>();

	public UITextInstance(UIText font, string text, Vector3 position, float scale, Color color, UITextAlignMode alignMode, UITextVerticalAlignMode verticalAlignMode)
	{
		_font = font;
		_localPosition = position;
		_scale = scale;
		_color = color;
		_alignMode = alignMode;
		_verticalAlignMode = verticalAlignMode;
		this.text = text;
	}

	/// <summary>Setting it makes the letters anew and lays them out.</summary>
	public string text
	{
		get { return _text; }
		set
		{
			_text = value ?? "";
			_letters.Clear();
			foreach (char c in _text)
			{
				UISprite letter = new UISprite(_font.toolkit, c.ToString());
				letter.setSize(UIText.LetterWidth, UIText.LineHeight);
				letter.localScale = new Vector3(_scale, _scale, _scale);
				letter.color = _color;
				letter.hidden = _hidden;
				_letters.Add(letter);
			}
			layout();
		}
	}

	public void clear()
	{
		text = "";
	}

	public override Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; layout(); } }

	/// <summary>Screen pixels from the left.</summary>
	public float xPos { get { return _localPosition.x; } set { _localPosition.x = value; layout(); } }

	/// <summary>Screen pixels down from the top.</summary>
	public float yPos { get { return -_localPosition.y; } set { _localPosition.y = -value; layout(); } }

	/// <summary>The anchor in pointer coordinates: pixels, bottom-left origin.</summary>
	public Vector2 screenPosition { get { return new Vector2(_localPosition.x, Screen.height + _localPosition.y); } }

	public UITextAlignMode alignMode { get { return _alignMode; } set { _alignMode = value; layout(); } }

	public override Color color
	{
		get { return _color; }
		set { setColorForAllLetters(value); }
	}

	public void setColorForAllLetters(Color color)
	{
		_color = color;
		foreach (UISprite letter in _letters)
			letter.color = color;
	}

	public override bool hidden
	{
		get { return _hidden; }
		set
		{
			_hidden = value;
			foreach (UISprite letter in _letters)
				letter.hidden = value;
		}
	}

	public UISprite textSpriteAtIndex(int index)
	{
		return _letters[index];
	}

	/// <summary>
	/// Places the letters in lines: a line ends at '\n' or, past the font's lineWrapWidth, at the
	/// last space. Each line is left-aligned or centred on x; the block hangs from y or is
	/// centred on it.
	/// </summary>
	void layout()
	{
		float advance = UIText.LetterWidth * _scale;
		float lineHeight = UIText.LineHeight * _scale;
		float wrap = _font.lineWrapWidth;

		List<int> starts = new List<int>();
		List<int> ends = new List<int>();
		int start = 0;
		int lastSpace = -1;
		for (int i = 0; i < _text.Length; i++)
		{
			char c = _text[i];
			if (c == '\n')
			{
				starts.Add(start);
				ends.Add(i);
				start = i + 1;
				lastSpace = -1;
				continue;
			}
			if (c == ' ')
				lastSpace = i;
			if (wrap > 0f && (i - start + 1) * advance > wrap && lastSpace > start)
			{
				starts.Add(start);
				ends.Add(lastSpace);
				start = lastSpace + 1;
				lastSpace = -1;
			}
		}
		starts.Add(start);
		ends.Add(_text.Length);

		float top = _localPosition.y;
		if (_verticalAlignMode == UITextVerticalAlignMode.Middle)
			top += starts.Count * lineHeight / 2f;
		for (int line = 0; line < starts.Count; line++)
		{
			float left = _localPosition.x;
			if (_alignMode == UITextAlignMode.Center)
				left -= (ends[line] - starts[line]) * advance / 2f;
			for (int i = starts[line]; i < ends[line]; i++)
				_letters[i].localPosition = new Vector3(left + (i - starts[line]) * advance, top - line * lineHeight, _localPosition.z);
		}
	}
}
