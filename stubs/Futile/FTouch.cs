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
	public FTouchPhase phase;

	internal FTouch(Vector2 position, FTouchPhase phase)
	{
		this.position = position;
		this.phase = phase;
	}
}
