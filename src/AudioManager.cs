/*
 * Plays and tracks audio clips in three categories (background music, effects and interface), each
 * with its own stored volume, mute flag and load folder. Awake builds a fixed pool of objects that
 * each carry an AudioSource. Play goes through CreateAudio, which maps a short name to a folder
 * path, loads the clip, takes a pooled object and records it in lifeAudios and lifeKeys until
 * ReturnToPool or a release call hands it back. Volume changes are pushed to every recorded object
 * of a category. The PlayMusic component starts a background track on one chosen lifecycle event.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Per-clip settings edited in the Inspector; the tooltip marks the 0–1 fade-out as meant for
/// background music only.
/// </summary>
[System.Serializable]
public class AudioInformation
{
	public string m_AudioName = string.Empty;
    public AudioManager.CategoryType m_AudioType = AudioManager.CategoryType.Sound;
	public bool m_AudioLoop = false;
	[Tooltip("BackgroundOnly")]
    [Range(0f, 1f)]
	public float m_FadeOut = 0f;
}

public class AudioManager : Singleton<AudioManager>
{
	/// <summary>
	/// For each category, maps the name given to Play or Preload to its load path (folder prefix
	/// plus name); entries are added on first use and never removed.
	/// </summary>
	private Dictionary<string, string>[] audioPathMaps = new Dictionary<string, string>[(int)CategoryType.COUNT];
	/// <summary>
	/// For each category, maps a clip name to the objects taken from the pool for it; IsPlaying,
	/// Get, Stop and the volume setter all read these lists.
	/// </summary>
	private Dictionary<string, List<AudioObject>>[] lifeAudios = new Dictionary<string, List<AudioObject>>[(int)CategoryType.COUNT];		// Currently play audios
	/// <summary>
	/// For each category, one name entry is added per object created, so a name appears once for
	/// each live copy; SetCategoryVolumes looks every entry up in lifeAudios, so the two must stay
	/// in step.
	/// </summary>
	private BetterList<string>[] lifeKeys;
	private SimplePool<AudioObject> audioPool;		// Pool for reuse AudioObject
	[SerializeField]
	[GUIEnumName(typeof(CategoryType), typeof(float))]
	private float[] categoryVolumes = new float[(int)CategoryType.COUNT];		// volumes for 3 types of Audio

	[GUIEnumName(typeof(CategoryType), typeof(bool))]
	public bool[] Mutes = new bool[(int)CategoryType.COUNT];
    /// <summary>
    /// Serves as the per-clip cap in CreateAudio and also sizes the pool in Awake, so it must be
    /// set before Awake runs.
    /// </summary>
    public int CategoryMaxCount = 8;
    public bool ShowDebugLog;

	/// <summary>
	/// Indexed by (int)CategoryType, so the order has to match Background, Sound, UI.
	/// </summary>
	private static readonly string[] CategoryPaths = new string[] {
		"Sounds/BGM/",
		"Sounds/SE/",
		"Sounds/UI/"
	};

	public enum CategoryType
	{
		Background = 0,
		Sound = 1,
		UI = 2,
		/// <summary>
		/// A sentinel that sizes the per-category arrays; the public methods reject it or return
		/// early.
		/// </summary>
		COUNT
	}

	#region Initialization
	private GameObject inactivatedObjects;
	public GameObject InactivatedObjects
	{
		get
		{
			// Created lazily and set inactive, so any object placed under it is inactive in the
			// hierarchy.
			if (inactivatedObjects == null)
			{
				inactivatedObjects = new GameObject("AudioPool");
				inactivatedObjects.transform.parent = transform;
				inactivatedObjects.transform.localPosition = Vector3.zero;
				inactivatedObjects.transform.localRotation = Quaternion.identity;
				inactivatedObjects.transform.localScale = Vector3.one;
				inactivatedObjects.SetActive(false);
			}
			return inactivatedObjects;
		}
	}
	void Awake()
	{
		// The other per-category arrays come from field initializers, but every slot is filled
		// here, so no method works before Awake.
		lifeKeys = new BetterList<string>[(int)CategoryType.COUNT];
		// Initialization
		for (int i = 0, count = lifeAudios.Length; i < count; i++)
		{
			lifeAudios[i] = new Dictionary<string, List<AudioObject>>();
			audioPathMaps[i] = new Dictionary<string, string>();
			lifeKeys[i] = new BetterList<string>();
			// This overwrites any volumes set in the Inspector.
			categoryVolumes[i] = 1;
		}

		// With CategoryMaxCount 8 and three categories, the pool is 8 * 3 + 2 = 26 objects.
		int poolCount = CategoryMaxCount * lifeAudios.Length + 2;
		audioPool = new SimplePool<AudioObject>(poolCount, InactivatedObjects, delegate (AudioObject obj) { Destroy(obj); });
		for (int i = 0; i < poolCount; i++)
		{
            GameObject gobj = new GameObject(string.Format("AudioObject{0}", i));
			AudioObject aObj = gobj.AddComponent<AudioObject>();
			AudioSource source = gobj.AddComponent<AudioSource>();
			// The callback reads aObj.type and aObj.keyName when it runs, so it returns the object
			// under whatever clip it was last initialized with.
			aObj.SetAudio(this, source, delegate { ReturnToPool(aObj, aObj.type, aObj.keyName); });
			audioPool.AddNew(aObj);
		}
	}

	public void ApplyFromSetting(float bgm, float sound)
	{
		SetCategoryVolumes(CategoryType.Background, bgm);
		SetCategoryVolumes(CategoryType.Sound, sound);
		// The UI category follows the sound setting; it has no separate value.
		SetCategoryVolumes(CategoryType.UI, sound);

	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion

	#region Volume
	public float CategoryVolumes(CategoryType type)
	{
		// COUNT returns 0 instead of indexing past the end of the array.
		return type == CategoryType.COUNT ? 0 : categoryVolumes[(int)type];
	}

	public void SetCategoryVolumes(CategoryType type, float value)
	{
		// The real value is stored before the mute check, so a muted category keeps its level for
		// later Play calls.
		categoryVolumes[(int)type] = value;
		if (Mutes[(int)type])
		{
			value = 0;
		}
		// A name with three live copies is visited three times, and each visit sets the same whole
		// list.
		for (int i = 0, max = lifeKeys[(int)type].size; i < max; i++)
		{
			var list = lifeAudios[(int)type][lifeKeys[(int)type][i]];
			for (int j = 0, jmax = list.Count; j < jmax; j++)
			{
				list[j].Volume = value;
			}
		}
	}

	#endregion

	#region Access
	/// <summary>
	/// 创建音效对象，每个AudioClip同时最大支持的数量由CategoryMaxCount决定
	/// </summary>
	/// <param name="Path">路径</param>
	/// <param name="type">Category</param>
	/// <returns></returns>
	private AudioObject CreateAudio(string Path, CategoryType type)
	{
		if (!audioPathMaps[(int)type].ContainsKey(Path))
		{
			audioPathMaps[(int)type].Add(Path, CategoryPaths[(int)type] + Path);
            
		}
		var assetPath = audioPathMaps[(int)type][Path];
        
		// The clip is loaded on every play; if the result is null, control falls through to the
		// warning below.
		AudioClip clip = ModelManager.Instance.Load(assetPath, typeof(AudioClip)) as AudioClip;
		if (clip != null && type != CategoryType.COUNT)
		{
			if (!lifeAudios[(int)type].ContainsKey(Path))
			{
				lifeAudios[(int)type].Add(Path, new List<AudioObject>());
			}
			// 数量达到上限则返回null
			if (lifeAudios[(int)type][Path].Count == CategoryMaxCount)
				return null;
			var aObj = audioPool.GetObject();
			// If the pool has nothing left, aObj is null and control falls through to the same
			// warning as a missing clip.
			if (aObj != null)
			{
				aObj.Initialize(Path, type, clip);
				// This moves the object from under the inactive pool holder to the manager.
				aObj.transform.parent = this.transform;
				lifeAudios[(int)type][Path].Add(aObj);
				lifeKeys[(int)type].Add(Path);
				return aObj;
			}
		}
        // The warning is logged only in debug builds with ShowDebugLog on.
        if(Debug.isDebugBuild && ShowDebugLog)
		    Debug.LogWarningFormat("AudioManager error: Cannot find AudioClip from path {0}", assetPath);
		return null;
	}
    /// <summary>
    /// 预加载声音
    /// </summary>
    /// <param name="Path">资源路径</param>
    /// <param name="type">声音类型</param>
    public void Preload(string Path, CategoryType type)
    {
		// Uses the same path map as CreateAudio, so a later Play of this name resolves to the same
		// asset path.
		if (!audioPathMaps[(int)type].ContainsKey(Path))
		{
			audioPathMaps[(int)type].Add(Path, CategoryPaths[(int)type] + Path);
		}
		var assetPath = audioPathMaps[(int)type][Path];
        Utilities.Load<AudioClip>(assetPath);
    }
    /// <summary>
    /// 释放声音缓存
    /// </summary>
    /// <param name="Path"></param>
    /// <param name="type"></param>
    public void ReleasePath(string Path, CategoryType type)
    {
        // Only names already seen by Preload or CreateAudio have an entry; other names are
        // ignored.
        if (audioPathMaps[(int)type].ContainsKey(Path))
        {
            string keyName = audioPathMaps[(int)type][Path];
            Utilities.RemoveReference(keyName);
        }
    }
	/// <summary>
	/// Reached through the callback set in Awake; it removes one occurrence of the key so that
	/// lifeKeys keeps one entry per live copy.
	/// </summary>
	public void ReturnToPool(AudioObject aObj, CategoryType type, string key)
	{
		audioPool.ReturnToPool(aObj);
		lifeAudios[(int)type][key].Remove(aObj);
            lifeKeys[(int)type].Remove(key);

	}
	/// <summary>
	/// 停止某个分类的声音
	/// </summary>
	/// <param name="category">类型</param>
	public void StopCategory(CategoryType type)
	{
		if (type >= CategoryType.COUNT)
			return;

		var dic = lifeAudios[(int)type];
		foreach (var kv in dic.Values)
		{
			for (int i = 0, max = kv.Count; i < max; i++)
			{
				kv[i].Stop();
			}
		}
	}
	/// <summary>
	/// 释放某个分类的声音
	/// </summary>
	/// <param name="type">类型</param>
	public void ReleaseCategoryClip(CategoryType type)
	{
		if (type >= CategoryType.COUNT)
			return;
		var dic = lifeAudios[(int)type];

		foreach (var kv in dic.Values)
		{
			for (int i = 0, max = kv.Count; i < max; i++)
			{
				// Every copy goes straight back to the pool without going through ReturnToPool,
				// which is why both maps are cleared just after.
				audioPool.ReturnToPool(kv[i]);
			}
		}

		lifeAudios[(int)type].Clear();
        // Clearing lifeKeys as well stops SetCategoryVolumes from looking up names that are no
        // longer in lifeAudios.
        lifeKeys[(int)type].Clear();// 必须要清空
	}
	/// <summary>
	/// 释放所有分类的声音
	/// </summary>
	public void ReleaseAllCategory()
	{
		for (int i = 0, max = (int)CategoryType.COUNT; i < max; i++)
		{
			ReleaseCategoryClip((CategoryType)i);
		}
	}

	/// <summary>
	/// 检查指定声音是否加载并且正在某个分类中
	/// </summary>
	/// <param name="Path">声音文件路径</param>
	/// <param name="type">类型</param>
	/// <returns></returns>
	public bool IsPlaying(string Path)
	{
		// Returns true if any category has a live copy of this name.
		for (int i = 0, max = (int)CategoryType.COUNT; i < max; i++)
		{
			if (IsPlaying(Path, (CategoryType)i))
				return true;
		}
		return false;
	}
	/// <summary>
	/// 检查指定声音是否加载并且正在某个分类中
	/// </summary>
	/// <param name="Path">声音文件路径</param>
	/// <param name="type">类型</param>
	/// <returns></returns>
	public bool IsPlaying(string Path, CategoryType type)
	{
		if (type >= CategoryType.COUNT)
			return false;

		if (lifeAudios[(int)type].ContainsKey(Path))
		{
			// The list stays in the map after its last copy returns, so an empty list counts as
			// not playing.
			return lifeAudios[(int)type][Path].Count > 0;
		}
		return false;
	}
  
    #endregion

	#region Play
	/// <summary>
	/// 播放声音
	/// </summary>
	/// <param name="path"></param>
	/// <param name="type"></param>
	/// <param name="options"></param>
	/// <returns></returns>
	public AudioObject Play(string path, CategoryType type, PlayAudioOptions options = PlayAudioOptions.None)
	{
		// Plays once, with no delay and full distance volume.
		return Play(path, type, false, 0, options);
	}
	/// <summary>
	/// 播放声音
	/// </summary>
	/// <param name="path"></param>
	/// <param name="type"></param>
	/// <param name="loop"></param>
	/// <param name="delay"></param>
	/// <param name="options"></param>
	/// <returns></returns>
	public AudioObject Play(string path, CategoryType type, bool loop, float delay, PlayAudioOptions options = PlayAudioOptions.None, float distMul = -1)
	{
        // A distMul of 0 creates nothing and returns null; the default of -1 means full volume.
        if (distMul == 0)
            return null;

		// StopSame stops existing copies with no fade before starting a new one, while IgnoreSame
		// returns null if any copy is live.
		if (options == PlayAudioOptions.StopSame)
		{
			if (IsPlaying(path, type))
			{
				Stop(path, type, 0f);
			}
		}
		else if (options == PlayAudioOptions.IgnoreSame)
		{
			if (IsPlaying(path, type))
			{
				return null;
			}
		}

        if (!string.IsNullOrEmpty(path) && type < CategoryType.COUNT)
        {
            AudioObject audio = CreateAudio(path, type);
            if (audio != null)
            {
                // The multiplier is clamped to 0..1, so a category volume of 0.8 with distMul 0.5
                // gives 0.4, and distMul 3 gives 0.8.
                float vol = categoryVolumes[(int)type] * Mathf.Clamp01( distMul == -1 ? 1 : distMul);
                if (Mutes[(int)type])
                {
                    vol = 0;
                }
                audio.Volume = vol;
				// A positive delay selects FadeType.After and passes the delay as its time.
				audio.Play(loop ? AudioObject.PlayType.Loop : AudioObject.PlayType.Once,
					          delay <= 0f ? AudioObject.FadeType.None : AudioObject.FadeType.After, delay);
                if (Debug.isDebugBuild && ShowDebugLog)
                    Debug.LogFormat("Play audio at path: {0}", path);

                return audio;
            }
        }
		return null;
	}
	/// <summary>
	/// 播放音乐， 默认情况下会将其他的音乐强制关闭
	/// </summary>
	/// <param name="path">文件名</param>
	/// <param name="loop">循环</param>
	/// <param name="fadeOut">渐出时间</param>
	/// <param name="delay">延迟播放时间</param>
	/// <returns>AudioObject</returns>
	public AudioObject PlayMusic(string path, bool loop, float fadeOut = 0, float delay = 0)
	{
		// Every current background copy is stopped with the given fade before the new track
		// starts.
		StopAll(CategoryType.Background, fadeOut);
		return Play(path, CategoryType.Background, loop, delay);
	}

	/// <summary>
	/// 播放需要释放的音效，如 UI 音效
	/// </summary>
	/// <param name="path">路径</param>
	/// <param name="type">AudioCategory</param>
	/// <returns></returns>
	public AudioObject PlayOneShot(string path, CategoryType type)
	{
		return Play(path, type, PlayAudioOptions.None);
	}

	#endregion 

	#region STOP

	/// <summary>
	/// 停止某个音效的所有AudioObject
	/// </summary>
	/// <param name="Path"></param>
	/// <param name="type"></param>
	public void Stop(string Path, CategoryType type, float fadeOut = 0)
	{
		// An empty path or COUNT does nothing.
		if (!string.IsNullOrEmpty(Path) && type < CategoryType.COUNT)
		{
			if (lifeAudios[(int)type].ContainsKey(Path))
			{
				var list = lifeAudios[(int)type][Path];
				for (int i = 0, max = list.Count; i < max; i++)
				{
					list[i].Stop(fadeOut);
				}
			}
		}
	}
	/// <summary>
	/// 停止某个类型的所有Audio
	/// </summary>
	/// <param name="type">Audio类型</param>
	public void StopAll(CategoryType type, float fadeOut = 0)
	{
		var dic = lifeAudios[(int)type];
		// Passes the same fade time to every recorded copy of every name in the category.
		foreach (var kv in dic)
		{
			for (int i = 0; i < kv.Value.Count; i++)
			{
				kv.Value[i].Stop(fadeOut);
			}
		}
	}
	#endregion



	/// <summary>
	/// 获取正在播放某个音效的某一个AudioObject
	/// </summary>
	/// <param name="Path"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	public AudioObject Get(string Path, CategoryType type)
	{
		if (type < CategoryType.COUNT && lifeAudios[(int)type].ContainsKey(Path) && lifeAudios[(int)type][Path].Count > 0)
		{
			// Lists only grow at the end, so this is the earliest added copy still recorded.
			return lifeAudios[(int)type][Path][0];
		}
		return null;
	}
   
}

/// <summary>
/// Starts a background track through AudioManager.PlayMusic, which first stops the other background
/// music, when the chosen trigger event happens.
/// </summary>
public class PlayMusic : MonoBehaviour
{
    public enum Trigger
    {
        OnStart,
        OnEnable,
        OnDisable,
        OnDestroy,
        /// <summary>
        /// Custom plays only when Play is called from outside.
        /// </summary>
        Custom,
    }
    /// <summary>
    /// Set by OnApplicationQuit, which Unity calls before objects are destroyed on quit, so the
    /// OnDestroy trigger does not start music while the game closes.
    /// </summary>
    private bool applicationQuit;
    public string audioName;
    public Trigger trigger;
    public bool loop = true;
    public float fadeOut = 0.5f;
    /// <summary>
    /// Hidden in the Inspector but still serialized, so the value saved with the object is passed
    /// to PlayMusic.
    /// </summary>
    [HideInInspector]
    public float delay = 0;

    void Start()
    {
        if (trigger == Trigger.OnStart)
            Play();
    }

    public void Play()
    {
        AudioManager.Instance.PlayMusic(audioName, loop, fadeOut, delay);
    }

    void OnEnable()
    {
        if (trigger == Trigger.OnEnable)
        {
            Play();
        }
    }

    void OnApplicationQuit()
    {
        applicationQuit = true;
    }

    void OnDisable()
    {
        if (trigger == Trigger.OnDisable)
        {
            Play();
        }
    }

    void OnDestroy()
    {
        if (!applicationQuit)
        {
            if (trigger == Trigger.OnDestroy)
            {
                Play();
            }
        }
    }
}
