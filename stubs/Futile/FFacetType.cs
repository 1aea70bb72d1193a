// Stand-in for the Futile 2D framework's FFacetType: the kinds of facet a facet node reserves room for.
public class FFacetType
{
	public static FFacetType Quad = new FFacetType(4);
	public static FFacetType Triangle = new FFacetType(3);

	internal int vertsPerFacet;

	private FFacetType(int vertsPerFacet)
	{
		this.vertsPerFacet = vertsPerFacet;
	}
}
