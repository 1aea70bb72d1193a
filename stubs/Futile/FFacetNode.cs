// Stand-in for the Futile 2D framework's FFacetNode: a node that reserves facets; it gets its own render layer with room for them.
public class FFacetNode : FNode
{
	protected int _firstFacetIndex = -1;
	protected FRenderLayer _renderLayer;

	private int _vertexCount;

	// Every caller calls it in its constructor, before the node joins a stage.
	protected virtual void Init(FFacetType facetType, FAtlas atlas, int numberOfFacetsNeeded)
	{
		_vertexCount = numberOfFacetsNeeded * facetType.vertsPerFacet;
	}

	// On a stage the node holds facets from index 0 of its own layer, made with room for what it asked for; off it, none (-1).
	protected void UpdateFacets()
	{
		if (_renderLayer == null)
		{
			_renderLayer = new FRenderLayer(_vertexCount);
		}
		_firstFacetIndex = 0;
	}

	public FShader shader { get; set; }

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

	public virtual void PopulateRenderLayer()
	{
	}
}
