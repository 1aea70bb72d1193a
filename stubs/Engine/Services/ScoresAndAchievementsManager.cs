// Stand-in for the phone's leaderboard and achievements service: keeps the best scores, prints its screens.
using System;
using System.Collections.Generic;

public enum Leaderboards
{
	Best_Score
}

public class ScoresAndAchievementsManager
{
	private static ScoresAndAchievementsManager _instance;

	private Dictionary<Leaderboards, int> _bestScores = new Dictionary<Leaderboards, int>();

	public static ScoresAndAchievementsManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ScoresAndAchievementsManager();
			}
			return _instance;
		}
	}

	public void ReportScore(int score, Leaderboards leaderboard)
	{
		int best;
		// Scores live only in memory here and are gone when the program exits; nothing is sent on.
		if (!_bestScores.TryGetValue(leaderboard, out best) || score > best)
		{
			_bestScores[leaderboard] = score;
		}
	}

	public void ShowLeaderboard(Leaderboards leaderboard)
	{
		int best;
		_bestScores.TryGetValue(leaderboard, out best);
		Console.Out.WriteLine("Leaderboard " + leaderboard + ": best " + best);
	}

	public void ShowAchievements()
	{
		Console.Out.WriteLine("Achievements screen");
	}
}
