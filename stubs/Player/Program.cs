// The player's start: reads commands from standard input, one a line, until its end.
using System;

public static class Program
{
	public static void Main()
	{
		Player player = new Player();
		string line;

		while ((line = Console.ReadLine()) != null)
		{
			foreach (string output in player.Run(line))
			{
				Console.WriteLine(output);
			}
		}
	}
}
