// Stand-in for the Futile 2D framework's FAtlas: a named set of elements, read from a data file.
using System.Collections.Generic;

public class FAtlas
{
	internal string name;
	internal List<FAtlasElement> elements = new List<FAtlasElement>();

	internal FAtlas(string name)
	{
		this.name = name;
	}
}
