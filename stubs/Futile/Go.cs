// Stand-in for the GoKit tween library's Go: starts tweens and ticks them once a frame from a hidden component it makes on first use.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	private class Ticker : MonoBehaviour
	{
		private void Update()
		{
			Go.Tick(Time.deltaTime);
		}
	}

	private static List<Tween> _tweens = new List<Tween>();
	private static Ticker _ticker;

	public static Tween to(object target, float duration, TweenConfig config)
	{
		if (_ticker == null)
		{
			_ticker = new Ticker();
		}
		Tween tween = new Tween(target, duration, config);
		_tweens.Add(tween);
		return tween;
	}

	// A tween that starts takes its properties over from older tweens of the same target.
	internal static void Tick(float deltaTime)
	{
		foreach (Tween tween in _tweens.ToArray())
		{
			if (tween.Tick(deltaTime))
			{
				foreach (Tween other in _tweens)
				{
					if (other != tween && other.isStarted && !other.isComplete && other.target == tween.target && other.SharesPropertyWith(tween))
					{
						other.Kill();
					}
				}
			}
		}
		_tweens.RemoveAll(tween => tween.isComplete);
	}
}
