// Stand-in for the phone's sign-in and sharing service: signs in at once, and a share prints a line.
using System;
using System.IO;
using UnityEngine;

public enum SocialManagerState
{
	None,
	Idle = None,
	Sharing
}

public enum SocialManagerMode
{
	Make_New_Screenshot,
	Wait_For_Screenshot
}

public class SocialManager
{
	private static SocialManager _instance;

	private bool _loggedIn;
	private string _shareText;
	private string _shareImage;

	public SocialManagerState state = SocialManagerState.Idle;

	public static SocialManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SocialManager();
			}
			return _instance;
		}
	}

	public bool areSocialFeaturesAvailable
	{
		get { return true; }
	}

	public bool IsLoggedIn()
	{
		return _loggedIn;
	}

	public void LogIn()
	{
		_loggedIn = true;
	}

	public void Share(string text, string imageName, SocialManagerMode mode)
	{
		if (mode == SocialManagerMode.Make_New_Screenshot)
		{
			Application.CaptureScreenshot(imageName);
		}
		_shareText = text;
		_shareImage = imageName;
		state = SocialManagerState.Sharing;
	}

	public void Update(float deltaTime)
	{
		if (state != SocialManagerState.Sharing)
		{
			return;
		}
		string path = Path.Combine(Application.persistentDataPath, _shareImage);
		if (File.Exists(path))
		{
			// Instead of opening a share sheet, the text and image name are printed.
			Console.Out.WriteLine("Share: " + _shareText + " [" + _shareImage + "]");
			state = SocialManagerState.Idle;
		}
	}
}
