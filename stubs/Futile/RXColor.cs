// Stand-in for the Futile 2D framework's RXColor: colours from hex and from hue, saturation and lightness.
using UnityEngine;

public static class RXColor
{
	// 0xRRGGBB, opaque.
	public static Color GetColorFromHex(uint hex)
	{
		return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f, 1f);
	}

	// Hue in turns (wrapped into 0..1), saturation and lightness 0..1.
	public static Color ColorFromHSL(float hue, float sat, float lum)
	{
		float h = hue - (float)System.Math.Floor(hue);
		float s = Mathf.Clamp01(sat);
		float l = Mathf.Clamp01(lum);
		if (s == 0)
		{
			return new Color(l, l, l, 1f);
		}
		float q = l < 0.5f ? l * (1 + s) : l + s - l * s;
		float p = 2 * l - q;
		return new Color(HueToChannel(p, q, h + 1f / 3f), HueToChannel(p, q, h), HueToChannel(p, q, h - 1f / 3f), 1f);
	}

	private static float HueToChannel(float p, float q, float t)
	{
		if (t < 0)
		{
			t += 1;
		}
		if (t > 1)
		{
			t -= 1;
		}
		if (t < 1f / 6f)
		{
			return p + (q - p) * 6 * t;
		}
		if (t < 0.5f)
		{
			return q;
		}
		if (t < 2f / 3f)
		{
			return p + (q - p) * (2f / 3f - t) * 6;
		}
		return p;
	}
}
