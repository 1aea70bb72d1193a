// Stand-in for the Futile 2D framework's FRenderLayer: the vertex arrays a facet node writes into; nothing is drawn from them.
using UnityEngine;

public class FRenderLayer
{
	private Vector3[] _vertices;
	private Vector2[] _uvs;
	private Color[] _colors;
	private int _facetCapacity;

	internal int vertsChangeCount;

	internal FRenderLayer(FFacetType facetType, int facetCapacity)
	{
		_facetCapacity = facetCapacity;
		int vertexCount = facetCapacity * facetType.vertsPerFacet;
		_vertices = new Vector3[vertexCount];
		_uvs = new Vector2[vertexCount];
		_colors = new Color[vertexCount];
	}

	internal int facetCapacity
	{
		get { return _facetCapacity; }
	}

	public Vector3[] vertices
	{
		get { return _vertices; }
	}

	public Vector2[] uvs
	{
		get { return _uvs; }
	}

	public Color[] colors
	{
		get { return _colors; }
	}

	public void HandleVertsChange()
	{
		vertsChangeCount++;
	}
}
