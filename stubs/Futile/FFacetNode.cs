// Stand-in for the Futile 2D framework's FFacetNode: a node that reserves facets; it gets its own render layer with room for them.
public class FFacetNode : FNode
{
	protected int _firstFacetIndex = -1;
	protected FRenderLayer _renderLayer;

	private FFacetType _facetType;
	private FAtlas _atlas;
	private int _numberOfFacetsNeeded;
	private FShader _shader;

	public FFacetNode() : base()
	{
	}

	protected virtual void Init(FFacetType facetType, FAtlas atlas, int numberOfFacetsNeeded)
	{
		_facetType = facetType;
		_atlas = atlas;
		_numberOfFacetsNeeded = numberOfFacetsNeeded;
		if (_isOnStage)
		{
			UpdateFacets();
		}
	}

	// On a stage the node holds facets from index 0 of a layer big enough for what it asked for; off it, none (-1).
	protected void UpdateFacets()
	{
		if (!_isOnStage || _facetType == null)
		{
			_firstFacetIndex = -1;
			return;
		}
		if (_renderLayer == null || _renderLayer.facetCapacity < _numberOfFacetsNeeded || _renderLayer.vertices.Length < _numberOfFacetsNeeded * _facetType.vertsPerFacet)
		{
			_renderLayer = new FRenderLayer(_facetType, System.Math.Max(0, _numberOfFacetsNeeded));
		}
		_firstFacetIndex = 0;
	}

	internal FRenderLayer renderLayer
	{
		get { return _renderLayer; }
	}

	internal int firstFacetIndex
	{
		get { return _firstFacetIndex; }
	}

	public FShader shader
	{
		get { return _shader; }
		set { _shader = value; }
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();
		UpdateFacets();
	}

	public override void HandleRemovedFromStage()
	{
		base.HandleRemovedFromStage();
		_firstFacetIndex = -1;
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
		if (wasMatrixDirty || wasAlphaDirty || shouldForceDirty || shouldUpdateDepth)
		{
			PopulateRenderLayer();
		}
	}

	public virtual void PopulateRenderLayer()
	{
	}
}
