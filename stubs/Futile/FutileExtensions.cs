// Stand-in for the Futile 2D framework's extension methods on Color, Rect, List and TweenConfig.
using System.Collections.Generic;
using UnityEngine;

public static class FutileExtensions
{
	// target gets the colour with its alpha multiplied by alpha.
	public static void ApplyMultipliedAlpha(this Color color, ref Color target, float alpha)
	{
		target.r = color.r;
		target.g = color.g;
		target.b = color.b;
		target.a = color.a * alpha;
	}

	public static Rect CloneWithExpansion(this Rect rect, float expansionAmount)
	{
		return new Rect(rect.x - expansionAmount, rect.y - expansionAmount, rect.width + expansionAmount * 2, rect.height + expansionAmount * 2);
	}

	// The default value for an empty list.
	public static T GetLastItem<T>(this List<T> list)
	{
		return list.Count > 0 ? list[list.Count - 1] : default(T);
	}

	// When the tween is done, its target node leaves its container.
	public static TweenConfig removeWhenComplete(this TweenConfig config)
	{
		config.removesTargetWhenComplete = true;
		return config;
	}
}
