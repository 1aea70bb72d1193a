using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's own record of the achievements, measured from Stats and BallData when checked, as a
/// lazily created singleton persisted as JSON under the "Achievements" key.
/// </summary>
public class LocalAchievements
{
	private const string _keyAchievements = "Achievements";

	private static LocalAchievements _instance;

	/// <summary>
	/// The thresholds. Baller is absent: it needs every ball, counted from BallData when checked.
	/// </summary>
	private static readonly Dictionary<Achievements, int> _valuesNeeded = new Dictionary<Achievements, int>()
	{
		{ Achievements.Good_Start, 50 },
		{ Achievements.Bronze_Start, Medal.rankStatesValues[Rank_States.Once] },
		{ Achievements.Bronze_100, Medal.rankStatesValues[Rank_States.Cleared] },
		{ Achievements.Silver_Start, Medal.rankStatesValues[Rank_States.Once] },
		{ Achievements.Silver_100, Medal.rankStatesValues[Rank_States.Cleared] },
		{ Achievements.Gold_Start, Medal.rankStatesValues[Rank_States.Once] },
		{ Achievements.Gold_100, Medal.rankStatesValues[Rank_States.Cleared] },
		{ Achievements.Diamond_Start, Medal.rankStatesValues[Rank_States.Once] },
		{ Achievements.Diamond_100, Medal.rankStatesValues[Rank_States.Cleared] },
		{ Achievements.Pro, 500 },
		{ Achievements.Master, 1000 },
		{ Achievements.Kaching, 100 },
		{ Achievements.One_K, 1000 },
		{ Achievements.Gap_Hop, 1 },
		{ Achievements.Mind_The_Gap, 10 },
		{ Achievements.Gaptastic, 100 },
		{ Achievements.Gift, 1 },
		{ Achievements.Balls, 2 },
		{ Achievements.Perfect_Run, 100 },
		{ Achievements.Million, 1000000 }
	};

	/// <summary>
	/// One per achievement, in the order of the enum, so an achievement's value is its index.
	/// </summary>
	private List<LocalAchievement> _achievements = new List<LocalAchievement>();

	public LocalAchievements()
	{
		Init(new LocalAchievement[0]);
	}

	public void Load()
	{
		Init(SavedData.Load<LocalAchievement[]>(_keyAchievements) ?? new LocalAchievement[0]);
	}

	public void Save()
	{
		SavedData.Save(_achievements, _keyAchievements);
	}

	/// <summary>
	/// silent: measure and save without putting the newly completed ones on the message bar.
	/// </summary>
	public void Check(bool silent)
	{
		foreach (LocalAchievement achievement in _achievements)
		{
			achievement.valueNeeded = ValueNeeded(achievement.achievementId);
			// Kept at its best, so a per-round measure or a reset counter never takes progress back.
			achievement.valueCurrent = Math.Max(achievement.valueCurrent, Measure(achievement.achievementId));

			bool wasComplete = achievement.percentageReported >= 100;
			achievement.percentageReported = Mathf.Max(achievement.percentageReported, achievement.CalcPercentage());

			if (!wasComplete && achievement.percentageReported >= 100 && !silent)
			{
				MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("ACHIEVEMENT_UNLOCKED"),
					GetAchievementText(achievement.achievementId), "Achievement", 1.0f);
			}
		}

		Save();
	}

	/// <summary>
	/// The mean of the reported percentages, 0 to 100.
	/// </summary>
	public float CalcCompletion()
	{
		float total = 0;
		foreach (LocalAchievement achievement in _achievements)
		{
			total += achievement.percentageReported;
		}
		return total / _achievements.Count;
	}

	public LocalAchievement GetAchievement(Achievements achievementId)
	{
		return _achievements[(int)achievementId];
	}

	public string GetAchievementText(Achievements achievementId)
	{
		string text = TextManager.GetInstance().GetText("ACH_" + achievementId.ToString().ToUpperInvariant());
		return string.Format(text, ValueNeeded(achievementId).ToString("#,##0"));
	}

	/// <summary>
	/// The saved entries where there are any, with today's thresholds.
	/// </summary>
	private void Init(LocalAchievement[] saved)
	{
		_achievements.Clear();
		foreach (Achievements achievementId in Enum.GetValues(typeof(Achievements)))
		{
			LocalAchievement achievement = Array.Find(saved, a => a.achievementId == achievementId);
			if (achievement == null)
			{
				achievement = new LocalAchievement();
				achievement.achievementId = achievementId;
			}
			achievement.valueNeeded = ValueNeeded(achievementId);
			_achievements.Add(achievement);
		}
	}

	private int ValueNeeded(Achievements achievementId)
	{
		if (achievementId == Achievements.Baller)
		{
			// At least one, so the percentage never divides by zero before the balls are loaded.
			return Math.Max(1, BallData.instance.GetBallCount());
		}
		return _valuesNeeded[achievementId];
	}

	private int Measure(Achievements achievementId)
	{
		Stats stats = Stats.instance;
		switch (achievementId)
		{
		case Achievements.Good_Start:
		case Achievements.Pro:
		case Achievements.Master:
			return stats.scoreRecord;
		case Achievements.Bronze_Start:
		case Achievements.Bronze_100:
			return stats.medalsCollected[Ranks.Bronze];
		case Achievements.Silver_Start:
		case Achievements.Silver_100:
			return stats.medalsCollected[Ranks.Silver];
		case Achievements.Gold_Start:
		case Achievements.Gold_100:
			return stats.medalsCollected[Ranks.Gold];
		case Achievements.Diamond_Start:
		case Achievements.Diamond_100:
			return stats.medalsCollected[Ranks.Diamond];
		case Achievements.Kaching:
		case Achievements.One_K:
			return stats.coinsCollectedTotal;
		case Achievements.Gap_Hop:
		case Achievements.Gaptastic:
			return stats.gapHopsTotal;
		case Achievements.Mind_The_Gap:
			return stats.gapHopsGame;
		case Achievements.Gift:
			return stats.freeGiftsClaimed;
		case Achievements.Balls:
		case Achievements.Baller:
			return BallData.instance.CountUnlockedBalls();
		case Achievements.Perfect_Run:
			return stats.scoreGamePerfectRecord;
		case Achievements.Million:
			return stats.scoreTotal;
		}
		return 0;
	}

	public static LocalAchievements instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LocalAchievements();
			}
			return _instance;
		}
	}
}
