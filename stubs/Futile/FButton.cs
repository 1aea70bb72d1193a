// Stand-in for the Futile 2D framework's FButton: a sprite (and label) that takes touches inside its hit rect and signals press and release.
using UnityEngine;

public class FButton : FContainer, FSingleTouchableInterface
{
	public delegate void ButtonSignalDelegate(FButton button);

	public event ButtonSignalDelegate SignalPress;
	public event ButtonSignalDelegate SignalRelease;
	public event ButtonSignalDelegate SignalReleaseOutside;

	private FSprite _sprite;
	private FLabel _label;
	private bool _hasColors = false;
	private Color _upColor = Color.white;
	private Color _downColor = Color.white;
	private Rect? _hitRect;
	private bool _isTouchDown = false;

	public FButton(string upElementName)
	{
		_sprite = new FSprite(upElementName);
		AddChild(_sprite);
		EnableSingleTouch();
	}

	public FSprite sprite
	{
		get { return _sprite; }
	}

	public FLabel label
	{
		get { return _label; }
	}

	// In the sprite's own coordinates: the sprite's element rect unless set.
	public Rect hitRect
	{
		get { return _hitRect ?? _sprite.localRect; }
		set { _hitRect = value; }
	}

	public virtual void SetColors(Color upColor, Color downColor)
	{
		_hasColors = true;
		_upColor = upColor;
		_downColor = downColor;
		ShowColor(_isTouchDown);
	}

	private void ShowColor(bool isDown)
	{
		if (_hasColors)
		{
			_sprite.color = isDown ? _downColor : _upColor;
		}
	}

	public virtual FLabel AddLabel(string fontName, string text, Color color)
	{
		if (_label != null)
		{
			_label.RemoveFromContainer();
		}
		_label = new FLabel(fontName, text);
		_label.color = color;
		AddChild(_label);
		return _label;
	}

	private bool IsTouchInside(FTouch touch)
	{
		Vector2 point = _sprite.GlobalToLocal(touch.position);
		Rect rect = hitRect;
		return point.x >= rect.xMin && point.x <= rect.xMax && point.y >= rect.yMin && point.y <= rect.yMax;
	}

	public bool HandleSingleTouchBegan(FTouch touch)
	{
		if (!IsAncestryVisible() || !IsTouchInside(touch))
		{
			return false;
		}
		_isTouchDown = true;
		ShowColor(true);
		if (SignalPress != null)
		{
			SignalPress(this);
		}
		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch)
	{
		ShowColor(IsTouchInside(touch));
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
		_isTouchDown = false;
		ShowColor(false);
		if (IsTouchInside(touch))
		{
			if (SignalRelease != null)
			{
				SignalRelease(this);
			}
		}
		else
		{
			if (SignalReleaseOutside != null)
			{
				SignalReleaseOutside(this);
			}
		}
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
		_isTouchDown = false;
		ShowColor(false);
		if (SignalReleaseOutside != null)
		{
			SignalReleaseOutside(this);
		}
	}
}
