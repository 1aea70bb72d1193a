// Stand-in for the UnbiasedTime clock plug-in: the machine's clock.
using System;

public class UnbiasedTime
{
	private static UnbiasedTime _instance;

	public static UnbiasedTime Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UnbiasedTime();
			}
			return _instance;
		}
	}

	public DateTime Now()
	{
		return DateTime.Now;
	}
}
