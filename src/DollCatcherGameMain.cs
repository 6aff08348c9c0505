/*
 * Runs one claw-machine round. InitGame reads the current level's row from the ToyMachine table,
 * resets the round's flags and spawns toys one after another. A button release then starts a chain
 * of DOTween callbacks and coroutines, each starting the next: PawsDown, PawsGrap, PawsUp,
 * PawsShake, PawsBack and ToyCheckEx. Joystick drags change offset, and FixedUpdate eases the
 * platform toward that offset. canCtr blocks input while the chain runs; ToyCheckEx or
 * PawsPlayReset sets it again. CheckGameResult raises getResult, and the next Update compares
 * curDolls with targetDolls to award tickets or end the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using jalriNor.Cs;
using jalriNor.Excel;


/// <summary>
/// 游戏主逻辑
/// </summary>
public class DollCatcherGameMain : BaseBehaviour
{
    /// <summary>
    /// Holds a toy prefab and its two materials. dollInfo stores it under the prefab name plus
    /// "(Clone)", so a spawned object's own name finds its materials.
    /// </summary>
    public class DollInfo
    {
        public GameObject pre;
        public Material normal;
        public Material outline;
    }

    // 娃娃机
    public Transform joystickTsf;
    public Transform startBtnTsf;
    public Transform detectorTsf;
    public Transform pawsTsf;
    public Transform platformTsf;
    public Transform toyCheckBox;
    public Transform panelTsf;
    public GameObject hideGO;                   // 低端机显示
    public GameObject lightGo;                  // 中高级机显示

    /// <summary>
    /// Panel materials that Detect and HideOutline swap, to show whether the platform is over the
    /// panel.
    /// </summary>
    public Material panelHideMat;
    public Material panelShowMat;
    public float speed = 10.0f;
    /// <summary>
    /// Compared against targetDolls in GetGameResult and cleared by each InitGame.
    /// </summary>
    public List<DollCfgInfo> curDolls = new List<DollCfgInfo>();
    /// <summary>
    /// Filled from the level's targetToys string by GetTargetToysInfo.
    /// </summary>
    public List<DollCfgInfo> targetDolls= new List<DollCfgInfo>();
    [HideInInspector]
    public int pawTickets = 0;
    [HideInInspector]
    public int usePawTickets = 0;
    [HideInInspector]
    public bool canCtr = false;
    [HideInInspector]
    private bool canPaw = true;
    /// <summary>
    /// Degrees each claw turns to close in PawsGrap and to reopen in PawsBack.
    /// </summary>
    const float pawAngle = 25.0f;
    private Transform toysParent;
    private Transform toysSpawns;

    // 配置表
    private List<ToyMachine> cfgInfo = null;

    // 其它
    private Vector3 joystickAngle;                                              // 摇杆初始角度
    private Vector3 moveAngel;                                                  // 摇杆移动角度
    private Vector3 platformInitPos;
    private Vector3 startBtnInitPos;
    /// <summary>
    /// Target shift of the platform from platformInitPos. OnDrag keeps x and z in [-3, 0], and
    /// PawsBack sets it back to zero.
    /// </summary>
    private Vector3 offset;
    private Dictionary<string, DollInfo> dollInfo = new Dictionary<string, DollInfo>();
    private bool isDown = false;
    /// <summary>
    /// Set by CheckGameResult and used once by the next Update.
    /// </summary>
    private bool getResult = false;
    /// <summary>
    /// Lets PawsGrap run once per drop, whichever of the toy trigger or the bottom of the descent
    /// comes first.
    /// </summary>
    private bool isPawed = false;

    /// <summary>
    /// Holds the time the drop started, then the time from the drop to the grab.
    /// </summary>
    float moveTime = 0.0f;
    private AudioSource audioSource = null;
    /// <summary>
    /// Largest joystick tilt from a drag before OnDrag halves it, so the real tilt is at most 20
    /// degrees per axis.
    /// </summary>
    private float axisMax_x = 40.0f;
    private float axisMax_y = 40.0f;
    /// <summary>
    /// Index of the finger that started on the joystick, or -1 when no drag is tracked.
    /// </summary>
    private int dragFingerIndex = -1;
    /// <summary>
    /// Ensures the tutorial finger hint is stopped only once per round.
    /// </summary>
    private bool hasShowFinger = false;
    // 爪子的初始角度
    private List<Quaternion> pawsInitQua = new List<Quaternion>();

    void Awake()
    {
        // - 判断是否是低端机
        if (Utils.IsLowerProfilerNormal())
        {
            // Low-end devices hide hideGO.
            hideGO.SetActiveRecursively(false);
        }

        // 判断加载中高级表现
        if (Utils.IsLowProfilerHeavy() == true)
        {
            lightGo.SetActiveRecursively(true);
        }
    }

    // Use this for initialization
    void Start()
    {
        // One row per level. InitGame wraps the level index by this row count.
        cfgInfo = GameMain.ins.model.SelectAll<ToyMachine>();

        // play background music
        MusicController.singleton.Play(MusicType.m_dollcatcher);

        GameAchievement.singleton.AchievementCheckStart(GameAchievement.singleton.tm_achievement_list);

        // New parent for every spawned toy, so DestroyAllToys and HideOutline can walk the toys as
        // its children.
        toysParent = new GameObject("Toys").transform;
        toysSpawns = GameObject.Find("ToySpawns").transform;

        // The rest pose of joystick, platform and button, which later tweens and lerps return to.
        joystickAngle = joystickTsf.rotation.eulerAngles;
        platformInitPos = platformTsf.position;
        startBtnInitPos = startBtnTsf.position;

        pawsInitQua.Clear();
        for (int i = 0; i < pawsTsf.childCount; ++i)
        {
            Transform paw = pawsTsf.GetChild(i);
            pawsInitQua.Add(paw.rotation);
        }

        // These registrations must cover every prefab that CreateToy looks up by "<Name>(Clone)",
        // or the dictionary lookup throws.
        SetDollInfo("DollCatcher/Bear", "Material/Toy_bear");
        SetDollInfo("DollCatcher/Cat", "Material/Toy_cat");
        SetDollInfo("DollCatcher/Pig", "Material/Toy_pig");
        SetDollInfo("DollCatcher/Bird", "Material/Toy_bird");
        SetDollInfo("DollCatcher/Hat", "Material/Toy_hat");
        SetDollInfo("DollCatcher/Hammer", "Material/Toy_hammer");
        SetDollInfo("DollCatcher/Suger01", "Material/Toy_suger01");
        SetDollInfo("DollCatcher/Suger02", "Material/Toy_suger02");
    }

    void OnDestroy()
    {
        GameAchievement.singleton.AchievementCheckEnd(GameAchievement.singleton.tm_achievement_list);
    }

    // Update is called once per frame
    void Update()
    {
        //when game over, then dont check the result
        if (GameBaseData.singleton.canPlay)
            GetGameResult();
    }

    void FixedUpdate()
    {
        //when game over, then dont control joystick and doll catcher platform
        if (!GameBaseData.singleton.canPlay) return;
        // Each step moves a fixed share of the remaining distance. With a fixedDeltaTime of 0.02
        // that share is 20%, so the platform slows as it nears the target.
        if (canCtr)
        {
            // 平台移动的时候锁定爪子
            platformTsf.position = Vector3.Lerp(platformTsf.position, platformInitPos + offset, Time.fixedDeltaTime * 10.0f);
        }
    }

    #region　手势响应
    private void OnFingerDown(FingerDownEvent e)
    {
        //when game over, then dont control joystick and doll catcher platform
        if (!GameBaseData.singleton.canPlay) return;
        
        if (canPaw == false)
            return;
        // A press only arms isDown. The drop happens on release over the same button.
        if (e.Selection == startBtnTsf.gameObject)
        {
            isDown = true;

            if (canCtr)
                startBtnTsf.DOMoveY(startBtnTsf.position.y - 0.1f, 0.2f);
        }
    }

    private void OnFingerUp(FingerUpEvent e)
    {
        //when game over, then dont control joystick and doll catcher platform
        if (!GameBaseData.singleton.canPlay) return;

        if (e.Selection == startBtnTsf.gameObject)
        {
            if (canCtr)
            {
                // Needs an earlier press on the button, so a drag that only ends on the button
                // does not drop the claw.
                if (isDown)
                {
                    canCtr = false;
                    PawsDown();
                    if (hasShowFinger == false)
                    {
                        GameDollCatcherUI.singleton.StopShowFinger();
                        hasShowFinger = true;
                    }
                    if (usePawTickets > 0)
                    {
                        usePawTickets--;
                    }
                }
            }
        }

        // Any release resets the button's height, even while control is locked.
        isDown = false;
        startBtnTsf.DOMoveY(startBtnInitPos.y, 0.2f);
    }

    private void OnDrag(DragGesture gesture)
    {
        //when game over, then dont control joystick and doll catcher platform
        if (!GameBaseData.singleton.canPlay) return;

        if (!canCtr)
            return;

        FingerGestures.Finger finger = gesture.Fingers[0];
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            // Only drags that begin on the joystick are followed. Later phases are matched by
            // finger index.
            if (gesture.StartSelection != joystickTsf.gameObject)
                return;
            dragFingerIndex = gesture.Fingers[0].Index;
            if (hasShowFinger == false)
            {
                GameDollCatcherUI.singleton.StopShowFinger();
                hasShowFinger = true;
            }
        }
        else if (finger.Index == dragFingerIndex)
        {
            if (gesture.Phase == ContinuousGesturePhase.Updated)
            {
                // Screen drag becomes joystick tilt. For a TotalMove of (100, -30): x = clamp(30)
                // = 30 and z = clamp(100) = 40, then halving gives (15, 0, 20) added to the rest
                // angle.
                moveAngel.x = Mathf.Clamp(-gesture.TotalMove.y, -axisMax_y, axisMax_y);
                moveAngel.y = 0;
                moveAngel.z = Mathf.Clamp(gesture.TotalMove.x, -axisMax_x, axisMax_x);

                moveAngel *= 0.5f;
                ControlJoystick(false);

                // 控制XZ方向上的铲子
                Vector3 offsetOld = offset;
                // Uses only the drag's direction, so the speed does not depend on drag length.
                // With a direction of (1, 0), speed 10 and deltaTime 0.02, offset.x falls by 0.2
                // per update until it reaches -3.
                offset += (gesture.TotalMove.normalized.x * Vector3.left + gesture.TotalMove.normalized.y * Vector3.back) * speed * Time.deltaTime;
                offset.x = Mathf.Clamp(offset.x, -3f, 0f);
                offset.z = Mathf.Clamp(offset.z, -3f, 0f);

                // The move sound plays only while offset actually changes, for example after it
                // reaches a clamp edge. It stops once offset stays put.
                if (Mathf.Abs(Vector3.Distance(offsetOld, offset)) > 0.001f)
                {
                    PlayPawsSound(SoundType.fx_Doll_move);
                }
                else
                {
                    StopPawsSound();
                }
            }
            else
            {
                // Only Ended tweens the joystick back. Any phase other than Updated stops tracking
                // this finger.
                if (gesture.Phase == ContinuousGesturePhase.Ended)
                {
                    ControlJoystick(true);
                    StopPawsSound();
                }

                dragFingerIndex = -1;
            }
        }
    }
    #endregion

    #region 游戏逻辑实现
    private void SetDollInfo(string pathPre, string pathMat)
    {
        DollInfo info = new DollInfo();
        info.pre = ResourcesManager.singleton.Load<GameObject>(pathPre);
        info.normal = ResourcesManager.singleton.Load<Material>(pathMat + "_normal");
        info.outline = ResourcesManager.singleton.Load<Material>(pathMat + "_outline");

        // Dictionary.Add throws if two prefabs share a name.
        dollInfo.Add(info.pre.name + "(Clone)", info);
    }

    private void InitGame()
    {
        // The level wraps: with 5 rows, level 7 becomes 2.
        GameBaseData.singleton.gameLevelMax = cfgInfo.Count;
        GameBaseData.singleton.gameLevel = GameBaseData.singleton.gameLevel % cfgInfo.Count;

        ToyMachine toyMachine = cfgInfo[GameBaseData.singleton.gameLevel];
        // - 初始化游戏数据
        GameBaseData.singleton.canPlay = true;
        GameBaseData.singleton.rewardTicket = toyMachine.ticket;
        // Both grab counters restart from the level's pawTicket value.
        pawTickets = toyMachine.pawTicket;
        usePawTickets = toyMachine.pawTicket;
        hasShowFinger = false;

        isDown = false;
        canCtr = false;
        getResult = false;
        isPawed = false;
        moveTime = 0;
        offset = Vector3.zero;

        // 获取目标玩具信息
        curDolls.Clear();
        targetDolls.Clear();
        GetTargetToysInfo();     // 处理目标玩具的信息

        // 清除所有的玩具
        DestroyAllToys();
        // Stops a spawn still in progress and any claw coroutines left from the last round before
        // the reset.
        StopAllCoroutines();
        // Control comes back only when this return tween finishes.
        PawsPlayReset();

        // 延迟创建玩具
        StartCoroutine(DelayCreateToys());
    }

    private void GetTargetToysInfo()
    {
        // 读取配置表根据的关卡等级读取关卡的信息
        string[] array = cfgInfo[GameBaseData.singleton.gameLevel].targetToys.Split('_');

        for (int i = 0; i < array.Length; ++i)
        {
            string[] childArray = array[i].Split(',');
            DollCfgInfo dollCfg = new DollCfgInfo();
            dollCfg.type = (ToyType)(int.Parse(childArray[0]));
            dollCfg.count = int.Parse(childArray[1]);

            targetDolls.Add(dollCfg);
        }
    }

    private void GetGameResult()
    {
        bool result = false;

        if (getResult)
        {
            // An "all" entry decides the result from the total count and ends the loop. Otherwise
            // every listed type needs a curDolls entry with at least that count, and the first
            // miss breaks with false. An empty targetDolls leaves result false.
            for (int i = 0; i < targetDolls.Count; ++i)
            {
                // 表示检查任意跟数量
                if (targetDolls[i].type == ToyType.all)
                {
                    int totalCount = 0; // 抓到的玩具的数量
                    for (int j = 0; j < curDolls.Count; ++j)
                    {
                        totalCount += curDolls[j].count;
                    }

                    if (totalCount < targetDolls[i].count)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }

                    break;
                }

                // 表示指定玩具
                result = false;
                for (int j = 0; j < curDolls.Count; ++j)
                {
                    // 目标和实际抓到的相同
                    if (curDolls[j].type == targetDolls[i].type)
                    {
                        result = true;
                        // 匹配数量
                        if (curDolls[j].count < targetDolls[i].count)
                        {
                            result = false;
                        }
                        break;
                    }
                }

                // 不是目标玩具
                if (result == false)
                {
                    break;
                }
            }

            // - 游戏通关
            if (result)
            {
                // - 赢取的东西
                int addValue = GameBaseData.singleton.rewardTicket;
                GameContext.Instance.tickets += addValue;
                Flurry.TicketsOut("DollCatcher", addValue);

                GameBaseData.singleton.isShowSucceful = true;
                GameBaseData.singleton.canPlay = false;

                // A win moves to the next level. The highest-level record below then sees the new
                // value.
                GameBaseData.singleton.gameLevel++;
            }
            // - 游戏失败
            else
            {
                // Missing the target ends the game only when no grabs remain. Otherwise play goes
                // on.
                if (pawTickets <= 0)
                {
                    GameBaseData.singleton.isShowFailed = true;
                    GameBaseData.singleton.canPlay = false;
                }
            }

            // - 记录最大关卡
            if (GameBaseData.singleton.gameLevel > GameContext.Instance.tm_highest_level)
            {
                GameContext.Instance.tm_highest_level = GameBaseData.singleton.gameLevel;
            }

            // Cleared so each CheckGameResult causes exactly one evaluation.
            getResult = false;
        }
    }

    // 销毁所有的玩具
    private void DestroyAllToys()
    {
        for (int i = 0; i < toysParent.childCount; ++i)
        {
            Transform child = toysParent.GetChild(i);
            // The "Delete" child is the node where CreateToy attaches the spawn flash effect.
            Transform ef = child.FindChild("Delete");
            Utils.DestroyChild(ef);
        }

        Utils.DestroyChild(toysParent);
    }

    private IEnumerator DelayCreateToys()
    {
        // - 创建玩具

        string[] data = cfgInfo[GameBaseData.singleton.gameLevel].toys.Split('_');
        // Random.Range with int bounds excludes the upper one, so 1 or 2 toy indices are picked to
        // spawn with a flash. The entries are boxed ints and are cast back below.
        List<object> rnds = Utils.GetUnrepeatIntValue(data.Length, Random.Range(1, 3));
        bool res = false;

        // 针对低端机
        int count = data.Length;
        if (Utils.IsLowerProfilerNormal())
        {
            // Low-end devices spawn at most 15 toys.
            count = Mathf.Min(count, 15);
        }

        for (int i = 0; i < count; ++i)
        {
            res = false;
            for (int j = 0; j < rnds.Count; ++j)
            {
                if (i == (int)rnds[j])
                {
                    // Spawn points are reused in turn: with 8 points, toy 9 spawns at point 1.
                    CreateToy((ToyType)(int.Parse(data[i])), toysSpawns.GetChild(i % toysSpawns.childCount).position, true);
                    // Removing the matched index makes the list shorter for later toys.
                    rnds.Remove(rnds[j]);
                    res = true;
                    break;
                }
            }

            if (res == false)
            {
                CreateToy((ToyType)(int.Parse(data[i])), toysSpawns.GetChild(i % toysSpawns.childCount).position);
            }

            // Spaces spawns 0.05 s apart, so 15 toys take about 0.75 s.
            yield return new WaitForSeconds(0.05f);
        }
    }

    private void CreateToy(ToyType type, Vector3 pos, bool hasParticle = false)
    {
        // 获取资源
        GameObject goPre = null;
        if (type == ToyType.bear)
        {
            goPre = dollInfo["Bear(Clone)"].pre;
        }
        else if (type == ToyType.cat)
        {
            goPre = dollInfo["Cat(Clone)"].pre;
        }
        else if (type == ToyType.pig)
        {
            goPre = dollInfo["Pig(Clone)"].pre;
        }
        else if (type == ToyType.bird)
        {
            goPre = dollInfo["Bird(Clone)"].pre;
        }
        else if (type == ToyType.hat)
        {
            goPre = dollInfo["Hat(Clone)"].pre;
        }
        else if (type == ToyType.hammer)
        {
            goPre = dollInfo["Hammer(Clone)"].pre;
        }
        else if (type == ToyType.suger01)
        {
            goPre = dollInfo["Suger01(Clone)"].pre;
        }
        else if (type == ToyType.suger02)
        {
            goPre = dollInfo["Suger02(Clone)"].pre;
        }

        // A type with no branch above spawns nothing.
        if (goPre == null)
        {
            return;
        }

        //不能重设位置
        Transform goNode = PoolManager.singleton.CreateEx(goPre).transform;
        // This lookup works only if the instance's name is one of the dollInfo keys.
        goNode.renderer.material = dollInfo[goNode.gameObject.name].normal;
        DollCatcherToyAtrribute atr = Utils.AddComponentEx(goNode.gameObject, "DollCatcherToyAtrribute") as DollCatcherToyAtrribute;
        atr.type = type;
        atr.isChecked = false;
        Rigidbody rb = goNode.GetComponent<Rigidbody>();
        // Resets the physics state that FlyToyPaw and ToyCheckEx change on grabbed toys, so a
        // reused instance falls freely.
        rb.isKinematic = false;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.useGravity = true;
        rb.mass = 1;
        rb.angularDrag = 0.05f;

        // 设置玩具的位置
        goNode.parent = toysParent;
        goNode.position = pos;
        goNode.rotation = Quaternion.identity;
        goNode.localScale = Vector3.one;
        if (hasParticle == true)
        {
            // Attaches the flash to the toy's "Delete" child, which DestroyAllToys clears later.
            GameEffectManager.singleton.PlayLocalRotationEffect(EffectType.flash_light, goNode.FindChild("Delete"), goNode.parent.rotation.eulerAngles, Vector3.zero, true, -1);
        }
    }

    // ControlJoystick: 摇杆控制
    private void ControlJoystick(bool isReset)
    {
        // A reset tweens back to rest over 0.2 s. Otherwise each drag update moves a 6*deltaTime
        // share toward rest plus tilt.
        if (isReset)
        {
            // 控制摇杆的转动
            joystickTsf.DORotate(joystickAngle, 0.2f);
        }
        else
        {
            Quaternion rotTarget = Quaternion.Euler(joystickAngle + moveAngel);
            joystickTsf.rotation = Quaternion.Lerp(joystickTsf.rotation, rotTarget, Time.deltaTime * 6);
        }
    }

    // 开始玩游戏的时候就开始检测玩具了
    // PawsDown: 下落后的处理过程
    private void PawsDown()
    {
        isPawed = false;
        // Records the drop start for PawsGrap.
        moveTime = Time.realtimeSinceStartup;
        // Stops the highlight raycasts during the drop and clears the outlines.
        DetectStop();
        PlayPawsSound(SoundType.fx_Doll_down);
        // Lowers the platform 3.8 units over 2.5 s. If no toy trigger came earlier, reaching the
        // bottom calls PawsGrap(null) and the claws close on nothing.
        platformTsf.DOMoveY(platformInitPos.y - 3.8f, 2.5f).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            StartCoroutine(PawsGrap(null));
        });
    }

    public IEnumerator PawsGrap(Rigidbody rb)
    {
        if (isPawed == false)
        {
            // Any later call during this drop, from the trigger or the bottom, returns at once.
            // PawsDown clears the flag again.
            isPawed = true;

            // Turns the stored start time into the drop duration.
            moveTime = Time.realtimeSinceStartup - moveTime;

            // Stops the descent where it is when a toy trigger fires early.
            platformTsf.DOKill();

            // - 停止声挺
            StopPawsSound();

            // - 播放抓取玩偶的特效
            PawsPlayForward(1.0f, pawAngle);

            // -控制爪子合上
            yield return new WaitForSeconds(0.8f);

            // - 执行动画
            FlyToyPaw(rb);

            yield return new WaitForSeconds(0.6f);

            // The 0.8 s and 0.6 s waits give the claws time to close and the toy time to slide in
            // before the rise.
            PawsUp();
        }
    }

    // PawsUp: 将爪子提升起来
    private void PawsUp()
    {
        // Looping sound for the rise. It only starts if no paw sound is already playing.
        PlayPawsSound(SoundType.fx_Doll_down);
        // Raises the platform to its start height over 1.5 s, then shakes it.
        platformTsf.DOMoveY(platformInitPos.y, 1.5f).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            // - 停止音效
            StopPawsSound();
            // - 播放上升音效
            PlayPawsSound(SoundType.fx_Doll_move);

            // - 大概的晃动爪子
            StartCoroutine(PawsShake());
        });
    }

    /// <summary>
    /// Opens the claws 3 degrees, jolts the platform and closes them 3 degrees again. Across the
    /// whole chain the claw turns net to zero: -25, +3, -3, +25.
    /// </summary>
    private IEnumerator PawsShake()
    {
        // - 晃动的时间
        float time = 0.3f;
        // - 晃动的幅度
        float strengthness = 3.0f;

        // - 打开爪子
        PawsPlayReverse(time, strengthness);

        // 7 vibrations over 0.3 s, within 0.1 units on x and z.
        platformTsf.DOPunchPosition(Vector3.right * 0.1f + Vector3.forward * 0.1f, time, 7, 1.0f).OnComplete(
            () =>
            {
                // - 有30%的几率能够成功
                int percent = Random.Range(0, 100);
                // Random.Range(0, 100) gives 0 to 99, so 30 of 100 values drop the held toy.
                if (percent < 30)
                {
                    // - 如果抓到了玩具
                    if (toyCheckBox.childCount > 0)
                    {
                        // Only the first held toy is released.
                        Transform toyPos = toyCheckBox.GetChild(0);
                        toyPos.parent = toysParent;
                        toyPos.rigidbody.isKinematic = false;

                        // Makes its colliders solid again so the dropped toy lands among the
                        // others.
                        SetCollider(toyPos, false);
                    }
                }

                // - 关闭爪子
                PawsPlayForward(time, strengthness);
            });

        // Waits 0.5 s in total, which covers the 0.3 s punch, before returning.
        yield return new WaitForSeconds(time + 0.2f);

        PawsBack();
    }

    private void PawsBack()
    {
        // Moves the platform home over 1.5 s. Then it checks the catch and resets offset, so
        // FixedUpdate does not pull the platform back to the old spot.
        platformTsf.DOMove(platformInitPos, 1.5f).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            // - 没有爪进入过爪子关闭
            StartCoroutine(ToyCheckEx());

            // 停止声挺
            StopPawsSound();
            // 爪子归零
            offset = Vector3.zero;
            // Undoes the 25-degree close from PawsGrap.
            PawsPlayReverse(1.0f, pawAngle);
        });
    }

    /// <summary>
    /// Changes only the root collider and its direct children's colliders.
    /// </summary>
    private void SetCollider(Transform p, bool isTrigger)
    {
        Collider col = p.GetComponent<Collider>();
        if (col)
        {
            col.isTrigger = isTrigger;
        }

        for (int i = 0; i < p.childCount; ++i)
        {
            col = p.GetChild(i).GetComponent<Collider>();
            if (col != null)
            {
                col.isTrigger = isTrigger;
            }
        }
    }

    private void FlyToyPaw(Rigidbody rb)
    {
        if (!rb)
        {
            return;
        }

        // Makes the toy a trigger and kinematic, so it follows toyCheckBox without pushing the
        // claws or other toys.
        SetCollider(rb.transform, true);

        rb.isKinematic = true;
        rb.transform.parent = toyCheckBox;
        // Slides the toy 0.35 units below toyCheckBox over 0.5 s.
        rb.transform.DOLocalMove(Vector3.down * 0.35f, 0.5f).SetEase(Ease.Linear);
    }

    private IEnumerator ToyCheckEx()
    {
        Ray ray = new Ray(pawsTsf.position, -pawsTsf.forward);
        RaycastHit hit;
        // Casts 3 units along -forward from the claws on the Toy layer. A hit puts that toy back
        // under toysParent as a dynamic body, with no result check this time. A miss counts the
        // grab through CheckGameResult.
        if (Physics.Raycast(ray, out hit, 3, 1 << LayerMask.NameToLayer("Toy")))
        {
            Transform t = hit.collider.transform;
            Rigidbody rb = t.GetComponent<Rigidbody>();
            // The hit collider may sit on a child, so the parent's Rigidbody is used then.
            if (rb == null)
                rb = t.parent.GetComponent<Rigidbody>();

            SetCollider(rb.transform, false);

            rb.isKinematic = false;
            rb.transform.parent = toysParent;
        }
        else
        {
            CheckGameResult();
        }

        // Both branches give control back 1.5 s later.
        yield return new WaitForSeconds(1.5f);
        canCtr = true;
    }

    #region 声音设置
    private void PlayPawsSound(SoundType type)
    {
        // Only one looping paw sound exists at a time. A new request is ignored until
        // StopPawsSound clears the current one, which is why PawsUp's callback stops before it
        // plays.
        if (!audioSource)
        {
            audioSource = SoundController.singleton.PlayEx(type);
            if (audioSource)
            {
                audioSource.mute = false;
                audioSource.loop = true;
                audioSource.Play();
            }
        }
    }

    private void StopPawsSound()
    {
        if (audioSource)
        {
            audioSource.loop = false;
            audioSource.clip = null;

            // Returns the source to the pool. The cleared reference lets the next PlayPawsSound
            // start a new one.
            PoolManager.singleton.DestroyEx(audioSource.gameObject);
            audioSource = null;
        }
    }
    #endregion

    #region 爪子动画设置
    private void PawsPlayReverse(float time, float strengthness)
    {
        for (int i = 0; i < pawsTsf.childCount; ++i)
        {
            Transform paw = pawsTsf.GetChild(i);
            // LocalAxisAdd turns each claw by a relative amount about its local y. Reverse adds
            // the angle and Forward below subtracts it.
            paw.DOLocalRotate(Vector3.up * strengthness, time, RotateMode.LocalAxisAdd).SetEase(Ease.Linear);
        }
    }

    private void PawsPlayForward(float time, float strengthness)
    {
        for (int i = 0; i < pawsTsf.childCount; ++i)
        {
            Transform paw = pawsTsf.GetChild(i);
            paw.DOLocalRotate(Vector3.down * strengthness, time, RotateMode.LocalAxisAdd);
        }
    }

    // 复位
    private void PawsPlayReset()
    {
        // Kills any platform tween still running before the 2 s return home. The callback then
        // starts highlighting and gives control back.
        platformTsf.DOKill();
        // - 初始化玩具的重新回到初始状态
        platformTsf.DOMove(platformInitPos, 2f).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            DetectStart();
            canCtr = true;
        });
    }
    #endregion


    // SetPaws: index=0(不开启重力),index=1(开启重力)
    private void SetPaws(int index)
    {
        // Index values other than 0 and 1 change nothing.
        if (index == 0)
        {
            for (int i = 0; i < pawsTsf.childCount; ++i)
            {
                Rigidbody rb = pawsTsf.GetChild(i).GetComponent<Rigidbody>();
                rb.useGravity = false;
                rb.isKinematic = false;
                rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }
        }
        else if (index == 1)
        {
            for (int i = 0; i < pawsTsf.childCount; ++i)
            {
                Rigidbody rb = pawsTsf.GetChild(i).GetComponent<Rigidbody>();
                rb.useGravity = true;
                rb.isKinematic = true;
                rb.constraints = RigidbodyConstraints.None;
            }
        }
    }

    /// <summary>
    /// 关闭所有轮廓
    /// </summary>
    private void HideOutline()
    {
        Renderer rd;
        for (int i = 0; i < toysParent.childCount; ++i)
        {
            Transform child = toysParent.GetChild(i);
            rd = child.renderer;
            // Puts the normal material back on every toy, which needs each toy's name to be a
            // dollInfo key.
            rd.material = dollInfo[rd.gameObject.name].normal;
        }
        for (int i = 0; i < panelTsf.childCount; ++i)
        {
            rd = panelTsf.GetChild(i).renderer;
            rd.material = panelHideMat;
        }
    }

    private void DetectStart()
    {
        // 玩具侦测开始
        if (Utils.IsLowProfilerHeavy() == false)
        {
            // Cancelling first means repeated calls, as from CheckGameResult, do not stack
            // schedules. Detect runs after 1 s and then every 0.1 s.
            CancelInvoke("Detect");
            InvokeRepeating("Detect", 1, 0.1f);
        }
    }

    private void DetectStop()
    {
        // 玩具侦测停止
        if (Utils.IsLowProfilerHeavy() == false)
        {
            CancelInvoke("Detect");
            // Stopping detection also clears outlines so no toy stays highlighted during the drop.
            HideOutline();
        }
    }

    private void Detect()
    {
        // Clears every highlight each tick, then highlights what lies straight below the platform
        // within 20 units: a toy gets its outline, the panel gets panelShowMat.
        HideOutline();

        RaycastHit hit;
        Ray ray = new Ray(platformTsf.position, -platformTsf.up);
        int layerMask = (1 << LayerMask.NameToLayer("Toy")) | (1 << LayerMask.NameToLayer("Plane"));

        if (Physics.Raycast(ray, out hit, 20, layerMask))
        {
            Renderer rd = hit.collider.renderer;
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Toy"))
            {
                if (rd == null)
                {
                    // A toy collider without its own renderer uses the parent's renderer.
                    rd = hit.collider.transform.parent.GetComponent<Renderer>();
                }
                rd.material = dollInfo[rd.gameObject.name].outline;
            }
            else if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Plane"))
            {
                rd.material = panelShowMat;
            }
        }
    }
    #endregion

    #region 公共调用接口
    /// <summary>
    /// 开始游戏
    /// </summary>
    public void Play()
    {
        InitGame();
    }

    public void AddTargetToy(int num)
    {
        // Picks 3 spawn-point indices, boxed as objects. Toy i is placed at poss[i].
        List<object> poss = Utils.GetUnrepeatIntValue(toysSpawns.childCount, 3);
        // The toy at this random index is spawned with the flash effect.
        int pos = Random.Range(0, num);
        bool b = false;
        // Only the first target decides the mode. With "all", each toy gets a random ToyType from
        // 0 to 7, since Random.Range excludes the upper int bound.
        if (targetDolls[0].type == ToyType.all)
        {
            for (int i = 0; i < num; ++i)
            {
                b = false;
                if (i == pos)
                {
                    b = true;
                }
                CreateToy((ToyType)Random.Range(0, 8), toysSpawns.GetChild((int)poss[i]).position, b);
            }
        }
        else
        {
            for (int i = 0; i < num; ++i)
            {
                b = false;
                if (i == pos)
                {
                    b = true;
                }
                // Listed target types are spawned in order first. Any further toys repeat a random
                // target type.
                if (i < targetDolls.Count)
                {
                    CreateToy(targetDolls[i].type, toysSpawns.GetChild((int)poss[i]).position, b);
                }
                else
                {
                    CreateToy(targetDolls[Random.Range(0, targetDolls.Count)].type, toysSpawns.GetChild((int)poss[i]).position, b);
                }
            }
        }
    }

    public void CheckGameResult()
    {
        // Counts one grab, but never below zero.
        if (pawTickets > 0)
        {
            pawTickets--;
        }

        // - 开始所有玩具的检测
        getResult = true;
        // Restarts the highlight raycasts for the next aim.
        DetectStart();
    }

    /// <summary>
    /// 增加爪子抓取的次数
    /// </summary>
    /// <param name="add">增加的次数</param>
    public void SetPawTickets(int add)
    {
        // Raises both the grabs that the loss check uses and the counter lowered on each drop.
        pawTickets += add;
        usePawTickets += add;
    }
    #endregion
}

#region 数据结构
/// <summary>
/// Pairs a toy type with a count. It is used both for level targets and for caught toys.
/// </summary>
[System.Serializable]
public class DollCfgInfo
{
    public ToyType type;
    public int count;
    /// <summary>
    /// Returns the icon sprite name for the type, or empty for "all" or any type not listed. Cat
    /// uses the mouse icon name.
    /// </summary>
    public string GetToysIconName()
    {
        string icoName = string.Empty;
        if (type == ToyType.all)
        {
            icoName = string.Empty;
        }
        else if (type == ToyType.bear)
        {
            icoName = "Doll_bear_pic";
        }
        else if (type == ToyType.cat)
        {
            icoName = "Doll_mouse_pic";
        }
        else if (type == ToyType.pig)
        {
            icoName = "Doll_pig_pic";
        }
        else if (type == ToyType.bird)
        {
            icoName = "Doll_bird_pic";
        }
        else if (type == ToyType.hat)
        {
            icoName = "Doll_hat_pic";
        }
        else if (type == ToyType.hammer)
        {
            icoName = "Doll_hammer_pic";
        }
        else if (type == ToyType.suger01)
        {
            icoName = "Doll_suger01_pic";
        }
        else if (type == ToyType.suger02)
        {
            icoName = "Doll_suger02_pic";
        }
        return icoName;
    }
}
#endregion
