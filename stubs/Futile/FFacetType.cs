// Stand-in for the Futile 2D framework's FFacetType: the kinds of facet a facet node reserves room for.
public class FFacetType
{
	public static FFacetType Quad = new FFacetType("Quad", 4);
	public static FFacetType Triangle = new FFacetType("Triangle", 3);

	internal string name;
	internal int vertsPerFacet;

	private FFacetType(string name, int vertsPerFacet)
	{
		this.name = name;
		this.vertsPerFacet = vertsPerFacet;
	}
}
