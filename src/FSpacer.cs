using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Lays its children in a row (Horizontal) or a column (Vertical, the first child at the top),
/// with spacing between them and margins around them, the whole block centred on the spacer's
/// origin. When centred the children are also centred across the row or column; when not, their
/// position across it is left as it is. Static children are never moved. With autoUpdate on, the
/// layout runs again by itself on a frame after the laid out children changed.
/// </summary>
public class FSpacer : FContainer
{
	protected bool _autoUpdate = true;

	private FSpacerType _type;
	private bool _center;

	private float _width;
	private float _height;
	private float _marginTop;
	private float _marginBottom;
	private float _marginLeft;
	private float _marginRight;
	private float _spacing;

	private List<FNode> _staticChildren = new List<FNode>();
	private List<FNode> _laidOutChildren = new List<FNode>();
	private Futile _updateSource;

	public FSpacer(FSpacerType type) : this(type, true)
	{
	}

	public FSpacer(FSpacerType type, bool center) : base()
	{
		_type = type;
		_center = center;
	}

	public void AddStaticChild(FNode node)
	{
		if (node == null)
		{
			return;
		}
		ForgetRemovedStaticChildren();
		if (!_staticChildren.Contains(node))
		{
			_staticChildren.Add(node);
		}
		AddChild(node);
	}

	public bool IsStaticChild(FNode node)
	{
		ForgetRemovedStaticChildren();
		return node != null && _staticChildren.Contains(node);
	}

	public void RemoveStaticChild(FNode node)
	{
		if (node == null)
		{
			return;
		}
		_staticChildren.Remove(node);
		if (node.container == this)
		{
			RemoveChild(node);
		}
	}

	public void UpdatePositions()
	{
		ForgetRemovedStaticChildren();

		List<FNode> nodes = new List<FNode>();
		List<Rect> rects = new List<Rect>();
		_laidOutChildren.Clear();
		for (int i = 0; i < GetChildCount(); i++)
		{
			FNode node = GetChildAt(i);
			if (_staticChildren.Contains(node))
			{
				continue;
			}
			_laidOutChildren.Add(node);
			Rect rect = Measure(node);
			// A child with no size (an empty layer, for instance) takes no slot and stays put.
			if (rect.width == 0 && rect.height == 0)
			{
				continue;
			}
			nodes.Add(node);
			rects.Add(rect);
		}

		float length = 0;
		float across = 0;
		for (int i = 0; i < rects.Count; i++)
		{
			if (_type == FSpacerType.Vertical)
			{
				length += rects[i].height;
				across = Mathf.Max(across, rects[i].width);
			}
			else
			{
				length += rects[i].width;
				across = Mathf.Max(across, rects[i].height);
			}
		}
		if (rects.Count > 1)
		{
			length += _spacing * (rects.Count - 1);
		}

		if (_type == FSpacerType.Vertical)
		{
			_width = across + _marginLeft + _marginRight;
			_height = length + _marginTop + _marginBottom;

			float top = _height * 0.5f - _marginTop;
			float centerX = (_marginLeft - _marginRight) * 0.5f;
			for (int i = 0; i < nodes.Count; i++)
			{
				Rect rect = rects[i];
				nodes[i].y = top - rect.height * 0.5f - (rect.y + rect.height * 0.5f);
				if (_center)
				{
					nodes[i].x = centerX - (rect.x + rect.width * 0.5f);
				}
				top -= rect.height + _spacing;
			}
		}
		else
		{
			_width = length + _marginLeft + _marginRight;
			_height = across + _marginTop + _marginBottom;

			float left = -_width * 0.5f + _marginLeft;
			float centerY = (_marginBottom - _marginTop) * 0.5f;
			for (int i = 0; i < nodes.Count; i++)
			{
				Rect rect = rects[i];
				nodes[i].x = left + rect.width * 0.5f - (rect.x + rect.width * 0.5f);
				if (_center)
				{
					nodes[i].y = centerY - (rect.y + rect.height * 0.5f);
				}
				left += rect.width + _spacing;
			}
		}
	}

	// The child's extent in this spacer's coordinates, relative to the child's own position: a
	// sprite by its width and height, a label by its text rect, a spacer by its width and height,
	// a button by its sprite, anything else by a public float width and height if it has them.
	// Only sprites are measured with their own scaleY; the rest take their scale (scaleX) both
	// ways, so a banner squashed flat while closed keeps its slot.
	private static Rect Measure(FNode node)
	{
		if (node is FSprite)
		{
			FSprite sprite = (FSprite)node;
			float spriteWidth = sprite.width;
			float spriteHeight = sprite.height;
			return new Rect(-spriteWidth * 0.5f, -sprite.anchorY * spriteHeight, spriteWidth, spriteHeight);
		}

		float scale = node.scale;
		if (node is FLabel)
		{
			return ScaleRect(((FLabel)node).textRect, scale);
		}
		if (node is FLabelShadow)
		{
			return ScaleRect(((FLabelShadow)node).textRect, scale);
		}
		if (node is FSpacer)
		{
			FSpacer spacer = (FSpacer)node;
			return CenteredRect(spacer.width * scale, spacer.height * scale);
		}
		if (node is FButton)
		{
			FSprite sprite = ((FButton)node).sprite;
			return CenteredRect(sprite.width * scale, sprite.height * scale);
		}
		return CenteredRect(ReadSize(node, "width") * scale, ReadSize(node, "height") * scale);
	}

	private static Rect ScaleRect(Rect rect, float scale)
	{
		return new Rect(rect.x * scale, rect.y * scale, rect.width * scale, rect.height * scale);
	}

	private static Rect CenteredRect(float width, float height)
	{
		return new Rect(-width * 0.5f, -height * 0.5f, width, height);
	}

	private static float ReadSize(FNode node, string name)
	{
		PropertyInfo property;
		try
		{
			property = node.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		}
		catch (AmbiguousMatchException)
		{
			return 0;
		}
		if (property != null && property.CanRead && property.GetIndexParameters().Length == 0)
		{
			object value = property.GetValue(node, null);
			if (value is float)
			{
				return (float)value;
			}
			if (value is int)
			{
				return (int)value;
			}
			return 0;
		}
		FieldInfo field = node.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
		if (field != null)
		{
			object value = field.GetValue(node);
			if (value is float)
			{
				return (float)value;
			}
			if (value is int)
			{
				return (int)value;
			}
		}
		return 0;
	}

	private void ForgetRemovedStaticChildren()
	{
		_staticChildren.RemoveAll(node => node.container != this);
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();
		if (_updateSource == null && Futile.instance != null)
		{
			_updateSource = Futile.instance;
			_updateSource.SignalUpdate += HandleAutoUpdate;
		}
	}

	public override void HandleRemovedFromStage()
	{
		if (_updateSource != null)
		{
			_updateSource.SignalUpdate -= HandleAutoUpdate;
			_updateSource = null;
		}
		base.HandleRemovedFromStage();
	}

	// Lays out again only when the children to lay out are not those of the last layout, so
	// positions set by hand after a layout stay until the children change.
	private void HandleAutoUpdate()
	{
		if (!_autoUpdate)
		{
			return;
		}
		ForgetRemovedStaticChildren();
		int index = 0;
		bool changed = false;
		for (int i = 0; i < GetChildCount() && !changed; i++)
		{
			FNode node = GetChildAt(i);
			if (_staticChildren.Contains(node))
			{
				continue;
			}
			changed = index >= _laidOutChildren.Count || _laidOutChildren[index] != node;
			index++;
		}
		if (changed || index != _laidOutChildren.Count)
		{
			UpdatePositions();
		}
	}

	public bool autoUpdate
	{
		get { return _autoUpdate; }
		set { _autoUpdate = value; }
	}

	public FSpacerType type
	{
		get { return _type; }
		set { _type = value; }
	}

	public float width
	{
		get { return _width; }
		set { _width = value; }
	}

	public float height
	{
		get { return _height; }
		set { _height = value; }
	}

	public float marginTop
	{
		get { return _marginTop; }
		set { _marginTop = value; }
	}

	public float marginBottom
	{
		get { return _marginBottom; }
		set { _marginBottom = value; }
	}

	public float marginLeft
	{
		get { return _marginLeft; }
		set { _marginLeft = value; }
	}

	public float marginRight
	{
		get { return _marginRight; }
		set { _marginRight = value; }
	}

	public float spacing
	{
		get { return _spacing; }
		set { _spacing = value; }
	}

	// From the spacer's lower left corner, the way ScoresGraph reads it: it moves a touch's
	// local position by half the width and height and then tests it against these bounds.
	public Rect bounds
	{
		get { return new Rect(0, 0, _width, _height); }
	}
}
