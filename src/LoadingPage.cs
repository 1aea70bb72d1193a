/*
 * Shows a black full-screen splash and, on its first update, loads the language, the game atlas
 * and both fonts, then restores saved stats, ball, achievement and free-gift data. Data saved by
 * builds older than Defines.DELETE_BEFORE_VERSION is reset and saved again. The current version is
 * then recorded in PlayerPrefs before the page hands over to the game page. HandleUpdate drives
 * the whole sequence, and _loaded keeps the loading to a single run.
 */
using System;
using UnityEngine;

public class LoadingPage : Page
{
	//##################### CACHED VALUES #####################
	private const string _key_first_version_played = "First_version_played";
	/// <summary>
	/// Holds the version that last ran, and the next launch compares it against
	/// Defines.DELETE_BEFORE_VERSION.
	/// </summary>
	private const string _key_last_version_played = "Last_version_played";
	//#########################################################
	
	private float _time;

	/// <summary>
	/// Set at the end of LoadResources, so later HandleUpdate calls skip the loading.
	/// </summary>
	private bool _loaded;
	
	public LoadingPage() : base(PageTypes.LoadingPage)
	{
		FSprite _background = new FSprite(Futile.whiteElement);
		_background.color = Color.black;
		_background.width = Futile.screen.width;
		_background.height = Futile.screen.height;
		AddChild(_background);
		
		FSpacer _loadingSpacer = new FSpacer(FSpacerType.Horizontal, false);
		_loadingSpacer.spacing = Defines.GUI_SPACING * 4.0f;
		_loadingSpacer.UpdatePositions();
		AddChild(_loadingSpacer);
	}
	
	public override void Destroy()
	{
		base.Destroy();
	}
	
	private void LoadResources()
	{
		//Language
		TextManager _textManager = TextManager.GetInstance();
		// With an empty language setting no language file is loaded here.
		if (!Settings.instance.language.Equals(string.Empty))
		{
			_textManager.LoadLanguage(Settings.instance.language);
		}
		
		//Atlases
		Futile.atlasManager.LoadAtlas("Atlases/Game");
		FTextParams _textParams = new FTextParams();
		Futile.atlasManager.LoadFont("Font", "Font", "Atlases/Font", 0.0f, 0.0f, _textParams);
		Futile.atlasManager.LoadFont("Font_Big", "Font_Big", "Atlases/Font_Big", 0.0f, 0.0f, _textParams);
		
		//Stats
		Stats.instance.Load();
		
		//Balls
		BallData.instance.Load();

		//Achievements
		LocalAchievements.instance.Load();

		//Free gift
		FreeGiftManager.instance.Load();

		//Sound
		SoundPlayer.instance.SetVolume("Sound FXs", Settings.instance.soundFxOn ? 1.0f : 0.0f);
		
		// A missing key leaves this at 0, so a fresh install takes the reset branch whenever the
		// cutoff is above 0.
		int _lastVersionPlayed = 0;
		
		if (PlayerPrefs.HasKey(_key_last_version_played))
		{
			_lastVersionPlayed = PlayerPrefs.GetInt(_key_last_version_played);
		}
		
		//Data saved by older versions is restarted
		if (_lastVersionPlayed < Defines.DELETE_BEFORE_VERSION)
		{
			// The resets run after the Load calls above, so the loaded values are replaced and
			// then saved; achievements are loaded but not reset here.
			Debug.Log("Data was saved with an older version, starting with a clean slate.");
			
			//Stats
			Stats.instance.Reset();
			Stats.instance.Save();
			
			//Settings
			Settings.instance.Reset();
			Settings.instance.Save();
			
			//Balls
			BallData.instance.Reset();
			BallData.instance.Save();
			
			//FreeGiftManager
			FreeGiftManager.instance.Reset();
			FreeGiftManager.instance.Save();
		}
		
		// Written after the version check, so the next launch compares against this build.
		PlayerPrefs.SetInt(_key_last_version_played, Defines.VERSION);
		
		// Set only once, so it keeps the version of the first run.
		if (!PlayerPrefs.HasKey(_key_first_version_played))
		{
			PlayerPrefs.SetInt(_key_first_version_played, Defines.VERSION);
		}
		
		PlayerPrefs.Save();
		
		_loaded = true;
	}
	
	public override void HandleUpdate()
	{
		if (!_loaded)
		{
			LoadResources();
		}
		
		QubesMain.stageTransition.AddChild(MessageBar.instance);
		
		FreeGiftManager.instance.ClearNotifications();
		
		QubesMain.instance.GoToPage(PageTypes.GamePage);
	}
}
