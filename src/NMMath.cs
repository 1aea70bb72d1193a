/*
 * Curves and eases over 0..1 progress, lerps that apply an ease picked by an EaseMethods constant
 * through the private Ease switch, a reader that turns a hex value into a colour, and a 2D
 * distance. None of the methods keep state; the back eases share one overshoot constant.
 */
using UnityEngine;

/// <summary>
/// Maths helpers: curves and eases over 0 to 1, lerps with an ease method, colours from hex values
/// and distances.
/// </summary>
public static class NMMath
{
	/// <summary>
	/// At t = 0.5 the in-back ease gives 0.25 * (1.35079 - 1.70158), about -0.088, a dip below the
	/// start.
	/// </summary>
	private const float _backOvershoot = 1.70158f;

	/// <summary>
	/// 0 at 0, up to 1 at 0.5, back to 0 at 1.
	/// </summary>
	public static float C_curve(this float value)
	{
		if (value <= 0f || value >= 1f)
		{
			return 0f;
		}
		return Mathf.Sin(value * Mathf.PI);
	}

	/// <summary>
	/// Steps toward target without passing it: 3 toward 10 at speed 4 gives 7, then 10.
	/// </summary>
	public static float Merge(this float current, float target, float speed)
	{
		if (current < target)
		{
			return Mathf.Min(current + speed, target);
		}
		return Mathf.Max(current - speed, target);
	}

	/// <summary>
	/// An S from 0 at 0 to 1 at 1.
	/// </summary>
	public static float Sig_curve(float value)
	{
		float t = Mathf.Clamp01(value);
		// At 0.25 this gives 0.0625 * 2.5 = 0.15625; the clamp holds inputs outside 0..1 at the
		// ends.
		return t * t * (3f - 2f * t);
	}

	public static float EaseOutBack(float t)
	{
		float u = t - 1f;
		return 1f + (_backOvershoot + 1f) * u * u * u + _backOvershoot * u * u;
	}

	public static float EaseInOutBack(float t)
	{
		float s = _backOvershoot * 1.525f;
		if (t < 0.5f)
		{
			float u = 2f * t;
			return u * u * ((s + 1f) * u - s) * 0.5f;
		}
		float v = 2f * t - 2f;
		return (v * v * ((s + 1f) * v + s) + 2f) * 0.5f;
	}

	public static float EaseOutSine(float t)
	{
		return Mathf.Sin(t * Mathf.PI * 0.5f);
	}

	public static float EaseInSine(float t)
	{
		return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
	}

	public static float EaseOutElastic(float t)
	{
		if (t <= 0f)
		{
			return 0f;
		}
		if (t >= 1f)
		{
			return 1f;
		}
		return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
	}

	public static Color GetColorFromHex(uint hex)
	{
		// Only the low 24 bits are read, and alpha is always 1.
		float r = ((hex >> 16) & 0xFF) / 255f;
		float g = ((hex >> 8) & 0xFF) / 255f;
		float b = (hex & 0xFF) / 255f;
		return new Color(r, g, b, 1f);
	}

	public static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * t;
	}

	public static float Lerp_ease(float from, float to, float t, int easeMethod)
	{
		return Lerp(from, to, Ease(t, easeMethod));
	}

	public static float Lerp_clamp_ease(float from, float to, float t, int easeMethod)
	{
		// The clamp keeps the result within the ease's span of from and to, even when t runs past
		// 0..1.
		return Lerp(from, to, Ease(Mathf.Clamp01(t), easeMethod));
	}

	public static float calcDistance(float x1, float y1, float x2, float y2)
	{
		float dx = x2 - x1;
		float dy = y2 - y1;
		return Mathf.Sqrt(dx * dx + dy * dy);
	}

	private static float Ease(float t, int easeMethod)
	{
		switch (easeMethod)
		{
			// Every t gives 0, so the lerp stays at from.
			case EaseMethods.easeMethodFixed:
				return 0f;
			case EaseMethods.easeMethodInBack:
				return t * t * ((_backOvershoot + 1f) * t - _backOvershoot);
			case EaseMethods.easeMethodInCirc:
				// The Max keeps the root defined when an unclamped t passes 1.
				return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
			case EaseMethods.easeMethodInCubic:
				return t * t * t;
			case EaseMethods.easeMethodInOutSine:
				return (1f - Mathf.Cos(t * Mathf.PI)) * 0.5f;
			case EaseMethods.easeMethodOutBack:
				return EaseOutBack(t);
			case EaseMethods.easeMethodOutCubic:
				float u = 1f - t;
				return 1f - u * u * u;
			case EaseMethods.easeMethodOutElastic:
				return EaseOutElastic(t);
			case EaseMethods.easeMethodOutQuint:
				float v = 1f - t;
				return 1f - v * v * v * v * v;
			default:
				return t;
		}
	}
}
