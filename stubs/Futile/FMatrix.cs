// Stand-in for the Futile 2D framework's FMatrix: a plain 2D affine matrix, used for real.
using UnityEngine;

public class FMatrix
{
	internal float a = 1;
	internal float b = 0;
	internal float c = 0;
	internal float d = 1;
	internal float tx = 0;
	internal float ty = 0;

	// Futile's rotation is in degrees and turns clockwise on screen (y up), so the angle is negated.
	internal void SetScaleThenRotate(float x, float y, float scaleX, float scaleY, float rotationDegrees)
	{
		double radians = -rotationDegrees * System.Math.PI / 180.0;
		float cos = (float)System.Math.Cos(radians);
		float sin = (float)System.Math.Sin(radians);
		a = scaleX * cos;
		b = scaleX * sin;
		c = -scaleY * sin;
		d = scaleY * cos;
		tx = x;
		ty = y;
	}

	internal void CopyValues(FMatrix other)
	{
		a = other.a;
		b = other.b;
		c = other.c;
		d = other.d;
		tx = other.tx;
		ty = other.ty;
	}

	// this = parent * local
	internal void ConcatAndCopyValues(FMatrix parent, FMatrix local)
	{
		float na = parent.a * local.a + parent.c * local.b;
		float nb = parent.b * local.a + parent.d * local.b;
		float nc = parent.a * local.c + parent.c * local.d;
		float nd = parent.b * local.c + parent.d * local.d;
		float ntx = parent.a * local.tx + parent.c * local.ty + parent.tx;
		float nty = parent.b * local.tx + parent.d * local.ty + parent.ty;
		a = na;
		b = nb;
		c = nc;
		d = nd;
		tx = ntx;
		ty = nty;
	}

	internal Vector2 Apply(Vector2 point)
	{
		return new Vector2(a * point.x + c * point.y + tx, b * point.x + d * point.y + ty);
	}

	// A matrix with no area (a scale of 0) has no inverse: the result is NaN, which lies inside no rect.
	internal Vector2 ApplyInverse(Vector2 point)
	{
		float det = a * d - b * c;
		if (det == 0)
		{
			return new Vector2(float.NaN, float.NaN);
		}
		float px = point.x - tx;
		float py = point.y - ty;
		return new Vector2((d * px - c * py) / det, (a * py - b * px) / det);
	}

	public void ApplyVector3FromLocalVector2(ref Vector3 outVector, Vector2 localVector, float z)
	{
		Vector2 point = Apply(localVector);
		outVector.x = point.x;
		outVector.y = point.y;
		outVector.z = z;
	}
}
