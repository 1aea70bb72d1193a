using System;
using System.Collections.Generic;
using UnityEngine;

// Plays the clips Resources/Sounds/<name>.wav. Every sound the game plays is an effect, in the
// group "Sound FXs"; a source's volume is its group's volume times the volume it was played at.
public class SoundPlayer
{
	private const string _groupEffects = "Sound FXs";
	private const string _groupMusic = "Music";

	private static SoundPlayer _instance;

	private class Voice
	{
		public AudioSource source = new AudioSource();
		public string group;
		public float volume;
		public float busyUntil;
	}

	private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
	private Dictionary<string, float> _groupVolumes = new Dictionary<string, float>();
	private List<Voice> _voices = new List<Voice>();

	public void PlaySound(string name)
	{
		Play(name, 1f, 1f, 0f);
	}

	public void PlaySound(string name, float pitch, float volume)
	{
		Play(name, pitch, volume, 0f);
	}

	public void PlaySoundDelayed(string name, float delay)
	{
		Play(name, 1f, 1f, delay);
	}

	public void SetVolume(string group, float volume)
	{
		_groupVolumes[group] = volume;
		foreach (Voice voice in _voices)
		{
			if (voice.group == group)
			{
				voice.source.volume = volume * voice.volume;
			}
		}
	}

	public void PauseMusic()
	{
		foreach (Voice voice in _voices)
		{
			if (voice.group == _groupMusic)
			{
				voice.source.Pause();
			}
		}
	}

	private void Play(string name, float pitch, float volume, float delay)
	{
		AudioClip clip = GetClip(name);
		if (clip == null)
		{
			return;
		}

		Voice voice = GetFreeVoice(_groupEffects);
		voice.volume = volume;
		voice.source.clip = clip;
		voice.source.pitch = pitch;
		voice.source.volume = GetGroupVolume(_groupEffects) * volume;
		voice.busyUntil = Time.time + Math.Max(0f, delay) + clip.length / Math.Max(0.01f, Math.Abs(pitch));
		voice.source.PlayDelayed(Math.Max(0f, delay));
	}

	// A source of the group that has finished (or waits no more for a delayed start), else a new one.
	private Voice GetFreeVoice(string group)
	{
		foreach (Voice voice in _voices)
		{
			if (voice.group == group && !voice.source.isPlaying && Time.time >= voice.busyUntil)
			{
				return voice;
			}
		}
		Voice newVoice = new Voice();
		newVoice.group = group;
		_voices.Add(newVoice);
		return newVoice;
	}

	private AudioClip GetClip(string name)
	{
		AudioClip clip;
		if (!_clips.TryGetValue(name, out clip))
		{
			clip = Resources.Load<AudioClip>("Sounds/" + name);
			if (clip == null)
			{
				Debug.Log("No sound " + name);
			}
			_clips[name] = clip;
		}
		return clip;
	}

	private float GetGroupVolume(string group)
	{
		float volume;
		if (_groupVolumes.TryGetValue(group, out volume))
		{
			return volume;
		}
		return 1f;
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
