/*
 * Tracks a repeating timed free gift. Opening a gift raises the claim count, schedules the next
 * gift from a table of waits and saves; Update moves Waiting to ReadyForOpening once that time
 * passes. ShouldTimeBeDisplayed throttles how often the countdown is shown. All state lives in one
 * static instance that Load, Save and Reset read or replace, stored as JSON with a DateTime
 * converter under the FreeGift key.
 */
using System;
using UnityEngine;

using System.Text;
using JsonFx.Json;

public class FreeGiftManager
{
	const string _key = "FreeGift";

	private static FreeGiftManager _instance;
	public FreeGiftStates state = FreeGiftStates.Enabled;
	public int nrOfGiftsClaimed = 0;
	public DateTime nextGiftTime;
	public DateTime lastTimeTheWaitTimeWasDisplayed = new DateTime(2001, 1, 1, 0, 0, 0, 0);
	public bool currentGiftHasBeenOffered = false;
	public bool notificationsSet = false;

	#region Save & Load

	public void Load()
	{
		// This replaces the static instance rather than filling this object. Missing data, or any
		// deserialize error, leaves a fresh default instance.
		SavedData savedData = SavedData.Load(_key);

		if (savedData != null)
		{
			// Setup additional types
			JsonReaderSettings readerSettings = new JsonReaderSettings();
			readerSettings.AddTypeConverter(new DateTimeConverter());

			try
			{
				JsonReader reader = new JsonReader(savedData.decryptedData, readerSettings);
				_instance = reader.Deserialize<FreeGiftManager>();
			}
			catch (Exception e)
			{
				Debug.Log("" + e);
				_instance = new FreeGiftManager();
			}
		}
		else
		{
			_instance = new FreeGiftManager();
		}
	}
	
	public void Save()
	{
		// This serializes _instance, which differs from this object if Load replaced it after this
		// object was fetched.
		StringBuilder sb = new StringBuilder();
		
		// Setup additional types
		JsonWriterSettings writerSettings = new JsonWriterSettings();
		writerSettings.AddTypeConverter(new DateTimeConverter());
		
		JsonWriter writer = new JsonWriter(sb, writerSettings);
		writer.Write(_instance);
		
		SavedData.Save(sb.ToString(), _key);
	}

	public void Reset()
	{
		_instance = new FreeGiftManager();
		Save();
	}

	#endregion

	#region Notifications

	private void ResetAppBadgeIcon()
	{
	}

	public void SetupNotifications()
	{
        if (!Settings.instance.remindersOn) return;
    }

    public void AskForNotificationPermission()
    {
    }

	public void ClearNotifications()
	{
	}

	#endregion

	public double GetSecondsUntilNextGift()
	{
		// The result is clamped at 0, so a past time or an unset default DateTime reads as ready.
		double seconds = (nextGiftTime - UnbiasedTime.Instance.Now()).TotalSeconds;
		if (seconds < 0) seconds = 0;
		return seconds;
	}

	public string GetTimeUntilNextGift()
	{
		double seconds = GetSecondsUntilNextGift();
		// Seconds are rounded up first, so 125.3 s shows as 0:02:06. Only the hours component is
		// printed, which is enough for the waits of up to 360 minutes set below.
		TimeSpan t = TimeSpan.FromSeconds(Math.Ceiling(seconds));
		return string.Format("{0:D1}:{1:D2}:{2:D2}",
						t.Hours,
						t.Minutes,
						Mathf.CeilToInt(t.Seconds));
	}
	
	private void SetNextGiftTime()
	{
		nextGiftTime = UnbiasedTime.Instance.Now();

		// GiftOpened increments the count before calling this. The first opened gift therefore
		// waits 2 minutes, the third 30, the sixth 180 and the seventh onward 360.
		switch (nrOfGiftsClaimed)
		{
			case 0:
			case 1:
				nextGiftTime = nextGiftTime.AddMinutes(2);
				break;
			case 2:
				nextGiftTime = nextGiftTime.AddMinutes(5);
				break;
			case 3:
				nextGiftTime = nextGiftTime.AddMinutes(30);
				break;
			case 4:
				nextGiftTime = nextGiftTime.AddMinutes(60);
				break;
			case 5:
				nextGiftTime = nextGiftTime.AddMinutes(120);
				break;
			case 6:
				nextGiftTime = nextGiftTime.AddMinutes(180);
				break;
			default:
				nextGiftTime = nextGiftTime.AddMinutes(360);
				break;
		}
	}

	public int GetGiftAmount()
	{
		// The first two amounts are fixed. After that, one draw is checked against the thresholds
		// 1, 10 and 50 for the larger amounts; otherwise the formula depends on whether ten or
		// more balls are unlocked.
		if (nrOfGiftsClaimed == 0) return 250;
		if (nrOfGiftsClaimed == 1) return 300;

		int rnd = NMRandom.Int(1000);

		if (rnd < 1) return 1250;
		if (rnd < 10) return 500;
		if (rnd < 50) return 300;

		if (BallData.instance.CountUnlockedBalls() >= 10)
			return 75 + NMRandom.Int(10)*5 + NMRandom.Int(10)*5 + NMRandom.Int(10)*5;
		else
			return 125 + NMRandom.Int(25) * 5;
	}

	public void GiftOpened()
	{
		nrOfGiftsClaimed++;
		SetNextGiftTime();
		// Backdating by 15 minutes exceeds every throttle interval in ShouldTimeBeDisplayed (at
		// most 600 s), so the new wait is shown at once.
		lastTimeTheWaitTimeWasDisplayed = UnbiasedTime.Instance.Now().AddMinutes(-15);
		state = FreeGiftStates.Waiting;
		currentGiftHasBeenOffered = false;
		ResetAppBadgeIcon();
		Save();
	}

	public void TimeDisplayed()
	{
		lastTimeTheWaitTimeWasDisplayed = UnbiasedTime.Instance.Now();
		Save();
	}

	public bool ShouldTimeBeDisplayed()
	{
		if (state == FreeGiftStates.Enabled)
			return false;

		double secondsLeft = (nextGiftTime - UnbiasedTime.Instance.Now()).TotalSeconds;
		if (secondsLeft <= 0)
			return false;

		double secondsSinceLastTimeSpotting = (UnbiasedTime.Instance.Now() - lastTimeTheWaitTimeWasDisplayed).TotalSeconds;

		// With over an hour left the countdown is shown every 10 minutes, with over 10 minutes
		// every 5, and otherwise every minute. For example, 1800 s left and 200 s since it was
		// last shown gives false.
		if (secondsLeft > 3600)
			return secondsSinceLastTimeSpotting >= 600;
		else if (secondsLeft > 600)
			return secondsSinceLastTimeSpotting >= 300;
		else
			return secondsSinceLastTimeSpotting >= 60;
	}

	#region Updating

	public void Update()
	{
		switch (state)
		{
			case FreeGiftStates.Waiting:

				// Only the Waiting state changes here, and this method does not save the new
				// state.
				double secondsLeft = (nextGiftTime - UnbiasedTime.Instance.Now()).TotalSeconds;

				if (secondsLeft <= 0)
					state = FreeGiftStates.ReadyForOpening;

				break;
		}
	}

	#endregion

	public static FreeGiftManager instance
	{
		get
		{
			// Without a prior Load this returns a fresh default instance, not saved progress.
			if (_instance == null)
				_instance = new FreeGiftManager();

			return _instance;
		}
	}
}
