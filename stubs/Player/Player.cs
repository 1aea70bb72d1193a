// Stand-in for the Unity engine's player: the scene's components and the frame loop, driven by commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Player
{
	public const float frameTime = 1.0f / 60.0f;

	private HashSet<MonoBehaviour> _started = new HashSet<MonoBehaviour>();

	public Player()
	{
		new Futile();
		new QubesMain();
	}

	public void Frame()
	{
		// Each frame is a fixed 1/60 s here; Unity measures deltaTime from real frame time.
		Time.deltaTime = frameTime;
		Time.time += frameTime;
		Time.timeSinceLevelLoad += frameTime;

		List<MonoBehaviour> behaviours = new List<MonoBehaviour>(MonoBehaviour.behaviours);

		foreach (MonoBehaviour behaviour in behaviours)
		{
			// Unlike Unity, which skips disabled components and runs all pending Start calls
			// before any Update, this sends OnEnable and Start on a component's first frame,
			// enabled or not, just before its own Update.
			if (_started.Add(behaviour))
			{
				behaviour.SendMessage("OnEnable");
				behaviour.SendMessage("Start");
			}

			if (behaviour.enabled)
			{
				behaviour.SendMessage("Update");
			}
		}

		foreach (MonoBehaviour behaviour in behaviours)
		{
			if (behaviour.enabled)
			{
				behaviour.SendMessage("LateUpdate");
			}
		}

		Input.keysUp.Clear();
	}

	public void Wait(float seconds)
	{
		int frames = Mathf.CeilToInt(seconds / frameTime - 0.001f);

		for (int i = 0; i < frames; i++)
		{
			Frame();
		}
	}

	public void Tap(float x, float y)
	{
		Futile.touchManager.Touch(FTouchPhase.Began, new Vector2(x, y));
		Frame();
		Futile.touchManager.Touch(FTouchPhase.Ended, new Vector2(x, y));
		Frame();
	}

	public void Drag(float x1, float y1, float x2, float y2)
	{
		const int steps = 10;

		Futile.touchManager.Touch(FTouchPhase.Began, new Vector2(x1, y1));
		Frame();

		for (int i = 1; i <= steps; i++)
		{
			float t = (float)i / steps;
			Futile.touchManager.Touch(FTouchPhase.Moved, new Vector2(Mathf.Lerp(x1, x2, t), Mathf.Lerp(y1, y2, t)));
			Frame();
		}

		Futile.touchManager.Touch(FTouchPhase.Ended, new Vector2(x2, y2));
		Frame();
	}

	public void Pause(bool paused)
	{
		foreach (MonoBehaviour behaviour in new List<MonoBehaviour>(MonoBehaviour.behaviours))
		{
			behaviour.SendMessage("OnApplicationPause", paused);
		}
	}

	public void Escape()
	{
		Input.keysUp.Add(KeyCode.Escape);
		Frame();
	}

	public List<string> DescribeScreen()
	{
		return Futile.instance.DescribeScreen();
	}

	// Runs one command line and gives back what it prints.
	public List<string> Run(string line)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		List<string> output = new List<string>();

		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return output;
		}

		float[] n = new float[words.Length - 1];

		for (int i = 1; i < words.Length; i++)
		{
			float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1]);
		}

		switch (words[0] + "/" + n.Length)
		{
		case "tap/2": Tap(n[0], n[1]); break;
		case "drag/4": Drag(n[0], n[1], n[2], n[3]); break;
		case "wait/1": Wait(n[0]); break;
		case "pause/0": Pause(true); break;
		case "resume/0": Pause(false); break;
		case "escape/0": Escape(); break;
		case "screen/0": output.AddRange(DescribeScreen()); break;
		default: output.Add("unknown command: " + line.Trim()); break;
		}

		return output;
	}
}
