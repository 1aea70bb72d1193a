// Stand-in for the Futile 2D framework's FTouch (and the touch phases the player sends): one touch at a point in global coordinates.
using UnityEngine;

public enum FTouchPhase
{
	Began,
	Moved,
	Ended
}

public class FTouch
{
	public Vector2 position;

	internal FTouch(Vector2 position)
	{
		this.position = position;
	}
}
