using System.Collections.Generic;
using System.Linq;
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

	public FSpacerType type;
	public float width;
	public float height;
	public float marginTop;
	public float marginBottom;
	public float marginLeft;
	public float marginRight;
	public float spacing;

	private bool _center;
	private List<FNode> _staticChildren = new List<FNode>();
	private List<FNode> _laidOutChildren = new List<FNode>();

	public FSpacer(FSpacerType type, bool center = true) : base()
	{
		this.type = type;
		_center = center;
	}

	public void AddStaticChild(FNode node)
	{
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
		return _staticChildren.Contains(node);
	}

	public void RemoveStaticChild(FNode node)
	{
		_staticChildren.Remove(node);
		RemoveChild(node);
	}

	public void UpdatePositions()
	{
		_laidOutChildren = LaidOutChildren();

		bool vertical = type == FSpacerType.Vertical;
		List<FNode> nodes = new List<FNode>();
		List<Rect> rects = new List<Rect>();
		float length = 0;
		float across = 0;
		foreach (FNode node in _laidOutChildren)
		{
			Rect rect = Measure(node);
			// A child with no size (an empty layer, for instance) takes no slot and stays put.
			if (rect.width == 0 && rect.height == 0)
			{
				continue;
			}
			nodes.Add(node);
			rects.Add(rect);
			length += vertical ? rect.height : rect.width;
			across = Mathf.Max(across, vertical ? rect.width : rect.height);
		}
		if (rects.Count > 1)
		{
			length += spacing * (rects.Count - 1);
		}

		if (vertical)
		{
			width = across + marginLeft + marginRight;
			height = length + marginTop + marginBottom;

			float top = height * 0.5f - marginTop;
			float centerX = (marginLeft - marginRight) * 0.5f;
			for (int i = 0; i < nodes.Count; i++)
			{
				Rect rect = rects[i];
				nodes[i].y = top - rect.yMax;
				if (_center)
				{
					nodes[i].x = centerX - (rect.x + rect.width * 0.5f);
				}
				top -= rect.height + spacing;
			}
		}
		else
		{
			width = length + marginLeft + marginRight;
			height = across + marginTop + marginBottom;

			float left = -width * 0.5f + marginLeft;
			float centerY = (marginBottom - marginTop) * 0.5f;
			for (int i = 0; i < nodes.Count; i++)
			{
				Rect rect = rects[i];
				nodes[i].x = left - rect.xMin;
				if (_center)
				{
					nodes[i].y = centerY - (rect.y + rect.height * 0.5f);
				}
				left += rect.width + spacing;
			}
		}
	}

	/// <summary>
	/// The child's extent in this spacer's coordinates, relative to the child's own position: a
	/// sprite by its width and height, a label by its text rect, a spacer by its width and height,
	/// a button by its sprite; anything else (a plain layer) takes no room. Only sprites are
	/// measured with their own scaleY; the rest take their scale (scaleX) both ways, so a banner
	/// squashed flat while closed keeps its slot.
	/// </summary>
	private static Rect Measure(FNode node)
	{
		if (node is FSprite)
		{
			FSprite sprite = (FSprite)node;
			return new Rect(-sprite.width * 0.5f, -sprite.anchorY * sprite.height, sprite.width, sprite.height);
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
		return new Rect();
	}

	private static Rect ScaleRect(Rect rect, float scale)
	{
		return new Rect(rect.x * scale, rect.y * scale, rect.width * scale, rect.height * scale);
	}

	private static Rect CenteredRect(float width, float height)
	{
		return new Rect(-width * 0.5f, -height * 0.5f, width, height);
	}

	private void ForgetRemovedStaticChildren()
	{
		_staticChildren.RemoveAll(node => node.container != this);
	}

	/// <summary>
	/// The children that take part in the layout, in order.
	/// </summary>
	private List<FNode> LaidOutChildren()
	{
		ForgetRemovedStaticChildren();
		List<FNode> nodes = new List<FNode>();
		for (int i = 0; i < GetChildCount(); i++)
		{
			FNode node = GetChildAt(i);
			if (!_staticChildren.Contains(node))
			{
				nodes.Add(node);
			}
		}
		return nodes;
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();
		Futile.instance.SignalUpdate += HandleAutoUpdate;
	}

	public override void HandleRemovedFromStage()
	{
		Futile.instance.SignalUpdate -= HandleAutoUpdate;
		base.HandleRemovedFromStage();
	}

	/// <summary>
	/// Lays out again only when the children to lay out are not those of the last layout, so
	/// positions set by hand after a layout stay until the children change.
	/// </summary>
	private void HandleAutoUpdate()
	{
		if (_autoUpdate && !LaidOutChildren().SequenceEqual(_laidOutChildren))
		{
			UpdatePositions();
		}
	}

	public bool autoUpdate
	{
		set { _autoUpdate = value; }
	}

	/// <summary>
	/// From the spacer's lower left corner, the way ScoresGraph reads it: it moves a touch's
	/// local position by half the width and height and then tests it against these bounds.
	/// </summary>
	public Rect bounds
	{
		get { return new Rect(0, 0, width, height); }
	}
}
