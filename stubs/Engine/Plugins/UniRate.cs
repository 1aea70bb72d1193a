// Stand-in for the UniRate rating-prompt plug-in: counts the events; the user never declines.
using System;

public class UniRate
{
	public delegate bool ShouldUniRatePromptForRatingDelegate();

	// It never prompts, so it keeps no handlers.
	public event ShouldUniRatePromptForRatingDelegate ShouldUniRatePromptForRating
	{
		add { }
		remove { }
	}

	public string messageTitle;
	public string message;
	public string rateButtonLabel;
	public string cancelButtonLabel;
	public string remindButtonLabel;

	private static UniRate _instance;
	private int _eventCount;

	public static UniRate Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UniRate();
			}
			return _instance;
		}
	}

	public bool declinedThisVersion
	{
		get { return false; }
	}

	public void LogEvent(bool canPromptForRating)
	{
		_eventCount++;
		Console.Out.WriteLine("UniRate: event " + _eventCount);
	}
}
