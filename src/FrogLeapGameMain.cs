/*
 * Runs a throwing game on a water surface. A projectile (frog, duck or stone) waits on a launcher
 * plane, a drag gesture aims it and sets its power, and on release it gets a ballistic velocity
 * toward floating targets. GameInit must run before Play, because InitGame reads the level table
 * that GameStart loads and the plane rest pose that GameStart records. Play clears old projectiles
 * and targets and tweens the plane back, then starts a per-second countdown and a repeating
 * spawner of target rows. Update settles success or failure when time runs out, and targets report
 * hits back through CreateMissile, AnimationStopCheck and PauseLoader.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using System.Collections.Generic;
using jalriNor.Cs;
using jalriNor.Excel;

public class FrogLeapGameMain : MonoBehaviour
{
	public LineRenderer line;
	/// <summary>
	/// Extra forward reach at full power: the landing offset is power * range + 4, so with 14 a
	/// power of 1 lands 18 units ahead.
	/// </summary>
	public float range = 14f;
	/// <summary>
	/// Base flight time in seconds; GetSpeed and SetLinePos both add power * 0.5, so full power
	/// with the default flies for 1.5 seconds.
	/// </summary>
	public float flyTime = 1f;
	/// <summary>
	/// Moved by GetSpeed to each computed landing point, so it follows the aim.
	/// </summary>
	public Transform target_tsf;
	/// <summary>
	/// The waiting projectile is a child of this launcher, and CreateMissile spawns nothing while
	/// it has any child.
	/// </summary>
	public Transform plane_tsf;
	public Transform missileInitTsf;
	public Transform water;
	public GameObject light;
	public Material water_base_mat;
	private Transform missileParent;
	private Transform loaderParent;
	private GameObject missileGo;
	private GameObject stone;
	private GameObject frog;
	private GameObject duck;
	private GameObject ship;
	private GameObject lotus_leaf;
	private GameObject bird_nest;
	private GameObject mark;
	/// <summary>
	/// Rotation of the plane captured in GameStart; aiming adds tilt to its Euler angles and
	/// recovery tweens back to it.
	/// </summary>
	private Quaternion planeQua;
	/// <summary>
	/// Drag distances in pixels that count as full aim: 40% of screen width sideways and 13% of
	/// screen height vertically, set in GameStart.
	/// </summary>
	private float moveMax_h;
	private float moveMax_v;
	private float angleX;
	private float angleY;
	/// <summary>
	/// Finger that began the current aiming drag, or -1 when none; later phases from other fingers
	/// are ignored.
	/// </summary>
	private int dragFingerIndex = -1;
	private float missileCreateTime = 1.0f;
	private bool isPressed;
	/// <summary>
	/// While true, CreateLoader spawns nothing; FrozenDuck sets it for five seconds.
	/// </summary>
	private bool isFrozenDuck;
	[HideInInspector]
	public float power;
	[HideInInspector]
	public bool isShowPowerbar;
	[HideInInspector]
	public bool isShowGoldHand;
	[HideInInspector]
	public float startSpeed;
	private List<FrogLeap> cfgInfo;
	private Material loaderOutlineMat;
	private Material loaderBasicMat;
	/// <summary>
	/// Type of the projectile now waiting; CreateMark uses it to flag the targets that accept it.
	/// </summary>
	private MissileType curMissile;
	
	private void Awake()
	{
		// When Utils.IsLowProfilerHeavy reports true, the extra light is switched on and the water
		// gets the base material.
		if(Utils.IsLowProfilerHeavy ())
		{
			light.SetActiveRecursively(true);
			water.GetComponent<Renderer>().material = water_base_mat;
		}
		
		// Prefabs are loaded once here and later instantiated through PoolManager.
		stone =  ResourcesManager.singleton.Load<GameObject>("FrogLeap/Stone");
		frog =  ResourcesManager.singleton.Load<GameObject>("FrogLeap/Frog");
		duck =  ResourcesManager.singleton.Load<GameObject>("FrogLeap/Duck");
		ship =  ResourcesManager.singleton.Load<GameObject>("FrogLeap/Ship");
		lotus_leaf =  ResourcesManager.singleton.Load<GameObject>("FrogLeap/Lotu_leaf");
		bird_nest =  ResourcesManager.singleton.Load<GameObject>("FrogLeap/Bird_nest");
		mark = ResourcesManager.singleton.Load<GameObject>("FrogLeap/Mark");
		
		loaderOutlineMat = ResourcesManager.singleton.Load<Material>("Material/FrogLeapOutline");
		loaderBasicMat = ResourcesManager.singleton.Load<Material>("Material/FrogLeapBasic");
		
		// Thrown projectiles go under Missiles and spawned targets under Loaders, so each group
		// can be cleared at once.
		missileParent = new GameObject("Missiles").transform;
		loaderParent = new GameObject("Loaders").transform;
	}
	
	private void OnDestroy()
	{
		GameAchievement.singleton.AchievementCheckEnd(GameAchievement.singleton.fl_achievement_list);
	}

	private void Update()
	{
		// Runs only while a round is live. The time-out check runs every frame, and while pressed,
		// power grows by elapsed seconds within 0.1..1 and tilts the plane up by as much as 8
		// degrees at 500 degrees per second.
		if (GameBaseData.singleton.canPlay) {
			GetGameResult();
			if (isPressed) {
				power += Time.deltaTime;
				power = Mathf.Clamp (power, 0.1f, 1f);
				angleY = power * 8;
				Quaternion qua = Quaternion.Euler (planeQua.eulerAngles + new Vector3 (-angleY, 0, 0));
				plane_tsf.localRotation = Quaternion.RotateTowards (plane_tsf.localRotation, qua, Time.deltaTime * 500);
			}
		}
	}
	
	private void GetGameResult()
	{
		// Runs once per round, because it sets canPlay to false and Update stops calling it.
		if (GameBaseData.singleton.gameTime <= 0) {
			int targetScore = GameBaseData.singleton.targetScore;
			// targetScore is a running total set in InitGame, so success means this level's points
			// reached the level target.
			if (GameBaseData.singleton.score < targetScore) {
				GameBaseData.singleton.isShowFailed = true;
			} else {
				int rewardTicket = GameBaseData.singleton.rewardTicket;
				jalriNor.Cs.Singleton<GameContext>.Instance.tickets += rewardTicket;
				Flurry.TicketsOut ("Frogleap", rewardTicket);
				GameBaseData.singleton.isShowSucceful = true;
			}
			line.gameObject.SetActiveRecursively (false);
			GetHightScore();
			GameBaseData.singleton.canPlay = false;
			GameFrogLeapUI.siglton.StopShowFinger ();
		}
	}
	
	private void OnDrag(DragGesture gesture)
	{
		if (!GameBaseData.singleton.canPlay) {
			return;
		}
		
		// Only the first finger of the gesture is read.
		FingerGestures.Finger fingerDown = gesture.Fingers [0];
		if (gesture.Phase == ContinuousGesturePhase.Started) {
			// Aiming can begin only while a projectile is waiting.
			if (missileGo == null) {
				return;
			}
			dragFingerIndex = fingerDown.Index;
			isShowPowerbar = true;
			line.gameObject.SetActiveRecursively (true);
			Animation anim = missileGo.GetComponent<Animation> ();
			if (anim) {
				StartCoroutine (Utils.AnimationPlay (anim, false, "idle"));
			}
			GameFrogLeapUI.siglton.StopShowFinger ();
		} else if (fingerDown.Index == dragFingerIndex && missileGo) {
			FrogLeapMissileAttribute attribute = missileGo.GetComponent<FrogLeapMissileAttribute> ();
			if (!attribute.isPlaying) {
				if (gesture.Phase == ContinuousGesturePhase.Updated) {
					// Worked: on a 1000-pixel-wide screen moveMax_h is 400, so a 200-pixel drag to
					// the right gives movex -0.5 and angleX -22.5 degrees. Only negative y
					// movement raises movey, and the opposite direction clamps to 0.
					float movex = -(Mathf.Clamp (gesture.TotalMove.x, -moveMax_h, moveMax_h) / moveMax_h);
					float movey = Mathf.Clamp (-gesture.TotalMove.y, 0, moveMax_v) / moveMax_v;
					
					// Power never drops below 0.08, so a purely sideways drag still throws a short
					// distance.
					power = Mathf.Clamp (movey, 0.08f, 1f);
					angleX = movex * 45;
					angleY = movey * 8;

					Quaternion qua = Quaternion.Euler (planeQua.eulerAngles + new Vector3 (-angleY, angleX, 0));
					// A Lerp factor of deltaTime * 500 exceeds 1 at usual frame rates, so the
					// plane lands on the aim rotation at once.
					plane_tsf.localRotation = Quaternion.Lerp (plane_tsf.localRotation, qua, Time.deltaTime * 500);
					
					SetLinePos ();
				} else if (gesture.Phase == ContinuousGesturePhase.Ended) {
					SoundController.singleton.Play (SoundType.fx_FL_board);

					// Marking it as playing and moving it off the plane frees the plane, so
					// CreateMissile can later spawn a new projectile.
					attribute.isPlaying = true;
					missileGo.transform.parent = missileParent;
					
					// Fire runs before missileGo is cleared because it reads missileGo for the
					// animation.
					Fire (missileGo);
					
					missileGo = null;
					
					RecoverPlaneToInitStatus (plane_tsf, planeQua.eulerAngles, null);
					
					isShowPowerbar = false;
					power = 0f;
					line.gameObject.SetActiveRecursively (false);
					GameFrogLeapUI.siglton.StartShowFinger (5f);
					
					dragFingerIndex = -1;
				} else {
					// Any other phase releases the finger without throwing.
					dragFingerIndex = -1;
				}
			}
		}
	}
	
	/// <summary>
	/// Loads the level table, starts achievement tracking and music, and records the plane rest
	/// rotation and drag ranges for the current screen size.
	/// </summary>
	private void GameStart() {
		cfgInfo = GameMain.ins.model.SelectAll<FrogLeap> ();
		GameAchievement.singleton.AchievementCheckStart (GameAchievement.singleton.fl_achievement_list);
		MusicController.singleton.Play (MusicType.m_frogleap);
		GamePrefabLoad.singleton.LoadCommonPrefab ();
		
		planeQua = plane_tsf.rotation;
		moveMax_h = Screen.width * 0.4f;
		moveMax_v = Screen.height * 0.13f;
	}
	
	private void InitGame() {
		GameBaseData.singleton.gameLevelMax = cfgInfo.Count;
		// The level index wraps: with 5 configured levels, level 7 becomes level 2.
		GameBaseData.singleton.gameLevel %= cfgInfo.Count;
		FrogLeap frogLeap = cfgInfo [GameBaseData.singleton.gameLevel];
		

		
		GameBaseData.singleton.canPlay = true;
		GameBaseData.singleton.isShowSucceful = false;
		GameBaseData.singleton.isShowFailed = false;
		GameBaseData.singleton.isShowfrozenTime = false;
		
		// Targets accumulate: carrying 120 points into a level whose target is 100 means reaching
		// 220 in total.
		GameBaseData.singleton.targetScore = frogLeap.targetScore + GameBaseData.singleton.score;
		GameBaseData.singleton.gameTimeMax = frogLeap.levelTime;
		GameBaseData.singleton.rewardTicket = frogLeap.ticket;
		power = 0f;
		isShowPowerbar = false;
		startSpeed = cfgInfo [GameBaseData.singleton.gameLevel].speedRatio;
		isFrozenDuck = false;
		
		GameFrogLeapUI.siglton.StartShowFinger(0);

		// The timer, the first projectile and target spawning start together.
		CountTime (frogLeap.levelTime);
		CreateMissile ();
		// Rows spawn at once and then every 7 / speedRatio seconds, for example every 3.5 s at
		// speedRatio 2. DestroyLoaders cancels this before each new level, so repeats don't stack.
		InvokeRepeating ("CreateLoaders", 0f, 7f / frogLeap.speedRatio);
	}
	
	private void CountTime(float t) {
		GameBaseData.singleton.gameTime = t;
		// Cancelling first keeps a single countdown even if one is already running.
		CancelInvoke("Delaytime");
		InvokeRepeating ("Delaytime", 1.0f, 1.0f);
	}
	
	private void Delaytime() {
		// Takes one second off per tick, pauses while isShowfrozenTime is set and stops at 0,
		// where GetGameResult ends the round.
		if (GameBaseData.singleton.gameTime > 0 && !GameBaseData.singleton.isShowfrozenTime) {
			GameBaseData.singleton.gameTime --;
		}
	}
	
	/// <summary>
	/// Draws the predicted arc as 11 points: point 0 is at the projectile and points 1..10 fall at
	/// tenths of the total flight time. They use the same velocity as Fire and the curve y = vy*t -
	/// 5t², so the line needs at least 11 positions.
	/// </summary>
	private void SetLinePos() {
		Vector3 missilePos = missileGo.transform.position;
		Vector3 sp = GetSpeed (missilePos, Mathf.Deg2Rad * angleX, flyTime);
		line.SetPosition (0, missilePos);
		Vector3 delta;
		float t;
		for (int i = 1; i <= 10; i ++) {
			t = (flyTime + power * 0.5f) * i * 0.1f;
			delta.y = sp.y * t - 5f * Mathf.Pow (t, 2);
			delta.z = sp.z * t;
			delta.x = sp.x * t;
			Vector3 pos = missilePos + delta;
			line.SetPosition (i, pos);
		}
	}
	
	private void Fire(GameObject go) {
		Animation anim = missileGo.GetComponent<Animation> ();
		FrogLeapMissileAttribute attribute = go.GetComponent<FrogLeapMissileAttribute> ();
		
		if (anim) {
			if (attribute.type == MissileType.Frog) {
				StartCoroutine (Utils.AnimationPlay (anim, false, "join", "fly"));
			} else if (attribute.type == MissileType.Duck) {
				StartCoroutine (Utils.AnimationPlay (anim, false, "fly"));
			}
		}
		// Hands the body to physics; it was kinematic with gravity off while it sat on the plane.
		Rigidbody rigidbody = go.GetComponent<Rigidbody> ();
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
		rigidbody.velocity = GetSpeed (go.transform.position, Mathf.Deg2Rad * angleX, flyTime);
	}
	
	/// <summary>
	/// Solves for the launch velocity that reaches a landing point within flight time t + power *
	/// 0.5, using a downward acceleration of 10.
	/// </summary>
	private Vector3 GetSpeed(Vector3 startPos, float angle, float t) {
		float arc = 0.34906584f;//20f
		t += power * 0.5f;
		Vector3 speed, targetPos;
		// The landing point lies offset units ahead on z and rises by tan(arc) * offset. It is
		// then lowered by the start's height above the water and shifted sideways by tan(angle).
		float offset = power * range + 4;
		targetPos.z = startPos.z + offset;
		targetPos.y = startPos.y + Mathf.Tan (arc) * offset - (startPos.y - water.position.y);
		targetPos.x = startPos.x + Mathf.Cos(arc) * offset * Mathf.Tan (angle);
		// Placing the target marker here is a side effect, so it tracks every trajectory computed.
		target_tsf.position = targetPos;
		
		speed.x = (targetPos.x - startPos.x) / t;
		speed.z = (targetPos.z - startPos.z) / t;
		// Worked: power 1 with range 14 gives offset 18 and t 1.5, so vz is 12. vy adds 5 * 1.5² =
		// 11.25 to the height change before dividing by 1.5, which cancels the fall during flight.
		speed.y = (targetPos.y - startPos.y + 5f * Mathf.Pow (t, 2)) / t;
		return speed;
	}
	
	/// <summary>
	/// Tweens the transform back to the recorded rest rotation over 0.3 s and then runs func if one
	/// is given; Play relies on this callback to start the next level.
	/// </summary>
	private void RecoverPlaneToInitStatus(Transform t, Vector3 initAngle, Action func) {
		Quaternion qua = Quaternion.Euler (planeQua.eulerAngles);
		t.DORotateQuaternion (qua, 0.3f)
			.SetEase (Ease.OutQuad)
			.OnComplete (delegate() {
				if (func != null) {
					func();
				}
		});
	}
	
	/// <summary>
	/// Spawns a projectile after missileCreateTime seconds; Play stops it by name so that a pending
	/// spawn doesn't follow a reset.
	/// </summary>
	private IEnumerator DelayCreateMissile() {
		yield return new WaitForSeconds (missileCreateTime);
		CreateMissile ();
	}
	
	private void DestroyAllMark()
	{
		// For every target, kills the old mark's looping tween and returns the mark to the pool,
		// then adds a new mark if the target fits the current projectile.
		for(int i = 0; i < loaderParent.childCount; i ++) {
			Transform tf = loaderParent.GetChild (i);
			Transform markTsf = tf.FindChild ("Delete/Mark(Clone)");
			if (markTsf) {
				markTsf.DOKill (false);
				PoolManager.singleton.DestroyEx (markTsf.gameObject);
			}
			CreateMark (tf, tf.GetComponent<FrogLeapLoaderAttribute> ().type);
		}
	}
	
	private void CreateMark(Transform p, LoaderType loaderType)
	{
		// The matching pairs are duck with nest, frog with leaf and stone with ship; && binds
		// tighter than ||, so each line is one pair.
		if (curMissile == MissileType.Duck && loaderType == LoaderType.Bird_nest
		    || curMissile == MissileType.Frog && loaderType == LoaderType.Lotu_leaf
		    || curMissile == MissileType.Stone && loaderType == LoaderType.Ship) {
			FrogLeapLoaderAttribute attribute = p.GetComponent<FrogLeapLoaderAttribute> ();
			Transform markTsf = PoolManager.singleton.CreateEx (mark).transform;
			markTsf.parent = p.FindChild ("Delete");
			markTsf.localScale = Vector3.one;
			markTsf.localRotation = Quaternion.identity;
			
			if (loaderType == LoaderType.Ship) {
				// Ship marks sit higher and shifted sideways, and the others one unit up.
				markTsf.localPosition = markTsf.right + markTsf.up * 1.2f;
			} else {
				markTsf.localPosition = markTsf.up;
			}
			
			// Bobs 0.5 units up and back each second with no end; DestroyAllMark kills this tween
			// before the mark is pooled.
			markTsf.DOLocalMoveY (markTsf.localPosition.y + 0.5f, 1f, false)
				.SetEase (Ease.OutQuad)
					.SetLoops (-1, LoopType.Yoyo);
		}
	}
	
	public void CreateMissile() {
		// Allows one waiting projectile at most, so repeated calls from targets cannot stack.
		if (plane_tsf.childCount > 0) {
			return;
		}
		
		MissileType type = GetMissileType ();
		missileGo = PoolManager.singleton.CreateEx (GetMissilePrefab (type));
		missileGo.transform.parent = plane_tsf;
		missileGo.transform.localScale = Vector3.one;
		missileGo.transform.localRotation =  Quaternion.Euler(Vector3.left * 30);
		missileGo.transform.position = missileInitTsf.position;
		Animation anim = missileGo.GetComponent<Animation> ();
		if (anim) {
			StartCoroutine (Utils.AnimationPlay (anim, true, "idle"));
		}
		// isPlaying false lets OnDrag aim this projectile, and type lets targets judge a hit.
		FrogLeapMissileAttribute attribute = Utils.AddComponentEx (missileGo, "FrogLeapMissileAttribute") as FrogLeapMissileAttribute;
		attribute.isPlaying = false;
		attribute.type = type;
		curMissile = type;
		
		Rigidbody rigidbody = missileGo.GetComponent<Rigidbody> ();
		// Held still on the plane until Fire releases it, with a solid collider so that target
		// triggers detect it.
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
		
		Collider c = missileGo.GetComponent<Collider> ();
		c.isTrigger = false;
		
		// Marks depend on curMissile, so they are rebuilt once it changes.
		DestroyAllMark ();
	}
	
	private GameObject GetMissilePrefab(MissileType type)
	{
		GameObject res = null;
		if (type == MissileType.Stone) {
			res = stone;
		} else if (type == MissileType.Duck) {
			res = duck;
		} else if (type == MissileType.Frog) {
			res = frog;
		}
		return res;
	}
	
	private MissileType GetMissileType()
	{
		FrogLeap fl = cfgInfo[GameBaseData.singleton.gameLevel];
		// Reads missielRatio as underscore-separated percentages. With "30_50", a roll of 0..29
		// gives a frog, 30..79 a duck and 80..99 a stone. It needs at least two parts that parse
		// as integers.
		string[] arr = fl.missielRatio.Split (new char[]{'_'});
		int rand = UnityEngine.Random.Range (0, 100);
		if (rand < int.Parse(arr[0])) {
			return MissileType.Frog;
		} else if (rand < int.Parse(arr[0]) + int.Parse(arr[1])) {
			return MissileType.Duck;
		}
		return MissileType.Stone;
	}
	
	private void DestroyMissiles()
	{
		// Clears both the thrown projectiles and the one waiting on the plane.
		Utils.DestroyChild (missileParent);
		Utils.DestroyChild (plane_tsf);
	}
	
	private void CreateLoaders()
	{
		FrogLeap frogLeap = cfgInfo [GameBaseData.singleton.gameLevel];
		string[] arrList = frogLeap.startDirection.Split(new char[] {'_'});
		// Makes one row of three targets spaced 4.5 units along water.forward, with startDirection
		// giving each lane's side; it needs three integer parts.
		for (int i = 0; i < 3; i ++) {
			CreateLoader(water.forward * 4.5f * i, int.Parse(arrList[i]), frogLeap.speedRatio);
		}
	}
	
	private void CreateLoader(Vector3 pos_offset, int dir, float speed) {
		if (isFrozenDuck) {
			return;
		}
		LoaderType type = GetLoaderType ();
		Transform loaderTsf = PoolManager.singleton.CreateEx (GetLoaderPrefab (type)).transform;
		loaderTsf.parent = loaderParent;
		
		loaderTsf.rotation = water.rotation;
		// A dir of 1 turns the target 180 degrees and, through (1 - 2 * dir), starts it on the
		// opposite side, so it travels the other way.
		loaderTsf.Rotate (Vector3.up, dir * 180, Space.Self);
		
		// Worked: dir 0 puts the target 6 to 8 units along water.right (integer Random.Range(0,3)
		// yields 0..2), 6 ahead and 1 up, plus the lane offset.
		loaderTsf.position = water.position + pos_offset + water.forward * 6f + water.up + (1 - 2 * dir) * water.right * (6 + UnityEngine.Random.Range(0,3));
		loaderTsf.localScale = Vector3.one;
		
		Collider c = loaderTsf.GetComponent<Collider> ();
		c.isTrigger = true;
		
		// New targets take the current highlight, so they match the ones ShowGoldHand has already
		// recoloured.
		if (isShowGoldHand) {
			loaderTsf.renderer.material = loaderOutlineMat;
		} else {
			loaderTsf.renderer.material = loaderBasicMat;
		}
		
		FrogLeapLoaderAttribute attribute = Utils.AddComponentEx (loaderTsf.gameObject, "FrogLeapLoaderAttribute") as FrogLeapLoaderAttribute;
		attribute.type = type;
		attribute.speed = speed;
		attribute.StartMove ();
		
		Transform waveTsf = loaderTsf.FindChild ("Wave");
		Vector3 waveOffset = Vector3.zero;
		if (type == LoaderType.Ship) {
			waveOffset = Vector3.down * 0.05f;
		} else if (type == LoaderType.Bird_nest) {
			waveOffset = Vector3.down * 0.1f;
		} else if (type == LoaderType.Lotu_leaf) {
			waveOffset = Vector3.down * 0.16f;
		}
		waveTsf.localPosition = waveOffset;
		
		// Ships never carry a reward. Other targets may get one under Delete, where CheckReward
		// finds it and target cleanup removes it.
		if (type != LoaderType.Ship) {
			GameObject rewardPrefab = RandomReward();
			if (rewardPrefab != null) {
				Transform tsf = PoolManager.singleton.CreateEx (rewardPrefab).transform;
				tsf.parent = loaderTsf.FindChild("Delete");
				tsf.localScale = Vector3.one;
				tsf.localPosition = Vector3.up * 0.5f;
				tsf.rotation = Quaternion.Euler(Vector3.zero);
			}
		}
		
		CreateMark(loaderTsf, type);
	}
	
	private GameObject RandomReward()
	{
		GameObject res = null;
		int rand = UnityEngine.Random.Range (0, 100);
		// Gives a 12% chance of a reward, then one of five equal picks; picks 3 and 4 both select
		// BounsX3_good.
		if (rand < 12) {
			int ran = UnityEngine.Random.Range (0, 5);
			if (ran == 0) {
				res = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.AddTime].pre;
			} else if (ran == 1) {
				res = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.Ticket].pre;
			} else if (ran == 2) {
				res = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.BounsX2_good].pre;
			} else if (ran == 3) {
				res = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.BounsX3_good].pre;
			} else if (ran == 4) {
				res = GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.BounsX3_good].pre;
			}
		}
		return res;
	}
	
	private GameObject GetLoaderPrefab(LoaderType type)
	{
		GameObject res = null;
		if (type == LoaderType.Ship) {
			res = ship;
		} else if (type == LoaderType.Lotu_leaf) {
			res = lotus_leaf;
		} else if (type == LoaderType.Bird_nest) {
			res = bird_nest;
		}
		return res;
	}
	
	private LoaderType GetLoaderType()
	{
		FrogLeap fl = cfgInfo[GameBaseData.singleton.gameLevel];
		// Uses the same percentage scheme as GetMissileType: first part is the leaf chance, second
		// part the nest chance, and the rest is ships.
		string[] arr = fl.loaderRatio.Split (new char[]{'_'});
		int rand = UnityEngine.Random.Range (0, 100);
		if (rand < int.Parse(arr[0])) {
			return LoaderType.Lotu_leaf;
		} else if (rand < int.Parse(arr[0]) + int.Parse(arr[1])) {
			return LoaderType.Bird_nest;
		}
		return LoaderType.Ship;
	}
	
	private void DestroyLoaders()
	{
		// Stops spawning first, then clears each target's Delete contents (rewards, marks, landed
		// projectiles) before the targets themselves.
		CancelInvoke ("CreateLoaders");
		for (int i = 0; i < loaderParent.childCount; i ++) {
			Utils.DestroyChild (loaderParent.GetChild (i).FindChild("Delete"));
		}
		Utils.DestroyChild (loaderParent);
	}
	
	private IEnumerator FrozenDuck()
	{
		// For 5 seconds a zero startSpeed stops every target and isFrozenDuck blocks spawning;
		// afterwards speed is restored from the level table.
		startSpeed = 0f;
		
		isFrozenDuck = true;
		
		yield return new WaitForSeconds (5f);
		isFrozenDuck = false;
		startSpeed = cfgInfo [GameBaseData.singleton.gameLevel].speedRatio;
	}
	
	public void GameInit() {
		GameStart ();
	}
	
	public void Play(Action func = null) {
		// Everything is torn down first; InitGame, and then func, run only once the plane's 0.3 s
		// recovery tween finishes.
		StopCoroutine ("DelayCreateMissile");
		DestroyMissiles();
		DestroyLoaders();
		
		Debug.Log ("Reset ----- ");
		
		Action onRecovered = delegate() {
			InitGame();
			if (func != null) {
				func();
			}
		};
		
		RecoverPlaneToInitStatus (plane_tsf, planeQua.eulerAngles, onRecovered);
	}
	
	/// <summary>
	/// Highlights all current targets for the given number of seconds; while isShowGoldHand is set,
	/// targets also double their hit scores.
	/// </summary>
	public IEnumerator ShowGoldHand(float time) {
		isShowGoldHand = true;
		for (int i = 0; i < loaderParent.childCount; i++) {
			Transform child = loaderParent.GetChild(i);
			child.renderer.material = loaderOutlineMat;
		}
		
		yield return new WaitForSeconds (time);
		
		for (int i = 0; i < loaderParent.childCount; i++) {
			Transform child = loaderParent.GetChild(i);
			child.renderer.material = loaderBasicMat;
		}
		isShowGoldHand = false;
	}
	
	public void GetHightScore()
	{
		if (GameBaseData.singleton.score > jalriNor.Cs.Singleton<GameContext>.Instance.fl_highest_score) {
			jalriNor.Cs.Singleton<GameContext>.Instance.fl_highest_score = GameBaseData.singleton.score;
		}
	}
	
	public void PlayOn()
	{
		// Straightens the plane only while a projectile is waiting.
		if (missileGo != null) {
			RecoverPlaneToInitStatus (plane_tsf, planeQua.eulerAngles, null);
		}
	}
	
	/// <summary>
	/// Called when a projectile lands on a target: frogs play join then idle, ducks play idle, and
	/// stones have no animation branch.
	/// </summary>
	public void AnimationStopCheck(GameObject go)
	{
		Animation anim = go.GetComponent<Animation> ();
		FrogLeapMissileAttribute attribute = go.GetComponent<FrogLeapMissileAttribute> ();
		if (anim) {
			if (attribute.type == MissileType.Frog) {
				StartCoroutine (Utils.AnimationPlay (anim, true, "join", "idle"));
			} else if (attribute.type == MissileType.Duck) {
				StartCoroutine (Utils.AnimationPlay (anim, true, "idle"));
			}
		}
	}
	
	public void PauseLoader()
	{
		// Restarting the coroutine measures the freeze from the latest pickup, so an earlier one
		// cannot end it early; each pickup also adds 5 s to the clock.
		StopCoroutine ("FrozenDuck");
		StartCoroutine ("FrozenDuck");
		GameBaseData.singleton.gameTime += 5f;
		GameFrogLeapUI.siglton.PauseTimeEffect ();
	}
}
