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
	private bool _isHitRectSet = false;
	private Rect _hitRect;
	private bool _isTouchDown = false;

	public FButton(string upElementName) : base()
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
		get { return _isHitRectSet ? _hitRect : _sprite.localRect; }
		set
		{
			_hitRect = value;
			_isHitRectSet = true;
		}
	}

	public virtual void SetColors(Color upColor, Color downColor)
	{
		_hasColors = true;
		_upColor = upColor;
		_downColor = downColor;
		_sprite.color = _isTouchDown ? _downColor : _upColor;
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

	public virtual bool HandleSingleTouchBegan(FTouch touch)
	{
		if (!IsAncestryVisible() || !IsTouchInside(touch))
		{
			return false;
		}
		_isTouchDown = true;
		if (_hasColors)
		{
			_sprite.color = _downColor;
		}
		if (SignalPress != null)
		{
			SignalPress(this);
		}
		return true;
	}

	public virtual void HandleSingleTouchMoved(FTouch touch)
	{
		if (_hasColors)
		{
			_sprite.color = IsTouchInside(touch) ? _downColor : _upColor;
		}
	}

	public virtual void HandleSingleTouchEnded(FTouch touch)
	{
		_isTouchDown = false;
		if (_hasColors)
		{
			_sprite.color = _upColor;
		}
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

	public virtual void HandleSingleTouchCanceled(FTouch touch)
	{
		_isTouchDown = false;
		if (_hasColors)
		{
			_sprite.color = _upColor;
		}
		if (SignalReleaseOutside != null)
		{
			SignalReleaseOutside(this);
		}
	}
}
