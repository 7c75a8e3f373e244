// Part of the engine stand-in (UnityEngine): particle systems, play state and timing only (no particles are drawn).
using System;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear = 0,
		StopEmitting = 1
	}

	/// <summary>
	/// Settings live in serialized fields (copied by Instantiate, settable from a view). A playing
	/// system advances by scaled time times simulationSpeed; a non-looping one stops by itself after
	/// startDelay + duration.
	/// </summary>
	public sealed class ParticleSystem : Component
	{
		[SerializeField] private float lengthInSec = 5f;
		[SerializeField] private bool looping = true;
		[SerializeField] private bool playOnAwake = true;
		[SerializeField] private float startDelay;
		[SerializeField] private float simulationSpeed = 1f;
		[SerializeField] private bool emissionEnabled = true;

		private bool m_Playing;
		private bool m_Paused;
		private bool m_Emitting;
		private float m_Time;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { return !m_Playing && !m_Paused; } }
		public bool isEmitting { get { return isPlaying && m_Emitting && emissionEnabled; } }

		/// <summary>Playback time in seconds since the start delay ended.</summary>
		public float time { get { return m_Time < startDelay ? 0f : m_Time - startDelay; } set { m_Time = startDelay + value; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			// Unity prints nothing on Play; this stub writes the object's name, without any
			// "(Clone)" suffix, to standard output when the system is not already playing.
			if (!m_Playing) Console.Out.WriteLine("effect: " + gameObject.name.Replace("(Clone)", ""));
			foreach (ParticleSystem p in Targets(withChildren))
			{
				if (!p.m_Paused) p.m_Time = p.m_Playing ? p.m_Time : 0f;
				p.m_Playing = true;
				p.m_Paused = false;
				p.m_Emitting = true;
			}
		}

		public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
		/// <summary>
		/// stopBehavior is ignored and every target halts at once. In Unity, StopEmitting lets live
		/// particles finish, so IsAlive stays true until they die; here it turns false immediately.
		/// </summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem p in Targets(withChildren)) p.Halt();
		}

		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren)) if (p.m_Playing) p.m_Paused = true;
		}

		/// <summary>Removes the particles; the play state is kept.</summary>
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { }

		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren)) if (p.m_Playing) return true;
			return false;
		}

		/// <summary>
		/// This only advances the clock; Unity's Simulate by default also restarts the system and
		/// leaves it paused.
		/// </summary>
		public void Simulate(float t) { m_Time += t; }

		private void Halt()
		{
			m_Playing = false;
			m_Paused = false;
			m_Emitting = false;
			m_Time = 0f;
		}

		private ParticleSystem[] Targets(bool withChildren)
		{
			return withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		private void Awake()
		{
			if (GetComponent<Renderer>() == null) gameObject.AddComponent<ParticleSystemRenderer>();
		}

		private void OnEnable() { if (playOnAwake) Play(false); }

		private void OnDisable() { Halt(); }

		private void Update()
		{
			if (!m_Playing || m_Paused) return;
			m_Time += Time.deltaTime * simulationSpeed;
			if (!looping && m_Time >= startDelay + lengthInSec) Halt();
		}

		public struct MainModule
		{
			private readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system) { m_System = system; }

			public float duration { get { return m_System.lengthInSec; } set { m_System.lengthInSec = Mathf.Max(0.05f, value); } }
			public bool loop { get { return m_System.looping; } set { m_System.looping = value; } }
			public bool playOnAwake { get { return m_System.playOnAwake; } set { m_System.playOnAwake = value; } }
			public float simulationSpeed { get { return m_System.simulationSpeed; } set { m_System.simulationSpeed = value; } }
			public float startDelayMultiplier { get { return m_System.startDelay; } set { m_System.startDelay = value; } }
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public bool enabled { get { return m_System.emissionEnabled; } set { m_System.emissionEnabled = value; } }
		}
	}

	/// <summary>The renderer that comes with every particle system.</summary>
	public sealed class ParticleSystemRenderer : Renderer { }
}
