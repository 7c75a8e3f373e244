/*
 * Drives a pooled visual effect made of particle systems, legacy Animations, Animators and trails,
 * and handles playing it, timing it out and stopping it. Init gathers the child components and
 * works out a lifetime and a loop flag. Play restarts every source and starts a countdown that
 * Update advances with the shared TimerComponent's deltaTime. When the countdown ends, the effect
 * is released through _StopSFX, which fires OnDetach and then either destroys the object or hands
 * it back to SFXManager's pool. The private state machine and the continuePlay flag let an effect
 * that was disabled with its parent pick up again when it is re-enabled.
 */
using UnityEngine;

public class GameSFX : MonoBehaviour {
	/// <summary>
	/// When set, an expired countdown in Update calls Stop and releases the effect at once. When
	/// clear, it calls StopNotImmediate and waits until no visible particles remain.
	/// </summary>
	public bool cantStopNotImmediate;

	private enum EState {
		None,
		Playing,
		Stop,
		StopNotImmediate
	}

	private EState _eState;
	private TimerComponent m_timer;

	/// <summary>
	/// Chooses in _StopSFX between destroying the GameObject and deactivating it for reuse through
	/// SFXManager's pool.
	/// </summary>
	public bool m_DestoryWhenStop = false;


	[SerializeField]
	private ParticleSystem[] m_ParticleSystems;

	[SerializeField]
	private Animation[] m_Animations;

	[SerializeField]
	private Animator[] m_Animators;

	[SerializeField]
	private TrailRenderer[] m_trails;

	/// <summary>
	/// The template duration, filled in by Init from CalculateLifeTime. Play copies it into
	/// m_LifeTime, which is the value Update counts down.
	/// </summary>
	[SerializeField]
	private float lifeTime;
	public bool loop = false;

	[SerializeField]
	private float m_LifeTime = 1f;

	private string cachedName = string.Empty;
	public string Name {
		get {
			if (string.IsNullOrEmpty(cachedName)) {
				cachedName = this.gameObject.name;
			}
			return cachedName;
		}
		set {
			cachedName = value;
		}
	}

	/// <summary>
	/// Each state change clears continuePlay, so any pending resume from OnDisable is dropped once
	/// the effect is played, stopped or detached.
	/// </summary>
	private EState eState {
		get {
			return _eState;
		}

		set {
			continuePlay = false;
			_eState = value;
		}
	}

	/// <summary>
	/// Applies the timer's Speed to each particle system's simulation speed, to the state of each
	/// Animation's default clip, and to each Animator that is active in the hierarchy. It runs on
	/// onChangeSpeed and once in Play.
	/// </summary>
	void ResetPlaySpeed(){
		float speed = m_timer.Speed;
		foreach (ParticleSystem main in m_ParticleSystems) {
			if (main == null) {
				continue;
			}

			ParticleSystem.MainModule p = main.main;
			p.simulationSpeed = speed;
		}
		foreach (Animation main in m_Animations) {
			if (null == main) {
				continue;
			}
			if (null == main.clip) {
				continue;
			}
			if (null == main[main.clip.name]) {
				continue;
			}
				
			main[main.clip.name].speed = speed;
		}
		foreach (Animator main in m_Animators) {
			if (main == null || !main.gameObject.activeInHierarchy) {
				continue;
			}

			main.speed = speed;
		}
	}


	public TimerComponent timer {
		get {
			return m_timer;
		}
		set {
			// Moves the onChangeSpeed subscription from the old timer to the new one, so
			// ResetPlaySpeed is registered only with the current timer.
			if (m_timer != value) {
				if (null != m_timer) {
					m_timer.onChangeSpeed -= ResetPlaySpeed;
				}
				m_timer = value;
				m_timer.onChangeSpeed += ResetPlaySpeed;
			}
		}
	}

	/// <summary>
	/// Returns true as soon as one looping source is found. A looping effect skips the countdown in
	/// Update and ends only through Stop or StopNotImmediate.
	/// </summary>
	bool CheckLoop () {
		foreach (ParticleSystem main in m_ParticleSystems) {
			if (main == null) {
				continue;
			}
			if (main.main.loop) {
				return true;
			}
		}
		foreach (Animation main in m_Animations) {
			if (null == main) {
				continue;
			}
			if (null == main.clip) {
				continue;
			}
			if (main.clip.wrapMode == WrapMode.Loop) {
				return true;
			}
		}
		foreach (Animator main in m_Animators) {
			if (main == null || !main.gameObject.activeInHierarchy) {
				continue;
			}
			Animation a = main.gameObject.GetComponent<Animation>();
			if (null == a) {
				continue;
			}
			if (a.wrapMode == WrapMode.Loop) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Takes the longest duration across all sources. For example, a particle system with a 0.5
	/// start delay and a 2 duration gives 2.5, which beats a 1.8 animation clip. With no usable
	/// source the result is 0.
	/// </summary>
	float CalculateLifeTime () {
		float value = 0f;
		foreach (ParticleSystem main in m_ParticleSystems) {
			if (main == null) {
				continue;
			}

			ParticleSystem.MainModule p = main.main;
			float t = p.startDelayMultiplier + p.duration;
			if (value < t) {
				value = t;
			}
		}
		foreach (Animation main in m_Animations) {
			if (null == main) {
				continue;
			}
			if (null == main.clip) {
				continue;
			}
			if (null == main[main.clip.name]) {
				continue;
			}
			float t = main[main.clip.name].length;
			if (value < t) {
				value = t;
			}
		}
		foreach (Animator main in m_Animators) {
			if (main == null || !main.gameObject.activeInHierarchy) {
				continue;
			}
			// An Animator whose object also has an Animation component uses its current state
			// length. Otherwise the longest clip in layer 0's current clip info is used.
			Animation a = main.gameObject.GetComponent<Animation>();
			if (null == a) {
				float length = currentClipLength(main);
				if (value < length) {
					value = length;
				}
			} else {
				float length = main.GetCurrentAnimatorStateInfo (0).length;
				if (value < length) {
					value = length;
				}
			}
		}
		return value;

	}
	float currentClipLength (Animator m_Animator) {
		float length = 0;
		AnimatorClipInfo[] info = m_Animator.GetCurrentAnimatorClipInfo(0);
		for(int i = 0, j = info.Length; i < j; i++)
			if (length < info[i].clip.length)
				length = info[i].clip.length;
		return length;
	}
	public ParticleSystem[] GetParticles () {
		return m_ParticleSystems;
	}

	public float LifeTime {
		get {
			return m_LifeTime;
		}
	}

	[ContextMenu("Editor Init")]
	public void Init () {
		// Passing true also collects inactive children. Turning off playOnAwake keeps the
		// particles idle until _Play starts them.
		m_ParticleSystems = GetComponentsInChildren<ParticleSystem>(true);
		m_Animations = GetComponentsInChildren<Animation>(true);
		m_Animators = GetComponentsInChildren<Animator>(true);
		m_trails = GetComponentsInChildren<TrailRenderer>(true);
		lifeTime = CalculateLifeTime();
		loop = CheckLoop();
		foreach (ParticleSystem main in m_ParticleSystems) {
			if (main == null) {
				continue;
			}

			ParticleSystem.MainModule p = main.main;
			p.playOnAwake = false;
		}
	}

	public Transform attachedTransform;
	/// <summary>
	/// The object follows attachedTransform each frame. The countdown uses the timer's deltaTime,
	/// so a slower timer stretches the effect's real lifetime.
	/// </summary>
	void Update () {
		if (attachedTransform != null) {
			transform.position = attachedTransform.position;
		}
		switch (eState) {
			case EState.Playing:
				if (loop) break;
				m_LifeTime -= m_timer.deltaTime;
				if (m_LifeTime <= 0f) {
				if (cantStopNotImmediate) {
					Stop ();
				} else {
						StopNotImmediate ();
					
				}
				}
				break;
			case EState.StopNotImmediate:
				// Release waits while any particle system is both playing and visible to some
				// camera; systems that are off-screen do not hold the effect.
				bool havePlaying = false;
				foreach (ParticleSystem main in m_ParticleSystems) {
					if (main == null) {
						continue;
					}
					if (main.isPlaying && main.GetComponent<Renderer>().isVisible) {
						havePlaying = true;
						break;
					}
				}
				if (havePlaying) {
				} else {
					_StopSFX();
				}
				break;
		}
	}
	void _Play () {
		foreach (ParticleSystem main in m_ParticleSystems) {
			if (main == null) {
				continue;
			}
			ParticleSystem.EmissionModule e = main.emission;
			if (e.enabled) {
				e.enabled = false;
				e.enabled = true;
			}
			// Clear(false) and Play(false) act on this system alone, because child systems are
			// already in the array themselves.
			main.Clear(false);
			main.Play(false);
		}
		foreach (Animation main in m_Animations) {
			if (main == null) {
				continue;
			}
			main.Play();
		}
		foreach (Animator main in m_Animators) {
			if (main == null || !main.gameObject.activeInHierarchy) {
				continue;
			}
			// The Animator is re-enabled because _Stop disables it, and its current layer-0 state
			// restarts from normalized time 0.
			main.enabled = true;
			AnimatorStateInfo s = main.GetCurrentAnimatorStateInfo(0);
			main.Play(s.fullPathHash, 0, 0);
		}

		// Trails are cleared so that a reused effect does not draw a streak from where it was
		// before.
		foreach (TrailRenderer main in m_trails) {
			if (main != null) {
				main.Clear ();
			}

		}
	}
	public  void Play () {
		// The state is set first so continuePlay is already false when SetActive triggers
		// OnEnable, which keeps _Play from running twice. Activating before _Play matters because
		// _Play skips Animators that are inactive in the hierarchy.
		eState = EState.Playing;
		gameObject.SetActive(true);
		ResetPlaySpeed();
		_Play();
		m_LifeTime = lifeTime;
	}
	public void ContinuePlay () {
		if (eState == EState.Playing) {
			_Play();
		}

	}
	void _Stop () {
		foreach (ParticleSystem main in m_ParticleSystems) {
			if (main == null) {
				continue;
			}
			main.Stop(false);
		}
		foreach (Animation main in m_Animations) {
			if (main == null) {
				continue;
			}
			main.Stop();
		}
		foreach (Animator main in m_Animators) {
			if (main == null || !main.gameObject.activeInHierarchy) {
				continue;
			}
			main.enabled = false;
		}
	}
	/// <summary>
	/// Works from Playing or StopNotImmediate. It halts all sources and releases the effect
	/// straight away.
	/// </summary>
	public void Stop () {
		if (!CanStop) return;
		eState = EState.Stop;
		_Stop();
		_StopSFX();
	}
	/// <summary>
	/// Works only from Playing. It halts emission and animation but leaves live particles to
	/// finish, and Update releases the effect once none of them is visible.
	/// </summary>
	public void StopNotImmediate () {
		if (!CanStopNotImmediate) return;
		eState = EState.StopNotImmediate;
		_Stop();
	}

	/// <summary>
	/// Resets the state to None and drops the follow target. OnDetach is invoked once and then
	/// cleared, so a handler does not fire again when the object is reused.
	/// </summary>
	public void Detach () {
		eState = EState.None;
		attachedTransform = null;
		if (OnDetach != null) {
			OnDetach(this);
			OnDetach = null;
		}
		continuePlay = false;
	}
	private void _StopSFX () {
		Detach();
		if (m_DestoryWhenStop) {
			Destroy (gameObject);
			return;
		}
		gameObject.SetActive(false);
		SFXManager.Instance.ReturnToPool(this);
	}

	bool CanStop {
		get {
			return eState == EState.Playing || eState == EState.StopNotImmediate;
		}
	}

	bool CanStopNotImmediate {
		get {
			return eState == EState.Playing;
		}
	}

	void OnEnable () {
		if (null != m_timer) {
			m_timer.onChangeSpeed += ResetPlaySpeed;
		}
		if (!continuePlay) {
			return;
		}
		continuePlay = false;
		_Play();
	}

	void OnDisable () {
		if (null != m_timer) {
			m_timer.onChangeSpeed -= ResetPlaySpeed;
		}
		// A disable that comes from a parent leaves activeSelf true. In that case a playing effect
		// marks continuePlay so OnEnable can replay it, while a direct SetActive(false) does not
		// resume.
		if (!gameObject.activeSelf) {
			return;
		}
		if (eState != EState.Playing) {
			return;
		}
		continuePlay = true;
	}

	private bool continuePlay = false;
	/// <summary>
	/// Set by the user of the effect and consumed by Detach.
	/// </summary>
	public System.Action<GameSFX> OnDetach;
}
