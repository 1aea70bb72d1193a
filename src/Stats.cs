using System;

/// <summary>
/// The player's statistics (coins, rounds, scores, records and medals) as a lazily created
/// singleton persisted as JSON under the "Stats" key.
/// </summary>
public class Stats
{
	private const string _key = "Stats";
	private const int _nrOfRecentScores = 20;

	private static Stats _instance;

	public int coinsBalance;
	public int coinsCollectedGame;
	public int coinsCollectedTotal;
	public int freeGiftsClaimed;
	public int gamesPlayed;
	public int incenticizedAdsWatched;
	public int pickUpsMissedGame;
	public int gapHopsGame;
	public int gapHopsTotal;
	public int jumpsGame;
	public int jumpsTotal;
	public int doubleBallUnlockStreak;
	public int nextIncentivizedAdCount;
	public int nextInterstitialAdCount;

	public int scoreGame;
	public int scoreGamePerfectRecord;
	public int scoreLast;
	public int scorePrevious;
	public int scoreTotal;
	public float scoreAverage;
	public int scoreRecord;
	public int scoreDailyRecord;
	public int scoreDailyRecordPrevious;
	/// <summary>
	/// The day that scoreDailyRecord belongs to.
	/// </summary>
	public DateTime scoreDailyRecordDate;

	/// <summary>
	/// A session lasts while the program runs, so its figures are not saved.
	/// </summary>
	[NonSerialized]
	public int scoreSessionRecord;
	[NonSerialized]
	public int scoreSessionRecordPrevious;
	[NonSerialized]
	public bool skipNextSessionReset;

	/// <summary>
	/// Times a score reached each medal rank, indexed by Ranks.
	/// </summary>
	public int[] medalsCollected;
	/// <summary>
	/// The last scores, oldest first; recentScoreIdx slots are filled, the others hold -1.
	/// </summary>
	public int[] recentScores;
	public int recentScoreIdx;

	public Stats()
	{
		SetDefaults();
	}

	public void Load()
	{
		Stats stats = SavedData.Load<Stats>(_key) ?? new Stats();
		stats.CheckDailyRecordDate();
		_instance = stats;
	}

	public void Save()
	{
		SavedData.Save(this, _key);
	}

	public void Reset()
	{
		SetDefaults();
		Save();
	}

	public void ResetForNewGame()
	{
		scoreGame = 0;
		jumpsGame = 0;
		gapHopsGame = 0;
		coinsCollectedGame = 0;
		pickUpsMissedGame = 0;
	}

	public void UpdateAverage()
	{
		scoreTotal += scoreLast;
		scoreAverage = (float)scoreTotal / gamesPlayed;

		if (recentScoreIdx < recentScores.Length)
		{
			recentScores[recentScoreIdx] = scoreLast;
			recentScoreIdx++;
		}
		else
		{
			Array.Copy(recentScores, 1, recentScores, 0, recentScores.Length - 1);
			recentScores[recentScores.Length - 1] = scoreLast;
		}
	}

	public void UpdateRecords()
	{
		// On a new day the daily record starts again from 0, before it is kept as the previous one.
		CheckDailyRecordDate();

		scoreSessionRecordPrevious = scoreSessionRecord;
		scoreDailyRecordPrevious = scoreDailyRecord;

		if (scoreLast > scoreSessionRecord)
		{
			scoreSessionRecord = scoreLast;
		}
		if (scoreLast > scoreDailyRecord)
		{
			scoreDailyRecord = scoreLast;
		}
		if (scoreLast > scoreRecord)
		{
			scoreRecord = scoreLast;
		}

		int rank = DetermineRankFromScore(scoreLast);
		if (rank >= 0)
		{
			medalsCollected[rank]++;
		}
	}

	/// <summary>
	/// The highest rank whose score the given score reaches, or -1.
	/// </summary>
	public int DetermineRankFromScore(int score)
	{
		for (int rank = Medal.scoreForRank.Length - 1; rank >= 0; rank--)
		{
			if (score >= Medal.scoreForRank[rank])
			{
				return rank;
			}
		}
		return -1;
	}

	/// <summary>
	/// The highest Rank_States value whose count of medals of this rank has been collected.
	/// </summary>
	public int DetermineRankState(int rank)
	{
		int collected = medalsCollected[rank];
		for (int rankState = Medal.rankStatesValues.Length - 1; rankState >= 0; rankState--)
		{
			if (collected >= Medal.rankStatesValues[rankState])
			{
				return rankState;
			}
		}
		return Rank_States.None;
	}

	private void SetDefaults()
	{
		ResetForNewGame();
		coinsBalance = 0;
		coinsCollectedTotal = 0;
		freeGiftsClaimed = 0;
		gamesPlayed = 0;
		incenticizedAdsWatched = 0;
		gapHopsTotal = 0;
		jumpsTotal = 0;
		doubleBallUnlockStreak = 0;
		// Counted down once a round. Interstitials may come from the third round on (AdsManager's
		// own limit); the rewarded-video count is set to 5 when a round starts at 0 or below.
		nextIncentivizedAdCount = 5;
		nextInterstitialAdCount = 3;

		scoreGamePerfectRecord = 0;
		scoreLast = 0;
		scorePrevious = 0;
		scoreTotal = 0;
		scoreAverage = 0f;
		scoreRecord = 0;
		scoreDailyRecord = 0;
		scoreDailyRecordPrevious = 0;
		scoreDailyRecordDate = Today();
		scoreSessionRecord = 0;
		scoreSessionRecordPrevious = 0;

		medalsCollected = new int[Ranks.NrOfRanks];
		recentScores = new int[_nrOfRecentScores];
		for (int i = 0; i < recentScores.Length; i++)
		{
			recentScores[i] = -1;
		}
		recentScoreIdx = 0;
	}

	private void CheckDailyRecordDate()
	{
		DateTime today = Today();
		if (scoreDailyRecordDate.Date != today)
		{
			scoreDailyRecord = 0;
			scoreDailyRecordPrevious = 0;
			scoreDailyRecordDate = today;
		}
	}

	private static DateTime Today()
	{
		return UnbiasedTime.Instance.Now().Date;
	}

	public static Stats instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Stats();
			}
			return _instance;
		}
	}
}
