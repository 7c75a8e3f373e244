// Part of the engine stand-in (UnityEngine): legacy Animation and Animator, state and timing only (nothing moves).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	/// <summary>A clip is a name, a length and a wrap mode (no curves).</summary>
	public class AnimationClip : Object
	{
		[SerializeField] private float m_Length;
		[SerializeField] private WrapMode m_WrapMode;
		[SerializeField] private float m_FrameRate = 60f;
		[SerializeField] private bool m_Legacy;

		public AnimationClip() { }

		/// <summary>Length in seconds; settable here since there are no curves to measure.</summary>
		public float length { get { return m_Length; } set { m_Length = Math.Max(0f, value); } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public float frameRate { get { return m_FrameRate; } set { m_FrameRate = value; } }
		public bool legacy { get { return m_Legacy; } set { m_Legacy = value; } }
		public bool isLooping { get { return m_WrapMode == WrapMode.Loop || m_WrapMode == WrapMode.PingPong; } }
	}

	public class AnimationState
	{
		internal bool m_Playing;

		internal AnimationState(AnimationClip clip, string name, WrapMode wrapMode)
		{
			this.clip = clip;
			this.name = name;
			this.wrapMode = wrapMode;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
		public float weight { get; set; } = 1f;
		public bool enabled { get { return m_Playing; } set { m_Playing = value; } }
		public WrapMode wrapMode { get; set; }
	}

	/// <summary>
	/// Legacy animation player: a default clip and named states. A playing state advances by scaled
	/// time times its speed; a Once/Default state ends after its length, Loop and PingPong go on,
	/// ClampForever stays on its last frame and counts as playing.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] private AnimationClip m_Animation;
		[SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
		[SerializeField] private WrapMode m_WrapMode;
		[SerializeField] private bool m_PlayAutomatically = true;

		private List<AnimationState> m_States;

		public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }
		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; foreach (AnimationState s in States) s.wrapMode = value; }
		}

		private List<AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new List<AnimationState>();
					if (m_Animation != null) Add(m_Animation, m_Animation.name);
					foreach (AnimationClip c in m_Animations)
						if (c != null && Find(c.name) == null) Add(c, c.name);
				}
				return m_States;
			}
		}

		private AnimationState Find(string name)
		{
			foreach (AnimationState s in States) if (s.name == name) return s;
			return null;
		}

		private AnimationState Add(AnimationClip c, string name)
		{
			AnimationState s = new AnimationState(c, name, c.wrapMode != WrapMode.Default ? c.wrapMode : m_WrapMode);
			m_States.Add(s);
			return s;
		}

		public AnimationState this[string name] { get { return Find(name); } }

		public bool isPlaying
		{
			get { foreach (AnimationState s in States) if (s.m_Playing) return true; return false; }
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.m_Playing;
		}

		public int GetClipCount() { return States.Count; }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s == null ? null : s.clip;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			AnimationState old = Find(newName);
			if (old != null) States.Remove(old);
			Add(clip, newName);
		}

		public void RemoveClip(string clipName)
		{
			AnimationState s = Find(clipName);
			if (s != null) States.Remove(s);
		}

		public bool Play() { return m_Animation != null && Play(m_Animation.name); }

		/// <summary>
		/// The mode is dropped: this plays the default clip exactly as Play() does.
		/// </summary>
		public bool Play(PlayMode mode) { return Play(); }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		/// <summary>Starts the named state from its beginning and stops the others.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = Find(animation);
			if (state == null) return false;
			// The mode is not read, so every other state is stopped and rewound, as Unity does for
			// StopAll. With StopSameLayer, Unity stops only the states on the played state's
			// layer, and this stub has no layers.
			foreach (AnimationState s in States) if (s != state) { s.m_Playing = false; s.time = 0f; }
			state.time = 0f;
			state.m_Playing = true;
			return true;
		}

		/// <summary>
		/// Neither overload blends: both switch at once as Play does. Unity fades the weights over
		/// fadeLength, which is 0.3 seconds when not given.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }

		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop()
		{
			foreach (AnimationState s in States) { s.m_Playing = false; s.time = 0f; }
		}

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null) { s.m_Playing = false; s.time = 0f; }
		}

		public void Rewind() { foreach (AnimationState s in States) s.time = 0f; }

		/// <summary>
		/// Empty here: nothing is animated. Unity applies the current state of each clip to the
		/// object at once.
		/// </summary>
		public void Sample() { }

		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

		private void OnEnable()
		{
			if (m_PlayAutomatically && m_Animation != null && !isPlaying) Play();
		}

		private void Update()
		{
			foreach (AnimationState s in States)
			{
				if (!s.m_Playing) continue;
				s.time += Time.deltaTime * s.speed;
				if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) continue;
				if (s.wrapMode == WrapMode.ClampForever) { if (s.time > s.length) s.time = s.length; continue; }
				if (s.time >= s.length || s.time < 0f) { s.m_Playing = false; s.time = 0f; }
			}
		}
	}

	public struct AnimatorStateInfo
	{
		private int m_FullPath;
		private int m_Name;
		private float m_Length;
		private float m_NormalizedTime;
		private float m_Speed;
		private bool m_Loop;

		internal AnimatorStateInfo(int hash, float length, float normalizedTime, float speed, bool loop)
		{
			// fullPathHash gets the short-name hash, whereas Unity hashes the layer-qualified path
			// such as "Base Layer.Name". So IsName here matches only the bare state name.
			m_FullPath = hash; m_Name = hash; m_Length = length; m_NormalizedTime = normalizedTime; m_Speed = speed; m_Loop = loop;
		}

		public int fullPathHash { get { return m_FullPath; } }
		public int shortNameHash { get { return m_Name; } }
		public int nameHash { get { return m_Name; } }
		public float length { get { return m_Length; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float speed { get { return m_Speed; } }
		public bool loop { get { return m_Loop; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == m_Name; }
	}

	public struct AnimatorClipInfo
	{
		private AnimationClip m_Clip;
		private float m_Weight;

		internal AnimatorClipInfo(AnimationClip clip, float weight) { m_Clip = clip; m_Weight = weight; }

		public AnimationClip clip { get { return m_Clip; } }
		public float weight { get { return m_Weight; } }
	}

	/// <summary>
	/// An Animator without a state machine: its states are its clips (the first is the default),
	/// named by the clip names. Parameters are kept; the current state's time advances by scaled
	/// time times speed while the Animator is enabled.
	/// </summary>
	public class Animator : Behaviour
	{
		[SerializeField] private AnimationClip[] m_Clips = new AnimationClip[0];

		private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
		private int m_State;
		private AnimationClip m_Current;
		private float m_Time;
		private bool m_HasState;

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }

		/// <summary>The clips standing for the controller's states (set in a view or from code).</summary>
		public AnimationClip[] clips { get { return m_Clips; } set { m_Clips = value ?? new AnimationClip[0]; m_HasState = false; } }

		public static int StringToHash(string name)
		{
			// FNV-1a over UTF-8: stable across runs (string.GetHashCode is not).
			uint h = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty)) { h ^= b; h *= 16777619; }
			return (int)h;
		}

		private void EnsureState()
		{
			if (m_HasState) return;
			m_HasState = true;
			m_Current = m_Clips.Length > 0 ? m_Clips[0] : null;
			m_State = StringToHash(m_Current != null ? m_Current.name : "Default");
			m_Time = 0f;
		}

		/// <summary>
		/// Any name is accepted and stored, since there are no controller parameters to check
		/// against. A name never set, or set with another type, reads as false or 0 here with no
		/// message, where Unity warns that the parameter does not exist.
		/// </summary>
		public void SetBool(string name, bool value) { m_Parameters[name] = value; }
		public bool GetBool(string name) { return m_Parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetInteger(string name, int value) { m_Parameters[name] = value; }
		public int GetInteger(string name) { return m_Parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { m_Parameters[name] = value; }
		public float GetFloat(string name) { return m_Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		/// <summary>
		/// A trigger stays set until ResetTrigger, because no transition here consumes it as
		/// Unity's state machine does.
		/// </summary>
		public void SetTrigger(string name) { m_Parameters[name] = true; }
		public void ResetTrigger(string name) { m_Parameters.Remove(name); }

		public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }

		/// <summary>Switches to the state (a clip whose name hashes to it), at normalizedTime if given.</summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			EnsureState();
			if (stateNameHash != m_State)
			{
				AnimationClip found = null;
				foreach (AnimationClip c in m_Clips) if (c != null && StringToHash(c.name) == stateNameHash) { found = c; break; }
				if (found == null && m_Clips.Length > 0) { Debug.LogWarning("Animator.Play: state not found on " + name); return; }
				m_Current = found;
				m_State = stateNameHash;
				m_Time = 0f;
			}
			if (!float.IsNegativeInfinity(normalizedTime)) m_Time = normalizedTime * CurrentLength;
		}

		private float CurrentLength { get { return m_Current == null ? 0f : m_Current.length; } }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			EnsureState();
			float length = CurrentLength;
			return new AnimatorStateInfo(m_State, length, length > 0f ? m_Time / length : 0f, speed, m_Current != null && m_Current.isLooping);
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			EnsureState();
			return m_Current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(m_Current, 1f) };
		}

		public void Rebind() { m_HasState = false; EnsureState(); }

		private void Update()
		{
			EnsureState();
			m_Time += Time.deltaTime * speed;
		}
	}
}
