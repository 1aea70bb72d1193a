using System;

/// <summary>
/// Random numbers from one shared generator.
/// </summary>
public static class NMRandom
{
	private static Random _random = new Random();

	/// <summary>
	/// In [0, max).
	/// </summary>
	public static int Int(int max)
	{
		return _random.Next(max);
	}

	/// <summary>
	/// In [0, max).
	/// </summary>
	public static float Float(float max)
	{
		return (float)(_random.NextDouble() * max);
	}

	public static float Range(float min, float max)
	{
		return min + (float)(_random.NextDouble() * (max - min));
	}

	/// <summary>
	/// In [min, max), like Unity's Random.Range for ints.
	/// </summary>
	public static int Range(int min, int max)
	{
		return _random.Next(min, max);
	}
}
