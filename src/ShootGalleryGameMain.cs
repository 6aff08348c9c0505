/*
 * Runs a duck shooting gallery round. Ducks spawn on a timer from a comma separated level script;
 * taps either hit a scored object or splash the water; and the round ends when the clock or the
 * bullets run out. GameInit must run before Play, because GameStart loads the level table and
 * camera start position that InitGame and OnTap read. Shared state lives in the GameBaseData and
 * GameContext singletons, and score multipliers come from reward objects carried under a duck's
 * "Delete" child. Repeating invokes drive spawning, special events and the one-second clock;
 * InitGame cancels them before restarting them.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using jalriNor.Excel;
using jalriNor.Cs;

public class ShootGalleryGameMain :BaseBehaviour {

	/// <summary>
	/// Shots left; a tap spends one only when it hits a scored object or the water.
	/// </summary>
	public int bulletCount;
	public Transform gun;
	public Transform bottleSpawn;
	public Transform targetSpawn;
	public Transform DuckSpawnPositions;

	/// <summary>
	/// Current speed value; FrozenDuck sets it to 0 for three seconds and then restores the level's
	/// value.
	/// </summary>
	public float startSpeed;

	public Transform water;
	public Material water_base_mat;

	private GameObject yellowDuckPre;
	private GameObject orangeDuckPre;
	private GameObject blackDuckPre;
	private GameObject bottlePre;
	private GameObject targetPre;

	private Transform duckParent;
	private Transform specialEventParent;
	private Transform effectParent;

	private Vector3 camInitPos;
	/// <summary>
	/// True during a freeze; CreateDucks and CreateDuckDelay spawn nothing while it is set.
	/// </summary>
	private bool isFrozenDuck;

	/// <summary>
	/// levelInfo holds one spawn step per comma separated entry, stepTime is the seconds between
	/// steps, and levelStep counts the steps run so far.
	/// </summary>
	private string[] levelInfo;
	private float stepTime;
	private int levelStep;

	private List<ClickDuck> cfgInfo;

	/// <summary>
	/// Lets only the first black duck of level 0 be marked as the tutorial duck.
	/// </summary>
	private bool isFirstFingerShow = true;

	void Awake () {

		// Low heavy devices swap the water renderer to the base material.
		if (Utils.IsLowProfilerHeavy ())
		{
			water.GetComponent<Renderer>().material = water_base_mat;
		}

		yellowDuckPre = ResourcesManager.singleton.Load<GameObject> ("ShootGallery/Duck_Y");
		orangeDuckPre = ResourcesManager.singleton.Load<GameObject> ("ShootGallery/Duck_R");
		blackDuckPre = ResourcesManager.singleton.Load<GameObject> ("ShootGallery/Duck_B");
		bottlePre = ResourcesManager.singleton.Load<GameObject> ("ShootGallery/Bottle");
		targetPre = ResourcesManager.singleton.Load<GameObject> ("ShootGallery/Target");

		duckParent = new GameObject ("Ducks").transform;
		specialEventParent = new GameObject ("SpecialEvent").transform;
		effectParent = new GameObject ("Effects").transform;
	}

	void OnDestroy(){
		// Stops the achievement listening that GameStart began for this game.
		GameAchievement.singleton.AchievementCheckEnd(GameAchievement.singleton.cd_achievement_list);
	}

	void Update(){
		if (GameBaseData.singleton.canPlay) {
			GetGameResult ();
		}
	}
			
	void OnTap(TapGesture gesture) {

		// Taps are ignored outside play, or when the pointer is over an NGUI object.
		if (!GameBaseData.singleton.canPlay || UICamera.hoveredObject) {
			return;
		}

		if (bulletCount <= 0) {
			return;
		}

		GameObject go = gesture.Selection;

		if (!go) {
			return;
		}

		// Vector3.zero means nothing was hit; it decides below whether the shot counts.
		Vector3 target = Vector3.zero;

		ShootGalleryDuckAttribute attr = go.GetComponent<ShootGalleryDuckAttribute>();
		if (attr)
		{

			SoundController.singleton.Play(SoundType.fx_Shoot_duck);
			HandleClickResult (go,attr.type);

			target = go.transform.position;

			GameShootGalleryUI.singlton.StopShowFinger();
			// Restores normal time scale after a duck hit.
			Utils.SetTimeScale(1f);


		}else {
			// A tap on nothing scored raycasts into the scene; only a collider named "Water"
			// counts as a shot.
			Ray ray = Camera.main.ScreenPointToRay(gesture.Position);
	
			RaycastHit hitInfo;
			if (Physics.Raycast(ray, out hitInfo))
			{
				if (hitInfo.collider.gameObject.name.Equals("Water"))
				{
					target = hitInfo.point;

					SoundController.singleton.Play(SoundType.fx_Shoot_shotwater);
					GameEffectManager.singleton.PlayWorldEffect(EffectType.click_waterface, target + Vector3.up * 0.1f,false,effectParent,5f);
				}
			}
		}

		// A miss leaves target at zero, so no bullet, smoke or shake is spent on it.
		if (target != Vector3.zero) {
			gun.DOLookAt (target, 0.3f);

			GameEffectManager.singleton.PlayLocalEffect(EffectType.gun_smoke,gun.FindChild("Smoke"),Vector3.zero,false,5f);

			// Resetting the camera before each shake keeps repeated shakes from leaving it offset;
			// SetUpdate(true) makes the shake ignore Unity's time scale.
			Camera.main.transform.position = camInitPos;
			Camera.main.DOShakePosition (0.3f, 0.5f, 10, 90, true).SetUpdate(true);

			bulletCount--;

			// Once fewer than five bullets remain, the UI is asked to show them.
			if (bulletCount < 5)
				GameShootGalleryUI.singlton.ShowBullet ();
		}

		// Runs after every tap that gets past the early returns, misses included.
		GetHighestScore ();
	}

	void GameStart()
	{
		// Loads the level table; InitGame indexes it by gameLevel.
		cfgInfo = GameMain.ins.model.SelectAll<ClickDuck> ();
		MusicController.singleton.Play (MusicType.m_shootgallery);


		GameAchievement.singleton.AchievementCheckStart(GameAchievement.singleton.cd_achievement_list);
		GamePrefabLoad.singleton.LoadCommonPrefab ();

		// Saved so OnTap can put the camera back before shaking it.
		camInitPos = Camera.main.transform.position;
	}

	void InitGame(){

		GameBaseData.singleton.gameLevelMax = cfgInfo.Count;
		// The level wraps around the table: with 5 rows, a gameLevel of 7 selects row 2.
		GameBaseData.singleton.gameLevel = GameBaseData.singleton.gameLevel % cfgInfo.Count;

		ClickDuck cdInfo = cfgInfo[GameBaseData.singleton.gameLevel];

		GameBaseData.singleton.isShowFailed = false;
		GameBaseData.singleton.isShowSucceful = false;

		GameBaseData.singleton.canPlay = true;
		GameBaseData.singleton.isShowfrozenTime = false;
		// The row's target is added to the score carried in, so with 120 points already and a row
		// target of 200 the round needs 320.
		GameBaseData.singleton.targetScore = cdInfo.targetScore + GameBaseData.singleton.score;
		GameBaseData.singleton.gameTimeMax = cdInfo.levelTime;
		GameBaseData.singleton.rewardTicket = cfgInfo[GameBaseData.singleton.gameLevel].ticket;

		bulletCount = cdInfo.bulletCount;
		startSpeed = cfgInfo[GameBaseData.singleton.gameLevel].startSpeed;

		isFrozenDuck = false;

		levelStep = 0;
		// Each comma separated entry is one spawn step, and the steps share the level time evenly:
		// 60 seconds and 3 entries give 20 seconds per step.
		levelInfo = cdInfo.levelInfo.Split(',');
		stepTime = GameBaseData.singleton.gameTimeMax / levelInfo.Length;

		isFirstFingerShow = true;

		// Stops coroutines left over from a previous round, such as pending spawns or a freeze.
		StopAllCoroutines();

		CountTime (cdInfo.levelTime);

		Utils.SetTimeScale(1f);

		Utils.DestroyChild(specialEventParent);
		DestroyAllCurDucks();

		Utils.DestroyChild(gun.FindChild("Smoke"));
		Utils.DestroyChild(effectParent);

		CancelInvoke("CreateDucks");
		// The first step spawns at once, then one step every stepTime; a special event comes every
		// 10 seconds, starting at 10.
		InvokeRepeating("CreateDucks",0f,stepTime);

		CancelInvoke("SpecailEvent");
		InvokeRepeating ("SpecailEvent", 10f, 10f);

	}


	private void CountTime(float t){
		GameBaseData.singleton.gameTime = 0f;
		// Sets the clock to the level time; Delaytime then counts it down once a second.
		GameBaseData.singleton.gameTime += t;

		CancelInvoke ("Delaytime");
		InvokeRepeating ("Delaytime", 1f, 1f);
	}

	private void Delaytime(){
		// The clock stops at zero and pauses while the frozen time flag is set.
		if (GameBaseData.singleton.gameTime > 0 && !GameBaseData.singleton.isShowfrozenTime) {
			GameBaseData.singleton.gameTime--;
		}
	}

	private void GetGameResult(){
		// Checked every frame while playing; setting canPlay false at the end makes the result run
		// once per round. Tickets are paid only when the score reaches the target.
		if (GameBaseData.singleton.gameTime <= 0 || bulletCount <= 0)  {
			int targetScore = GameBaseData.singleton.targetScore;
			if (GameBaseData.singleton.score >= targetScore) {

				int tickets = GameBaseData.singleton.rewardTicket;

				GameContext.Instance.tickets += tickets;
				Flurry.TicketsOut ("ShootGallery", tickets);

				GameBaseData.singleton.isShowSucceful = true;
			} else {
				GameBaseData.singleton.isShowFailed = true;
			}

			GameBaseData.singleton.canPlay = false;
		}
	}

	void GetHighestScore(){
		if (GameContext.Instance.cd_highest_score < GameBaseData.singleton.score) {
			GameContext.Instance.cd_highest_score = GameBaseData.singleton.score;
		}
	}

	/// <summary>
	/// 处理点击的结果.
	/// </summary>
	/// <param name="go">Go.</param>
	private void HandleClickResult(GameObject go,DuckType type){

		// Base points: orange -20, yellow -5, black 10, bottle 25, target edge 10, target center
		// 20. Duck points are then multiplied by the reward the duck carried, so an orange duck
		// with a triple bonus costs 60 and a black duck with a double bonus gives 20.
		int addScore = 0;

		switch (type) {
		case DuckType.Orange:
			addScore = -20;
			addScore *= CheckReward (go.transform);

			GameEffectManager.singleton.PlayWorldEffect(EffectType.duck_blash_N,go.transform.position,false,effectParent,5f);
			break;
		case DuckType.Yellow:
			addScore = -5;
			addScore *= CheckReward (go.transform);

			GameEffectManager.singleton.PlayWorldEffect(EffectType.duck_blash_N,go.transform.position,false,effectParent,5f);
			break;
		case DuckType.Black:
			addScore = 10;
			addScore *= CheckReward (go.transform);

			GameEffectManager.singleton.PlayWorldEffect(EffectType.broke_boat,go.transform.position,false,effectParent,5f);
			break;
		case DuckType.Bottle:
			addScore = 25;

			DestroyBottle(go);
			break;
		case DuckType.Target_edge:
			addScore = 10;

			DestroyTarget (go.transform);
			break;
		case DuckType.Target_center:
			addScore = 20;

			// The center is a child of the target, so its parent is the target that gets pulled
			// back.
			DestroyTarget (go.transform.parent);
			break;
		default:
			break;
		}

		// The shown value is the final signed score after any multiplier.
		FlyManager.singleton.PlayWorld (FlyType.Score,addScore.ToString(),go.transform.position,Vector3.up * 0.2f,1f,0f);

		GameBaseData.singleton.score += addScore;
		GameContext.Instance.cd_addup_score += addScore;
	}

	private int CheckReward(Transform t){

		// The multiplier starts at 1 for ducks without a bonus. RandomReward attaches at most one
		// reward, so at most one of these checks matches.
		int moreScore = 1;

		IfRewardPresent (t,"AddTime(Clone)",()=> {
			// Restarting by name makes a second time pickup begin a fresh three-second freeze, and
			// each pickup also adds 3 seconds to the clock.
			StopCoroutine("FrozenDuck");
			StartCoroutine("FrozenDuck");

			GameBaseData.singleton.gameTime += 3;
			GameShootGalleryUI.singlton.PauseTimeEffect();
		});

		IfRewardPresent (t,"Ticket(Clone)",()=> {
			// The ticket reward pays 20 tickets at once, apart from the round reward.
			int count = 20;

			GameContext.Instance.tickets += count;
			Flurry.TicketsOut("ShootGallery",count);
			GameShootGalleryUI.singlton.ShowTicket(count);
		});

		IfRewardPresent (t,"BounsX2_good(Clone)",()=> {
			moreScore = 2;
		});

		IfRewardPresent (t,"BounsX3_good(Clone)",()=> {
			moreScore = 3;
		});

		IfRewardPresent (t,"BounsX4_good(Clone)",()=> {
			moreScore = 4;
		});

		IfRewardPresent (t,"BounsX2_bad(Clone)",()=> {
			moreScore = 2;
		});

		IfRewardPresent (t,"BounsX3_bad(Clone)",()=> {
			moreScore = 3;
		});

		IfRewardPresent (t,"BounsX4_bad(Clone)",()=> {
			moreScore = 4;
		});

		// The duck goes back to the pool only after its rewards have been read.
		DestroyDuck (t.gameObject);

		return moreScore;
	}

	IEnumerator FrozenDuck(){
		startSpeed = 0;
		isFrozenDuck = true;

		yield return new WaitForSeconds (3);
		isFrozenDuck = false;
		startSpeed = cfgInfo[GameBaseData.singleton.gameLevel].startSpeed;
	}

	/// <summary>
	/// Runs the callback only when the named reward child is present; it destroys nothing.
	/// </summary>
	void IfRewardPresent(Transform p,string path,System.Action func){
		// Rewards sit under the duck's "Delete" child, and callers pass their names with the
		// "(Clone)" suffix.
		Transform t = p.FindChild ("Delete/" + path);

		if(t != null)
		{
			if (func != null) {
				func ();
			}
		}
	}

	void DestroyAllCurDucks(){
		// Also ends pending spawn coroutines and any running freeze.
		StopAllCoroutines ();

		// Clears each duck's reward children before the ducks themselves.
		for (int i = 0; i < duckParent.childCount; i++) {
			Utils.DestroyChild (duckParent.GetChild(i).FindChild("Delete"));
		}

		Utils.DestroyChild (duckParent, null);
	}

	IEnumerator PlayEffectDelay(float time,Vector3 pos){
		yield return new WaitForSeconds (time);
		GameEffectManager.singleton.PlayWorldEffect (EffectType.duck_blash_B, pos,false,effectParent,5f);
	}

	void DestroyDuck(GameObject go){
		// Removes any carried reward and kills running tweens before handing the duck back to
		// PoolManager.
		Utils.DestroyChild (go.transform.FindChild ("Delete"));
		go.transform.DOKill ();

		PoolManager.singleton.DestroyEx (go);
	}

	void CreateDucks(){
		if (!isFrozenDuck) {
			// Steps wrap by modulo, so the script repeats after its last entry. Each '|' group
			// reads angle_sphere_count_type: "30_2_0_1" spawns one duck of type index 1 at
			// Sphere_2 with a yaw of 210.
			string[] levelInfolist = levelInfo [levelStep % levelInfo.Length].Split ('|');

			for (int i = 0; i < levelInfolist.Length; i++) {

				string[] info = levelInfolist [i].Split ('_');
				Vector3 angle = new Vector3 (0, 180 + int.Parse (info [0]));

				Vector3 spawnPos = DuckSpawnPositions.FindChild ("Sphere_" + info [1]).position;

				int count = int.Parse (info [2]);

				DuckType type = (DuckType)int.Parse (info [3]);

				// A count of 0 or less spawns one duck now; a positive count spreads that many
				// ducks over the step time.
				if (count <= 0) {
					CreateDuck (spawnPos, angle, type);
				} else {
					StartCoroutine (CreateDuckDelay (count, stepTime, spawnPos, angle, type));
				}
			}

			levelStep++;
		}
	}

	IEnumerator CreateDuckDelay(int count,float time,Vector3 pos,Vector3 angle,DuckType type){
		int spawned = 0;
		while(true){
			if (spawned >= count) {
				break;
			}

			if (!isFrozenDuck) {
				CreateDuck (pos, angle, type);

				spawned++;
				// Ducks are spaced by time divided by count, so 4 ducks over a 20 second step come
				// 5 seconds apart. While frozen, the loop only waits a frame and tries again.
				yield return new WaitForSeconds (time / count);
			}

			yield return new WaitForEndOfFrame ();
		}

	}

	void CreateDuck(Vector3 pos,Vector3 angle,DuckType type){

		GameObject pre = null;

		if (type == DuckType.Orange) {
			pre = orangeDuckPre;
		} else if (type == DuckType.Yellow) {
			pre = yellowDuckPre;
		} else if (type == DuckType.Black) {
			pre = blackDuckPre;
		}

		// Only the three duck types have prefabs; any other type spawns nothing.
		if (pre == null) {
			return;
		}

		Transform t = PoolManager.singleton.CreateEx (pre).transform;

		t.parent = duckParent;
		t.localScale = Vector3.one;
		t.rotation = Quaternion.Euler (angle);
		t.position = pos;

		GameObject reward = RandomReward (type);
		if (reward != null) {
			
			// A duck carrying a reward is shrunk to 0.8, and the reward gets a 1/0.8 scale so its
			// own size stays the same.
			t.localScale = Vector3.one * 0.8f;

			Transform rw = PoolManager.singleton.CreateEx (reward).transform;
			rw.parent = t.FindChild ("Delete");
			rw.localScale = Vector3.one / 0.8f;
			rw.localPosition = t.up * 3f;
			rw.rotation = Quaternion.Euler(Vector3.zero);
		}

		ShootGalleryDuckAttribute attr = Utils.AddComponentEx (t.gameObject, "ShootGalleryDuckAttribute") as ShootGalleryDuckAttribute;
		attr.type = type;
		attr.isTutorial = false;

		// Only the first black duck of level 0 in each round becomes the tutorial duck.
		if (attr.type == DuckType.Black && isFirstFingerShow && GameBaseData.singleton.gameLevel == 0) {
			isFirstFingerShow = false;
			attr.isTutorial = true;
		}

		attr.StartMove ();
	}

	GameObject RandomReward(DuckType type){

		// There is a 4 in 100 chance of any reward, and then each of the five kinds is equally
		// likely; bonuses are "good" on black ducks and "bad" on the others.
		int r = Random.Range (0, 100);
		GameObject reward = null;

		if (r < 4) {
			int idx = Random.Range (0, 5);

			if (idx == 0) {
				reward = GamePrefabLoad.singleton.commonPrefabs [CommonPrefabName.AddTime].pre;
			}

			if (idx == 1) {
				reward = GamePrefabLoad.singleton.commonPrefabs [CommonPrefabName.Ticket].pre;
			}

			if (idx == 2) {
				if (type == DuckType.Black) {
					reward = GamePrefabLoad.singleton.commonPrefabs [CommonPrefabName.BounsX2_good].pre;
				} else {
					reward = GamePrefabLoad.singleton.commonPrefabs [CommonPrefabName.BounsX2_bad].pre;
				}
			}

			if (idx == 3) {
				if (type == DuckType.Black) {
					reward = GamePrefabLoad.singleton.commonPrefabs [CommonPrefabName.BounsX3_good].pre;
				} else {
					reward = GamePrefabLoad.singleton.commonPrefabs [CommonPrefabName.BounsX3_bad].pre;
				}
			}

			if (idx == 4) {
				if (type == DuckType.Black) {
					reward = GamePrefabLoad.singleton.commonPrefabs [CommonPrefabName.BounsX4_good].pre;
				} else {
					reward = GamePrefabLoad.singleton.commonPrefabs [CommonPrefabName.BounsX4_bad].pre;
				}
			}
		}

		return reward;
	}
		
	void SpecailEvent(){
		// Three equal cases: a bottle, a target, or both.
		int c = Random.Range (0, 3);

		if (c == 0) {
			CreateBottle ();
		} else if(c == 1){
			StartCoroutine ("CreateTarget");
		}
		else {
			CreateBottle ();
			StartCoroutine (CreateTarget ());
		}
	}

	IEnumerator CreateTarget(){

		int rd = 1 - 2 * Random.Range (0, 2);

		Transform target = PoolManager.singleton.CreateEx (targetPre).transform;

		target.parent = specialEventParent;
		target.position = targetSpawn.position;
		target.rotation = Quaternion.identity;
		target.localScale = Vector3.one;

		ShootGalleryDuckAttribute attr;
		attr = Utils.AddComponentEx (target.gameObject, "ShootGalleryDuckAttribute") as ShootGalleryDuckAttribute;
		attr.type = DuckType.Target_edge;

		Transform center = target.FindChild ("Center");
		attr = Utils.AddComponentEx (center.gameObject, "ShootGalleryDuckAttribute") as ShootGalleryDuckAttribute;
		attr.type = DuckType.Target_center;

		// Slides 10 units along local x over 0.5 seconds and stays 5 seconds; it then slides back
		// unless its object is no longer active.
		target.DOLocalMoveX ((targetSpawn.localPosition.x - 10), 0.5f);

		yield return new WaitForSeconds (5);

		if (target.gameObject.active) {
			DestroyTarget (target);
		}
	}

	void DestroyBottle(GameObject bottle){
		GameEffectManager.singleton.PlayWorldEffect (EffectType.glass_broken, bottle.transform.position,false,effectParent,5f);
		PoolManager.singleton.DestroyEx (bottle);
	}

	void DestroyTarget(Transform t){
		// The target is pooled only after its 0.5 second slide back finishes.
		t.DOLocalMoveX (targetSpawn.localPosition.x, 0.5f).OnComplete (() => {
			PoolManager.singleton.DestroyEx(t.gameObject);
		});
	}

	void CreateBottle(){

		// rd is 1 or -1. With 1, the bottle keeps the spawn x and launches with velocity (-8, 12,
		// 0); with -1, the spawn x is negated and it launches with (8, 12, 0).
		int rd = 1 - 2 * Random.Range (0, 2);

		Transform bottle = PoolManager.singleton.CreateEx (bottlePre).transform;

		bottle.parent = specialEventParent;
		Vector3 pos = bottleSpawn.position;
		pos.x = pos.x * rd;
		bottle.position = pos;
		bottle.rotation = Quaternion.identity;
		bottle.localScale = Vector3.one;

		Rigidbody body = bottle.GetComponent<Rigidbody> ();
		body.velocity = Vector3.left * 8f * rd + Vector3.up * 12f;
		body.AddRelativeTorque(Vector3.forward * 100f);

		ShootGalleryDuckAttribute attr = Utils.AddComponentEx (bottle.gameObject, "ShootGalleryDuckAttribute") as ShootGalleryDuckAttribute;
		attr.type = DuckType.Bottle;
	}

	/// <summary>
	/// GameInit loads data and starts achievement listening, and Play sets up and starts a round,
	/// so call GameInit first.
	/// </summary>
	public void GameInit(){
		GameStart ();
	}

	public void Play () {
		InitGame ();
	}
}
