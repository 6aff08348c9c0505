/*
 * Runs a coin pusher table. Start loads config and save rows and calls OffLineFreshCoin, which
 * either calls Play at once or credits coins earned while away and shows a dialog, with Play not
 * called on that path. Play rebuilds the saved coins or lays out a fresh table, then InitGame
 * starts the endless pusher tween and the timers that refill the player's coins and add special
 * coins and toys. Taps raycast onto the Pusher layer to drop coins, limited by a shared counter
 * and a cooldown coroutine. Every spawn goes through CreateOneCoin, which files objects under four
 * parents that saving, flying and spawn limits all walk.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jalriNor.Excel;
using DG.Tweening;
using jalriNor.Cs;

/// <summary>
/// 推币游戏主类
/// </summary>
public class CoinPusherGameMain : MonoBehaviour
{
	/// <summary>
	/// Caps the player's stock: online refills stop at 60 and offline credit fills up to 60, while
	/// stocks of 40 or more get no offline credit.
	/// </summary>
	private const int initCoinNum = 60;					//初始游戏硬币数
	/// <summary>
	/// OnTap ignores taps once 6 coins are counted in the current burst until CountContinueCoin
	/// drains the count.
	/// </summary>
	private const int continueCoinMax = 6;				//当前连续投币最大值
	private const float continueCoinRecoverTime = 0.05f;		//连续投币的恢复时间
	/// <summary>
	/// Seconds after the first coin of a burst before CountContinueCoin starts draining the count;
	/// continueCoinRecoverTime is the gap between drains.
	/// </summary>
	private const float continueCoinIntervalTime = 3.5f;		//延迟到可以连续投币的时间
	/// <summary>
	/// Seconds between online refills of one coin, and the start value of the per-second countdown
	/// in userCoinRecoverTime.
	/// </summary>
	private const int freshUserCoinTime = 30;					//硬币自动增加的刷新时间
	/// <summary>
	/// Seconds of time away per coin credited, e.g. 5400 s offline owes 10 coins.
	/// </summary>
	private const int offLineRecoverCoinTime = 540;				//离线恢复硬币的时间
	/// <summary>
	/// FreshSpecialCoin adds special coins only while fewer than 4 sit under specialCoinParent.
	/// </summary>
	private const int specialCoinMax = 4;						//特殊硬币的最大数量
	private const int bigCoinMax = 2;							//大硬币的数量
	
	public Transform pusher;				//推手
	public Transform warnning;				//提示投币的指手
	public Transform wall;					//护栏墙
	public Transform floorBox;					//地板
	public GameObject lightGo;				//场景光
	
	private GameObject normalPre;					//普通硬币的预设
	private GameObject casino2Pre;				//赌场特殊硬币2的预设
	private GameObject casino3Pre;				//赌场特殊硬币3的预设
	private GameObject casino4Pre;				//赌场特殊硬币4的预设
	private GameObject bigPre;					//巨大硬币的预设
	private GameObject diamondPre;				//钻石硬币的预设
	private GameObject questionPre;				//问号硬币的预设
	private GameObject bearPre;					//熊娃娃预设
	private GameObject catPre;					//猫娃娃预设
	private GameObject pigPre;					//猪娃娃预设
	
	/// <summary>
	/// Spawned objects are grouped by kind under these four parents; saving, flying, spawn limits
	/// and the top-layer search iterate their children.
	/// </summary>
	private Transform normalParent;				//普通硬币的父物体
	private Transform specialCoinParent;		//特殊硬币的父物体
	private Transform bigCoinParent;			//大硬币的父物体
	private Transform toyParent;				//玩具的父物体
	
	/// <summary>
	/// Drop point for refill, big coin and toy spawns, read from the scene object
	/// NormalCoinSpawnPosition in Awake.
	/// </summary>
	private Vector3 CoinSpawnPos;				//硬币的生成点
	private Vector3 wallInitPos;				//初始墙的位置
	/// <summary>
	/// Experience needed for the next level, read from the config row for userLevel; CheckLevelUp
	/// does nothing while it is 0.
	/// </summary>
	private int userExpMax;				//当前等级升级的最大经验值
	
	/// <summary>
	/// Flips at every end of the pusher tween and is true when the pusher has just come back to its
	/// starting z.
	/// </summary>
	private bool isPusherPush = false; 			//推手推动
	/// <summary>
	/// Set by CheckLevelUp and cleared by the pusher tween once it starts the extra long push.
	/// </summary>
	private bool isLevelUp = false; 			//正在升级
	private bool isPlayed = false;				//the table has been laid out by Play
	/// <summary>
	/// Realtime after which the hint finger may reappear, set by WarnAnimation.
	/// </summary>
	private float fingerTime;					//显示手指的时间
	private bool canFingerShow = false; 		//可以显示手指投币
	private bool canTap = true;					//可以点击投币
	private float pusherOffset = 3.2f;			//推手推动的距离
	/// <summary>
	/// Scratch list refilled by GetUpPositionNormalCoin with normal coins that have nothing lying
	/// on them.
	/// </summary>
	List<Transform> upNormalCoins = new List<Transform>();		//上层滑下的普通硬币
	private RaycastHit hit;						//射线碰撞
	private Ray ray;							//射线
	private List<GameObject> toyPrefabs = new List<GameObject>();	//娃娃预设
	
	/// <summary>
	/// Seconds BigCoinShake waits before its effect; it drops by one after each big coin, so queued
	/// calls spread out.
	/// </summary>
	public int bigCoinEffectCount;				//大硬币的特效计数器
	/// <summary>
	/// Coins dropped in the current tap burst; OnTap raises it and CountContinueCoin lowers it.
	/// </summary>
	public int nowContinueCoin;							//连续投币的硬币数量
	public int userLevel;						//当前用户等级
	/// <summary>
	/// Seconds left until the next online coin, ticked down once a second and reset to 30 on each
	/// refill.
	/// </summary>
	public int userCoinRecoverTime;				//当前用户硬币回复恢复时间
	public int userCoinCount;					//当前用户硬币数量
	public int userExp;							//当前用户经验值
	/// <summary>
	/// Fill of the level bar, e.g. 30 of 120 exp gives 0.25.
	/// </summary>
	public float expScale { get{ return userExp * 1f / userExpMax ; } }	//当前等级进度条的比例
	List<CoinPusher> cfgInfo;					//配置表信息
	/// <summary>
	/// Save rows loaded in Start; ParseSceneData reads them and FreshSceneData rebuilds them before
	/// writing.
	/// </summary>
	List<CoinPusherSave> cpSceneInfo;			//场景存档信息
	Tweener pusherTweener;						//补间动画
	
	/// <summary>
	/// 在第一帧运行前调用
	/// </summary>
	void Awake()
	{
		// ParseSceneData maps saved rows back to these prefabs by their names, so saved names must
		// match them.
		normalPre = ResourcesManager.singleton.Load<GameObject>("CoinPusher/Coin");
		bigPre = ResourcesManager.singleton.Load<GameObject>("CoinPusher/Coin_big");
		casino2Pre = ResourcesManager.singleton.Load<GameObject>("CoinPusher/Coin_casino2");
		casino3Pre = ResourcesManager.singleton.Load<GameObject>("CoinPusher/Coin_casino3");
		casino4Pre = ResourcesManager.singleton.Load<GameObject>("CoinPusher/Coin_casino4");
		diamondPre = ResourcesManager.singleton.Load<GameObject>("CoinPusher/Coin_diamond");
		questionPre = ResourcesManager.singleton.Load<GameObject>("CoinPusher/Coin_question");
		bearPre = ResourcesManager.singleton.Load<GameObject>("CoinPusher/Bear");
		catPre = ResourcesManager.singleton.Load<GameObject>("CoinPusher/Cat");
		pigPre = ResourcesManager.singleton.Load<GameObject>("CoinPusher/Pig");
		
		// Root objects that group spawned objects by kind; they exist before any spawn because
		// CreateOneCoin parents into them.
		normalParent = new GameObject("Coins").transform;
		specialCoinParent = new GameObject("SpecialCoins").transform;
		bigCoinParent = new GameObject("BigCoins").transform;	
		toyParent = new GameObject("Toys").transform;
		CoinSpawnPos = GameObject.Find("NormalCoinSpawnPosition").transform.position;
		
		if(Utils.IsLowProfilerHeavy())
		{
			lightGo.SetActiveRecursively(true);
		}
		
	}
	
	/// <summary>
	/// 在第一帧更新前调用
	/// </summary>
	private void Start()
	{
		// Config rows are indexed by level, so row n holds the exp cap and ticket reward of level
		// n.
		cfgInfo = GameMain.ins.model.SelectAll<CoinPusher>();
		// The table stored by the last SaveScene; an empty list makes Play lay out fresh coins.
		cpSceneInfo = GameMain.ins.model.SelectAll<CoinPusherSave>();
		
		/* 推币 - 成就 - 开始 */
		GameAchievement.singleton.AchievementCheckStart(GameAchievement.singleton.cp_achievement_list);
		/* 推币 - 成就 -  结束*/
		
		MusicController.singleton.Play(MusicType.m_coinpusher);
		
		// FreshObjects picks one of these three toys at random.
		toyPrefabs.Add(bearPre);
		toyPrefabs.Add(catPre);
		toyPrefabs.Add(pigPre);
		// Kept so WallUp always returns the wall to this height.
		wallInitPos = wall.localPosition;
		// Either calls Play now or credits offline coins and leaves the table empty.
		OffLineFreshCoin(offLineRecoverCoinTime);
	}
	
	/// <summary>
	/// 每帧调用
	/// </summary>
	private void Update()
	{
		// canPlay is set in InitGame, so levels are only checked after Play.
		if(GameBaseData.singleton.canPlay)
		{
			CheckLevelUp();
		}
		UpdateFinger();
	}
	
	/// <summary>
	/// 手势监听 - 点击事件
	/// </summary>
	private void OnTap(TapGesture gesture)
	{
		if(nowContinueCoin >= continueCoinMax)
			return;
		// Taps over UI widgets drop no coins.
		if(UICamera.hoveredObject)
			return;
		// canTap is false while a burst drains, so no coins drop then; only taps whose selection
		// is on the Pusher layer count.
		if(canTap && gesture.Selection && gesture.Selection.layer == LayerMask.NameToLayer("Pusher"))
		{
			if(userCoinCount > 0)
			{
				// Hides the hint finger and lets it return 10 s after this tap.
				WarnAnimation(10f);
				// Only the first coin of a burst starts the cooldown; later taps just raise the
				// count.
				if(nowContinueCoin == 0)
				{
					StartCoroutine(CountContinueCoin(continueCoinIntervalTime, continueCoinRecoverTime));
				}
				nowContinueCoin ++;
				UserCoinNum(-1);
				// The drop point is where the screen ray hits; each coin of a burst starts 0.1
				// higher, e.g. the third starts 1.8 above the hit.
				Vector3 pos = GetWorldPosByScreenPos(gesture.Position);
				CreateOneCoin (normalPre, pos + Vector3.up * (0.1f * nowContinueCoin + 1.5f), Vector3.zero, CoinType.normal, false);
			}
			else
			{
				GameCoinPusherUI.singleton.ShowNoCoin();
			}
		}
	}
	
	/// <summary>
	/// 无论是在游戏环境还是在编辑器模式下，当应用程序退出时被调用（相当于之前的“OnDestory”）。
	/// </summary>
	public void OnApplicationQuit()
	{
		SaveScene();
		Debug.Log ("ApplicationQuit ----- Save sceneData");
	}
	
	/// <summary>
	/// 当Monobehaviour被摧毁时，此函数被调用。
	/// </summary>
	private void OnDestroy()
	{
		// Stored as UTC ticks; OffLineFreshCoin reads it on the next Start to work out the time
		// away.
		GameContext.Instance.cp_gametime = System.DateTime.UtcNow.Ticks.ToString();
		
		/* 推币 - 成就 - 开始 */
		GameAchievement.singleton.AchievementCheckEnd(GameAchievement.singleton.cp_achievement_list);
		/* 推币 - 成就 -  结束*/
	}
	
	/// <summary>
	/// 当游戏运行，切入下一个场景，进行硬币数据的保存
	/// </summary>
	public void SaveScene()
	{
		// Before Play the table is empty (the offline dialog is still up), so the saved coins stay.
		if(!isPlayed)
			return;
		// Snapshots the live table first, then replaces every stored row with it.
		FreshSceneData();
		GameMain.ins.model.DeleteAll<CoinPusherSave>();
		for (int i = 0; i < cpSceneInfo.Count; i++) 
		{
			GameMain.ins.model.InsertOrUpdate<CoinPusherSave>(cpSceneInfo[i]);
		}
	}
	
	/// <summary>
	/// 开始游戏：有存档则恢复场景，否则生成初始硬币
	/// </summary>
	public void Play()
	{
		isPlayed = true;
		if(cpSceneInfo.Count > 0)
		{
			ParseSceneData();
		}
		else
		{
			CoinPusherCreateInitCoins();
		}
		InitGame();
	}
	
	/// <summary>
	/// 初始化游戏
	/// </summary>
	private void InitGame()
	{
		// Enables CheckLevelUp in Update.
		GameBaseData.singleton.canPlay = true;
		// The level-up ticket reward and the experience cap below are both read from the row of
		// the user's level, which must stay inside the config table.
		GameBaseData.singleton.rewardTicket = cfgInfo[GameContext.Instance.cp_userlevel].ticket;
		// Restarts the refill countdown at 30 s.
		userCoinRecoverTime = freshUserCoinTime;
		isLevelUp = false;
		isPusherPush = false;
		PusherMove();
		WarnAnimation(0f);
		
		// Loads progress from GameContext; coins credited by OffLineFreshCoin were already written
		// there by UserCoinNum.
		userLevel = GameContext.Instance.cp_userlevel;
		userExp = GameContext.Instance.cp_userexp;
		userCoinCount = GameContext.Instance.cp_usercoin;
		userExpMax = cfgInfo[userLevel].exp;
		
		// First refill at 31 s then every 30 s; toys are tried every 45 s and the countdown ticks
		// each second.
		InvokeRepeating("OnLineFreshCoin", freshUserCoinTime + 1, freshUserCoinTime);
		// Special coins run on a coroutine because the wait grows with the number already on the
		// table.
		StartCoroutine(InvokeSpecialCoin(FreshSpecialCoin));
		InvokeRepeating("FreshObjects", 45f, 45f);
		InvokeRepeating("OnLineCoinRecoverTime", 1f, 1f);
	}
	
	/// <summary>
	/// 推手的摇摆动画
	/// </summary>
	private void PusherMove()
	{
		// Endless 2 s yoyo of 3.2 units along z, with OnStepComplete at each end. isPusherPush is
		// true there only when the pusher has come back to its start; if a level-up is pending
		// then, the main tween pauses and one extra stroke goes 5.2 units out and back before it
		// resumes.
		pusherTweener = pusher.DOLocalMoveZ(pusher.localPosition.z + pusherOffset, 2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Flash).OnStepComplete(()=>{
			if(isPusherPush && isLevelUp)
			{
				isLevelUp = false;
				pusherTweener.Pause();
				pusher.DOLocalMoveZ(pusher.localPosition.z + pusherOffset + 2f, 2f).SetEase(Ease.Flash).SetLoops(2, LoopType.Yoyo).OnComplete(()=>{
					pusherTweener.Play();
				});
			}
			// Toggled after the check so the next end sees the other state.
			isPusherPush = !isPusherPush;
		});
	}
	
	/// <summary>
	/// 护栏墙升起一段时间后落下
	/// </summary>
	/// <param name="time">Time.</param>
	public IEnumerator WallUp(float time)
	{
		// Rises 4.4 from the starting position, then falls back to it.
		wall.DOLocalMoveY(wallInitPos.y + 4.4f, 1f);
		yield return new WaitForSeconds(time);
		wall.DOLocalMoveY(wallInitPos.y, 1f);
	}
	
	/// <summary>
	/// 箭头的显示提示与隐藏
	/// </summary>
	private void UpdateFinger()
	{
		if(userCoinCount > 0)
		{
			// Shows the finger once fingerTime has passed; clearing canFingerShow starts the tween
			// only once per WarnAnimation.
			if(canFingerShow && Time.realtimeSinceStartup > fingerTime - 0.01f)
			{
				warnning.gameObject.SetActiveRecursively(true);
				warnning.DOScale(0.8f, 1f).SetEase(Ease.OutQuad).SetLoops(-1, LoopType.Yoyo);
				canFingerShow = false;
			}
		}
		else
		{
			// With no coins the pending hint is dropped until the next WarnAnimation arms it
			// again.
			canFingerShow = false;
		}
	}
	
	/// <summary>
	/// 启动警示的动画
	/// </summary>
	/// <param name="t">T.</param>
	private void WarnAnimation(float t)
	{
		// t is the delay before UpdateFinger may show the finger again; 0 in InitGame shows it on
		// the next frame with coins.
		fingerTime = Time.realtimeSinceStartup + t;
		// Stops the looping scale tween and resets the scale so the next show starts from full
		// size.
		warnning.DOKill(false);
		warnning.gameObject.SetActiveRecursively(false);
		warnning.localScale = Vector3.one;
		canFingerShow = true;
	}
	
	/// <summary>
	/// 投币需要冷却时间，冷却后可继续投币
	/// </summary>
	/// <returns>The continue coin.</returns>
	/// <param name="time">Time.</param>
	private IEnumerator CountContinueCoin(float time, float resumeTime)
	{
		// Waits 3.5 s from the first tap, then blocks taps and lowers the count by one every 0.05
		// s, e.g. a burst of 6 takes 0.3 s to clear before taps resume.
		yield return new WaitForSeconds(time);
		canTap = false;
		while(nowContinueCoin > 0)
		{
			nowContinueCoin --;
			yield return new WaitForSeconds(resumeTime);
		}
		canTap = true;
	}
	
	/// <summary>
	/// 游戏一开始，屏幕不显示硬币，需要通过硬币数量进行动态生成，用于存档
	/// </summary>
	private void CoinPusherCreateInitCoins()
	{
		int coinCount = 35;
		int lineNum = 5;
		float sizeSpace = 1f;
		Vector3 startPos = new Vector3(2f, 0.06f, -2.5f); 
		if(normalParent)
		{
			// i runs from 1 to 34, so 34 normal coins in rows of 5 spaced 1 apart, rows moving
			// forward in z and columns moving left in x. The first row is shifted half a space,
			// e.g. i = 3 gives (-0.5, 0.06, -2.5) while i = 7 gives (0, 0.06, -1.5).
			for (int i = 1; i < coinCount; i++)
			{
				Vector3 pos = Vector3.zero;
				if(i / lineNum == 0)
				{
					pos = startPos + Vector3.left * (i % lineNum * sizeSpace - sizeSpace * 0.5f) + Vector3.forward * (i / lineNum) * sizeSpace; 
				}
				else
				{
					pos = startPos + Vector3.left * (i % lineNum) * sizeSpace + Vector3.forward * (i / lineNum) * sizeSpace; 
				}
				CreateOneCoin(normalPre, pos, Vector3.zero, CoinType.normal, true);
			}
		}
		
		// Scene markers under InitPos place one question, diamond, casino3 and casino4 coin and a
		// pig toy turned 45 degrees on y.
		CreateOneCoin(questionPre, GameObject.Find("InitPos/QuestionPos").transform.position, Vector3.zero, CoinType.question, true);
		CreateOneCoin(diamondPre, GameObject.Find("InitPos/DiamondPos").transform.position, Vector3.zero, CoinType.diamond, true);
		CreateOneCoin(casino3Pre, GameObject.Find("InitPos/Casino3Pos").transform.position, Vector3.zero, CoinType.casino3, true);
		CreateOneCoin(casino4Pre, GameObject.Find("InitPos/Casino4Pos").transform.position, Vector3.zero, CoinType.casino4, true);
		
		CreateOneCoin(pigPre, GameObject.Find("InitPos/ToyPos").transform.position, Vector3.up * 45, CoinType.toy, true);
	}
	
	/// <summary>
	/// 刷新场景中的硬币数据
	/// </summary>
	private void FreshSceneData()
	{
		// Rows are rebuilt in the order normal, special, big, toy, so ids run from 0 across all
		// four parents.
		cpSceneInfo.Clear();
		SaveSceneByParent(normalParent);
		SaveSceneByParent(specialCoinParent);
		SaveSceneByParent(bigCoinParent);
		SaveSceneByParent(toyParent);
	}
	
	/// <summary>
	/// 保存父节点下的孩子信息，用于存档
	/// </summary>
	/// <param name="p">P.</param>
	private void SaveSceneByParent(Transform p)
	{
		for (int i = 0; i < p.childCount; i++)
		{
			Transform t = p.GetChild(i);
			CoinPusherSave cps = new CoinPusherSave();
			// Keeps the name up to the first '(', e.g. Coin(Clone) saves as Coin, which matches
			// the prefab names checked in ParseSceneData.
			cps.name = t.name.Split('(')[0];
			cps.id = cpSceneInfo.Count;
			cps.position = Utils.Vector3ToString(t.position);
			// Rotation is stored as Euler angles and turned back through Quaternion.Euler in
			// CreateOneCoin.
			cps.rotation = Utils.Vector3ToString(t.rotation.eulerAngles);
			cps.scale = Utils.Vector3ToString(t.localScale);
			cpSceneInfo.Add(cps);
		}
	}
	
	/// <summary>
	/// 依据存档数据，进行场景中硬币的重新运转
	/// </summary>
	private void ParseSceneData()
	{
		float f = Time.realtimeSinceStartup;
		
		for (int i = 0; i < cpSceneInfo.Count; i++)
		{
			GameObject go = null;
			CoinType ct = CoinType.normal;
			// Rows are matched to prefabs by exact name; a row matching none leaves go null and is
			// skipped, and all three toy prefabs map to CoinType.toy.
			if(cpSceneInfo[i].name.Equals(normalPre.name))
			{
				go = normalPre;
				ct = CoinType.normal;
			}
			else if(cpSceneInfo[i].name.Equals(bigPre.name))
			{
				go = bigPre;
				ct = CoinType.big;
			}
			else if(cpSceneInfo[i].name.Equals(casino2Pre.name))
			{
				go = casino2Pre;
				ct = CoinType.casino2;
			}
			else if(cpSceneInfo[i].name.Equals(casino3Pre.name))
			{
				go = casino3Pre;
				ct = CoinType.casino3;
			}
			else if(cpSceneInfo[i].name.Equals(casino4Pre.name))
			{
				go = casino4Pre;
				ct = CoinType.casino4;
			}
			else if(cpSceneInfo[i].name.Equals(diamondPre.name))
			{
				go = diamondPre;
				ct = CoinType.diamond;
			}
			else if(cpSceneInfo[i].name.Equals(questionPre.name))
			{
				go = questionPre;
				ct = CoinType.question;
			}
			else if(cpSceneInfo[i].name.Equals(bearPre.name))
			{
				go = bearPre;
				ct = CoinType.toy;
			}
			else if(cpSceneInfo[i].name.Equals(catPre.name))
			{
				go = catPre;
				ct = CoinType.toy;
			}
			else if(cpSceneInfo[i].name.Equals(pigPre.name))
			{
				go = pigPre;
				ct = CoinType.toy;
			}
			if(go)
			{
				// Every restored object gets canFly true, and CreateOneCoin sets its scale to one.
				CreateOneCoin(go, StringToVector3(cpSceneInfo[i].position), StringToVector3(cpSceneInfo[i].rotation), ct, true);
			}
		}
		f = Time.realtimeSinceStartup - f;
		Debug.Log ("parse use time = " + f);
	}
	
	/// <summary>
	/// 对硬币的碰撞体进行赋值
	/// </summary>
	/// <param name="t">T.</param>
	private void SetCoinCollider(Transform t)
	{
		// Both colliders must be on the prefab; the box is enabled where
		// Utils.IsLowerProfilerNormal is true and the mesh elsewhere.
		MeshCollider mc = t.GetComponent<MeshCollider>();
		BoxCollider bc = t.GetComponent<BoxCollider>();
		if(Utils.IsLowerProfilerNormal())
		{
			mc.enabled = false;
			bc.enabled = true;
		}
		else
		{
			mc.enabled = true;
			bc.enabled = false;
		}
	}
	
	/// <summary>
	/// 生成一个大硬币
	/// </summary>
	public void CreateOneBigCoin()
	{
		StartCoroutine(BigCoinShake());
	}
	
	public IEnumerator CreateMoreNormalCoin()
	{
		// Drops 4 to 6 coins, as the int maximum is exclusive, 0.4 s apart; one random value
		// shifts x, y and z, e.g. 0.5 gives an offset of (0.5, 1.5, 0.5).
		int num = Random.Range(4, 7);
		for (int i = 0; i < num; i++) 
		{
			float range = Random.Range(-2.0f, 2.0f);
			Vector3 offset = range * Vector3.one + Vector3.up;
			CreateOneCoin(normalPre, CoinSpawnPos + offset, Vector3.zero, CoinType.normal, false);
			yield return new WaitForSeconds(0.4f);
		}		
	}
	
	/// <summary>
	/// 字符串转Vector3
	/// </summary>
	/// <returns>The to vector3.</returns>
	/// <param name="str">String.</param>
	private Vector3 StringToVector3(string str)
	{
		// Parses the first three comma separated parts; a string with fewer parts throws.
		string[] strs = str.Split(',');
		return new Vector3(float.Parse(strs[0]), float.Parse(strs[1]), float.Parse(strs[2]));
	}
	
	/// <summary>
	/// 获取世界坐标的碰撞点位置
	/// </summary>
	/// <returns>The world position by screen position.</returns>
	/// <param name="screenPos">Screen position.</param>
	private Vector3 GetWorldPosByScreenPos(Vector2 screenPos)
	{
		// Ray and hit are kept in fields; a miss logs and returns the world origin.
		ray = Camera.main.ScreenPointToRay(screenPos);
		if(Physics.Raycast(ray, out hit))
		{
			return hit.point;
		}
		Debug.Log("Can't check any collider!");
		return Vector3.zero;
	}
	
	/// <summary>
	/// 进行用户硬币的增缩
	/// </summary>
	/// <param name="add">Add.</param>
	public void UserCoinNum(int add)
	{
		// Writes through to GameContext so the stock outlives the scene.
		userCoinCount += add;
		GameContext.Instance.cp_usercoin = userCoinCount;
	}
	
	/// <summary>
	/// 进行用户经验的增缩
	/// </summary>
	/// <param name="add">Add.</param>
	public void UserExp(int add)
	{
		userExp += add;
		GameContext.Instance.cp_userexp = userExp;
	}
	
	/// <summary>
	/// 局内进行刷新硬币
	/// </summary>
	private void OnLineFreshCoin()
	{
		// Checks the GameContext copy, which UserCoinNum keeps equal to userCoinCount; at 60 or
		// more no coin is added but the countdown still resets.
		if(GameContext.Instance.cp_usercoin < initCoinNum)
		{
			SoundController.singleton.Play(SoundType.fx_Coin_timeup);
			UserCoinNum(1);
		}
		userCoinRecoverTime = freshUserCoinTime;
		if(GameContext.Instance.cp_usercoin > 0)
		{
			GameCoinPusherUI.singleton.SetNoCoinWinVisiable(false);
		}
	}
	
	/// <summary>
	/// 局内投币恢复时间
	/// </summary>
	private void OnLineCoinRecoverTime()
	{
		// Stops at 0 so the countdown never goes below zero.
		if(userCoinRecoverTime > 0)
		{
			userCoinRecoverTime --;
		}
	}
	
	/// <summary>
	/// 离线进行刷新硬币数量
	/// </summary>
	/// <param name="interval">Interval.</param>
	private void OffLineFreshCoin(int interval)
	{
		// The string null marks no recorded exit and starts the table at once; otherwise the
		// stored ticks give the time away.
		if(!GameContext.Instance.cp_gametime.Equals("null"))
		{
			System.TimeSpan offlineTime = System.DateTime.UtcNow.Subtract(new System.DateTime(long.Parse(GameContext.Instance.cp_gametime)));
			// Fractions are dropped by the int casts below, e.g. 1000 s at 540 s per coin owes 1.
			double owedCoins = offlineTime.TotalSeconds / interval;
			int count = GameContext.Instance.cp_usercoin;
			// Stocks of 40 or more get no offline credit and the dialog shows 0.
			if(count >= initCoinNum - 20)
			{
				// userCoinCount is still 0 here (InitGame loads it on Play), so UserCoinNum sets
				// the count: 45 stays 45.
				UserCoinNum(count);
				GameCoinPusherUI.singleton.ShowOfflineDialog(0, false);
			}
			else
			{
				// Credit is capped so the stock ends at 60, e.g. 30 coins with 35 owed shows 30
				// and sets 60.
				if(count + owedCoins >= initCoinNum)
				{
					owedCoins = initCoinNum - count;
					UserCoinNum(initCoinNum);
				}
				else
				{
					// Sets count plus the owed coins onto the 0 of userCoinCount, e.g. 10 coins
					// and 5 owed gives 15.
					UserCoinNum(count + (int)owedCoins);
				}
				GameCoinPusherUI.singleton.ShowOfflineDialog((int)owedCoins, true);
			}
		}
		else
		{
			Play();
		}
	}
	
	/// <summary>
	/// 进行用户等级的增缩
	/// </summary>
	/// <param name="add">Add.</param>
	private void UserLevel(int add)
	{
		userLevel += add;
		GameContext.Instance.cp_userlevel = userLevel;
	}
	
	/// <summary>
	/// 经验的变动跟踪，达到一定会数会升级
	/// </summary>
	private void CheckLevelUp()
	{
		// Runs once per frame, so at most one level per frame; surplus carries over, e.g. 130 exp
		// with a cap of 100 leaves 30.
		if(userExpMax > 0 && userExp >= userExpMax)
		{
			SoundController.singleton.Play(SoundType.fx_Coin_levelup);
			
			// Asks the pusher tween for an extra push at its next return to start.
			isLevelUp = true;
			UserLevel(1);
			UserExp(-userExpMax);
			// The reward paid is that of the level just finished, read before the new level's row
			// replaces it.
			int add = GameBaseData.singleton.rewardTicket;
			GameContext.Instance.tickets += add;
			Flurry.TicketsOut ("CoinPusher", add);
			Flurry.GameLevel();
			GameCoinPusherUI.singleton.ShowTicket(GameBaseData.singleton.rewardTicket);
			GameCoinPusherUI.singleton.ShowLevelUp();
			
			userExpMax = cfgInfo[userLevel].exp;
			GameBaseData.singleton.rewardTicket = cfgInfo[userLevel].ticket;
		}
	}
	
	/// <summary>
	/// 生成一个大硬币,并震动
	/// </summary>
	/// <returns>The big coin shake.</returns>
	private IEnumerator BigCoinShake()
	{
		// Waits bigCoinEffectCount seconds first, e.g. a count of 2 waits 2 s.
		yield return new WaitForSeconds(bigCoinEffectCount);
		SoundController.singleton.Play(SoundType.fx_Coin_bigcoin);
		
		// 1.3 s after the sound the big coin drops 3 above the spawn point turned 90 degrees on x;
		// the count drops by one but not below 0.
		yield return new WaitForSeconds (1.3f);
		//生成大硬币
		CreateOneCoin (bigPre, CoinSpawnPos + Vector3.up * 3, Vector3.right * 90, CoinType.big, false);
		if(bigCoinEffectCount > 0)
			bigCoinEffectCount --;
		
		// 0.7 s later the floor shakes and every flyable object under the four parents is
		// launched.
		yield return new WaitForSeconds (0.7f);
		//产生震动
		floorBox.DOShakePosition(1f, Vector3.up * 0.2f, 5, 90f, false, true);
		//让可飞起的对象飞起
		Fly(normalParent);
		Fly(bigCoinParent);
		Fly(specialCoinParent);
		Fly(toyParent);
	}
	
	/// <summary>
	/// 硬币的飞出效果
	/// </summary>
	/// <param name="p">P.</param>
	private void Fly(Transform p)
	{
		for (int i = 0; i < p.childCount; i++)
		{
			Transform t = p.GetChild(i);
			// Only objects with canFly set are launched; every child must carry
			// CoinPusherCoinAttribute.
			if(t.GetComponent<CoinPusherCoinAttribute>().canFly)
			{
				Rigidbody rd = t.GetComponent<Rigidbody>();
				// Random.Range(0, 2) gives 0 or 1, so the side push is +0.8 or -0.8 on x, with 1.5
				// forward and 2 up.
				rd.velocity = Vector3.forward * 1.5f + Vector3.up * 2 + Vector3.right * (1 - 2 * Random.Range(0, 2)) * 0.8f;
			}
		}
	}
	
	/// <summary>
	/// 一个新的硬币，依据参府进行生成
	/// </summary>
	/// <returns>The one coin.</returns>
	/// <param name="pre">Pre.</param>
	/// <param name="pos">Position.</param>
	/// <param name="qua">Qua.</param>
	/// <param name="type">Type.</param>
	/// <param name="canFly">If set to <c>true</c> can fly.</param>
	private void CreateOneCoin(GameObject pre, Vector3 pos, Vector3 qua, CoinType type, bool canFly)
	{
		// Sets the attribute, parent, pose and rigidbody of the object the pool hands out, so it
		// starts at rest at pos.
		Transform newCoin = PoolManager.singleton.CreateEx(pre).transform;
		CoinPusherCoinAttribute cc = Utils.AddComponentEx(newCoin.gameObject, "CoinPusherCoinAttribute") as CoinPusherCoinAttribute;
		cc.type = type;
		cc.canFly = canFly;
		cc.isSoundPlayed = false;
		
		// Toys keep their own colliders; coins get the collider chosen for the device.
		if(type != CoinType.toy)
			SetCoinCollider(newCoin);
		
		if(type == CoinType.normal)
		{
			newCoin.parent = normalParent;
		}
		else if(type == CoinType.big)
		{
			newCoin.parent = bigCoinParent;
		}
		else if(type == CoinType.toy)
		{
			newCoin.parent = toyParent;
		}
		else
		{
			newCoin.parent = specialCoinParent;
		}
		
		// Position is set after parenting, so it is the world position passed in.
		newCoin.position = pos;
		newCoin.localScale = Vector3.one;
		newCoin.rotation = Quaternion.Euler(qua);
		
		newCoin.GetComponent<Rigidbody>().isKinematic = false;
		newCoin.GetComponent<Rigidbody>().velocity = Vector3.zero;
		newCoin.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		newCoin.GetComponent<Rigidbody>().freezeRotation = false;
	}
	
	/// <summary>
	/// 冻结刚体旋转一个物理帧后再释放
	/// </summary>
	/// <returns>The release rotation.</returns>
	/// <param name="rb">Rigidbody.</param>
	private IEnumerator DelayReleaseRotation(Rigidbody rb)
	{
		rb.isKinematic = false;
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		rb.freezeRotation = true;
		yield return new WaitForFixedUpdate();
		rb.freezeRotation = false;
	}
	
	/// <summary>
	/// 生成特殊的硬币类型
	/// </summary>
	/// <returns>The special coin.</returns>
	private GameObject GetSpecialCoin(ref CoinType type)
	{
		// About 15% diamond and 25% question; the rest is split about evenly between casino2,
		// casino3 and casino4 by a second roll.
		int i = (int)(Random.value*100);
		if(i < 15)
		{
			type = CoinType.diamond;
			return diamondPre;
		}
		else if(i < 40)
		{
			type = CoinType.question;
			return questionPre;
		}
		else
		{
			int j = (int)(Random.value*100);
			if(j < 33)
			{
				type = CoinType.casino2;
				return casino2Pre;
			}
			else if(j < 66)
			{
				type = CoinType.casino3;
				return casino3Pre;
			}
			else
			{
				type = CoinType.casino4;
				return casino4Pre;
			}
		}
	}
	
	/// <summary>
	/// 随机获得一个硬币 - 顶部掉落
	/// </summary>
	/// <returns>The one normal coin.</returns>
	/// <param name="isHide">If set to <c>true</c> is hide.</param>
	private Transform RandomOneNormalCoin(bool isHide)
	{
		// Picks at random among top-layer normal coins; with isHide the coin goes to the pool but
		// its transform is still returned for its position, and null comes back when none is on
		// top.
		GetUpPositionNormalCoin();
		if(upNormalCoins.Count > 0)
		{
			int i = Random.Range(0, upNormalCoins.Count);
			Transform t = upNormalCoins[i];
			if(isHide)
			{
				PoolManager.singleton.DestroyEx(t.gameObject);
			}
			return t;
		}
		return null;
	}
	
	/// <summary>
	/// 用射线探测，获取上层的普通硬币
	/// </summary>
	private void GetUpPositionNormalCoin()
	{
		upNormalCoins.Clear();
		
		for (int i = 0; i < normalParent.childCount; i++) 
		{
			Transform t = normalParent.GetChild(i);
			// The ray starts 0.08 along the coin's own up axis and reaches 1 unit; no hit means
			// nothing lies on the coin.
			Ray ray = new Ray(t.position + t.up * 0.08f, t.up);
			if(!Physics.Raycast(ray, 1f))
			{
				upNormalCoins.Add(t);
			}
		}
	}
	
	/// <summary>
	/// 每地图存在一定数量的特殊硬币，等数量减少后触发刷新
	/// </summary>
	private void FreshSpecialCoin()
	{
		// Only while fewer than 4 special coins are out; the sound plays before the search, so
		// also when no top coin is found.
		if(specialCoinParent.childCount < specialCoinMax)
		{
			SoundController.singleton.Play(SoundType.fx_Coin_generate);
			CoinType type = CoinType.normal;
			GameObject go = GetSpecialCoin(ref type);
			Transform newTransform = RandomOneNormalCoin(true);
			if(newTransform)
			{
				// The special coin takes the place of the hidden normal coin.
				CreateOneCoin(go, newTransform.position, Vector3.zero, type, true);
				GameEffectManager.singleton.PlayWorldEffect(EffectType.coinPusher_special, newTransform.position);
			}
		}
	}
	
	/// <summary>
	/// 刷新出娃娃
	/// </summary>
	private void FreshObjects()
	{
		// The toy is chosen before the limit check; one is added only while fewer than 2 are out,
		// with the effect 2 below the drop point.
		GameObject go = toyPrefabs[Random.Range(0, toyPrefabs.Count)];
		if(toyParent.childCount < 2)
		{
			CreateOneCoin(go, CoinSpawnPos, Vector3.zero, CoinType.toy, false);
			GameEffectManager.singleton.PlayWorldEffect(EffectType.coinPusher_special, CoinSpawnPos + Vector3.up * -2);
		}
	}
	
	/// <summary>
	/// 每隔一段的硬币，生成一个特殊硬币
	/// </summary>
	/// <returns>The special coin.</returns>
	/// <param name="func">Func.</param>
	IEnumerator InvokeSpecialCoin(System.Action func)
	{
		// Waits 10 s plus 5 per special coin already out before each try, e.g. 3 out gives 25 s.
		yield return new WaitForSeconds(10 + specialCoinParent.childCount * 5);
		while(true)
		{
			if(func != null)
				func();
			yield return new WaitForSeconds(10 + specialCoinParent.childCount * 5);
		}
	}
}
