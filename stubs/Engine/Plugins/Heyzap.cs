// Stand-in for the Heyzap ad plug-in (Heyzap): no ads, it prints a line where one would show.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		internal static bool started;

		/// <summary>
		/// The publisher id and flags are ignored.
		/// </summary>
		public static void start(string publisherId, int flags)
		{
			started = true;
		}

		public static void showMediationTestSuite()
		{
			Console.Out.WriteLine("Heyzap: mediation test suite");
		}
	}

	public static class HZBannerAd
	{
		public static void show(string position)
		{
			if (HeyzapAds.started)
			{
				Console.Out.WriteLine("Heyzap: banner shown at " + position);
			}
		}

		public static void hide()
		{
			if (HeyzapAds.started)
			{
				Console.Out.WriteLine("Heyzap: banner hidden");
			}
		}
	}

	public static class HZInterstitialAd
	{
		public static bool isAvailable()
		{
			return HeyzapAds.started;
		}

		public static void show()
		{
			if (HeyzapAds.started)
			{
				Console.Out.WriteLine("Heyzap: interstitial shown");
			}
		}
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		/// <summary>
		/// A switch only this stub has: whether a shown video reports a complete or incomplete
		/// result.
		/// </summary>
		public static bool watchedToEnd = true;

		private static bool _videoAvailable;
		private static AdDisplayListener _listener;
		private static Reporter _reporter;

		public static void fetch()
		{
			if (HeyzapAds.started)
			{
				// The video is ready at once, where Heyzap's fetch loads one over the network
				// first.
				_videoAvailable = true;
			}
		}

		public static bool isAvailable()
		{
			return HeyzapAds.started && _videoAvailable;
		}

		public static void show()
		{
			if (!isAvailable())
			{
				return;
			}
			Console.Out.WriteLine("Heyzap: incentivized video shown");
			_videoAvailable = false;
			if (_reporter == null)
			{
				_reporter = new Reporter();
			}
			_reporter.Add(new string[] { "show", watchedToEnd ? "incentivized_result_complete" : "incentivized_result_incomplete", "hide" });
		}

		public static void setDisplayListener(AdDisplayListener listener)
		{
			_listener = listener;
		}

		// Delivers the reports of a video on a frame after the one it was shown in.
		private class Reporter : MonoBehaviour
		{
			private List<string> _pending = new List<string>();
			private float _shownAt;

			public void Add(string[] states)
			{
				_pending.AddRange(states);
				_shownAt = Time.time;
			}

			private void Update()
			{
				if (Time.time == _shownAt)
				{
					return;
				}
				foreach (string state in _pending)
				{
					_listener(state, "");
				}
				_pending.Clear();
			}
		}
	}
}
