using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A started game on the player, with what a person does with it: look, find a text and tap it.
/// </summary>
public class Phone
{
	public readonly Player player;
	public readonly StringWriter printed = new StringWriter();

	public Phone()
	{
		Console.SetOut(printed);
		player = new Player();
		player.Wait(2);
	}

	public List<string> Screen()
	{
		return player.DescribeScreen();
	}

	/// <summary>
	/// The position of the topmost label whose text matches, or null.
	/// </summary>
	public float[] Find(string pattern)
	{
		Regex regex = new Regex("^label \"" + pattern + "\" (-?\\d+),(-?\\d+)$");
		Match match = Screen().Select(line => regex.Match(line)).LastOrDefault(m => m.Success);
		return match == null ? null : new float[] { float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) };
	}

	public bool Shows(string pattern)
	{
		return Find(pattern) != null;
	}

	/// <summary>
	/// Taps the label, then lets the game run for the given time.
	/// </summary>
	public void Tap(string pattern, float wait = 1)
	{
		float[] at = Find(pattern);
		Assert.True(at != null, "no label \"" + pattern + "\" on screen:\n" + string.Join("\n", Screen()));
		player.Tap(at[0], at[1]);
		player.Wait(wait);
	}

	/// <summary>
	/// Runs frames until the condition holds; false when it never did within the time.
	/// </summary>
	public bool WaitFor(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds; t += Player.frameTime)
		{
			if (condition())
			{
				return true;
			}

			player.Frame();
		}

		return condition();
	}

	/// <summary>
	/// PLAY, then one tap to start hopping and none after it, until the menu is back.
	/// </summary>
	public void PlayRound()
	{
		Tap("PLAY", 2);
		player.Tap(0, 0);
		Assert.True(WaitFor(() => Shows("MENU"), 60), "the round never ended:\n" + string.Join("\n", Screen()));
		player.Wait(2);
	}

	/// <summary>
	/// The position of the topmost sprite of that element, or null.
	/// </summary>
	public float[] FindSprite(string name)
	{
		Regex regex = new Regex("^sprite " + Regex.Escape(name) + " (-?\\d+),(-?\\d+)$");
		Match match = Screen().Select(line => regex.Match(line)).LastOrDefault(m => m.Success);
		return match == null ? null : new float[] { float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) };
	}
}
