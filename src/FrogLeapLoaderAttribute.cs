/*
 * Drives one floating target. After StartMove it drifts along its negative right axis, speeds up
 * as the round clock runs down, and removes itself after 20 units. On trigger contact with a
 * projectile it scores the pair when the types match (stone on ship, frog on leaf, duck on nest).
 * Otherwise it plays a miss effect and removes both. Children under Delete hold the reward, the
 * mark and any landed projectile, and rewards there apply before scoring.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class FrogLeapLoaderAttribute : BaseBehaviour
{
	public LoaderType type;
	private bool isMove;
	private FrogLeapGameMain flGameMain;
	private Vector3 pos;
	/// <summary>
	/// Euler angles used for the rotated effects.
	/// </summary>
	private Vector3 qua = new Vector3(340, 0 , 0);
	public float speed;
	private Vector3 startLocalPos;
	private float curSpeed;
	/// <summary>
	/// Multiplier set by a bonus reward, applied to one hit and then reset to 1.
	/// </summary>
	private int moreScore = 1;
	/// <summary>
	/// 0 while waiting for a first hit, and 1 after the first hit on a target that takes two.
	/// </summary>
	private int missileNum;
	private int score;
	private EffectType effectType;
	private GameObject missile;

	private void Start () {
		GameObject gm = GameObject.Find("GameMain");
		flGameMain = gm.GetComponent<FrogLeapGameMain>();
	}

	/// <summary>
	/// Resets hit state whenever the object is enabled, so a reused object starts fresh.
	/// </summary>
	private void OnEnable()
	{
		missileNum = 0;
		score = 0;
		effectType = EffectType.broke_boat;
		missile = null;
	}
	
	private void Update()
	{
		if (isMove) {
			if (flGameMain.startSpeed > 0) {
				// Worked: with 60 of 60 s left the speed is speed * 1, at 30 s left it is speed *
				// 2, and at 0 it is speed * 3.
				curSpeed = speed * (1 + (1 - GameBaseData.singleton.gameTime / GameBaseData.singleton.gameTimeMax) * 2);
			} else {
				curSpeed = 0;
			}
			transformCached.position -= transformCached.right * Time.deltaTime * curSpeed;
			// Leaves after drifting more than 20 units from its start, clearing the Delete
			// children first.
			if (Vector3.Distance (transformCached.localPosition, startLocalPos) > 20) {
				isMove = false;
				Utils.DestroyChild(transformCached.FindChild("Delete"));
				PoolManager.singleton.DestroyEx (gameObjectCached);
			}
		}
	}
	
	public void StartMove()
	{
		// Records the start position for Update's 20-unit limit, so call it after the target is
		// placed.
		startLocalPos = transform.localPosition;
		curSpeed = speed;
		isMove = true;
	}
	
	public void OnTriggerEnter(Collider other) {
		if (other.gameObject) {
			FrogLeapMissileAttribute attribute = other.gameObject.GetComponent<FrogLeapMissileAttribute> ();
			if (attribute) {
				// Score text and effects appear half a unit above the projectile.
				pos = other.gameObject.transform.position + Vector3.up * 0.5f;
				if (type == LoaderType.Ship && attribute.type == MissileType.Stone)
				{
					jalriNor.Cs.Singleton<GameContext>.Instance.fl_ships ++;
					SoundController.singleton.Play(SoundType.fx_FL_boat);
					HanleResult(15, 0, other.gameObject, false);
				} 
				else if (type == LoaderType.Lotu_leaf && attribute.type == MissileType.Frog)
				{
					SoundController.singleton.Play(SoundType.fx_FL_leaf);
					if (missileNum == 0)
					{
						effectType = EffectType.frogLeap_star;
					}
					else if (missileNum == 1)
					{
						effectType = EffectType.leaf;
					}
					HanleResult(5, 15, other.gameObject, true);
				} 
				else if (type == LoaderType.Bird_nest && attribute.type == MissileType.Duck)
				{
					SoundController.singleton.Play(SoundType.fx_FL_nest);
					if (missileNum == 0)
					{
						effectType = EffectType.frogLeap_star;
					}
					else if (missileNum == 1)
					{
						effectType = EffectType.wave;
					}
					HanleResult(10, 25, other.gameObject, true);
				} else {
					SoundController.singleton.Play(SoundType.fx_FL_wrong);
					GameEffectManager.singleton.PlayWorldRotaionEffect(EffectType.wrong, pos, qua, false, 5);
					Utils.DestroyChild(transformCached.FindChild("Delete"));
					PoolManager.singleton.DestroyEx(other.gameObject);
					// On a mismatch, the target, its children and the projectile are all removed,
					// and a new projectile is requested.
					PoolManager.singleton.DestroyEx (gameObjectCached);
					flGameMain.CreateMissile ();
				}
			}
		}
	}

	void HanleResult(int score0, int score1, GameObject mGo, bool takesSecondHit)
	{
		// Rewards are read before Delete is cleared below, so a bonus carried by the target
		// applies to this hit.
		CheckReward();
		score0 *= moreScore;
		score1 *= moreScore;
		moreScore = 1;

		// First hit: the projectile is parented to the target and scores score0. With
		// takesSecondHit set, the target then waits for a second hit, which scores score1.
		if (missileNum == 0)
		{
			if(flGameMain.isShowGoldHand)
			{
				// Worked: a frog's first leaf hit scores 5, a x3 bonus makes it 15, and gold hand
				// as well makes it 30.
				score = score0 * 2;
			}
			else
			{
				score = score0;
			}
			if (takesSecondHit)
			{
				missileNum = 1;
			}
			
			// Stops the projectile and makes its collider a trigger, then parents it under Delete
			// so it rides along with the target.
			Rigidbody rb = mGo.GetComponent<Rigidbody>();
			if (rb)
			{
				rb.isKinematic = true;
			}
			
			Collider c = mGo.GetComponent<Collider> ();
			if(c) {
				c.isTrigger = true;
			}
			
			Utils.DestroyChild(transformCached.FindChild("Delete"));
			
			mGo.transform.parent = transformCached.FindChild("Delete");
			rb.transform.DOLocalMove(Vector3.up * 0.1f, 0.2f, false);
			
			missile = mGo;
			
			// Asks for a new projectile once the landed one has left the plane.
			flGameMain.CreateMissile();
			flGameMain.AnimationStopCheck(mGo);
		}
		else if (missileNum == 1 && takesSecondHit)
		{
			if(flGameMain.isShowGoldHand)
			{
				score = score1 * 2;
			}
			else
			{
				score = score1;
			}
			missile = null;
			missileNum = 0;
		}
		
		// A target is destroyed after its only hit or after its second hit.
		if (missileNum == 0 || !takesSecondHit)
		{
			Utils.DestroyChild(transformCached.FindChild("Delete"));
			PoolManager.singleton.DestroyEx(mGo);
			PoolManager.singleton.DestroyEx (gameObjectCached);
			flGameMain.CreateMissile ();
		}
		
		// score keeps the value of the latest hit, which is score1 on a second hit.
		GameBaseData.singleton.score += score;
		flGameMain.GetHightScore ();
		
		FlyManager.singleton.PlayWorld (FlyType.Score, score.ToString(), pos, Vector3.up * 0.1f, 1f, 0f);

		if (effectType == EffectType.frogLeap_star) {
			GameEffectManager.singleton.PlayWorldEffect(effectType, pos, false);
		} else {
			GameEffectManager.singleton.PlayWorldRotaionEffect(effectType, pos, qua, false, 5f);
		}
	}
	
	private void CheckReward()
	{
		// When several bonus clones are present, the later checks below overwrite moreScore.
		IfRewardPresent ("AddTime(Clone)", delegate() {
			flGameMain.PauseLoader();
		});
		
		IfRewardPresent ("Ticket(Clone)", delegate() {
			int ticket = 20;
			jalriNor.Cs.Singleton<GameContext>.Instance.tickets += ticket;
			Flurry.TicketsOut ("Frogleap", ticket);
			GameFrogLeapUI.siglton.ShowTicket(ticket);
			
		});
		
		IfRewardPresent ("BounsX2_good(Clone)", delegate() {
			moreScore = 2;
		});
		
		IfRewardPresent ("BounsX3_good(Clone)", delegate() {
			moreScore = 3;
		});

		IfRewardPresent ("BounsX4_good(Clone)", delegate() {
			moreScore = 4;
		});

		IfRewardPresent ("BounsX2_bad(Clone)", delegate() {
			moreScore = 2;
		});
		
		IfRewardPresent ("BounsX3_bad(Clone)", delegate() {
			moreScore = 3;
		});
		
		IfRewardPresent ("BounsX4_bad(Clone)", delegate() {
			moreScore = 4;
		});
	}
	
	private void IfRewardPresent(string path, Action func) {
		// Names include the "(Clone)" suffix that Unity gives to instantiated objects.
		Transform tsf = transformCached.FindChild ("Delete/" + path);
		if (tsf != null && func != null) {
			func();
		}
	}
}
