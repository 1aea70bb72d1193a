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
		return Position("label \"" + pattern + "\"");
	}

	/// <summary>
	/// The position on the topmost line of the screen that starts with the pattern, or null.
	/// </summary>
	private float[] Position(string pattern)
	{
		Regex regex = new Regex("^" + pattern + " (-?\\d+),(-?\\d+)$");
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
		TapAt(Find(pattern), "label \"" + pattern + "\"", wait);
	}

	/// <summary>
	/// Taps the topmost sprite of that element, then lets the game run for the given time.
	/// </summary>
	public void TapSprite(string name, float wait = 1)
	{
		TapAt(FindSprite(name), "sprite " + name, wait);
	}

	private void TapAt(float[] at, string what, float wait)
	{
		Assert.True(at != null, "no " + what + " on screen:\n" + string.Join("\n", Screen()));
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
	/// PLAY (it blinks, so once it shows), then two seconds for the cover and the tutorial.
	/// </summary>
	public void StartRound()
	{
		Assert.True(WaitFor(() => Shows("PLAY"), 5), "no PLAY on screen:\n" + string.Join("\n", Screen()));
		Tap("PLAY", 2);
	}

	/// <summary>
	/// PLAY, then one tap to start hopping and none after it, until the menu is back.
	/// </summary>
	public void PlayRound()
	{
		StartRound();
		player.Tap(0, 0);
		Assert.True(WaitFor(() => Shows("MENU"), 60), "the round never ended:\n" + string.Join("\n", Screen()));
		player.Wait(2);
	}

	/// <summary>
	/// The nodes of the type in the container and all below it, depth first.
	/// </summary>
	public static List<T> Nodes<T>(FContainer container) where T : FNode
	{
		List<T> found = new List<T>();
		for (int i = 0; i < container.GetChildCount(); i++)
		{
			FNode child = container.GetChildAt(i);
			if (child is T)
			{
				found.Add((T)child);
			}
			if (child is FContainer)
			{
				found.AddRange(Nodes<T>((FContainer)child));
			}
		}
		return found;
	}

	/// <summary>
	/// The position of the topmost sprite of that element, or null.
	/// </summary>
	public float[] FindSprite(string name)
	{
		return Position("sprite " + Regex.Escape(name));
	}
}
