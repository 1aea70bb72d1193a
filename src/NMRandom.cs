using System;

public static class NMRandom
{
	private static Random _random = new Random();

	// In [0, max).
	public static int Int(int max)
	{
		return _random.Next(max);
	}

	// In [0, max).
	public static float Float(float max)
	{
		return (float)(_random.NextDouble() * max);
	}

	public static float Range(float min, float max)
	{
		return min + (float)(_random.NextDouble() * (max - min));
	}

	// In [min, max), like Unity's Random.Range for ints.
	public static int Range(int min, int max)
	{
		return _random.Next(min, max);
	}
}
