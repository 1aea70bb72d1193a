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

		private float _startTime;

		public void PlayDelayed(float delay)
		{
			_startTime = Time.time + delay;
			if (!_started.Contains(this))
			{
				_started.Add(this);
			}
		}

		private bool isPlaying
		{
			get { return Time.time >= _startTime && Time.time < _startTime + clip.length / pitch; }
		}

		// The sources that sound now: playing, at a volume above 0.
		public static List<AudioSource> audible
		{
			get { return _started.FindAll(source => source.isPlaying && source.volume > 0f); }
		}
	}
}
