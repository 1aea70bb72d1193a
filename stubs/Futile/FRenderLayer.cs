// Stand-in for the Futile 2D framework's FRenderLayer: the vertex arrays a facet node writes into; nothing is drawn from them.
using UnityEngine;

public class FRenderLayer
{
	internal FRenderLayer(int vertexCount)
	{
		vertices = new Vector3[vertexCount];
		uvs = new Vector2[vertexCount];
		colors = new Color[vertexCount];
	}

	public Vector3[] vertices { get; private set; }
	public Vector2[] uvs { get; private set; }
	public Color[] colors { get; private set; }

	public void HandleVertsChange()
	{
	}
}
