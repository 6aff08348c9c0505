/*
 * Runs one balloon-darts level at a time. GameInit loads the level table and the terrain and orbit
 * data once. Play then builds a level: either spinning or swinging platforms that carry balloons
 * (mode 1), or terrain with balloons streaming along a recorded path (mode 2). It also creates the
 * first dart. Dragging moves a sight; releasing throws the dart along a short curve and then hands
 * it to physics, and a new dart appears half a second later. A one-second repeating invoke counts
 * the level time down, and Update settles success or failure. GameBaseData.singleton.canPlay gates
 * both input and the result check: it is switched off when a thrown dart finishes its curve and
 * back on when the next dart is created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using jalriNor.Excel;

/// <summary>
/// GameInit must run before Play, because Play reads cfgInfo and dartInitPos, which GameStart
/// fills. Play can be called again for a restart or the next level; InitGame clears whatever the
/// previous level built.
/// </summary>
public class BalloonDartsGameMain : MonoBehaviour
{
    /// <summary>
    /// 飞镖盘旋转方式
    /// </summary>
    private enum DiskOrbit
    {
        /// <summary>
        /// PlateOrbit config values are parsed as floats and cast to this enum, so 1 is
        /// Circle_clockwise, 2 Circle_anticlockwise, 3 LeftToRight and 4 DownToUp. A 0 or any other
        /// value leaves the platform without a tween.
        /// </summary>
        None = 0,               //不旋转
        Circle_clockwise = 1,   //顺时针旋转
        Circle_anticlockwise,   //逆时针旋转
        LeftToRight,            //左右摆
        DownToUp,               //上下摆
    };

    /// <summary>
    /// Set from the level config in InitGame. OnDrag ignores drags at zero or below, and
    /// GetGameResult treats zero or below as the end of the level.
    /// </summary>
    public int dartCount = 0;   //飞镖数量
    /// <summary>
    /// Set by SetBlashDrat and cleared by InitGame or by the burst throw itself. CreateDart reads
    /// it to pick the dart material.
    /// </summary>
    public bool isShowBurstDart = false; //是否用爆炸镖

    public GameObject sight;          //瞄准器             
    public Transform dartSpawn;       //飞镖发射点
    public Transform platformSpawn;   //飞镖盘发射点
    public Transform specialBalloonSpawn; //特殊气球发射点
    public Transform effectParent;    //特效父节点
    public Transform target;          //发射飞镖方向的测试标记
    public GameObject lightGo;        //背景光效

    GameObject dart = null; //飞镖
    Transform dartParent;   //飞镖父节点
    Transform platformParent; //飞行盘父节点
    Transform terrainParent;  //地形父节点
    Transform balloonParent;    //气球父节点
    /// <summary>
    /// Both are cached in GameStart before any dart exists. Every new dart starts at dartInitPos,
    /// and the sight's screen depth while dragging comes from sightInitPos.
    /// </summary>
    Vector3 dartInitPos;      //飞镖初始化位置  
    Vector3 sightInitPos;      //瞄准器初始化位置

    /// <summary>
    /// 地形数据
    /// </summary>
    List<TerrainInfo> terrainInfo = null;
    /// <summary>
    /// 轨道数据
    /// </summary>
    List<OrbitInfo> orbitInfo = null;
    List<jalriNor.Excel.DartBalloon> cfgInfo = null; //关卡配置配置

    /// <summary>
    /// Filled by SetPath. Row i is one quadrant turned by i*90 degrees; columns 0 to 2 lie on the
    /// outer ring, 3 and 4 on the middle ring, and 5 near the centre.
    /// </summary>
    Vector3[,] paths = new Vector3[4, 6];   //4个方向的可移动移动路径
    /// <summary>
    /// World-space waypoints copied from the chosen orbit record. Every mode 2 balloon starts at
    /// element 0 and follows the whole list.
    /// </summary>
    List<Vector3> OribitPath = new List<Vector3>(); //地形路径
    /// <summary>
    /// 气球靶心衍动轨迹
    /// </summary>
    List<Vector3> bullsEyeOrbit = new List<Vector3>();
    /// <summary>
    /// Scratch list reused by DestroyEffects.
    /// </summary>
    List<Transform> effectTemp = new List<Transform>(); //特效缓存身
    List<Vector3> dartPath = new List<Vector3>(); //飞镖移动路径

    /// <summary>
    /// -1 means no drag is tracked. Otherwise it holds the finger that started the drag, so updates
    /// from other fingers are ignored.
    /// </summary>
    int dragFingerIndex = -1;

    void Awake()
    {
        // The light effect is only switched on here when this check passes; otherwise it keeps the
        // state it has in the scene.
        if (Utils.IsLowProfilerHeavy())
        {
            lightGo.SetActiveRecursively(true);
        }

        // These containers are created once per component and reused by every level; the Destroy
        // methods empty them rather than recreate them. effectParent is replaced here as well, so
        // any inspector value is overwritten.
        dartParent = new GameObject("Darts").transform;
        platformParent = new GameObject("Platforms").transform;
        terrainParent = new GameObject("Terrains").transform;
        balloonParent = new GameObject("Ballboons").transform;
        effectParent = new GameObject("Effects").transform;
    }

    /// <summary>
    /// 游戏开始
    /// </summary>
    void GameStart()
    {
        // One entry per level; InitGame indexes it by gameLevel.
        cfgInfo = GameMain.ins.model.SelectAll<DartBalloon>();

        GameAchievement.singleton.AchievementCheckStart(GameAchievement.singleton.db_achievement_list);

        MusicController.singleton.Play(MusicType.m_balloondarts);

        GamePrefabLoad.singleton.LoadCommonPrefab();
        dartInitPos = dartSpawn.position;
        sightInitPos = sight.transform.position;
        // This has to happen before Play, because mode 2 levels index terrainInfo and orbitInfo.
        ReadTerrainAndOrbitData();
    }

    void Update()
    {
        // No result check runs while play is off. That is the gap between a dart finishing its
        // curve and the next dart being created, or the time after a result.
        if (!GameBaseData.singleton.canPlay)
        {
            return;
        }
        GetGameResult();
    }

    void OnDestroy()
    {
        GameAchievement.singleton.AchievementCheckEnd(GameAchievement.singleton.db_achievement_list);   
    }

    /// <summary>
    /// 拖动
    /// </summary>
    /// <param name="gesture"></param>
    void OnDrag(DragGesture gesture)
    {
        if (!GameBaseData.singleton.canPlay)
        {
            return;
        }

        // Touches over a UI object are left to the UI.
        if (UICamera.hoveredObject)
        {
            return;
        }

        if (dartCount <= 0)
        {
            return;
        }

        // No dart exists during the 0.5 s after a throw, so drags in that window do nothing.
        if (!dart) return;
        FingerGestures.Finger finger = gesture.Fingers[0];

        Vector3 pos = Vector3.zero;
        //开始拖拽
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            // Any new Started gesture takes over the tracked finger. The dart is hidden and the
            // sight shown while aiming.
            dragFingerIndex = finger.Index;
            dart.SetActiveRecursively(false);
            sight.SetActiveRecursively(true);
            GameBalloonDartsUI.singlton.StopShowFinger();
        }
        //非第一个手指，略过
        else if (dragFingerIndex == finger.Index)
        {
            //拖拽中
            if (gesture.Phase == ContinuousGesturePhase.Updated)
            {
                pos.x = gesture.Position.x;
                // The sight sits 20% of the screen height above the finger (216 pixels on a
                // 1080-pixel-tall screen), so the finger does not cover it. The depth comes from
                // the sight's starting position, so it moves in a fixed plane in front of the
                // camera.
                pos.y = gesture.Position.y + Screen.height * 0.2f;
                pos.z = Camera.main.WorldToScreenPoint(sightInitPos).z;
                sight.transform.position = Camera.main.ScreenToWorldPoint(pos);
            }
            //拖拽结束
            else
            {
                // Any phase other than Updated stops tracking, but only Ended throws.
                dragFingerIndex = -1;
                if (gesture.Phase == ContinuousGesturePhase.Ended)
                {
                    UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_Balloon_dart);
                    dart.SetActiveRecursively(true);
                    sight.SetActiveRecursively(false);

                    // A burst throw goes through FireThree and uses up the burst mode in this one
                    // throw.
                    if (isShowBurstDart)
                    {
                        FireThree();
                        isShowBurstDart = false;
                    }
                    else
                    {
                        Fire(dart, Vector3.zero);
                    }

                    // The thrown dart is no longer the current one. CreateDartDelay makes the next
                    // dart after 0.5 s, and the hand hint returns after 5 s.
                    dart = null;
                    GameBalloonDartsUI.singlton.StartShowFinger(5f);
                    StartCoroutine(CreateDartDelay());
                }
            } 
        }
    }

    /// <summary>
    /// 初始化游戏
    /// </summary>
    void InitGame()
    {
        GameBaseData.singleton.gameLevelMax = cfgInfo.Count;
        // Levels wrap around: with 5 configured levels, gameLevel 7 becomes 2.
        GameBaseData.singleton.gameLevel %= cfgInfo.Count;

        DartBalloon info = cfgInfo[GameBaseData.singleton.gameLevel];
        GameBaseData.singleton.canPlay = true;
        GameBaseData.singleton.isShowSucceful = false;
        GameBaseData.singleton.isShowFailed = false;
        // The target is cumulative. With 300 points carried in and a level target of 500, the
        // player must reach 800.
        GameBaseData.singleton.targetScore = info.targetScore + GameBaseData.singleton.score;
        GameBaseData.singleton.gameTimeMax = info.levelTime;
        GameBaseData.singleton.rewardTicket = cfgInfo[GameBaseData.singleton.gameLevel].ticket;
        isShowBurstDart = false;
        dartCount = info.dartCount;
        GameBalloonDartsUI.singlton.StartShowFinger(0);
        CountTime(info.levelTime);     

        // The previous level's objects are cleared before new ones are built. StopAllCoroutines
        // also drops a pending CreateDartDelay and the previous level's mode 2 coroutines.
        DestroyBallboons();
        DestroyTerrains();
        DestroyPlatform();
        DestroyDart();
        DestroyEffects();
        StopAllCoroutines();
        // The repeating special-balloon spawn from a mode 1 level is cancelled so it does not
        // carry into the next level.
        CancelInvoke("CreateSpecialBalloon");
        sight.SetActiveRecursively(false);
        if (info.Mode == 1)
        {
            GetPlatform(info);
            // Special balloons appear every 10 s, the first one 10 s after the start.
            InvokeRepeating("CreateSpecialBalloon", 10, 10);
        }
        else if (info.Mode == 2)
        {
            // Terrain is built one piece per frame while balloons stream along the orbit path, one
            // per second. A Mode value other than 1 or 2 builds neither.
            StartCoroutine("GetTrack");
            StartCoroutine("GetBallboonOribit");
        }
    }

    /// <summary>
    /// 获取飞行盘
    /// </summary>
    void GetPlatform(DartBalloon info)
    {
        // Each field is a comma list with one entry per platform, indexed by i, so every list
        // needs at least as many entries as PlateType. Inside one entry, BalloonType and
        // BalloonScaling use '_' to give one value per balloon on that platform.
        string[] platformType = info.PlateType.Split(',');  //飞行盘类型(大小)
        string[] platformSpawnID = info.PlatePosition.Split(','); //飞行盘初始化位置
        string[] balloonType = info.BalloonType.Split(',');  //气球类型
        string[] orbitRule = info.PlateOrbit.Split(','); //飞行盘轨迹
        string[] rotaSpeed = info.PlateOrbitSpeed.Split(','); //旋转速度
        string[] platformOffset = info.Offset.Split(',');    //路径左右偏移量
        string[] isZoomIn = info.BalloonScaling.Split(',');  //气球是否变大变小
        GameObject circle = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("BalloonDarts/Circle");
        GameObject joinPre = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("BalloonDarts/Join");
        for (int i = 0; i < platformType.Length; i++)
        {
            int type = (int)(float.Parse(platformType[i]));
            Transform platformTemp = PoolManager.singleton.CreateEx(circle).transform;
            platformTemp.parent = platformParent;
            // The position id goes through float.Parse before the child name is built, so "2"
            // finds the child "Pos2".
            platformTemp.position = platformSpawn.Find("Pos" + float.Parse(platformSpawnID[i])).position;
            platformTemp.rotation = Quaternion.identity;
            string[] typeTemp = balloonType[i].Split('_');
            string[] zoomTemp = isZoomIn[i].Split('_');
            for (int j = 0; j < typeTemp.Length; j++)
            {
                int balloonTypeTemp = int.Parse(typeTemp[j]);
                Transform t = PoolManager.singleton.CreateEx(joinPre).transform;
                t.parent = platformTemp.Find("Center");
                // Balloons are spread evenly around Center: 3 balloons sit at 0, 120 and 240
                // degrees. The step uses integer division, so 7 balloons get 51 degrees each, and
                // the last gap is 54 degrees.
                t.rotation = Quaternion.Euler(j * (360 / typeTemp.Length) * Vector3.forward);
                // Each join is pushed 0.45 along the up direction given by its new rotation, which
                // places the balloons on a circle.
                t.localPosition = t.up * 0.45f;
                t.localScale = Vector3.one;
                CreateBalloon((BalloonType)balloonTypeTemp, t, int.Parse(zoomTemp[j]));
            }
            // rotaSpeed becomes radio in PlatformOrbit, where every duration is divided by it, so
            // larger values mean faster motion.
            PlatformOrbit(platformTemp, (DiskOrbit)(float.Parse(orbitRule[i])), float.Parse(rotaSpeed[i]), float.Parse(platformOffset[i]));
            // paths must be filled before BullsEyeOrbit reads them. The scale passed is always 1,
            // so the rings do not follow the platform size set below.
            SetPath(1);
            BullsEyeOrbit(platformTemp.Find("BullsEye"), 0.5f);
            //大，小两种盘子
            if (type == 0)
            {
                // Any type value other than 0 or 1 keeps the prefab's own scale.
                platformTemp.localScale = Vector3.one * 0.8f;
            }
            else if (type == 1)
            {
                platformTemp.localScale = Vector3.one * 1.2f;
            }
        }
    }

    /// <summary>
    /// 销毁飞镖盘
    /// </summary>
    void DestroyPlatform()
    {
        // Cleanup runs from the inside out through Utils.DestroyChild. First each balloon's
        // "Delete" child, then each join's balloons, then Center's joins, and finally the
        // platforms under platformParent.
        for (int i = 0; i < platformParent.childCount; i++)
        {
            Transform platform = platformParent.GetChild(i).Find("Center");
            for (int j = 0; j < platform.childCount; j++)
            {
                Transform join = platform.GetChild(j);
                for (int k = 0; k < join.childCount; k++)
                {
                    Utils.DestroyChild(join.GetChild(k).FindChild("Delete"));
                }

                Utils.DestroyChild(join);
            }
            Utils.DestroyChild(platform);
        }

        Utils.DestroyChild(platformParent);
    }

    /// <summary>
    /// 重置路径
    /// </summary>
    /// <param name="scale">盘子大小</param>
    void SetPath(float scale)
    {
        float L1 = 0.18f * scale;    //最外圈
        float L2 = 0.10f * scale;    //中间一圈
        float L3 = 0.02f * scale;    //靶心

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                if (j < 3)
                {
                    // Angles are measured from the up axis toward the right, since sin gives x and
                    // cos gives y. For i=1, j=0 the angle is 120 degrees, giving about x=0.156 and
                    // y=-0.09 on the outer ring.
                    float angle = Mathf.Deg2Rad * (30 + j * 15 + i * 90);
                    paths[i, j] = L1 * (Mathf.Sin(angle) * Vector3.right + Mathf.Cos(angle) * Vector3.up);
                }
                else if (j < 5)
                {
                    float angle = Mathf.Deg2Rad * (30 + (j - 3) * 30 + i * 90);
                    paths[i, j] = L2 * (Mathf.Sin(angle) * Vector3.right + Mathf.Cos(angle) * Vector3.up);
                }
                else
                {
                    float angle = Mathf.Deg2Rad * (45 + i * 90);
                    paths[i, j] = L3 * (Mathf.Sin(angle) * Vector3.right + Mathf.Cos(angle) * Vector3.up);
                }

                // Every point is shifted 0.57 toward -z.
                paths[i, j] += Vector3.back * 0.57f;
            }
        }
    }

    /// <summary>
    /// 获取靶心圆的行走轨迹（随机排序）
    /// </summary>
    /// <param name="radio">圆的大小</param>
    void BullsEyeOrbit(Transform t, float radio)
    {
        // Cleared on each call, because every platform builds its own route.
        bullsEyeOrbit.Clear();

        List<int> list = new List<int>();
        List<Vector3> t_paths = new List<Vector3>();
        for (int i = 0; i < 6; i++)
        {
            list.Add(i);
        }

        // Three columns are picked per quadrant, 12 points in all. The pick range is the current
        // size of list, which shrinks as values are removed.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                int id = Random.Range(0, list.Count);
                t_paths.Add(paths[i, id]);
                list.Remove(id);
            }
        }

        list.Clear();
        for (int i = 0; i < 12; i++)
        {
            list.Add(i);
        }
        // The final order makes 12 random draws from those points, so a point can appear more than
        // once.
        for (int i = 0; i < t_paths.Count; i++)
        {
            int id = Random.Range(0, t_paths.Count);
            bullsEyeOrbit.Add(t_paths[id]);
            list.Remove(id);
        }
        // The points are local to BullsEye's parent. With radio 0.5 one pass takes 4 s, then it
        // plays back in reverse, forever.
        t.DOLocalPath(bullsEyeOrbit.ToArray(), 2 / radio, PathType.Linear, PathMode.Full3D).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo); 
    }


    /// <summary>
    /// 飞行盘轨迹
    /// </summary>
    void PlatformOrbit(Transform t, DiskOrbit orbit, float radio, float offset)
    {
        if (orbit == DiskOrbit.Circle_clockwise)
        {
            // At speed 1 a full turn takes 3 s, and at speed 2 it takes 1.5 s. FastBeyond360 keeps
            // the full 360-degree turn instead of treating it as no rotation.
            t.DORotate(Vector3.forward * 360, 3 / radio, RotateMode.FastBeyond360).SetEase(Ease.Flash).SetLoops(-1, LoopType.Restart);
        }
        else if (orbit == DiskOrbit.Circle_anticlockwise)
        {
            t.DORotate(Vector3.back * 360, 3 / radio, RotateMode.FastBeyond360).SetEase(Ease.Flash).SetLoops(-1, LoopType.Restart);
        }
        else if (orbit == DiskOrbit.LeftToRight)
        {
            // Moves offset units along local x and back again, 1.5/radio seconds each way. A
            // negative offset swings the other way.
            t.DOLocalMoveX(t.localPosition.x + offset, 1.5f / radio, false).SetEase(Ease.Flash).SetLoops(-1, LoopType.Yoyo);
        }
        else if (orbit == DiskOrbit.DownToUp)
        {
            t.DOLocalMoveY(t.localPosition.y + offset, 1.5f / radio).SetEase(Ease.Flash).SetLoops(-1, LoopType.Yoyo);
        }
    }

    IEnumerator GetBallboonOribit()
    {
        // info.Orbit indexes orbitInfo here and terrainInfo in GetTrack, so the path and the
        // terrain come from the same record number.
        DartBalloon info = cfgInfo[GameBaseData.singleton.gameLevel];
        int index = info.Orbit;
        float ratio = info.OrbitRatio;
        // orbitInfo is the same list as orbitData (see ReadTerrainAndOrbitData), so this only
        // checks that data was loaded. The index must still be in range.
        if (ReadOrbitData.singlton.orbitData.Count > 0)
        {
            OribitPath.Clear();
            for (int i = 0; i < orbitInfo[index].lod.Count; i++)
            {
                OribitPath.Add(orbitInfo[index].lod[i].pos);
            }
            // One balloon per second until the countdown reaches zero. A restart stops this loop
            // through InitGame's StopAllCoroutines.
            while (GameBaseData.singleton.gameTime > 0)
            {
                CreateBalloon(GetBalloonType(info.BalloonRatio), ratio);
                yield return new WaitForSeconds(1.0f);
            }
        }
    }

    /// <summary>
    /// Places a balloon on a platform join for GetPlatform. mode is 1 here, 2 for orbit balloons,
    /// and left unset for special balloons.
    /// </summary>
    public void CreateBalloon(BalloonType type, Transform p, int isZoom, int loop = -1)
    {
        GameObject balloon = GetBalloonPrefab(type);
        if (balloon == null)
        {
            return;
        }
        Transform t = PoolManager.singleton.CreateEx(balloon).transform;
        t.parent = p;
        t.localPosition = Vector3.up * 0.46f;
        t.localRotation = Quaternion.Euler(Vector3.zero);
        // Starts at zero scale. With isZoom 1 it grows to full size over 3 s and shrinks back,
        // repeating loop times (-1 means forever); any other isZoom value sets full size at once.
        t.localScale = Vector3.zero;
        BalloonDartsBalloonAttribute attribute = Utils.AddComponentEx(t.gameObject, "BalloonDartsBalloonAttribute") as BalloonDartsBalloonAttribute;
        attribute.type = type;
        attribute.mode = 1;

        // Removes any tween still targeting this transform before a new one starts.
        t.DOKill();
        if (isZoom == 1)
        {
            t.DOScale(Vector3.one, 3.0f).SetEase(Ease.Flash).SetLoops(loop, LoopType.Yoyo);
        }
        else
        {
            t.localScale = Vector3.one;
        }
    }

    void CreateBalloon(BalloonType type, float ratio)
    {
        GameObject balloon = GetBalloonPrefab(type);
        if (balloon == null)
        {
            return;
        }
        Transform t = PoolManager.singleton.CreateEx(balloon).transform;
        t.parent = balloonParent;
        t.position = OribitPath[0];
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;

        t.DOKill();
        // The whole path takes 6/ratio seconds, so ratio 2 gives 3 s. At the end the balloon's
        // children are cleared and the object goes back to PoolManager. An empty OribitPath would
        // already fail at element 0 above.
        t.DOPath(OribitPath.ToArray(), 6 / ratio, PathType.Linear, PathMode.Full3D).SetEase(Ease.Flash).OnComplete(() =>
        {
            Utils.DestroyChild(t);
            PoolManager.singleton.DestroyEx(t.gameObject);
        });
        BalloonDartsBalloonAttribute attribute = Utils.AddComponentEx(t.gameObject, "BalloonDartsBalloonAttribute") as BalloonDartsBalloonAttribute;
        attribute.type = type;
        attribute.mode = 2;
    }
       
    BalloonType GetBalloonType(string radio)
    {
        // radio holds at least three '_' percentages for black, yellow and red, and green takes
        // the rest. With "10_50_30", a roll of 0 to 99 gives black below 10, yellow below 60, red
        // below 90, and green otherwise (10%).
        string[] t = radio.Split('_');
        BalloonType type = BalloonType.yellow;
        int rand = Random.Range(0, 100);
        if (rand < int.Parse(t[0]))
        {
            type = BalloonType.black;
        }
        else if (rand < (int.Parse(t[0]) + int.Parse(t[1])))
        {
            type = BalloonType.yellow;
        }
        else if (rand < (int.Parse(t[0]) + int.Parse(t[1]) + int.Parse(t[2])))
        {
            type = BalloonType.red;
        }
        else
        {
            type = BalloonType.green;
        }

        return type;
    }

    /// <summary>
    /// Types outside these four return null, and every caller then returns without spawning.
    /// </summary>
    GameObject GetBalloonPrefab(BalloonType type)
    {
        if (type == BalloonType.yellow)
        {
            return TUSingleton<ResourcesManager>.singleton.Load<GameObject>("BalloonDarts/Balloon_yellow");
        }
        else if (type == BalloonType.red)
        {
            return TUSingleton<ResourcesManager>.singleton.Load<GameObject>("BalloonDarts/Balloon_red");
        }
        else if (type == BalloonType.black)
        {
            return TUSingleton<ResourcesManager>.singleton.Load<GameObject>("BalloonDarts/Balloon_black");
        }
        else if (type == BalloonType.green)
        {
            return TUSingleton<ResourcesManager>.singleton.Load<GameObject>("BalloonDarts/Balloon_green");
        }

        return null;
    }

    /// <summary>
    /// 获取地形和轨迹
    /// </summary>
    IEnumerator GetTrack()
    {
        DartBalloon info = cfgInfo[GameBaseData.singleton.gameLevel];
        int index = info.Orbit;

        if (ReadTerrainData.singlton.terrainData.Count > 0)
        {
            for (int i = 0; i < terrainInfo[index].ltd.Count; i++)
            {
                string name = terrainInfo[index].ltd[i].name;
                GameObject pre = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("Terrain/" + name);
                GameObject t = PoolManager.singleton.CreateEx(pre);
                t.transform.parent = terrainParent;
                t.transform.position = terrainInfo[index].ltd[i].pos;
                t.transform.rotation = Quaternion.Euler(terrainInfo[index].ltd[i].rota);
                t.transform.localScale = terrainInfo[index].ltd[i].scale;
                // One piece is created per frame, so a large terrain is spread over several
                // frames.
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// 销毁地形
    /// </summary>
    void DestroyTerrains()
    {
        Utils.DestroyChild(terrainParent);
    }

    /// <summary>
    /// 读取地形和轨道数据
    /// </summary>
    void ReadTerrainAndOrbitData()
    {
        // Both prefabs are instantiated and destroyed at once, and the lists are read in between.
        // ReadTerrainData and ReadOrbitData must therefore have filled them by the time
        // Instantiate returns. The lists are kept by reference.
        GameObject orbit = Instantiate(TUSingleton<ResourcesManager>.singleton.Load<GameObject>("Orbit/Orbit")) as GameObject;
        GameObject terrain = Instantiate(TUSingleton<ResourcesManager>.singleton.Load<GameObject>("Terrain/Terrain")) as GameObject;
        terrainInfo = ReadTerrainData.singlton.terrainData;
        orbitInfo = ReadOrbitData.singlton.orbitData;
        Destroy(orbit);
        Destroy(terrain);
    }

    /// <summary>
    /// 倒计时开始
    /// </summary>
    void CountTime(float t)
    {
        // Overwrites any time left from the previous level. Cancelling first keeps a restart from
        // running two countdowns at once.
        GameBaseData.singleton.gameTime = 0;
        GameBaseData.singleton.gameTime += t;
        CancelInvoke("DelayTime");
        InvokeRepeating("DelayTime", 1, 1);   
    }

    void DelayTime()
    {
        // Counts down one per second and stops at zero. GetGameResult and GetBallboonOribit both
        // watch for zero.
        if (GameBaseData.singleton.gameTime > 0)
        {
            GameBaseData.singleton.gameTime--;
        }        
    }

    /// <summary>
    /// 销毁飞镖
    /// </summary>
    void DestroyDart()
    {
        Utils.DestroyChild(dartParent);
    }

    void DestroyBallboons()
    {
        // A balloon's "Delete" child holds attachments such as a special balloon's reward. It is
        // emptied before the balloons themselves are cleared.
        for (int i = 0; i < balloonParent.childCount; i++)
        {
            Utils.DestroyChild(balloonParent.GetChild(i).Find("Delete"));
        }

        Utils.DestroyChild(balloonParent);
    }

    /// <summary>
    /// 飞镖发射
    /// </summary>
    void Fire(GameObject go, Vector3 offset)
    {
        // The offset moves the sight itself and is not undone, so in FireThree the offsets add up.
        sight.transform.position += offset;
        Vector3 v = go.transform.position;
        v.x = sight.transform.position.x;
        // The dart is lined up with the sight's x, then moved 8 down and 8 back before the curve
        // starts.
        go.transform.position = v + Vector3.back * 8 + Vector3.down * 8;
        dartPath.Clear();
        float r_y = (sight.transform.position.y) - (go.transform.position.y);
        int num = 10;
        for (int i = 0; i <= num; i++)
        {
            float angle = Mathf.Deg2Rad * i * 9f;
            // A quarter circle: i runs from 0 to 10 in 9-degree steps up to 90 degrees. With r_y =
            // 6 the dart ends 6 higher and 6 further forward. The Abs keeps it moving forward even
            // when the sight is below the dart.
            dartPath.Add(go.transform.position + r_y * Mathf.Sin(angle) * Vector3.up + Mathf.Abs(r_y) * (1 - Mathf.Cos(angle)) * Vector3.forward);
        }

        go.transform.DORotate(Vector3.zero, 0.3f);  
        go.transform.DOPath(dartPath.ToArray(), 0.2f, PathType.Linear, PathMode.Full3D).OnComplete(() =>
        {                 
            Rigidbody rigidbody = go.GetComponent<Rigidbody>();
            rigidbody.isKinematic = false;
            // With r_y = 6 the dart flies on at 34 units per second. Gravity stays off from
            // CreateDart, so the flight is straight. Turning canPlay off blocks input and the
            // result check until the next CreateDart.
            rigidbody.velocity = Vector3.forward * (40f - Mathf.Abs(r_y));  //v = s / t;
            GameBaseData.singleton.canPlay = false;
        });
    }

    /// <summary>
    /// 目标测试
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="offset"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    Vector3 GetSpeed(Vector3 startPos, Vector3 offset, float time)
    {
        // Solves for a launch velocity that reaches sight plus offset in time seconds under a
        // downward pull of 10. The 5*t² term cancels the drop, so dy=2 and time=1 give vy=7. The
        // target marker is moved to that point.
        Vector3 t_velocity;
        Vector3 endPos = sight.transform.position + offset;
        target.position = endPos;
        t_velocity.x = (endPos.x - startPos.x) / time;
        t_velocity.z = (endPos.z - startPos.z) / time;
        t_velocity.y = (endPos.y - startPos.y + 5 * Mathf.Pow(time, 2)) / time;
        return t_velocity;
    }
    
    /// <summary>
    /// 发射3只飞镖
    /// </summary>
    void FireThree()
    {
        // Four darts are thrown: the current one, then three new ones made with isTrueDart false.
        // The sight offsets accumulate (up 1, then down+right, then down+left), so the aim points
        // are the sight, 1 above it, 1 to its right and 1 below it. The extra darts are made while
        // isShowBurstDart is still true, so they also get the burst material.
        float ang = 1;
        Fire(dart, Vector3.zero);
        CreateDart(false);
        Fire(dart, Vector3.up * ang);
        CreateDart(false);
        Fire(dart, (Vector3.down + Vector3.right) * ang);
        CreateDart(false);
        Fire(dart, (Vector3.down + Vector3.left) * ang);
    }

    /// <summary>
    /// reset延时创建
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateDartDelay()
    {
        // Runs as a coroutine, so InitGame's StopAllCoroutines drops it on a restart.
        yield return new WaitForSeconds(0.5f);
        CreateDart();
    }

    /// <summary>
    /// 创建飞镖
    /// </summary>
    /// <param name="isTrueDart">是否是一号靶的真镖</param>
    public void CreateDart(bool isTrueDart = true)
    {
        dart = PoolManager.singleton.CreateEx(TUSingleton<ResourcesManager>.singleton.Load<GameObject>("BalloonDarts/Dart"));
        dart.transform.parent = dartParent;
        dart.transform.position = dartInitPos;
        dart.transform.localScale = Vector3.one;
        // Tilted 20 degrees about the x axis until Fire turns it back to zero rotation.
        dart.transform.rotation = Quaternion.Euler(Vector3.left*20);
        if (isShowBurstDart)
        {
            dart.GetComponent<Renderer>().material = TUSingleton<ResourcesManager>.singleton.Load<Material>("Material/BlashDart");
        }
        else
        {
            dart.GetComponent<Renderer>().material = TUSingleton<ResourcesManager>.singleton.Load<Material>("Material/NormalDart");
        }

        BalloonDartsDartAttribute attribute = Utils.AddComponentEx(dart, "BalloonDartsDartAttribute") as BalloonDartsDartAttribute;
        attribute.isTureDart = isTrueDart;

        // Kinematic with no gravity, so the dart stays put until Fire's curve finishes. Turning
        // canPlay back on reopens input and the result check.
        dart.rigidbody.isKinematic = true;
        dart.rigidbody.useGravity = false;
        dart.collider.isTrigger = false;
        GameBaseData.singleton.canPlay = true;
    }

    GameObject RandomReward(BalloonType type)
    {
        GameObject reward = null;
        // Five equal outcomes of 20% each: extra time, a ticket, or an x2, x3 or x4 bonus. Black
        // balloons get the _bad bonus prefabs and all other colours the _good ones.
        int rand = Random.Range(0, 5);
        if (rand == 0)
        {
            reward = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.AddTime].pre;
        }
        else if (rand == 1)
        {
            reward = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.Ticket].pre;
        }
        else if (rand == 2)
        {
            if (type == BalloonType.black)
            {
                reward = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.BounsX2_bad].pre;
            }
            else
            {
                reward = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.BounsX2_good].pre;
            }
        }
        else if (rand == 3)
        {
            if (type == BalloonType.black)
            {
                reward = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.BounsX3_bad].pre;
            }
            else
            {
                reward = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.BounsX3_good].pre;
            }
        }
        else if (rand == 4)
        {
            if (type == BalloonType.black)
            {
                reward = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.BounsX4_bad].pre;
            }
            else
            {
                reward = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.BounsX4_good].pre;
            }
        }

        return reward;
    }

    /// <summary>
    /// 销毁特效
    /// </summary>
    void DestroyEffects()
    {
        // Children are collected first, so the loop runs over a fixed list even if DestroyEffect
        // changes effectParent's hierarchy.
        effectTemp.Clear();
        for (int i = 0; i < effectParent.childCount; i++)
        {
            effectTemp.Add(effectParent.GetChild(i));
        }

        for (int i = 0; i < effectTemp.Count; i++)
        {
            GameEffectManager.singleton.DestroyEffect(effectTemp[i].gameObject);
        }
    }

    /// <summary>
    /// 获取游戏结果
    /// </summary>
    void GetGameResult()
    {
        // The check runs every frame while play is on. Setting canPlay to false at the end makes
        // the ticket payout happen once per result; it waits for a pending dart, whose creation
        // turns play back on.
        if ((GameBaseData.singleton.gameTime <= 0 || dartCount <= 0) && dart)
        {
            // The score must reach targetScore, which already includes the score carried into the
            // level.
            if (GameBaseData.singleton.score < GameBaseData.singleton.targetScore)
            {
                GameBaseData.singleton.isShowFailed = true;
            }
            else
            {
                // The level's tickets are added to the player's total and reported through
                // Flurry.TicketsOut.
                int getRewardTickets = GameBaseData.singleton.rewardTicket;
                GameContext.Instance.tickets += getRewardTickets;
                Flurry.TicketsOut("BalloonDarts", getRewardTickets);
                GameBaseData.singleton.isShowSucceful = true;
            }
            GameBaseData.singleton.canPlay = false;
            sight.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// 游戏初始化
    /// </summary>
    public void GameInit()
    {
        GameStart();
    }

    /// <summary>
    /// 开始
    /// </summary>
    public void Play()
    {
        // InitGame clears the previous level first; only then does CreateDart make the first dart.
        InitGame();
        CreateDart();
    }

    public void SetBlashDrat()
    {
        // During the half second after a throw there is no dart; CreateDart gives the next one
        // this material.
        if (dart) dart.GetComponent<Renderer>().material = TUSingleton<ResourcesManager>.singleton.Load<Material>("Material/BlashDart");
        isShowBurstDart = true;
    }

    /// <summary>
    /// 创建特殊气球
    /// </summary>
    public void CreateSpecialBalloon()
    {
        // The integer Random.Range excludes 4, so one of the values 0 to 3 is cast to BalloonType.
        // A value GetBalloonPrefab does not map spawns nothing.
        BalloonType specialType = (BalloonType)Random.Range(0, 4);
        GameObject balloon = GetBalloonPrefab(specialType);
        if (balloon == null)
        {
            return;
        }
        Vector3 pos = specialBalloonSpawn.position;
        // 1 - 2*r with r being 0 or 1 gives +1 or -1, so a spawn x of 5 becomes 5 or -5 and the
        // balloon appears on either side.
        pos.x *= 1 - 2 * Random.Range(0, 2);

        Transform t = PoolManager.singleton.CreateEx(balloon).transform;
        t.parent = balloonParent;
        t.position = pos;
        t.rotation = Quaternion.identity;
        t.localScale = Vector3.one;
        BalloonDartsBalloonAttribute attribute = Utils.AddComponentEx(t.gameObject, "BalloonDartsBalloonAttribute") as BalloonDartsBalloonAttribute;
        attribute.type = specialType;

        t.DOKill();
        // Rises 8 units in 5 s, then its "Delete" child is emptied and the balloon goes back to
        // the pool.
        t.DOMoveY(t.position.y + 8.0f, 5).SetEase(Ease.Flash).OnComplete(() =>
        {
            Utils.DestroyChild(t.Find("Delete"));
            PoolManager.singleton.DestroyEx(t.gameObject);
        });
        GameObject reward = RandomReward(specialType);
        if (reward != null)
        {
            Transform t_reward = PoolManager.singleton.CreateEx(reward).transform;
            // The reward hangs 1.7 above the balloon at half scale under "Delete", so it rides
            // with the balloon and is removed with it.
            t_reward.parent = t.Find("Delete");
            t_reward.localScale = Vector3.one * 0.5f;
            t_reward.localPosition = Vector3.up * 1.7f;
            t_reward.rotation = Quaternion.Euler(Vector3.zero);
        }       
    }

    /// <summary>
    /// 如果最高分数小于当前分数、保存最高分数
    /// </summary>
    public void GetHighestScore()
    {
        // Strictly greater, so an equal score leaves the stored record unchanged.
        if (GameBaseData.singleton.score > GameContext.Instance.bd_highest_score)
        {
            GameContext.Instance.bd_highest_score = GameBaseData.singleton.score;
        }
    }
}
