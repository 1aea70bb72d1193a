// Stand-in for the Futile 2D framework's FFacetElementNode: a facet node drawn from one atlas element.
public class FFacetElementNode : FFacetNode
{
	protected FAtlasElement _element;

	protected void Init(FFacetType facetType, FAtlasElement element, int numberOfFacetsNeeded)
	{
		_element = element;
		base.Init(facetType, element.atlas, numberOfFacetsNeeded);
		HandleElementChanged();
	}

	public void SetElementByName(string elementName)
	{
		element = Futile.atlasManager.GetElementWithName(elementName);
	}

	public FAtlasElement element
	{
		get { return _element; }
		set
		{
			if (_element != value)
			{
				_element = value;
				HandleElementChanged();
			}
		}
	}

	internal virtual void HandleElementChanged()
	{
	}
}
