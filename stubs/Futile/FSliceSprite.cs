// Stand-in for the Futile 2D framework's FSliceSprite: a nine-slice sprite of a given size (its width and height change the size, not the scale); drawn as one quad, so the insets are not kept.
public class FSliceSprite : FSprite
{
	private float _sliceWidth;
	private float _sliceHeight;

	public FSliceSprite(string elementName, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
	{
		_sliceWidth = width;
		_sliceHeight = height;
		Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(elementName), 1);
	}

	internal override float contentWidth
	{
		get { return _sliceWidth; }
	}

	internal override float contentHeight
	{
		get { return _sliceHeight; }
	}

	public override float width
	{
		set
		{
			_sliceWidth = scaleX != 0 ? value / scaleX : value;
			_areLocalVerticesDirty = true;
		}
	}

	public override float height
	{
		set
		{
			_sliceHeight = scaleY != 0 ? value / scaleY : value;
			_areLocalVerticesDirty = true;
		}
	}
}
