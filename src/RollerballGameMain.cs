/*
 * Runs one round of the roller-ball game: an upward swipe launches the waiting ball, and a new
 * ball spawns 0.5 s later. Play calls InitGame, which reads the level's target score and ticket
 * reward from the SkeeBall table, resets the counters and asks RollerballCollectionScoreManager to
 * place special objects. SlotCameraPlay freezes time, moves the camera to the slot reels and spins
 * them. SlotCameraPlayReserve moves the camera back, restores time, consumes one ball and checks
 * the result. usedBallCount limits swipes while ballCount decides when the round ends; both start
 * at 9, and AddBall raises both.
 */
using UnityEngine;
using System.Collections;
using jalriNor.Excel;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 滚球游戏主控制脚本
/// </summary>
public class RollerballGameMain : BaseBehaviour
{
	private const float velocityMin = 12;
	private const float velocityMax = 30;
	private const int ballCountDefault = 9;
	private const int bonusDefault = 1;
	private Rigidbody ball;																					// 小球
	private float mBallDirection;																			// 控球方向
	/// <summary>
	/// This is the swipe speed that maps to full power. Start sets it to 20% of the screen
	/// resolution's length, adjusted by FingerGestures.
	/// </summary>
	private float moveMax;																					// 移动手指ADC最大值
	private float mPower;
	public Transform slotCameraTsf;                                                                         // 拉霸相机位置
	public Transform slotsTsf;																				// 拉霸遮罩的位置
	public GameObject hideGo;																				// 需隐藏的特效对象
	public GameObject lightGo;																				// 需显示的特效对象
	private GameObject bonusPre;																			// 奖励道具
	private GameObject ticketPre;																			// 奖励门票
	private GameObject slotPre;																				// 拉霸道具
	private Vector3 ballInitSpawan;																			// 小球的默认位置
	private Transform ballParent;																			// 小球的父节点
	private GameObject ballPre;																				// 小球的预设
	private Vector3 camInitLocalPos;                                                                        // 相机的本地位置
	[HideInInspector]
	public int ballCount;																					// 球的数量
	[HideInInspector]
	public int usedBallCount;																				// 消耗的球的数量
	[HideInInspector]
	public int bonusCount;																					// 特殊球的数量
	[HideInInspector]
	public int specialHoleCount = 0;																		// 特殊道具的数量
	[HideInInspector]
	public bool canUseBonusBall = true;																		// 是否能够使用奖励球
	[HideInInspector]
	public bool isShowRewardBall;																			// 是否显示奖励球
	[HideInInspector]
	public bool isShowRewardTicket;																			// 是否显示奖励门票
	[HideInInspector]
	public bool isShowRewardBonus;																			// 是否显示奖励Bonus
	[HideInInspector]
	public bool isAddUpSpecialHole5;																		// 5倍特殊格子是否累加
	[HideInInspector]
	public bool isAddUpSpecialHole3;																		// 3倍特殊格子是否累加
	[HideInInspector]
	public bool isSlot;																						// 是否拉霸
	private Material wheelMat;                                                                              // 拉霸的材质
	private Color wheelStaticColor;                                                                         // 拉霸的静止颜色
	public Color wheelRunColor;                                                                             // 拉霸的运动颜色
	public Color wheelStopColor;                                                                            // 拉霸的停止颜色
	private List<int> slotRandomValues = new List<int>();                                                   // 拉霸最后的结果
	private List<SkeeBall> cfgInfo;																			// 配置表

	void Awake()
	{
		bonusPre = ResourcesManager.singleton.Load<GameObject>("Rollerball/Bonus");
		ticketPre = ResourcesManager.singleton.Load<GameObject>("Rollerball/Ticket");
		slotPre = ResourcesManager.singleton.Load<GameObject>("Rollerball/Question");
		ballPre = ResourcesManager.singleton.Load<GameObject>("Rollerball/Ball");
		// All spawned balls go under this one object so that InitGame can destroy them together.
		ballParent = new GameObject("Balls").transform;
		// When Utils.IsLowProfilerHeavy() is true, lightGo is shown and hideGo is hidden.
		if (Utils.IsLowProfilerHeavy())
		{
			lightGo.SetActiveRecursively(true);
			hideGo.SetActiveRecursively(false);
		}
	}

	// Use this for initialization
	void Start()
	{
		cfgInfo = GameMain.ins.model.SelectAll<SkeeBall>();
		GameAchievement.singleton.AchievementCheckStart(GameAchievement.singleton.sb_achievement_list);
		MusicController.singleton.Play(MusicType.m_rollerball);
		moveMax = FingerGestures.GetAdjustedPixelDistance(GameBaseData.singleton.resolution.magnitude * 0.2f);
		ballInitSpawan = GameObject.Find("BallSpawn").transform.position;
		camInitLocalPos = Camera.main.transform.localPosition;
		// The first reel's shared material is cached, so the color tweens in SlotCameraPlay and
		// SlotCameraPlayReserve reach every renderer using it. wheelStaticColor keeps the color to
		// restore.
		wheelMat = slotsTsf.FindChild("C" + 0).GetComponent<Renderer>().sharedMaterial;
		wheelStaticColor = wheelMat.color;
	}

	void OnDestroy()
	{
		GameAchievement.singleton.AchievementCheckEnd(GameAchievement.singleton.sb_achievement_list);
	}

	void OnSwipe(SwipeGesture gesture)
	{
		Debug.Log("Rollball OnSwipe!");
		// Swipes are ignored while play is disabled, while the pointer is over a UI object, and
		// when the swipe moves downward.
		if (!GameBaseData.singleton.canPlay || UICamera.hoveredObject)
			return;
		if (gesture.Move.y < 0)
			return;
		if (ball)
		{
			// The shot that brings usedBallCount to 0 starts the last-ball camera effect. Clearing
			// ball after firing makes a second swipe do nothing until the delayed spawn supplies a
			// new ball.
			if (usedBallCount > 0)
			{
				usedBallCount--;
				if (usedBallCount == 0)
					StartCoroutine(LastBallCameraEffect());
                float distance = FingerGestures.GetAdjustedPixelDistance(gesture.Move.magnitude);
				float velocity = 0;
				// Elapsed time is clamped to 0.1–0.3 s and then multiplied by 8. For example, a
				// 400-unit swipe over 0.2 s gives 400 / 1.6 = 250. An elapsed time of zero leaves
				// velocity at 0, which Fire turns into the minimum speed.
				if (gesture.ElapsedTime > 0)
					velocity = distance / (Mathf.Clamp(gesture.ElapsedTime, 0.1f, 0.3f) * 8);
				Fire(ball, gesture.Move, velocity);
				GameRollerballUI.singleton.StartShowFinger(5);
				ball = null;
			}
		}
	}

	void InitGame()
	{
		GameBaseData.singleton.gameLevelMax = cfgInfo.Count;
		// The level index wraps at the table size, so levels past the last one start again from
		// the first. An empty table makes this modulo throw.
		GameBaseData.singleton.gameLevel %= cfgInfo.Count;
		// The target is relative to the score already carried into this round: a score of 150 plus
		// a table target of 300 gives 450.
		GameBaseData.singleton.targetScore = cfgInfo[GameBaseData.singleton.gameLevel].targetScore + GameBaseData.singleton.score;
		GameBaseData.singleton.rewardTicket = cfgInfo[GameBaseData.singleton.gameLevel].ticket;
		GameBaseData.singleton.canPlay = true;
		bonusCount = bonusDefault;
		ballCount = ballCountDefault;
		usedBallCount = ballCountDefault;
		specialHoleCount = 0;
		isShowRewardBall = false;
		isShowRewardBonus = false;
		isShowRewardTicket = false;
		isAddUpSpecialHole5 = false;
		isAddUpSpecialHole3 = false;
		isSlot = false;
		GameRollerballUI.singleton.StartShowFinger(0);
		// A delayed spawn left pending from the previous round is stopped before the old balls are
		// destroyed and a fresh one is created. The stop by name matches how Fire starts it.
		StopCoroutine("CreateOneBallDelay");
		Utils.DestroyChild(ballParent);
		CreateOneBall();
		Utils.SetTimeScale(1);
		TUSingleton<RollerballCollectionScoreManager>.singleton.ShowSpecialObjects();
	}

	public float Power
	{
		get
		{
			return mPower;
		}
	}

	public GameObject BonusPre
	{
		get
		{
			return bonusPre;
		}
	}

	public GameObject TicketPre
	{
		get
		{
			return ticketPre;
		}
	}

	public GameObject SlotPre
	{
		get
		{
			return slotPre;
		}
	}

	/// <summary>
	/// 开球
	/// </summary>
	void Fire(Rigidbody rb, Vector2 move, float velocity)
	{
		// Direction is the swipe's sideways-to-forward ratio, halved and clamped to ±0.2. For
		// example, a move of (40, 200) gives 40 × 0.5 / 200 = 0.1.
		mBallDirection = move.x * 0.5f / move.y;
		mBallDirection = Mathf.Clamp(mBallDirection, -0.2f, 0.2f);

		// Power is normalized to 0–1, and speed scales from 12 to 30: a power of 0.5 gives 12 +
		// 0.5 × 18 = 21. The ball travels along -Z, with an X component of minus the direction and
		// a fixed spin about the X axis.
		mPower = Mathf.Clamp(velocity, 0, moveMax) / moveMax;
		float velocityDelta = mPower * (velocityMax - velocityMin);

		// These two lines undo the held state that CreateOneBall sets, so that physics takes over
		// the ball.
		rb.isKinematic = false;
		rb.collider.isTrigger = false;
		rb.velocity = (Vector3.back + Vector3.left * mBallDirection) * (velocityMin + velocityDelta);
		rb.angularVelocity = Vector3.left * 18;
		StartCoroutine("CreateOneBallDelay");
	}

	IEnumerator CreateOneBallDelay()
	{
		yield return new WaitForSeconds(0.5f);
		CreateOneBall();
	}

	/// <summary>
	/// 创建球
	/// </summary> 
	void CreateOneBall()
	{
		// If the pooled object has no Rigidbody, ball stays null and OnSwipe ignores swipes until
		// another ball is created.
		ball = PoolManager.singleton.CreateEx(ballPre).GetComponent<Rigidbody>();
		if (ball == null)  //无法创建时进行保护性处理避免活动非常短的时间内卡住
			return;
		ball.transform.parent = ballParent;
		ball.transform.position = ballInitSpawan;
		ball.transform.localScale = Vector3.one;
		ball.transform.Rotate(Vector3.up * 180);
		ball.isKinematic = true;
		ball.collider.isTrigger = true;   //保证在射门前发射球的时候不会把盘面快要推出去
		// Clearing this flag lets RollerballObstacle redirect the new ball once.
		RollerballAttribute sbAttribute = Utils.AddComponentEx(ball.gameObject, "RollerballAttribute") as RollerballAttribute;
		sbAttribute.hasObstacled = false;
		if (specialHoleCount >= 3)
		{
			ShowTailEffect(true);
		}
		else
		{
			ShowTailEffect(false);
		}
	}

	//最后一次拉球开火的相机特效
	IEnumerator LastBallCameraEffect()
	{
		// The camera moves toward the slot view over 2 s and back again (two Yoyo loops). Time
		// runs at half speed from 0.5 s after the start. Because WaitForSeconds uses scaled time,
		// the one-second wait lasts 2 real seconds at that speed.
		Camera.main.transform.DOLocalMove(slotCameraTsf.localPosition, 2).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);
		yield return new WaitForSeconds(0.5f);
		Utils.SetTimeScale(0.5f);
		yield return new WaitForSeconds(1f);
		Utils.SetTimeScale(1f);
	}

	//获得最高分纪录
	private void GetHighestRecord()
	{
		// The stored record only ever increases.
		if (GameBaseData.singleton.score > GameContext.Instance.sb_highest_score)
			GameContext.Instance.sb_highest_score = GameBaseData.singleton.score;
	}
	//拉霸动画
	void SlotsAnimationPlay()
	{
		GetSoltOdds();
		SlotAnimation(slotsTsf.FindChild("C" + 0), slotRandomValues[0], 0);
		SlotAnimation(slotsTsf.FindChild("C" + 1), slotRandomValues[1], 1);
		SlotAnimation(slotsTsf.FindChild("C" + 2), slotRandomValues[2], 2, () =>
		{
			// A reward is given only when all three reels match. Value 0 adds a bonus, 1 adds 20
			// tickets, 2 adds a ball, and 3 adds a bonus and a ball. SlotCameraPlayReserve, which
			// returns the camera and re-enables play, is called only on a mismatch.
			if (slotRandomValues[0] == slotRandomValues[1] && slotRandomValues[1] == slotRandomValues[2])
			{
				switch (slotRandomValues[0])
				{
					case 0:
						bonusCount++;
						isShowRewardBonus = true;
						break;
					case 1:
						int ticket = 20;
                        GameContext.Instance.tickets += ticket;
						Flurry.TicketsOut("Rollerball",ticket);
						isShowRewardTicket = true;
						break;
					case 2:
						AddBall(1);
						isShowRewardBall = true;
						break;
					case 3:
						bonusCount++;
						AddBall(1);
						isShowRewardBonus = true;
						isShowRewardBall = true;
						break;
				}
				//关闭动态光
				TUSingleton<IllumeBulb>.singleton.isStop = true;
			}
			else
			{
				SlotCameraPlayReserve();
			}
		});
	}

	void GetSoltOdds()
	{
		slotRandomValues.Clear();
		// The odds out of 100 are: 0–4 gives triple 3 (5%), 5–24 triple 1 (20%), 25–39 triple 2
		// (15%), 40–63 triple 0 (24%), and the remaining 36% gives a mixed result.
		int randIndex = Random.Range(0, 100);
		if (randIndex < 5)
		{
			for (int i = 0; i < 3; i++)
			{
				slotRandomValues.Add(3);
			}
		}
		else if (randIndex < 25)
		{
            for (int i = 0; i < 3; i++)
			{
				slotRandomValues.Add(1);
			}
		}
		else if (randIndex < 40)
		{
            for (int i = 0; i < 3; i++)
			{
				slotRandomValues.Add(2);
			}
		}
		else if (randIndex < 64)
		{
            for (int i = 0; i < 3; i++)
			{
				slotRandomValues.Add(0);
			}
		}
		else
		{
			// In the mixed case, the first reel's value is removed before reels two and three pick
			// from the other three values. Reel one therefore never matches the others, and this
			// branch never wins, though reels two and three may match each other.
			List<int> indexlist = new List<int>();
			for (int i = 0; i < 4; i++)
			{
				indexlist.Add(i);
			}
			for (int i = 0; i < 3; i++)
			{
				int rand = indexlist[Random.Range(0, indexlist.Count)];
				slotRandomValues.Add(rand);
				if (i == 0)
					indexlist.Remove(rand);
			}
		}
	}

	//拉霸的动画
	void SlotAnimation(Transform tsf, int offset, int index, System.Action func = null)
	{
		// The rotation is reset first, then each reel turns 24 + value quarter turns about X.
		// Duration is (index × 4 + pageNum) × 0.1 s, so reel 2 landing on value 2 spins 26
		// quarters in 3.4 s. SetUpdate(true) keeps the tween running while timeScale is 0.
		int pageNum = 24 + offset;
		tsf.rotation = Quaternion.Euler(Vector3.zero);
		tsf.DORotate(tsf.right * 90 * pageNum, (index * 4 + pageNum) * 0.1f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).SetUpdate(true).OnComplete(() =>
		{
			if (func != null)
				func();
		});
	}

	/// <summary>
	/// 结束游戏
	/// </summary>
	void GameResult()
	{
		// 小球全部发射出去并且不在拉霸状态下
		if (!isSlot && ballCount <= 0)
		{
			// 获取成功
			if (GameBaseData.singleton.score >= GameBaseData.singleton.targetScore)
			{
				int ticket = GameBaseData.singleton.rewardTicket;
                GameContext.Instance.tickets += ticket;
				Flurry.TicketsOut("Rollerball",ticket);
				GameBaseData.singleton.isShowSucceful = true;
			}
			// 获取失败
			else
			{
				GameBaseData.singleton.isShowFailed = true;
			}
			// The round ends only when no slot spin is running and ballCount is at or below 0;
			// play then stays disabled.
			GameBaseData.singleton.canPlay = false;
		}
		// The high score is updated on every call, whether or not the round ended.
		GetHighestRecord();
	}

	IEnumerator DelayGetGameResult(float time)
	{
		yield return new WaitForSeconds(time);
		GameResult();
	}

	public void Play()
	{
		InitGame();
	}

	public void ShowTailEffect(bool visiable)
	{
		if (ball)
			ball.transform.FindChild("Fire").gameObject.SetActiveRecursively(visiable);
	}

	/// <summary>
	/// 摄影机运镜
	/// </summary>
	public void SlotCameraPlay()
	{
		// This disables play and freezes time; the tweens here use SetUpdate(true) so they still
		// run. DOKill stops any camera tween still running, such as the last-ball effect, before
		// the new move.
		GameBaseData.singleton.canPlay = false;
		isSlot = true;
		Utils.SetTimeScale(0);
       	wheelMat.DOColor(wheelStopColor, "_Color", 1).SetEase(Ease.Linear).SetUpdate(true);
		// IllumeBulb's delay drops to 0.05 during the spin, and SlotCameraPlayReserve restores it
		// to 0.5.
		TUSingleton<IllumeBulb>.singleton.delay = 0.05f;
		Camera.main.transform.DOKill();
		Camera.main.transform.DOLocalMove(slotCameraTsf.localPosition, 1).SetEase(Ease.OutQuad).OnComplete(() =>
		{
			SlotsAnimationPlay();
		}).SetUpdate(true);
	}

	public void SlotCameraPlayReserve()
	{
		wheelMat.DOColor(wheelStaticColor, "_Color", 1).SetEase(Ease.Linear).SetUpdate(true);
		TUSingleton<IllumeBulb>.singleton.delay = 0.5f;
		TUSingleton<IllumeBulb>.singleton.isStop = false;
		Camera.main.transform.DOKill();
		// Once the camera is back, play resumes, time returns to normal, one ball is consumed and
		// the result is checked.
		Camera.main.transform.DOLocalMove(camInitLocalPos, 1).SetEase(Ease.InQuad).OnComplete(() =>
		{
			GameBaseData.singleton.canPlay = true;
			isSlot = false;
			Utils.SetTimeScale(1);
			if (ballCount > 0)
				ballCount--;
			GetGameResult();
		}).SetUpdate(true);
	}

	public void GetGameResult()
	{
		// When no balls remain, the result is evaluated after 2 s of scaled time. Otherwise
		// GameResult runs at once, and with a positive ballCount it only updates the high score.
		if (ballCount == 0)
		{
			StartCoroutine(DelayGetGameResult(2.0f));
		}
		else
		{
			GameResult();
		}
	}

	/// <summary>
	/// Both counters rise together, so the extra ball can be fired and also delays the end of the
	/// round.
	/// </summary>
	public void AddBall(int add)
	{
		ballCount += add;
		usedBallCount += add;
	}
}
