/*
 * Runs one basketball shooting level. InitGame reads the level's row from cfgInfo, starts a
 * countdown, lays out one to three scoring frames on orbits and puts a ball on the launch point. A
 * swipe fires the waiting ball by turning swipe speed and angle into a launch velocity aimed above
 * the backboard, and a fresh ball follows half a second later while time remains. Update settles
 * the result once when time runs out: tickets on success, the failed flag otherwise. After a
 * result, FireLastBall offers one burning bonus ball with a slowed, following camera. GameStart
 * must run before Play, since it fills cfgInfo and records the camera, frame and backboard
 * positions that later steps read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jalriNor.Excel;
using jalriNor.Cs;
using DG.Tweening;

public class BasketballGameMain : BaseBehaviour 
{
	/// <summary>
	/// Whether newly created balls get the bouquet texture; FireBall clears it once the bouquet
	/// count runs out.
	/// </summary>
	public bool isShowBouquet;
	public bool isShowFire;
	public bool isLastBall;
	/// <summary>
	/// Set once a level's outcome is settled, so GameResult acts only once per level; InitGame
	/// clears it and FireLastBall requires it.
	/// </summary>
	public bool hasGetResult;
	public Transform frame_tsf;
	public Transform frame_board_tsf;
	public Transform ballInit_trs;
	public Transform target_tsf;
	public GameObject hideGo;
	public GameObject lightGo;
	
	/// <summary>
	/// While true, Update makes the camera chase and look at the last ball.
	/// </summary>
	private bool isShowSlowCamera;
	/// <summary>
	/// Bouquet shots left; Bouquetball sets it to 5 and FireBall counts it down.
	/// </summary>
	private int curBouquetCount;
	/// <summary>
	/// How far, in world units, the aim point's height moves across the full power range from 0 to
	/// 1.
	/// </summary>
	private float range = 4;
	/// <summary>
	/// Time in seconds that the launch velocity is solved for, to reach the aim point.
	/// </summary>
	private float flyTime = 0.6f;
	private Rigidbody ball;
	private GameObject ballPrefab;
	private GameObject ballPiecePrefab;
	private Transform ballParent;
	private Vector3 cam_init_pos;
	private Vector3 cam_init_angle;
	private Vector3 frame_init_pos;
	private Vector3 frame_score_init_pos;
	private Texture2D ball_tex_normal;
	private Texture2D ball_tex_bouquet;
	private Vector3 frame_board_init_pos;
	/// <summary>
	/// Swipe speed that counts as full power: a quarter of the screen resolution's diagonal,
	/// adjusted by FingerGestures.
	/// </summary>
	private float velocityMax;
	/// <summary>
	/// Drops from 1 during the last-ball shot and drives the slow camera's height and distance.
	/// </summary>
	private float lastBallScale;
	private List<BasketballMachine> cfgInfo;
	
	void Awake()
	{
		// On a lower profile the extra light is turned on, the backboard tubes are destroyed and
		// hideGo is hidden.
		if(Utils.IsLowerProfilerNormal())
		{
			lightGo.SetActiveRecursively(true);
			DestroyImmediate(frame_tsf.FindChild("Ball_Backboard/Tubes").gameObject);
		}
		
		if(Utils.IsLowerProfilerNormal())
		{
			hideGo.SetActiveRecursively(false);
		}
		
		ballPrefab = ResourcesManager.singleton.Load<GameObject>( "Basketball/Basketball");
		ballPiecePrefab = ResourcesManager.singleton.Load<GameObject>("Basketball/Ballshake");
		ball_tex_normal = ResourcesManager.singleton.Load<Texture2D>( "Basketball/basketball_01");
		ball_tex_bouquet = ResourcesManager.singleton.Load<Texture2D>("Basketball/basketball_02");
		
		// Fired balls are moved under this parent, so DestroyAllBall can clear them at once and
		// the launch point stays free for the next ball.
		ballParent = new GameObject("Balls").transform;
	}
	
	/// <summary>
	/// Ends the achievement check that GameStart began.
	/// </summary>
	void OnDestroy()
	{
		GameAchievement.singleton.AchievementCheckEnd(GameAchievement.singleton.bm_achievement_list);
	}
	
	public void GameStart()
	{
		// Every level row is loaded here; InitGame indexes into it, so it must hold at least one
		// row.
		cfgInfo = GameMain.ins.model.SelectAll<BasketballMachine>();
		
		MusicController.singleton.Play(MusicType.m_basketball);
		GameAchievement.singleton.AchievementCheckStart(GameAchievement.singleton.bm_achievement_list);
		
		cam_init_pos = Camera.main.transform.position;
		cam_init_angle = Camera.main.transform.rotation.eulerAngles;
		frame_init_pos = frame_tsf.localPosition;
		// The score digit's position is stored so SetFrameScore can reset it before shifting it
		// for a 1.
		frame_score_init_pos = frame_tsf.FindChild("Ball_Backboard_b/Count8").localPosition;
		frame_board_init_pos = frame_board_tsf.position;
		velocityMax = FingerGestures.GetAdjustedPixelDistance( (GameBaseData.singleton.resolution.magnitude * 0.25f));
	}
	
	void InitGame()
	{
		GameBaseData.singleton.gameLevelMax = cfgInfo.Count;
		// The level index wraps around the row count: with 5 rows, level 5 plays row 0 again.
		GameBaseData.singleton.gameLevel %= cfgInfo.Count;
		BasketballMachine info = cfgInfo[GameBaseData.singleton.gameLevel];
		
		GameBaseData.singleton.canPlay = true;
		GameBaseData.singleton.isShowFailed = false;
		GameBaseData.singleton.isShowSucceful = false;
		GameBaseData.singleton.isShowfrozenTime = false;
		// The target is cumulative: with a carried score of 30 and a row target of 20, the level
		// needs 50 by the end.
		GameBaseData.singleton.targetScore = (info.targetScore + GameBaseData.singleton.score);
		GameBaseData.singleton.gameTimeMax = info.levelTime;
		GameBaseData.singleton.rewardTicket = cfgInfo[GameBaseData.singleton.gameLevel].ticket;
		
		isShowBouquet = false;
		isShowFire = false;
		isLastBall = false;
		hasGetResult = false;
		isShowSlowCamera = false;
		lastBallScale = 1;
		Utils.SetTimeScale(1);
		
		CountTime(info.levelTime);
		InitFrameOribit(info, (OrbitType)info.oribit, info.speedRatio);
		CreateBall();
	}
	
	void InitFrameOribit(BasketballMachine info, OrbitType type, float speedRatio)
	{
		// Clears the pooled copies from the last level under the shared parent before new ones are
		// laid out; the scene's own frame is lifted out meanwhile, so it stays in play.
		Transform frames = frame_tsf.parent;
		frame_tsf.parent = null;
		Utils.DestroyChild(frames);
		frame_tsf.parent = frames;
		
		// A one-frame row gives its position as one '_'-separated vector and a single score;
		// multi-frame rows separate vectors with ',' and scores with '_', one per frame. Only the
		// scene's own frame runs its orbit unreversed, while pooled copies run it reversed. Any
		// other frameNum lays out no frame.
		if(info.frameNum == 1)
		{
			InitOneFrame(frame_tsf, Utils.StringToVector3(info.position, '_'), float.Parse(info.score), type, speedRatio, false);
		}
		else if(info.frameNum == 2)
		{
			string[] str = info.position.Split(',');
			InitOneFrame(frame_tsf, Utils.StringToVector3(str[0], '_'), float.Parse(info.score.Split('_')[0]), type, speedRatio, false);
			Transform _frame = PoolManager.singleton.CreateEx(frame_tsf.gameObject).transform;
			InitOneFrame(_frame, Utils.StringToVector3(str[1], '_'), float.Parse(info.score.Split('_')[1]), type, speedRatio, true);
		}
		else if(info.frameNum == 3)
		{
			string[] str = info.position.Split(',');
			InitOneFrame(frame_tsf, Utils.StringToVector3(str[0], '_'), float.Parse(info.score.Split('_')[0]), type, speedRatio, false);
			Transform _frame1 = PoolManager.singleton.CreateEx(frame_tsf.gameObject).transform;
			InitOneFrame(_frame1, Utils.StringToVector3(str[1], '_'), float.Parse(info.score.Split('_')[1]), type, speedRatio, true);
			Transform _frame2 = PoolManager.singleton.CreateEx(frame_tsf.gameObject).transform;
			InitOneFrame(_frame2, Utils.StringToVector3(str[2], '_'), float.Parse(info.score.Split('_')[2]), type, speedRatio, true);
		}
	}
	
	void InitOneFrame(Transform frame, Vector3 offset, float score, OrbitType type, float speedRatio, bool isResvert)
	{
		Transform board = frame.FindChild("Ball_Backboard");
		SetFrameScore(frame.FindChild("Ball_Backboard_b/Count8"), (int)score);
		BasketballCheck check = board.FindChild("Check/BoxBottom").GetComponent<BasketballCheck>();
		check.curScore = (int)score;
	
		// Copies are put under the shared frame parent so the next level's clear-out finds them,
		// and every transform value is reset so a reused copy starts from a known pose.
		frame.parent = frame_tsf.parent;
		frame.localPosition = frame_init_pos + offset;
		frame.localScale = Vector3.one;
		frame.rotation = Quaternion.identity;
		board.GetComponent<BasketballFrameCheck>().Reset();
		// The orbit starts from the frame's laid-out local position.
		BasketballFrameOrbit.singleton.OrbitPlay(frame, type, speedRatio, frame.localPosition, isResvert);
	}
	
	void Update()
	{
		if(GameBaseData.singleton.canPlay)
		{
			CameraFollowBall();
			GameResult();
		}
	}
	
	void OnSwipe(SwipeGesture gesture)
	{
		// Swipes over UI, swipes while the level cannot be played and downward swipes are ignored.
		if(UICamera.hoveredObject)
			return;
		
		if(!GameBaseData.singleton.canPlay)
			return;
		
		if(gesture.Move.y < 0)
			return;
		
		if(ball && ball.gameObject.active)
		{
			BasketballAttribute script = ball.GetComponent<BasketballAttribute>();
			// isPlaying marks the ball as fired, so a second swipe cannot relaunch the same ball.
			if(script.isPlaying == false)
			{
				script.isPlaying = true;
			
				float distanceValue = FingerGestures.GetAdjustedPixelDistance(gesture.Move.magnitude);
				float velocity = 0;
				if (gesture.ElapsedTime > 0)
				{
					// Speed is distance over clamped time times 8: a 400-unit swipe taking 0.05 s
					// counts as 0.1 s, giving 400 / 0.8 = 500; a zero elapsed time leaves speed 0,
					// the weakest shot.
					velocity = distanceValue / (Mathf.Clamp(gesture.ElapsedTime, 0.1f, 0.3f) * 8f);
				}
				FireBall(ball, gesture.Move, velocity);
			}
		}
	}
	
	public void FireBall(Rigidbody rb, Vector2 move, float velocity)
	{
			
		BasketballAttribute basketballAttr = rb.GetComponent<BasketballAttribute>();
		if(basketballAttr.isBouquet)
		{
			// Counted only for bouquet balls: from 5, four shots bring it to 1 and the fifth
			// clears isShowBouquet, so new balls turn normal.
			if(curBouquetCount <= 1)
			{
				isShowBouquet = false;
			}
			else
			{
				curBouquetCount--;
			}
		}

		if(isLastBall)
		{
			// The last ball slows time for 1.2 s and hides the swipe hint; other shots restart the
			// hint.
			isShowSlowCamera = true;
			StartCoroutine( DelayResetStatus(1.2f));
			UnityTUSingleton<SoundController>.singleton.Play( SoundType.fx_BM_out);
			
			GameBasketballUI.singlton.StopShowFinger();
		}
		else
		{
			GameBasketballUI.singlton.StartShowFinger(5);
		}
		
		// Power is swipe speed as a fraction of velocityMax, from 0 to 1; speeds above the maximum
		// count as full power.
		float power = Mathf.Clamp(velocity, 0, velocityMax) / velocityMax;
		// Moving the ball off the launch point is what lets CreateBall place the next one; the
		// collider stops being a trigger and physics takes over.
		rb.transform.parent = ballParent;
		rb.isKinematic = false;
		rb.GetComponent<SphereCollider>().isTrigger = false;
		// The swipe angle is held between 59.4° and 118.8°, so a near-horizontal swipe still bends
		// the shot only so far sideways.
		float rad = Mathf.Clamp( Mathf.Atan2(move.y, move.x), 59.4f/360f * 2 * Mathf.PI, 118.8f/360 * 2 * Mathf.PI);
		rb.velocity = GetSpeed(power, rad, flyTime);
        rb.AddRelativeTorque(new Vector3(-2000, 0, 0));
        rb.useGravity = true;
		
		StartCoroutine(CreateBallDelay(0.5f));
	}
	
	Vector3 GetSpeed(float power, float rad, float t)
	{
		// The aim point sits above the backboard's starting position by (power − 0.45) × range +
		// 1, and 60% of the launch-to-board depth in front of it: power 0.5 aims 1.2 above, power
		// 0 aims 0.8 below, power 1 aims 3.2 above.
		target_tsf.position = frame_board_init_pos + ((power - 0.45f) * range + 1) * Vector3.up + Mathf.Abs(frame_board_init_pos.z - ballInit_trs.position.z) * 0.6f * Vector3.back;
		// The side offset is the remaining depth over tan(angle): a straight-up swipe at 90° adds
		// almost none, 60° shifts right by depth / 1.73, and angles past 90° give a negative
		// tangent and shift left.
		target_tsf.position += Mathf.Abs(target_tsf.position.z - ballInit_trs.position.z) / Mathf.Tan(rad) * Vector3.right;

		Vector3 linearSpeed;
		linearSpeed.x = (target_tsf.position.x - ballInit_trs.position.x) / t;
		linearSpeed.z = (target_tsf.position.z - ballInit_trs.position.z) / t;
		// Horizontal speeds cover the gap in t; the 5·t² term adds back the drop that a downward
		// acceleration of 10 units/s² causes over t, so under that acceleration the ball is at the
		// aim height at time t.
		linearSpeed.y = (target_tsf.position.y - ballInit_trs.position.y + 5*Mathf.Pow(t, 2)) / t;
		return linearSpeed;
	}
	
	void DestroyAllBall()
	{
		Utils.DestroyChild(ballParent);
		Utils.DestroyChild(ballInit_trs);
	}
	
	IEnumerator CreateOneBallDelay()
	{
		yield return new WaitForSeconds(1);
		
		CreateBall();
	}
	
	IEnumerator CreateBallDelay(float time)
	{
		yield return new WaitForSeconds(time);
		
		// No replacement ball once the countdown has reached zero; the bonus ball comes from
		// CreateOneBallDelay, which has no such check.
		if(GameBaseData.singleton.gameTime > 0)
		{
			CreateBall();
		}
	}
	
	public void CreateBall()
	{
		// Only one ball may wait on the launch point; a call while one is there does nothing.
		if(ballInit_trs.childCount > 0)
			return;
		
		ball = PoolManager.singleton.CreateEx(ballPrefab).GetComponent<Rigidbody>();
		ball.transform.parent = ballInit_trs;
		ball.transform.localPosition = Vector3.zero;
		ball.transform.localScale = Vector3.one;
		ball.transform.rotation = Quaternion.identity;
		// A waiting ball is a kinematic trigger, held still until FireBall hands it to physics.
		ball.GetComponent<SphereCollider>().isTrigger = true;
		ball.isKinematic = true;
		ball.useGravity = false;
		
		BasketballAttribute attr = Utils.AddComponentEx(ball.gameObject, "BasketballAttribute") as BasketballAttribute;
		attr.isPlaying = false;
		attr.isFloor = false;
		// A ball created after FireLastBall is the bonus ball and gets the fire effect.
		attr.isBounusBall = isLastBall;
		attr.isHasShowSceessfulWin = false;
		Material mat;
		// The first access of material gives this renderer its own copy; after that sharedMaterial
		// returns that copy, so retexturing one ball leaves others alone without a new copy on
		// each reuse.
		if(!attr.isMatInstanced)
		{
			mat = ball.GetComponent<MeshRenderer>().material;
			attr.isMatInstanced = true;
		}
		else
		{
			mat = ball.GetComponent<MeshRenderer>().sharedMaterial;
		}
		
		if(isShowBouquet)
		{
			mat.mainTexture = ball_tex_bouquet;
			attr.isBouquet = true;
		}
		else
		{
			mat.mainTexture = ball_tex_normal;
			attr.isBouquet = false;
		}
		
		ShowBallFireEffect(ball.gameObject, isLastBall);
	}
	
	void ShowBallFireEffect(GameObject go, bool key)
	{
		// Fire and trail are exclusive: key turns the fire particles on and the trail off, false
		// does the reverse, and missing parts are skipped.
		Transform fire = go.transform.FindChild("Fire");
		if(fire)
		{
			fire.gameObject.SetActiveRecursively(key);
			if( key )
			{
				fire.GetComponent<ParticleSystem>().Play(true);
			}
		}
		
		TrailRenderer trail = go.GetComponent<TrailRenderer>();
		if(trail)
		{
			trail.enabled = !key;
		}
	}
	
	void GameResult()
	{
		// Runs every frame while playable but settles only once, after the countdown reaches zero.
		if(GameBaseData.singleton.gameTime <= 0 && !hasGetResult)
		{
			// On success the reward tickets are added, the waiting ball removed and isShowFire
			// raised; on failure the failed flag is set and the swipe hint stopped.
			if(GameBaseData.singleton.score >= GameBaseData.singleton.targetScore)
			{
				int rewardTicket = GameBaseData.singleton.rewardTicket;
	
				Singleton<GameContext>.Instance.tickets += rewardTicket;
				
				Flurry.TicketsOut( "Basketball", rewardTicket);
				
				Utils.DestroyChild(ballInit_trs);
				
				isShowFire = true;
			}
			else
			{
				GameBaseData.singleton.isShowFailed = true;
				GameBasketballUI.singlton.StopShowFinger();
			}
			hasGetResult = true;		
		}
	}
	
	void CountTime(float t)
	{
		// The countdown restarts from t, and cancelling first keeps the previous level's repeating
		// call from ticking alongside the new one.
		GameBaseData.singleton.gameTime = 0;
		GameBaseData.singleton.gameTime +=t;
		CancelInvoke("Delaytime");
		InvokeRepeating("Delaytime", Utils.repeateTime, Utils.repeateTime);
	}
	
	void Delaytime()
	{
		// Each tick takes one unit off while time remains and the clock is not frozen.
		if(GameBaseData.singleton.gameTime > 0 && !GameBaseData.singleton.isShowfrozenTime)
			GameBaseData.singleton.gameTime --;
	}
	
	void SetFrameScore(Transform frameScore, int num)
	{
		// Reused frames keep the last digit, so the position is reset and all segments re-lit
		// before the digit's segments are hidden; without the reset, the shift for a 1 would add
		// up level after level.
		frameScore.localPosition = frame_score_init_pos;
		for(int i = 0; i < frameScore.childCount; i++)
		{
			frameScore.GetChild(i).gameObject.SetActiveRecursively(true);
		}
		
		// Each case hides the segments that digit does not use; 8, and any value outside 0 to 9,
		// shows all seven.
		switch(num)
		{
		case 0:
			frameScore.FindChild("Count_04").gameObject.SetActiveRecursively(false);
			break;
		case 1:
			// The "1" sits left of where the other digits sit.
			frameScore.localPosition += Vector3.left * 0.67f;
			frameScore.FindChild("Count_01").gameObject.SetActiveRecursively(false);
			frameScore.FindChild("Count_04").gameObject.SetActiveRecursively(false);
			frameScore.FindChild("Count_05").gameObject.SetActiveRecursively(false);
			frameScore.FindChild("Count_06").gameObject.SetActiveRecursively(false);
			frameScore.FindChild("Count_07").gameObject.SetActiveRecursively(false);
			break;
		case 2:
			frameScore.FindChild("Count_03").gameObject.SetActiveRecursively(false);	
			frameScore.FindChild("Count_07").gameObject.SetActiveRecursively(false);			
			break;
		case 3:
			frameScore.FindChild("Count_06").gameObject.SetActiveRecursively(false);	
			frameScore.FindChild("Count_07").gameObject.SetActiveRecursively(false);		
			break;
		case 4:
			frameScore.FindChild("Count_01").gameObject.SetActiveRecursively(false);
			frameScore.FindChild("Count_05").gameObject.SetActiveRecursively(false);
			frameScore.FindChild("Count_06").gameObject.SetActiveRecursively(false);
			break;
		case 5:
			frameScore.FindChild("Count_02").gameObject.SetActiveRecursively(false);
			frameScore.FindChild("Count_06").gameObject.SetActiveRecursively(false);
			break;
		case 6:
			frameScore.FindChild("Count_01").gameObject.SetActiveRecursively(false);
			frameScore.FindChild("Count_02").gameObject.SetActiveRecursively(false);
			break;
		case 7:
			frameScore.FindChild("Count_04").gameObject.SetActiveRecursively(false);
			frameScore.FindChild("Count_05").gameObject.SetActiveRecursively(false);
			frameScore.FindChild("Count_06").gameObject.SetActiveRecursively(false);
			frameScore.FindChild("Count_07").gameObject.SetActiveRecursively(false);
			break;
		case 9:
			frameScore.FindChild("Count_05").gameObject.SetActiveRecursively(false);
			frameScore.FindChild("Count_06").gameObject.SetActiveRecursively(false);
			break;
		}
	}
	
	void CameraFollowBall()
	{
		// lastBallScale s falls 0.25 per scaled second; the camera sits 8·(1 − clamp(s, 0, 0.5))
		// above the ball and 12·clamp(s, 0.6, 1) behind it, so at s = 1 it is 4 up and 12 back, at
		// s = 0.6 it is 4 up and 7.2 back, and at s = 0 it is 8 up and 7.2 back.
		if(isShowSlowCamera)
		{
			lastBallScale -= Time.deltaTime * 0.25f;
			// Position follows only while time is slowed; afterwards the camera stays put but
			// keeps looking at the ball, which stays the last one made because no new ball comes
			// once time is up.
			if(Time.timeScale < 1)
			{
				Camera.main.transform.position = ball.position + Vector3.up * 8 * (1 - Mathf.Clamp(lastBallScale, 0, 0.5f)) + Vector3.back * 12 * Mathf.Clamp(lastBallScale, 0.6f, 1);
			}
			Camera.main.transform.LookAt(ball.transform);
		}
	}
	
	IEnumerator DelayResetStatus(float time)
	{
		Utils.SetTimeScale(0.45f);
		yield return new WaitForSeconds(time);
		Utils.SetTimeScale(1);
	}
	
	IEnumerator DelayDestroyBallPiece(GameObject go, float time)
	{
		yield return new WaitForSeconds(time);
		
		// Particles are cleared before the piece returns to the pool, so a reused piece does not
		// show old fire.
		go.transform.FindChild("Fire").GetComponent<ParticleSystem>().Clear(true);
		PoolManager.singleton.DestroyEx(go);
	}

	public void GameInit()
	{
		GameStart();
	}
	
	public void Play()
	{
		InitGame();
		GameBasketballUI.singlton.StartShowFinger(0);
	}
	
	/// <summary>
	/// Clears all balls and cancels a pending bonus ball, then tweens the camera home over 0.5 s
	/// and, when the rotation ends, starts the level again before calling func.
	/// </summary>
	public void ResetTerrain(System.Action func = null)
	{
		DestroyAllBall();
		// Stopping by name works because FireLastBall starts this coroutine by name.
		StopCoroutine("CreateOneBallDelay");
		
		float time = 0.5f;
		Camera.main.transform.DOMove(cam_init_pos, time);
		Camera.main.transform.DORotate(cam_init_angle, time).OnComplete( delegate()
		{
			Play();	
			if(func != null)
				func();
		});
	}
	
	public void FireLastBall()
	{
		// A restart during the banner has begun a new level, whose InitGame cleared the result.
		if(!hasGetResult)
			return;
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_BM_appear);
		
		// Set before the delayed CreateBall so that ball comes out as the burning bonus ball.
		isLastBall = true;
		float time = 0.5f;
		Camera.main.transform.DORotate(cam_init_angle + Vector3.right * 10, time);
		Camera.main.transform.DOMove(cam_init_pos + Vector3.back * 2 + Vector3.up * 1.2f, time);
		StartCoroutine("CreateOneBallDelay");
	}
	
	public void GetHighestRecord()
	{
		if(GameBaseData.singleton.score > Singleton<GameContext>.Instance.bm_highest_score)
			Singleton<GameContext>.Instance.bm_highest_score = GameBaseData.singleton.score;
	}
	
	public void FireBallARound(Vector3 pos)
	{
		// Five pieces each launch at 4 up with a sideways spread of 2 (back, back-right,
		// back-left, left and right) and return to the pool after 1.2 s.
		for(int i = 0; i < 5; i++)
		{
			Rigidbody piece = PoolManager.singleton.CreateEx(ballPiecePrefab).GetComponent<Rigidbody>();
			piece.GetComponent<CapsuleCollider>().isTrigger = true;
			piece.mass = 0.1f;
			piece.transform.parent = null;
			piece.transform.position = pos;
			piece.transform.localScale = Vector3.one;
			piece.isKinematic = false;
		    piece.useGravity = true;
			float _force = 4;
			float _angle = 2;
			if(i == 0)
					piece.velocity = Vector3.up * _force + Vector3.back * _angle;
			else if(i == 1)
					piece.velocity = Vector3.up * _force + Vector3.back * _angle + Vector3.right * _angle;
			else if(i == 2)
					piece.velocity = Vector3.up * _force + Vector3.back * _angle + Vector3.left * _angle;
			else if(i == 3)
					piece.velocity = Vector3.up * _force + Vector3.left * _angle;
			else if(i == 4)
				piece.velocity = Vector3.up * _force + Vector3.right * _angle;
		    piece.AddRelativeTorque(new Vector3(0, 0, -5000));
			ShowBallFireEffect(piece.gameObject, true);
			StartCoroutine(DelayDestroyBallPiece(piece.gameObject, 1.2f));
		}
		
		GameEffectManager.singleton.PlayWorldEffect( EffectType.basketball_lastball, pos, false, null, 5);
	}
	
	public void Bouquetball()
	{
		// Gives five bouquet shots and retextures the ball already waiting; balls made later take
		// the bouquet texture only while isShowBouquet is true.
		curBouquetCount = 5;
		for(int i = 0; i < ballInit_trs.childCount; i++)
		{
			Transform ball = ballInit_trs.GetChild(i);
			ball.GetComponent<Renderer>().material.mainTexture = ball_tex_bouquet;
			ball.GetComponent<BasketballAttribute>().isBouquet = true;
		}
	}
}
