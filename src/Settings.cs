/// <summary>
/// The player's settings (language, active ball, quality, sound, reminders, random ball) as a
/// lazily created singleton persisted as JSON under the "Settings" key.
/// </summary>
public class Settings
{
	private const string _key = "Settings";

	private static Settings _instance;

	public string language;
	public string activeBall;
	public QualityLevel qualityLevel;
	public bool soundFxOn;
	public bool remindersOn;
	public bool randomizeBall;

	public Settings()
	{
		SetDefaults();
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

	private void SetDefaults()
	{
		// An empty language keeps TextManager's default; "Rainbow" is BallData's first ball.
		language = string.Empty;
		activeBall = "Rainbow";
		qualityLevel = QualityLevel.High;
		soundFxOn = true;
		remindersOn = true;
		randomizeBall = false;
	}

	public static Settings instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = SavedData.Load<Settings>(_key) ?? new Settings();
			}
			return _instance;
		}
	}
}
