// Stand-in for the Unity engine's AudioSource (UnityEngine): silent; it keeps the time a clip would play.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource
	{
		private static List<AudioSource> _started = new List<AudioSource>();

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;

		private bool _played;
		private bool _paused;
		private float _startTime;

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			_played = true;
			_paused = false;
			_startTime = Time.time + delay;
			if (!_started.Contains(this))
			{
				_started.Add(this);
			}
		}

		public void Pause()
		{
			_paused = true;
		}

		public bool isPlaying
		{
			get
			{
				if (!_played || _paused || Time.time < _startTime)
				{
					return false;
				}
				return Time.time < _startTime + clip.length / System.Math.Abs(pitch);
			}
		}

		public static List<AudioSource> audible
		{
			get { return _started.FindAll(source => source.isPlaying && source.volume > 0f); }
		}
	}
}
