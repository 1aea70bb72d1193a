using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the clips Resources/Sounds/&lt;name&gt;.wav. Every sound the game plays is an effect, in
/// the group "Sound FXs"; a source's volume is the group's volume times the volume it was played
/// at.
/// </summary>
public class SoundPlayer
{
	private static SoundPlayer _instance;

	private class Voice
	{
		public AudioSource source = new AudioSource();
		public float volume;
		public float busyUntil;
	}

	private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
	private float _effectsVolume = 1f;
	private List<Voice> _voices = new List<Voice>();

	public void PlaySound(string name)
	{
		PlaySound(name, 1f, 1f);
	}

	public void PlaySound(string name, float pitch, float volume)
	{
		Play(name, pitch, volume, 0f);
	}

	public void PlaySoundDelayed(string name, float delay)
	{
		Play(name, 1f, 1f, delay);
	}

	/// <summary>
	/// The game sets only the effects' group.
	/// </summary>
	public void SetVolume(string group, float volume)
	{
		_effectsVolume = volume;
		foreach (Voice voice in _voices)
		{
			voice.source.volume = volume * voice.volume;
		}
	}

	/// <summary>
	/// No music plays, so there is none to pause.
	/// </summary>
	public void PauseMusic()
	{
	}

	private void Play(string name, float pitch, float volume, float delay)
	{
		AudioClip clip;
		if (!_clips.TryGetValue(name, out clip))
		{
			clip = Resources.Load<AudioClip>("Sounds/" + name);
			_clips[name] = clip;
		}

		// A source is free once its clip has played, or would have after a delayed start.
		Voice voice = _voices.Find(v => Time.time >= v.busyUntil);
		if (voice == null)
		{
			voice = new Voice();
			_voices.Add(voice);
		}
		delay = Math.Max(0f, delay);
		voice.volume = volume;
		voice.source.clip = clip;
		voice.source.pitch = pitch;
		voice.source.volume = _effectsVolume * volume;
		voice.busyUntil = Time.time + delay + clip.length / pitch;
		voice.source.PlayDelayed(delay);
	}

	public static SoundPlayer instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SoundPlayer();
			}
			return _instance;
		}
	}
}
