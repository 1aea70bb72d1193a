/*
 * Keeps the game's catalogue of ball skins in two static collections: a list in catalogue order
 * and a dictionary keyed by ball id. Load restores saved entries through SavedData, falls back to
 * Reset when nothing is saved or the data cannot be read, and then runs Init. Init writes every
 * built-in skin's appearance over any entry with the same id and appends ids that are not there
 * yet, so saved fields such as unlocked survive while appearance always comes from the code. The
 * rest of the class serves lookups, counting, the prize pick and the active-ball choice, which is
 * stored in Settings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;


public class BallData
{
	/// <summary>
	/// Key under which the catalogue is saved and loaded, and which Reset deletes from PlayerPrefs.
	/// </summary>
	private const string _keyBallData = "Balls";
	
	/// <summary>
	/// Created lazily by the instance property; Reset calls Init through it.
	/// </summary>
	private static BallData _instance = null;
	
	public BallData()
	{
	}
	
	/// <summary>
	/// Catalogue in index order: saved entries first, in saved order, then any ids Init adds that
	/// the save did not contain. Both collections are static, so every BallData object shares them.
	/// </summary>
	private static List<BallInfo> _balls = new List<BallInfo>();
	/// <summary>
	/// Index by ballId for the same BallInfo objects held in _balls; AddBallInfo and Load keep both
	/// collections in step.
	/// </summary>
	private static Dictionary<string, BallInfo> _ballsById = new Dictionary<string, BallInfo>();

	/// <summary>
	/// Load appends to the collections without clearing them. A second call on the same collections
	/// adds ids that are already present, so Dictionary.Add throws, the catch runs Reset, and
	/// progress is wiped.
	/// </summary>
	public void Load()
	{
		SavedData ballDataSaved = SavedData.Load(_keyBallData);
		if (ballDataSaved != null)
		{
			try
			{
				// Any failure here is caught below, including a malformed payload or a repeated
				// ballId, which makes Dictionary.Add throw. Entries added before the failure are
				// cleared by Reset.
				BallInfo[] containers = JsonReader.Deserialize<BallInfo[]>( ballDataSaved.decryptedData );
				foreach( BallInfo eachBall in containers )
				{
					_balls.Add(eachBall);
					_ballsById.Add(eachBall.ballId, eachBall);
				}
			}
			catch(Exception e)
			{
				Debug.Log( string.Empty + e);
				// Reset clears the collections and rebuilds them with Init, so a catalogue that
				// was only partly loaded is not kept.
				Reset();
			}
		}
		else
		{
			Reset();
		}

		// Runs after a successful load as well, so built-in appearance replaces the saved values
		// and ids added in code since the save are appended. When Reset has just run, this second
		// Init updates the same entries again and adds none.
		Init();
	}
	
	public void Save()
	{	
		// The whole list is saved, unlocked flags included, under the same key Load reads.
		SavedData.Save(_balls, _keyBallData);
	}

	/// <summary>
	/// Returns the catalogue to a new-player state. The saved data is deleted, Init rebuilds all
	/// entries with unlocked left at its default, Rainbow is unlocked, and the result is saved at
	/// once so the next Load finds it.
	/// </summary>
	public void Reset()
	{
		_balls.Clear();
		_ballsById.Clear();

		PlayerPrefs.DeleteKey(_keyBallData);

		_instance.Init();
	
		// Rainbow is the only ball unlocked after a reset. It is also the default that
		// GetActiveBall falls back to.
		foreach (BallInfo currBall in _balls)
		{
			if (currBall.ballId == "Rainbow")
			{
				currBall.unlocked = true;
			}
		}
		Save();
	}

	/// <summary>
	/// Inserts or updates by id. An existing BallInfo is changed in place and keeps its position in
	/// _balls and any fields not set here, such as unlocked. An unknown id gets a new BallInfo
	/// appended to both collections.
	/// </summary>
	private void AddBallInfo(string ballId, string element, string elementShine, List<uint> ballColors, List<uint> pathColors,
			BallColorModes colorModeBall, BallColorModes colorModePath, float colorSpeed, float colorOffset)
	{
		BallInfo ballInfo = null;
		
		// The existing object is reused rather than replaced, so references from _balls and
		// _ballsById stay the same object.
		if (_ballsById.ContainsKey(ballId))
		{
			ballInfo = _ballsById[ballId];
		}
		else
		{
			ballInfo = new BallInfo();
			_balls.Add(ballInfo);
			_ballsById.Add(ballId, ballInfo);
		}

		// ballId is assigned on both paths, which sets it on newly created entries.
		ballInfo.ballId = ballId;
		ballInfo.element = element;
		ballInfo.elementShine = elementShine;
		
		ballInfo.SetBallColors(ballColors);
		ballInfo.SetPathColors(pathColors);
		
		ballInfo.colorModeBall = colorModeBall;
		ballInfo.colorModePath = colorModePath;
		ballInfo.colorSpeed = colorSpeed;
		ballInfo.colorOffset = colorOffset;
	}

	/// <summary>
	/// Declares every built-in ball in a fixed order, and that order is the index order on a fresh
	/// catalogue. Each id must be unique: a repeated id would update the earlier entry instead of
	/// adding one. GetRandomPrizeBall looks up "Ball_Smile" and "Ball_Orange" by id, and Reset and
	/// GetActiveBall use "Rainbow", so these ids must stay here.
	/// </summary>
	public void Init()
	{ 
		// Each entry gets freshly created colour lists before its AddBallInfo call, so no ball is
		// handed a list object that another ball was also given.
		List<uint> ballColorsAll = new List<uint>();
		List<uint> pathColorsAll = new List<uint>();
		
		ballColorsAll.Add(0xFDA709);
		pathColorsAll.Add(0x827AFC);
		
		// Arguments follow AddBallInfo's order: id, element name, shine element name, ball
		// colours, path colours, ball colour mode, path colour mode, colour speed, colour offset.
		AddBallInfo("Rainbow", "Balls/Ball", "Balls/Ball_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Gradient,
			0.2f,
			1f);
				
		// The lists are replaced with new ones, not cleared. The previous entry may still hold the
		// old list objects.
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();
		
		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xEA2527);
		pathColorsAll.Add(0xF8DC25);
		pathColorsAll.Add(0x56B54A);
		
		AddBallInfo("Reggae", "Balls/Ball_Reggae", "Balls/Ball_Eight_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Sequence,
			BallColorModes.Sequence,
			1,
			2);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();
		
		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xD10724);
		pathColorsAll.Add(0xFCD201);
		pathColorsAll.Add(0x56B54A);
		pathColorsAll.Add(0x49DCE9);
		pathColorsAll.Add(0x549DCD);

		AddBallInfo("Rainbow2", "Balls/Ball_Rainbow2", "Balls/Ball_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Gradient,
			1f,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();
		
		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xEA2527);
		pathColorsAll.Add(0xE6E6E6);
		pathColorsAll.Add(0x36347D);
	
		AddBallInfo("Orange", "Balls/Ball_Dutch", "Balls/Ball_Dutch_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Sequence,
			BallColorModes.Sequence,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();
		
		ballColorsAll.Add(0xD7D4FF);
		pathColorsAll.Add(0x827AFF);
		pathColorsAll.Add(0xEEEEEE);
		
		AddBallInfo("Purple", "Balls/Ball", "Balls/Ball_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Gradient,
			0.1f,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0x69D7D0);
		
		AddBallInfo("Eight-Ball", "Balls/Ball_Eight", "Balls/Ball_Eight_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Sequence,
			BallColorModes.Sequence,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();
		
		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xD76247);
		
		AddBallInfo("Tennis_Ball", "Balls/Ball_Tennis", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Sequence,
			BallColorModes.Gradient,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();
		
		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xC5ECEC);
		
		AddBallInfo("Eye_Ball", "Balls/Ball_Eye", "Balls/Ball_Eye_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Sequence,
			BallColorModes.Gradient,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();
		
		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0x231F20);
		pathColorsAll.Add(0xF8FF03);
		
		AddBallInfo("Cats_Eye", "Balls/Ball_Cat", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();
		
		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xA3DDEB);
		pathColorsAll.Add(0x7AC2D3);
		
		AddBallInfo("Ball_Fish", "Balls/Ball_Fish", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Gradient,
			0.25f,
			0);

		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xF7B717);

		AddBallInfo("Ball_Smile", "Balls/Ball_Smile", "Balls/Ball_Smile_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Gradient,
			0.25f,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();
		
		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xED6C24);
		pathColorsAll.Add(0x4D1715);
		pathColorsAll.Add(0xF7EAA6);

		AddBallInfo("Ball_Disco", "Balls/Ball_Disco", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Pick,
			0.25f,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xF7921E);
	
		AddBallInfo("Ball_Basketball", "Balls/Ball_Basketball", "Balls/Ball_Basketball_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Gradient,
			0.25f,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0x4E2529);
		
		AddBallInfo("Ball_Hedgehog", "Balls/Ball_Hedgehog", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Pick,
			0.25f,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xFCD201);
		pathColorsAll.Add(0xDB0F06);

		AddBallInfo("Ball_Hamburger", "Balls/Ball_Hamburger", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			0.5f,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xF7B717);
		
		AddBallInfo("Ball_Cheese", "Balls/Ball_Cheese", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			0.5f,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xE82E37);
		pathColorsAll.Add(0xB5D951);
		
		AddBallInfo("Ball_Watermelon", "Balls/Ball_Watermelon", "Balls/Ball_Watermelon_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			1,
			0);

		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xF74039);
		
		AddBallInfo("Ball_Bomb", "Balls/Ball_Bomb", "Balls/Ball_Bomb_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xE6E6E6);
		pathColorsAll.Add(0xEA2527);
		pathColorsAll.Add(0x36347D);
		
		AddBallInfo("Ball_USA", "Balls/Ball_USA", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xE6E6E6);
		pathColorsAll.Add(0x36347D);
		pathColorsAll.Add(0xE6E6E6);
		pathColorsAll.Add(0x36347D);
		pathColorsAll.Add(0xEA2527);
		
		AddBallInfo("Ball_UK", "Balls/Ball_UK", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xD39E74);
		pathColorsAll.Add(0xB57F51);
		pathColorsAll.Add(0x9C7652);

		AddBallInfo("Ball_Wood", "Balls/Ball_Wood", "Balls/Ball_Wood_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Pick,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xA2AFB4);

		AddBallInfo("Ball_Moon", "Balls/Ball_Moon", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Pick,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xE5C68B);
		
		AddBallInfo("Ball_Beach", "Balls/Ball_Beach", "Balls/Ball_Beach_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Pick,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0x56B54A);
		
		AddBallInfo("Ball_Slug", "Balls/Ball_Slug", "Balls/Ball_Slug_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Pick,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0x71FF25);
		
		AddBallInfo("Ball_Nuclear", "Balls/Ball_Nuclear", "Balls/Ball_Nuclear_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Gradient,
			0.5f,
			0);

		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0x231F20);
		pathColorsAll.Add(0xFFFFFF);
	
		AddBallInfo("Ball_Soccer", "Balls/Ball_Soccer", "Balls/Ball_Soccer_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0x4282B6);
		
		AddBallInfo("Ball_Bowling", "Balls/Ball_Bowling", "Balls/Ball_Bowling_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xF7921E);
		pathColorsAll.Add(0x5E962A);

		AddBallInfo("Ball_Orange", "Balls/Ball_Orange", "Balls/Ball_Orange_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xF18BB6);
		
		AddBallInfo("Ball_Apple", "Balls/Ball_Apple", "Balls/Ball_Apple_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xF0F47A);
		
		AddBallInfo("Ball_Pear", "Balls/Ball_Pear", "Balls/Ball_Pear_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0x2A2A20);
		pathColorsAll.Add(0x5C794D);
		pathColorsAll.Add(0xC7B879);
		
		AddBallInfo("Ball_Army", "Balls/Ball_Army", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Pick,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0x549DCD);
		pathColorsAll.Add(0xFFFFFF);

		AddBallInfo("Ball_Sky", "Balls/Ball_Sky", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Pick,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xFF742B);
		pathColorsAll.Add(0xEA2527);
		pathColorsAll.Add(0xF6CF29);
		pathColorsAll.Add(0xFF742B);
		
		AddBallInfo("Ball_Fire", "Balls/Ball_Fire", "Balls/Ball_Fire_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Gradient,
			0.2f,
			0);
		
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xB9C7DB);
		pathColorsAll.Add(0xE2ECF5);
		pathColorsAll.Add(0x2783BD);
		pathColorsAll.Add(0xB9C7DB);

		AddBallInfo("Ball_Marble", "Balls/Ball_Marble", "Balls/Ball_Marble_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Gradient,
			0.2f,
			0);
		
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0x56B54A);
		
		AddBallInfo("Ball_Golf", "Balls/Ball_Golf", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Gradient,
			0.2f,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0x49DCE9);
		pathColorsAll.Add(0xB348D2);
		
		AddBallInfo("Ball_Monster", "Balls/Ball_Monster", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0x8B3B1E);
		
		AddBallInfo("Ball_Halloween", "Balls/Ball_Halloween", "Empty",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Sequence,
			1,
			0);
		
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xEC4E43);
		pathColorsAll.Add(0xFDE62D);
		pathColorsAll.Add(0x052E6C);
		
		AddBallInfo("Ball_Child", "Balls/Ball_Child", "Balls/Ball_Child_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Pick,
			1,
			0);
		
		ballColorsAll = new List<uint>();
		pathColorsAll = new List<uint>();

		ballColorsAll.Add(0xFFFFFF);
		pathColorsAll.Add(0xF74039);
		pathColorsAll.Add(0x000000);
		pathColorsAll.Add(0xF74039);
		
		AddBallInfo("Ball_Sauron", "Balls/Ball_Sauron", "Balls/Ball_Sauron_Shine",
			ballColorsAll,
			pathColorsAll,
			BallColorModes.Gradient,
			BallColorModes.Gradient,
			0.5f,
			0);
	}
	
	/// <summary>
	/// Uses catalogue order. An index outside 0..GetBallCount()-1 throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public BallInfo GetBallInfo(int idx)
	{
		return _balls[idx];
	}

	/// <summary>
	/// An unknown id throws KeyNotFoundException; there is no null fallback.
	/// </summary>
	public BallInfo GetBallInfo(string ballId)
	{
		return _ballsById[ballId];
	}
	
	/// <summary>
	/// Picks the ball to award as a prize. Ball_Smile comes first while it is locked, then
	/// Ball_Orange. After that, the pick is a ShuffleBag draw from either the unlocked or the
	/// locked pool, chosen by percent.
	/// </summary>
	public BallInfo GetRandomPrizeBall()
	{
		int ballsUnlocked = CountUnlockedBalls();
		int percent = 0;
		int maxUnlockStreak = 1;

		BallInfo customBall = null;

		// Both fixed lookups depend on Init having added these ids; otherwise GetBallInfo throws.
		customBall = GetBallInfo("Ball_Smile");

		if (!customBall.unlocked)
		{
			return customBall;
		}

		customBall = GetBallInfo("Ball_Orange");

		if (!customBall.unlocked)
		{
			return customBall;
		}

		// Every ball in the chosen pool goes in with weight 1, so the draw does not favour any of
		// them.
		ShuffleBag<BallInfo> shuffleBag = new ShuffleBag<BallInfo>();

		//Set up percentage of unlock.
		if (ballsUnlocked < 5)
		{
			percent = 0;
		}
		else if (ballsUnlocked < 10)
		{
			percent = 15;
			maxUnlockStreak = 1;
		}
		else if (ballsUnlocked < 20)
		{
			percent = 25;
			maxUnlockStreak = 1;
		}
		else if (ballsUnlocked < GetBallCount())
		{
			percent = 35;
			maxUnlockStreak = 2;
		}

		//If the unlock streak is maxed out, percent chance of getting one now is zero.
		if (Stats.instance.doubleBallUnlockStreak >= maxUnlockStreak)
		{
			percent = 0;
		}

		percent = 0;

		//If all the balls have been unlocked, trumps all formulas.
		if (ballsUnlocked == GetBallCount())
		{
			percent = 100;
		}

		// By this point percent is zero unless every ball is unlocked, when it is 100. With zero,
		// the left test fails and the locked pool is used. With 100, the unlocked pool is used
		// whenever NMRandom.Int(100) comes out at or below 100.
		if (percent > 0 && NMRandom.Int(100) <= percent)
		{
			//Go random from unlocked pool.
			foreach (BallInfo eachBall in _balls)
			{
				if (eachBall.unlocked)
				{
					shuffleBag.Add(eachBall, 1);
				}
			}
		}
		else
		{
			//Go random from locked pool.
			foreach (BallInfo eachBall in _balls)
			{
				if (!eachBall.unlocked)
				{
					shuffleBag.Add(eachBall, 1);
				}
			}
		}

		// Draws one entry from whichever pool was filled above.
		return shuffleBag.Next();
	}

	/// <summary>
	/// Counts every catalogue entry, locked or not. GetRandomPrizeBall compares this with
	/// CountUnlockedBalls to detect that all balls are unlocked.
	/// </summary>
	public int GetBallCount()
	{
		return _balls.Count;
	}

	/// <summary>
	/// Both null and empty count as unset. The "Rainbow" default is written back into Settings, so
	/// later reads see it without calling this method.
	/// </summary>
	public string GetActiveBall()
	{
		if (Settings.instance.activeBall == null || Settings.instance.activeBall.Equals(string.Empty))
		{
			Settings.instance.activeBall = "Rainbow";
		}

		return Settings.instance.activeBall;
	}

	/// <summary>
	/// Linear pass over the catalogue; it is recomputed on every call, not cached.
	/// </summary>
	public int CountUnlockedBalls()
	{
		int ballsUnlocked = 0;

		foreach (BallInfo eachBall in _balls)
		{
			if (eachBall.unlocked)
			{
				ballsUnlocked++;
			}
		}

		return ballsUnlocked;
	}

	/// <summary>
	/// Sets Settings.activeBall to a random unlocked ball, each with weight 1. If nothing is
	/// unlocked, it uses the id of the first catalogue entry instead.
	/// </summary>
	public void RandomizeBall()
	{
		ShuffleBag<string> shuffleBag = new ShuffleBag<string>();
	
		bool hasUnlockedBalls = false;

		foreach (BallInfo eachBallInfo in _balls)
		{
			if (eachBallInfo.unlocked)
			{
				shuffleBag.Add(eachBallInfo.ballId, 1);
				hasUnlockedBalls = true;
			}
		}

		//If there are no unlocked balls, use the first ball.
		if (!hasUnlockedBalls)
		{
			// _balls[0] is the first saved entry after a load, or "Rainbow" on a fresh catalogue,
			// since Init adds Rainbow first.
			shuffleBag.Add(_balls[0].ballId, 1);
		}

		Settings.instance.activeBall = shuffleBag.Next();
	}

	/// <summary>
	/// Lazily creates one shared object on first access. Because the collections are static, a
	/// BallData made with the public constructor reads and writes the same data.
	/// </summary>
	public static BallData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BallData();
			}
			return _instance;
		}
	}
}
