// Stand-in for the Futile 2D framework's FSliceSprite: a nine-slice sprite of a given size (its width and height change the size, not the scale); drawn as one quad.
public class FSliceSprite : FSprite
{
	private float _sliceWidth;
	private float _sliceHeight;
	internal float insetTop;
	internal float insetRight;
	internal float insetBottom;
	internal float insetLeft;

	public FSliceSprite(string elementName, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft) : base()
	{
		_sliceWidth = width;
		_sliceHeight = height;
		this.insetTop = insetTop;
		this.insetRight = insetRight;
		this.insetBottom = insetBottom;
		this.insetLeft = insetLeft;
		Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(elementName), 1);
		_isAlphaDirty = true;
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
		get { return scaleX * _sliceWidth; }
		set
		{
			_sliceWidth = scaleX != 0 ? value / scaleX : value;
			_areLocalVerticesDirty = true;
		}
	}

	public override float height
	{
		get { return scaleY * _sliceHeight; }
		set
		{
			_sliceHeight = scaleY != 0 ? value / scaleY : value;
			_areLocalVerticesDirty = true;
		}
	}
}
