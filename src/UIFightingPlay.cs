/*
 * Plays back a recorded fight as scrolling scene animation. ShowMercenary places the party, then
 * PlayUnitAction and PlayEventAction stage each encounter by index: enemies or event objects tween
 * in, and hits, deaths, revivals, effects and sounds follow. Whichever of the three is called
 * first runs Init, which sets the shared stage scene, its top depth, the start position m_From and
 * the party-front position m_To. Spawned objects, effects and per-frame steps are kept in lists so
 * that Update can drive them and OnHide can return them. Play, Pause and RePlay switch
 * Time.timeScale.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIFightingPlay : MonoBehaviour
{
    public enum Status
    {
        Playing,
        Pause
    }

    private enum SfxType
    {
        sfx_hit,
        sfx_hit_dead,
        sfx_lose,
        sfx_victory,
    }

    private Status m_Status;
    /// <summary>
    /// Lazily cached transform of the enemy-hit tween. Every effect is parented under it, and
    /// OnHide moves the three parents back under it before it destroys the scene.
    /// </summary>
    private Transform MainTra
    {
        get
        {
            if (m_MainTransform == null)
                m_MainTransform = m_EnemyHit.cachedTransform;
            return m_MainTransform;
        }
    }
    private Transform m_MainTransform;
    [SerializeField] private UIGrid m_MercenaryGrid;
    [SerializeField] private Transform m_EnemyParent;
    [SerializeField] private Transform m_EventParent;
    [SerializeField] private GameObject m_SceneControlParent;
    [SerializeField] private TweenScale m_EnemyHit;

    /// <summary>
    /// One entry per party member, in the order of the process's textures. A full OnHide sets it to
    /// null.
    /// </summary>
    private UnitImage[] m_MercenaryUnitImage;
    private SceneControl m_SceneControl;
    /// <summary>
    /// Top render depth reported by the loaded stage. Party, enemy and event depths are counted
    /// down from it.
    /// </summary>
    private int m_HighDepth;
    private bool m_Init;
    /// <summary>
    /// Effects that OnHide must stop. It grows to 12 entries, and a slot is set to null rather than
    /// removed when its effect detaches, so the slot can be reused.
    /// </summary>
    private List<GameSFX> m_TempSfx = new List<GameSFX>(12);
    private readonly string m_SfxPath = "Sfx/";
    private GameSFX PlaySfx(SfxType type, Vector3 pos)
    {
        int poolSize = 6;
        // Victory and defeat effects use a pool of one, all other types a pool of six.
        if (type == SfxType.sfx_victory || type == SfxType.sfx_lose)
        {
            poolSize = 1;
        }
        GameSFX sfx = SFXManager.Instance.Get(m_SfxPath, type.ToString(), poolSize);
        SetSfxObject(sfx, pos);
        return sfx;
    }

    private GameSFX PlaySfx(string file, Vector3 pos, int poolSize = 6, bool addTempSfx = true)
    {
        GameSFX sfx = SFXManager.Instance.Get(m_SfxPath, file, poolSize);
        SetSfxObject(sfx, pos, addTempSfx);
        return sfx;
    }

    /// <summary>
    /// Places the effect at a world position under MainTra at unit scale and records it unless told
    /// not to. It then starts the effect and sets its detach handler to clear the record.
    /// </summary>
    private void SetSfxObject(GameSFX sfx, Vector3 pos, bool addTempSfx = true)
    {
        if (sfx == null)
            return;
        Transform sfxT = sfx.transform;
        sfxT.parent = MainTra;
        sfxT.position = pos;
        sfxT.localScale = Vector3.one;
        if (addTempSfx) AddTempSfx(sfx);
        sfx.Play();
        sfx.OnDetach = OnDetachSfx;
    }

    private void OnDetachSfx(GameSFX gameSfx)
    {
        int index = m_TempSfx.IndexOf(gameSfx);
        if (index != -1)
        {
            // Nulling instead of removing keeps the other entries in place and leaves a slot for
            // AddTempSfx to refill.
            m_TempSfx[index] = null;
        }
    }

    private void AddTempSfx(GameSFX gameSfx)
    {
        List<GameSFX> sfx = m_TempSfx;
        int length = sfx.Count;
        // Below 12 entries the list grows. Once it is full, the first null slot is reused. If no
        // slot is free the effect is not recorded, so OnHide will not stop it.
        if (length < 12)
        {
            sfx.Add(gameSfx);
        }
        else
        {
            for (int i = 0; i < length; i++)
            {
                if (sfx[i] == null)
                {
                    sfx[i] = gameSfx;
                    break;
                }
            }
        }
    }

    private bool m_Win;
    private bool m_IsFinish;

    //回看判定
    private bool m_IsUsingRePlay;
    private AudioManager m_AudioManager;
    public bool IsFinish()
    {
        return m_IsFinish;
    }

    private PaperDollObject GetPaperDoll { get { return DataManager.GetPaperDoll(); } }
    /// <summary>
    /// Enemy and event tweens start at m_From, whose x Init sets to Screen.width. They end at m_To,
    /// whose x UpdateToPosition takes from the front living party member.
    /// </summary>
    private Vector3 m_From = Vector3.zero;
    private Vector3 m_To = Vector3.zero;
    private readonly string[] m_HitArray = new string[] { "Music0_1", "Music0_2", "Music0_3" };
    /// <summary>
    /// Builds the stage scene under m_SceneControlParent and moves the party grid and the enemy and
    /// event parents into its high render-queue folder if the stage has one. The win flag is read
    /// only here, so it changes only after OnHide clears m_Init.
    /// </summary>
    private void Init(FightingProcess fightingProcess)
    {
        m_Init = true;
        GameObject stage = DataManager.GetStagePrefab(fightingProcess.StageName);
        if (stage != null)
        {
            m_SceneControl = NGUITools.AddChild(m_SceneControlParent, stage).GetComponent<SceneControl>();
            m_HighDepth = m_SceneControl.GetHighDepth();
            Transform folder = m_SceneControl.GetHighRenderQFolder();
            if (folder != null)
            {
                SetObjectParent(folder);
            }
        }
        m_Win = fightingProcess.IsWin();

        m_From.x = Screen.width;
        // Added once, before any other handler, so the hit tween resets first and can be replayed
        // on the next hit.
        if (m_EnemyHit.onFinished.Count == 0)
            m_EnemyHit.onFinished.Add(new EventDelegate(() => { m_EnemyHit.ResetToBeginning(); })); //靠add，使得先于其他预设行为
        m_AudioManager = Singleton<AudioManager>.Instance;
    }

    private void SetObjectParent(Transform parent)
    {
        m_MercenaryGrid.transform.parent = parent;
        m_EnemyParent.parent = parent;
        m_EventParent.parent = parent;
    }

    /// <summary>
    /// Scans from the last member backward and takes the local x of the first one still Normal. If
    /// every member is dead, m_To keeps its old x.
    /// </summary>
    private void UpdateToPosition()
    {
        var unitImages = m_MercenaryUnitImage;
        for (int i = unitImages.Length - 1; i >= 0; --i)
        {
            if (unitImages[i].Type == UnitImage.StatusType.Normal)
            {
                m_To.x = unitImages[i].transform.localPosition.x;
                break; 
            }
        }
    }

    public void ShowMercenary(FightingProcess fightingProcess)
    {
        if (!m_Init)
        {
            Init(fightingProcess);
        }
        //雇兵立绘路径
        Texture[] textures = fightingProcess.GetMercenaryTexture();
        //武器立绘路径
        bool[] specialWeapon = null;
        Texture[] weapons = fightingProcess.GetWeaponTexture(out specialWeapon);
        PaperDoll.TransformRecord[] positions = fightingProcess.GetWeaponTransform();

        int length = textures.Length;

        m_MercenaryUnitImage = new UnitImage[length];
        for (int i = 0; i < length; ++i)
        {
            UnitImage unitImage = GetPool<UnitImage>.Get(8);
            // texture, weapon, position and special arrays are indexed together and must all have
            // at least textures.Length entries.
            unitImage.SetData(textures[i], weapons[i], positions[i], specialWeapon[i]);
            // Depth rises with index. With 4 members, member 0 gets m_HighDepth-4 and member 3
            // gets m_HighDepth-1, so later members draw on top.
            unitImage.SetDepth(m_HighDepth - (length - i));
            Transform unitImageT = unitImage.transform;
            unitImageT.parent = m_MercenaryGrid.transform;
            m_MercenaryUnitImage[i] = unitImage;
            m_MercenaryGrid.Reposition();

            SetTextureTransform(textures[i].name, unitImage.UnitTransform);

            bool overTimeStatus = fightingProcess.ConfirmOverTime;
            Action runAction = () => 
            {
                unitImage.PlayAnimation(UnitImage.AnimationType.player_run, null);
            };
            // When the process is flagged over time, the entry animation is skipped and members
            // start running at once. Otherwise player_in plays first and runAction follows it,
            // with AddOnUpdate given the animation's per-frame step so Update drives it.
            if (!overTimeStatus)
            {
                unitImage.PlayAnimation(UnitImage.AnimationType.player_in, runAction, AddOnUpdate);
            }
            else
            {
                runAction();
            }
        }
        UpdateToPosition();
    }

    /// <summary>
    /// Per-frame steps, each returning false when finished. m_OnUpdateCount follows the list, so
    /// steps added while Update runs are run in the same frame.
    /// </summary>
    private List<BreakUpdate> m_OnUpdate = new List<BreakUpdate>(64);
    private int m_OnUpdateCount;
    private void AddOnUpdate(BreakUpdate action)
    {
        if (action != null)
        {
            m_OnUpdate.Add(action);
            ++m_OnUpdateCount;
        }
    }

    private void RemoveOnUpdate(BreakUpdate action)
    {
        if (m_OnUpdate.Remove(action))
        {
           --m_OnUpdateCount;
        }
    }

    private List<ScenesObject> m_TempScenesObject = new List<ScenesObject>();
    private void Update()
    {
        // The scene advances only while Playing, but the steps below run in any status.
        if (m_SceneControl != null && StatusType == Status.Playing)
            m_SceneControl.UpdatePlay();
        // The bound is re-read on each pass. A finished step is removed and i stepped back, so the
        // step that shifts into its slot is not skipped.
        for (int i = 0; i < m_OnUpdateCount; i++)
        {
            BreakUpdate updateFunc = m_OnUpdate[i];
            if (!updateFunc())
            {
                RemoveOnUpdate(updateFunc);
                --i;
            }
        }
    }

    public void PlayUnitAction(FightingProcess fightingProcess, int index)
    {
        if (!m_Init)
        {
            Init(fightingProcess);
        }

        // Staging the last fight marks the playback finished, which from then on keeps Pause from
        // setting timeScale to 0.
        int lastFightingIndex = fightingProcess.FightingCount() - 1;
        var isLastFighting = lastFightingIndex == index;
        if (isLastFighting)
        {
            m_IsFinish = true;
        }

        // Runs when the enemies have arrived and applies the fight's survival results. Newly dead
        // members play player_dead and are hidden, and dead members who now survive reappear with
        // player_in and then run. m_To is recomputed if anything changed, and without survival
        // data nothing happens.
        Action mercenaryAction = () => 
        {
            var mercenarySurvive = fightingProcess.GetMercenarySurvive(index);
            if (!mercenarySurvive.HasValue)
            {
                return;
            }

            var survive = mercenarySurvive.Value.m_Survive;
            int length = survive.Length;
            bool hpChange = false;
            // Survival entries map to party members by index, so the result can be no longer than
            // the party.
            for (int i = 0; i < length; ++i)
            {
                var unitImage = m_MercenaryUnitImage[i];
                var type = UnitImage.StatusType.Normal;
                if (survive[i] == FightingProcess.MercenarySurvive.Type.Death && unitImage.Type == type)
                {
                    unitImage.PlayAnimation(UnitImage.AnimationType.player_dead, () =>
                    {
                        unitImage.gameObject.SetActive(false);
                    }, AddOnUpdate); 
                    hpChange = true;
                }
                else if(survive[i] != FightingProcess.MercenarySurvive.Type.Death && unitImage.Type == UnitImage.StatusType.Dead)
                {
                    unitImage.gameObject.SetActive(true);
                    unitImage.PlayAnimation(UnitImage.AnimationType.player_in, () =>
                    {
                        unitImage.PlayAnimation(UnitImage.AnimationType.player_run, null);
                    }, AddOnUpdate);
                    hpChange = true;
                }
            }

            if (hpChange)
                UpdateToPosition();
        };

        List<Texture> monsterTextures = fightingProcess.GetEnemyTexture(index);
        int length = monsterTextures.Count;
        // Each enemy starts 0.3 s after the one before it, for example the third one (i = 2) after
        // 0.6 s.
        for (int i = 0; i < length; ++i)
        {
            //怪物图片
            UnitImage unitImage = GetPool<UnitImage>.Get(8);
            unitImage.SetData(monsterTextures[i]);
            // Depth falls with index. With 3 enemies they get m_HighDepth-3, -4 and -5, so earlier
            // enemies draw over later ones.
            unitImage.SetDepth(m_HighDepth - length - i);
            Transform unitTransform = unitImage.transform;
            unitTransform.parent = m_EnemyParent;
            unitTransform.localScale = Vector3.one;
            string textureName = monsterTextures[i].name;
            int indexT = i;

            SetTextureTransform(textureName, unitImage.UnitTransform);

            // In a lost final fight the enemies stop 250 apart from m_To (i = 2 stops at m_To.x +
            // 500) and play their victory pose instead of dying.
            if (isLastFighting && !m_Win)
            {
                Vector3 toT = m_To;
                toT.x += indexT * 250;
                unitImage.NextTweenPos(m_From, toT, () => { unitImage.PlayAnimation(UnitImage.AnimationType.player_victory, null); }, indexT * 0.3f);

                if (indexT == length - 1)
                {
                    // Fires after the last enemy's tween duration. It plays the defeat effect and
                    // sound, applies the party's deaths, then pauses. The null check makes it do
                    // nothing if a full OnHide has already released the party.
                    Singleton<TimerManager>.Instance.AddTimeEvent(unitImage.TweenPositionDuration, () =>
                    {
                        if (m_MercenaryUnitImage == null)
                            return;

                        PlaySfx(SfxType.sfx_lose, m_EnemyHit.transform.position);
                        m_AudioManager.Play("Music1_21", AudioManager.CategoryType.Sound);
                        mercenaryAction();
                        Pause();
                    });
                }
            }
            else
            {
                UnitImage.AnimationType animationType = GetAnimationType(textureName);
                unitImage.NextTweenPos(m_From, m_To, () =>
                {
                    // Only the last enemy applies the party results. In the final fight it also
                    // plays the victory effect, victory poses for living members and the victory
                    // sound, then pauses.
                    if (indexT == length - 1)
                    {
                        mercenaryAction();
                        if (isLastFighting)
                        {
                            PlaySfx(SfxType.sfx_victory, m_EnemyHit.transform.position);
                            var unitImages = m_MercenaryUnitImage;
                            for (int ii = 0, lengthI = unitImages.Length; ii < lengthI; ++ii)
                            {
                                if (unitImages[ii].Type == UnitImage.StatusType.Normal)
                                {
                                    unitImages[ii].PlayAnimation(UnitImage.AnimationType.player_victory, null);
                                }
                            }
                            m_AudioManager.Play("UI_victory", AudioManager.CategoryType.Sound);
                            Pause();
                        }
                    }

                    // Each arriving enemy plays the hit tween and the death animation picked by
                    // its image size. When the animation ends the enemy returns to its pool and
                    // leaves the tracked list.
                    m_EnemyHit.PlayForward();
                    unitImage.PlayAnimation(animationType, () =>
                    {
                        unitImage.ReturnToPool<UnitImage>();
                        m_TempScenesObject.Remove(unitImage);
                    }, AddOnUpdate);
                    
                    Vector3 pos = unitImage.transform.position;
                    PlaySfx(SfxType.sfx_hit, pos);
                    // Large monsters add a death effect from a pool of three, and every hit plays
                    // one of three hit sounds chosen at random.
                    if (animationType == UnitImage.AnimationType.monster03_dead)
                    {
                        PlaySfx("sfx_monster_dead", pos, 3);
                    }
                    m_AudioManager.Play(m_HitArray[UnityEngine.Random.Range(0, m_HitArray.Length)], AudioManager.CategoryType.Sound);
                }, indexT * 0.3f);
            }

            // Tracked so that OnHide can return enemies that have not finished dying.
            m_TempScenesObject.Add(unitImage);
        }
    }

    /// <summary>
    /// Stages the event at the given index. A pooled event object tweens in to a trigger point and
    /// acts on the party, then either is released at once or tweens out to -m_From. Returns without
    /// action when there is no event data or the pool yields nothing.
    /// </summary>
    public void PlayEventAction(FightingProcess fightingProcess, int index)
    {
        if (!m_Init)
        {
            Init(fightingProcess);
        }

        EventData eventData = fightingProcess.GetEventData(index);
        if (eventData == null)
            return;

        string prefabName =  eventData.PrefabName;

        EventObject eventObject = GetPool<EventObject>.Get(PoolType.Event, prefabName, 4);
        if (eventObject == null)
        {
            return;
        }
        eventObject.SetDepth(m_HighDepth - 1);
        eventObject.SetFile(prefabName);
        eventObject.transform.parent = m_EventParent;
        SetTextureTransform(prefabName, eventObject.TransformTarget);

        string eventAni = eventData.GetFile(EventData.FileType.EventAni);
        eventObject.PreSet(eventAni);

        Vector3 to = m_To;
        Vector3 from = m_From;
        float scaleValue = 0f;
        float newDuration = 0f; 
        float oriDuration = newDuration = eventObject.TweenPositionDuration;

        // The stop point is m_To offset by the trigger distance, clamped so it is never farther
        // from zero than the start.
        to.x += eventData.TriggerDistance;
        if (Mathf.Abs(to.x) >= Mathf.Abs(from.x))
        {
            to.x = from.x;
        }

        // The in-tween duration is scaled by the stop point's distance from zero relative to
        // from.x. With from.x = 1000 and a duration of 2, to.x = 250 gives scaleValue 0.5 and a
        // duration of 1.5, while to.x = -250 gives 2.5. At to.x = 0 the duration is left as it is.
        bool useNewDuration = to.x != 0;
        if (useNewDuration)
        {
            float scale = Mathf.Abs(to.x) / from.x;
            scaleValue = oriDuration * scale;
            bool isLeft = to.x > 0;
            newDuration = isLeft ? oriDuration - scaleValue : oriDuration + scaleValue;
            eventObject.TweenPositionDuration = newDuration;
        }
        
        var soundName = eventData.SoundName;
        var haveSound = !string.IsNullOrEmpty(soundName);
        // Releases the object. It is extended below to restore the original duration first.
        Action onRemove = () =>
        {
            m_TempScenesObject.Remove(eventObject);
            eventObject.ReturnToPool<EventObject>();
        };
        eventObject.NextTweenPos(from, to, () =>
        {
            // On arrival, passes the trigger delay to the scene's SpeedChange, plays the event
            // effect and animates each party member.
            if (m_SceneControl != null)
            {
                m_SceneControl.SpeedChange(eventData.TriggerDelay);
            }

            PlaySfx(eventData.GetFile(EventData.FileType.EventSfx),
                    eventObject.transform.position);

            string[] mercenaryStatus = fightingProcess.MercenaryStatus;
            // Converts the event index to the global encounter index, which indexes both the
            // encounter types and the status strings.
            int hpIndex = fightingProcess.GetGlobalEventIndex(index);

            string previousStatus = string.Empty;
            string currentStatus = previousStatus;
            int length = m_MercenaryUnitImage.Length;
            for (int i = 0; i < length; ++i)
            {
                var unitImage = m_MercenaryUnitImage[i];
                // A dead mercenary is not animated, but its status line is still stripped below.
                bool noAnimation = unitImage.Type == UnitImage.StatusType.Dead;
                // For a trap after the first encounter, a member animates only if its hp differs
                // between the previous and the current status string, which hold one line per
                // member.
                if (fightingProcess.EncounterType[hpIndex] == EncounterType.Event_Trap && hpIndex > 0)
                {
                    // Both strings are read on the first member only. Later members work on the
                    // trimmed copies.
                    if (previousStatus == string.Empty && currentStatus == string.Empty)
                    {
                        previousStatus = mercenaryStatus[hpIndex - 1];
                        currentStatus = mercenaryStatus[hpIndex];
                    }
                    int previousHp = ParseHp(previousStatus);
                    int currentHp = ParseHp(currentStatus);
                    if (previousHp == currentHp)
                    {
                        noAnimation = true;
                    }
                    if (i < length - 1)
                    {
                        // Cuts through the first newline plus one more character so that the next
                        // member parses its own line. The offset is taken from the previous string
                        // and applied to both strings.
                        int removeIndex = previousStatus.IndexOf("\n") + 2;
                        previousStatus = previousStatus.Remove(0, removeIndex);
                        currentStatus = currentStatus.Remove(0, removeIndex);
                    }
                }

                if (noAnimation)
                    continue;
                PlaySfx(eventData.GetFile(EventData.FileType.MercenarySfx), unitImage.transform.position);

                // The event's mercenary animation returns its per-frame step, which is added to
                // Update here. When the animation ends the member resumes running.
                BreakUpdate breakUpdate = unitImage.PlayAnimation(eventData.GetFile(EventData.FileType.MercenaryAni), () =>
                {
                    unitImage.PlayAnimation(UnitImage.AnimationType.player_run, null);
                });

                AddOnUpdate(breakUpdate);
            }
            eventObject.PlayAnimation(eventAni, null);

            // TouchRemove releases the object at once. Otherwise it tweens from its current x, at
            // y = 0, to -m_From and is released on arrival.
            if (eventData.TouchRemove)
            {
                onRemove();
            }
            else
            {
                if (useNewDuration)
                {
                    // The out-tween takes the complementary duration, so an in-leg of 1.5 is
                    // followed by an out-leg of 2.5. The original duration is restored on release
                    // so the pooled object starts fresh.
                    eventObject.TweenPositionDuration = newDuration > oriDuration ? oriDuration - scaleValue : oriDuration + scaleValue;
                    onRemove += () => { eventObject.TweenPositionDuration = oriDuration; };
                }

                var pos = eventObject.transform.localPosition;
                pos.y = 0;
                eventObject.NextTweenPos(pos, -from, onRemove);
            }

            if (haveSound)
            {
                float delay = eventData.SoundDelay;
                m_AudioManager.Play(soundName, AudioManager.CategoryType.Sound, false, delay);
            }
        }, 0);

        m_TempScenesObject.Add(eventObject);
    }

    /// <summary>
    /// Reads hp as the text after the second ':' up to just before the first '/'. For "A:B:35/50"
    /// that gives 35. Text that is not a number logs a warning and yields 0.
    /// </summary>
    private int ParseHp(string status)
    {
        var index = status.IndexOf(':');
        var nextIndex = status.IndexOf(':', index + 1);
        var endIndex = status.IndexOf('/') - 1;
        var subStr = status.Substring(nextIndex + 1, endIndex - nextIndex);
        int now = 0;
        if (!int.TryParse(subStr, out now))
        {
            Debug.LogWarning(string.Format("ParseError:{0}", subStr));
        }
        return now;
    }

    private UnitImage.AnimationType GetAnimationType(string textureName)
    {
        PaperDollObject paperDoll = GetPaperDoll;
        TransformConversion.ImageSize imageSize = paperDoll.GetImageSize(textureName);
        UnitImage.AnimationType type = UnitImage.AnimationType.monster01_dead;
        // M images get monster02_dead, L images get monster03_dead, and any other size keeps
        // monster01_dead.
        switch (imageSize)
        {
            case TransformConversion.ImageSize.M:
                type = UnitImage.AnimationType.monster02_dead;
                break;
            case TransformConversion.ImageSize.L:
                type = UnitImage.AnimationType.monster03_dead;
                break;
        }
        return type;
    }


    private void SetTextureTransform(string textureName, Transform unitImage)
    {
        PaperDollObject paperDoll = GetPaperDoll;
        TransformConversion tranConver = paperDoll.GetTransformConversion(textureName);
        // Textures with no stored conversion keep their current transform, and the others get it
        // applied at scale 1.
        if (tranConver == null)
            return;
        tranConver.ApplyConversion(unitImage, 1.0f);
    }

    public Status StatusType
    {
        get
        {
            return m_Status;
        }
        private set
        {
            m_Status = value;
            // Before the last fight is staged, pausing freezes time. After it, the status becomes
            // Pause but timeScale is left alone so the ending animations keep playing.
            if (value == Status.Playing)
                Time.timeScale = 1.0f;
            else if (!m_IsFinish)
                Time.timeScale = 0.0f;
        }
    }

    public void Play()
    {
        StatusType = Status.Playing;
    }

    public void Pause()
    {
        StatusType = Status.Pause;
    }

    /// <summary>
    /// Only one replay runs at a time, and calls during one are ignored. A paused playback resumes,
    /// and the turn effect is played without being recorded.
    /// </summary>
    public void RePlay()
    {
        if (m_IsUsingRePlay)
        {
            return;
        }
        m_IsUsingRePlay = true;

        if (StatusType == Status.Pause)
        {
            Play();
        }

        GameSFX sfx = PlaySfx("sfx_turn", m_SceneControlParent.transform.position, 1, false);
        //使用RealTime
        Singleton<TimerManager>.Instance.AddRealTimeEvent(.6f, () =>
        {
            OnHide(true);
            AddTempSfx(sfx);

            //awake和start方法问题，直接关闭active导致
            int iLength = m_MercenaryUnitImage.Length;
            // Every member is reactivated. Dead ones re-enter with player_in, the rest run at
            // once, and m_To is then recomputed.
            for (int i = 0; i < iLength; ++i)
            {
                UnitImage unitImage = m_MercenaryUnitImage[i];
                unitImage.gameObject.SetActive(true);
                Action runAction = () =>
                {
                    unitImage.PlayAnimation(UnitImage.AnimationType.player_run, null);
                };
                if (unitImage.Type == UnitImage.StatusType.Dead)
                {
                    unitImage.PlayAnimation(UnitImage.AnimationType.player_in, runAction, AddOnUpdate);
                }
                else
                {
                    runAction();
                }
            }
            UpdateToPosition();
        });

        // Replaces the handler set in SetSfxObject. When the turn effect detaches, playback
        // resumes, its slot is cleared and RePlay is allowed again.
        sfx.OnDetach = delegate(GameSFX sfxObj)
        {
            Play();
			OnDetachSfx(sfxObj);
            m_IsUsingRePlay = false;
        };
    }

    /// <summary>
    /// Releases everything staged. A replay keeps the party, the scene and m_Init. A full hide also
    /// returns the party, moves the three parents back under MainTra before destroying the scene so
    /// they survive it, and clears m_Init so the next call rebuilds.
    /// </summary>
    public void OnHide(bool replay = false)
    {
        for (int i = 0, length = m_TempScenesObject.Count; i < length; ++i)
        {
            ScenesObject tempSceneObject = m_TempScenesObject[i];
            if (tempSceneObject == null)
                continue;
            if (tempSceneObject is UnitImage)
            {
                tempSceneObject.ReturnToPool<UnitImage>();
            }
            else if (tempSceneObject is EventObject)
            {
                tempSceneObject.ReturnToPool<EventObject>();
            }
        }
        m_TempScenesObject.Clear();

        for (int i = 0, length = m_TempSfx.Count; i < length; ++i)
        {
            GameSFX sfx = m_TempSfx[i];
            if (sfx == null)
                continue;
            sfx.Stop();
            SFXManager.Instance.ReturnToPool(sfx);
        }
        m_TempSfx.Clear();

        m_OnUpdate.Clear();
        m_OnUpdateCount = 0;

        // Cleared so that Pause stops time again in the next playback.
        m_IsFinish = false;

        if (!replay)
        {
            for (int i = 0, length = m_MercenaryUnitImage.Length; i < length; ++i)
            {
                m_MercenaryUnitImage[i].ReturnToPool<UnitImage>();
            }
            m_MercenaryUnitImage = null;

            if (m_SceneControl != null)
            {
                SetObjectParent(MainTra);
                Destroy(m_SceneControl.gameObject);
            }
            m_Init = false;
            m_IsUsingRePlay = false;
        }
    }
    private void OnApplicationFocus(bool focus)
    {
        SceneControl ctrl = m_SceneControl;
        // On regaining focus, calls the scene's ReductionFocusVecX.
        if (ctrl != null && focus)
        {
            ctrl.ReductionFocusVecX();
            Debug.Log("ReductionFocusVecX");
        }
    }
}
