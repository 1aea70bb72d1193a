// Stand-in for the Futile 2D framework's FAtlasElement: a named image of the atlas, with its size; each element has the whole UV square.
using UnityEngine;

public class FAtlasElement
{
	public string name;
	public FAtlas atlas;
	public Rect uvRect;
	public Vector2 uvTopLeft;
	public Vector2 uvTopRight;
	public Vector2 uvBottomRight;
	public Vector2 uvBottomLeft;
	public Rect sourceRect;
	public Vector2 sourceSize;

	internal FAtlasElement(string name, FAtlas atlas, float width, float height)
	{
		this.name = name;
		this.atlas = atlas;
		uvRect = new Rect(0, 0, 1, 1);
		uvTopLeft = new Vector2(0, 1);
		uvTopRight = new Vector2(1, 1);
		uvBottomRight = new Vector2(1, 0);
		uvBottomLeft = new Vector2(0, 0);
		sourceRect = new Rect(0, 0, width, height);
		sourceSize = new Vector2(width, height);
	}
}
