/*
 * Holds progress toward one achievement and reports it as a percentage.
 */
using System;
using UnityEngine;

[Serializable]
public class LocalAchievement
{
	public Achievements achievementId;
	public int valueCurrent;
	public int valueNeeded;
	public float percentageReported = 0;
	
	public LocalAchievement()
	{
	
	}

	public float CalcPercentage()
	{
		// This uses float division, so 3 of 4 gives 75; the result is clamped to 0–100.
		float percentage = ((float)valueCurrent / valueNeeded) * 100;
		percentage = Mathf.Clamp(percentage, 0f, 100f);
		return percentage;
	}
}
