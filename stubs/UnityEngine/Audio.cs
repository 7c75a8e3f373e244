// Part of the engine stand-in (UnityEngine): audio clips and sources, state and timing only (no sound output).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		[SerializeField] private int m_Samples;
		[SerializeField] private int m_Channels = 1;
		[SerializeField] private int m_Frequency = 44100;

		internal AudioClip() { }

		/// <summary>Length in seconds.</summary>
		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }
		public int frequency { get { return m_Frequency; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			if (frequency <= 0) throw new ArgumentException("Frequency must be positive.");
			return new AudioClip { name = name, m_Samples = Math.Max(0, lengthSamples), m_Channels = Math.Max(1, channels), m_Frequency = frequency };
		}
	}

	/// <summary>
	/// Keeps a source's settings and playback state. Playback time runs on unscaled time times
	/// pitch, as Unity's audio does; a non-looping sound stops by itself at the end of its clip.
	/// Each sound that starts prints one line "sound: NAME" on standard output, and one that is
	/// stopped before its end "sound stopped: NAME".
	/// </summary>
	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_audioClip;
		[SerializeField] private bool m_PlayOnAwake = true;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private float m_Pitch = 1f;
		[SerializeField] private bool Loop;
		[SerializeField] private bool Mute;
		[SerializeField] private int Priority = 128;
		[SerializeField] private float SpatialBlend;

		private bool m_Playing;
		private bool m_Paused;
		private float m_Delay;
		private float m_Time;
		private readonly List<float> m_OneShots = new List<float>();

		public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
		public bool loop { get { return Loop; } set { Loop = value; } }
		public bool mute { get { return Mute; } set { Mute = value; } }
		public int priority { get { return Priority; } set { Priority = Mathf.Clamp(value, 0, 256); } }
		public float spatialBlend { get { return SpatialBlend; } set { SpatialBlend = Mathf.Clamp01(value); } }
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool bypassEffects { get; set; }
		public float panStereo { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		/// <summary>True from Play (a delayed start included) until Stop, Pause or the end of a non-looping clip.</summary>
		public bool isPlaying { get { return (m_Playing && !m_Paused) || m_OneShots.Count > 0; } }

		/// <summary>Playback position in seconds within the clip.</summary>
		public float time
		{
			get { return m_Time; }
			set { m_Time = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length); }
		}

		public int timeSamples
		{
			get { return clip == null ? 0 : (int)(m_Time * clip.frequency); }
			set { time = clip == null ? 0f : (float)value / clip.frequency; }
		}

		public void Play() { BeginPlay(0f); }

		/// <summary>Delay in samples at 44.1 kHz, as Unity's obsolete overload.</summary>
		public void Play(ulong delay) { BeginPlay(delay / 44100f); }

		public void PlayDelayed(float delay) { BeginPlay(Math.Max(0f, delay)); }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			m_OneShots.Add(clip.length);
			Announce(clip);
		}

		public void Stop()
		{
			if (m_Playing && m_Delay <= 0f && clip != null) Console.Out.WriteLine("sound stopped: " + clip.name);
			m_Playing = false;
			m_Paused = false;
			m_Delay = 0f;
			m_Time = 0f;
			m_OneShots.Clear();
		}

		public void Pause() { if (m_Playing) m_Paused = true; }

		public void UnPause() { m_Paused = false; }

		private void BeginPlay(float delay)
		{
			if (clip == null) { Debug.LogWarning("AudioSource: no clip to play on " + name); return; }
			m_Playing = true;
			m_Paused = false;
			m_Time = 0f;
			m_Delay = delay;
			if (delay <= 0f) Announce(clip);
		}

		private void Announce(AudioClip c) { Console.Out.WriteLine("sound: " + c.name + (Mute || m_Volume <= 0.001f ? " (silent)" : "")); }

		private void OnEnable()
		{
			if (m_PlayOnAwake && clip != null && !m_Playing) Play();
		}

		private void OnDisable() { Stop(); }

		private void Update()
		{
			float dt = Time.unscaledDeltaTime * Math.Abs(m_Pitch);
			for (int i = m_OneShots.Count - 1; i >= 0; i--)
			{
				m_OneShots[i] -= dt;
				if (m_OneShots[i] <= 0f) m_OneShots.RemoveAt(i);
			}
			if (!m_Playing || m_Paused) return;
			if (m_Delay > 0f)
			{
				m_Delay -= Time.unscaledDeltaTime;
				if (m_Delay > 0f) return;
				dt = -m_Delay * Math.Abs(m_Pitch);
				m_Delay = 0f;
				Announce(clip);
			}
			float length = clip == null ? 0f : clip.length;
			m_Time += dt;
			if (m_Time < length) return;
			if (Loop && length > 0f) m_Time %= length;
			else { m_Playing = false; m_Time = 0f; }
		}
	}
}
