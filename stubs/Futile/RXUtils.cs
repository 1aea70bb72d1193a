// Stand-in for the Futile 2D framework's RXUtils: the rotation that points a node's x axis along a direction.
using UnityEngine;

public static class RXUtils
{
	// Degrees, clockwise like FNode.rotation: (1,0) gives 0, (0,1) (up) gives -90.
	public static float GetAngle(Vector2 vector)
	{
		return (float)(-System.Math.Atan2(vector.y, vector.x) * 180.0 / System.Math.PI);
	}
}
