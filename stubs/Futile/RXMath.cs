// Stand-in for the Futile 2D framework's RXMath: a modulo that is never negative for a positive divisor.
public static class RXMath
{
	public static int Mod(int dividend, int divisor)
	{
		int result = dividend % divisor;
		return result < 0 ? result + divisor : result;
	}

	public static float Mod(float dividend, float divisor)
	{
		float result = dividend % divisor;
		return result < 0 ? result + divisor : result;
	}
}
