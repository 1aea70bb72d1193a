// Stand-in for the Futile 2D framework's FSprite: a quad of one atlas element; its size, anchor, colour and mesh work for real, nothing is drawn.
using UnityEngine;

/// <summary>
/// Dirty flags carry changes into the mesh: colour and alpha changes mark _isAlphaDirty, and anchor
/// changes mark the local vertices. Redraw then rebuilds the corners (top-left, top-right,
/// bottom-right, bottom-left). While the sprite is on a stage and has a facet, it writes them
/// through the concatenated matrix, with colour and UVs, into the four slots from _firstFacetIndex
/// * 4.
/// </summary>
public class FSprite : FFacetElementNode
{
	private Color _color = Color.white;
	protected Color _alphaColor = Color.white;

	protected float _anchorX = 0.5f;
	protected float _anchorY = 0.5f;

	protected bool _isMeshDirty = false;
	protected bool _areLocalVerticesDirty = false;

	private Vector2[] _localVertices = new Vector2[4];

	protected FSprite()
	{
	}

	public FSprite(string elementName) : this(Futile.atlasManager.GetElementWithName(elementName))
	{
	}

	public FSprite(FAtlasElement element)
	{
		Init(FFacetType.Quad, element, 1);
	}

	// The size of the quad before scaling: the element's, unless a subclass says otherwise.
	internal virtual float contentWidth
	{
		get { return _element != null ? _element.sourceSize.x : 0; }
	}

	internal virtual float contentHeight
	{
		get { return _element != null ? _element.sourceSize.y : 0; }
	}

	// The quad in the sprite's own coordinates, placed by the anchor.
	internal Rect localRect
	{
		get
		{
			float width = contentWidth;
			float height = contentHeight;
			return new Rect(-_anchorX * width, -_anchorY * height, width, height);
		}
	}

	internal override void HandleElementChanged()
	{
		UpdateLocalVertices();
	}

	public virtual void UpdateLocalVertices()
	{
		_areLocalVerticesDirty = false;
		Rect rect = localRect;
		_localVertices[0] = new Vector2(rect.xMin, rect.yMax);
		_localVertices[1] = new Vector2(rect.xMax, rect.yMax);
		_localVertices[2] = new Vector2(rect.xMax, rect.yMin);
		_localVertices[3] = new Vector2(rect.xMin, rect.yMin);
		_isMeshDirty = true;
	}

	public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		bool wasMatrixDirty = _isMatrixDirty;
		bool wasAlphaDirty = _isAlphaDirty;

		UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);

		if (shouldUpdateDepth)
		{
			UpdateFacets();
		}
		if (wasMatrixDirty || shouldForceDirty || shouldUpdateDepth)
		{
			_isMeshDirty = true;
		}
		if (wasAlphaDirty || shouldForceDirty)
		{
			_isMeshDirty = true;
			_color.ApplyMultipliedAlpha(ref _alphaColor, _concatenatedAlpha);
		}
		if (_areLocalVerticesDirty)
		{
			UpdateLocalVertices();
		}
		if (_isMeshDirty)
		{
			PopulateRenderLayer();
		}
	}

	public override void PopulateRenderLayer()
	{
		if (_isOnStage && _firstFacetIndex != -1)
		{
			_isMeshDirty = false;

			int vertexIndex0 = _firstFacetIndex * 4;
			Vector3[] vertices = _renderLayer.vertices;
			Vector2[] uvs = _renderLayer.uvs;
			Color[] colors = _renderLayer.colors;

			for (int i = 0; i < 4; i++)
			{
				_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vertexIndex0 + i], _localVertices[i], _meshZ);
				colors[vertexIndex0 + i] = _alphaColor;
			}

			uvs[vertexIndex0] = _element.uvTopLeft;
			uvs[vertexIndex0 + 1] = _element.uvTopRight;
			uvs[vertexIndex0 + 2] = _element.uvBottomRight;
			uvs[vertexIndex0 + 3] = _element.uvBottomLeft;

			_renderLayer.HandleVertsChange();
		}
	}

	public Color color
	{
		get { return _color; }
		set
		{
			if (_color != value)
			{
				_color = value;
				_isAlphaDirty = true;
			}
		}
	}

	// Setting the width or height sets scaleX or scaleY to stretch the element to it.
	public virtual float width
	{
		get { return scaleX * contentWidth; }
		set { scaleX = value / contentWidth; }
	}

	public virtual float height
	{
		get { return scaleY * contentHeight; }
		set { scaleY = value / contentHeight; }
	}

	public float anchorY
	{
		get { return _anchorY; }
		set
		{
			if (_anchorY != value)
			{
				_anchorY = value;
				_areLocalVerticesDirty = true;
			}
		}
	}
}
