/*
 * Per-fruit behaviour for the nut game. Entering the trigger named "Box" scores the fruit into the
 * combo stored in GoingNutsGameMain, or applies a special fruit's effect. Any collision first just
 * returns the fruit to the pool. The hasCheck flag makes each spawn resolve once, whichever event
 * comes first.
 */
using UnityEngine;
using System;
using jalriNor.Cs;

public class GoingNutsNutAttribute : BaseBehaviour 
{
	public NutType type;

	public int num;

	public bool isNoraml;

	public bool isSoundPlayed;

	public bool hasCheck;

	/// <summary>
	/// The points this catch earns. It is reset on each basket entry and added only when above
	/// zero.
	/// </summary>
	private int score;

	private Transform collection;

	GoingNutsGameMain gnGameMain;

	private void Start()
	{
		GameObject obj = GameObject.Find("GameMain");
		gnGameMain = obj.GetComponent<GoingNutsGameMain>();

		// Catch effects play under the camera's basket effects child.
		collection = Camera.main.transform.FindChild("Basket/Effects");
	}

	public void OnCollisionEnter(Collision collision)
	{
		if(hasCheck)
		{
			return;
		}

		hasCheck = true;
		// Touching the floor makes the fruit kinematic, guarded by isSoundPlayed. Every first
		// collision then pools the fruit.
		if(collision.gameObject.name.Equals("Box_floor"))
		{
			if(!isSoundPlayed)
			{
				isSoundPlayed = true;

				rigidbody.isKinematic = true;
			}
		}

		PoolManager.singleton.DestroyEx(gameObjectCached);
	}

	public void OnTriggerEnter(Collider other)
  	{
		// Only the basket trigger counts; other triggers are ignored.
		if(other.gameObject.name.Equals("Box"))
		{
			if(hasCheck)
			{
				return;
			}

			hasCheck = true;

			score = 0;

			if(isNoraml)
			{
				CheckNormalFruit(type, num);
			}
			else
			{
				if(type == NutType.bomb)
				{
					UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_Nuts_black);
					ClearFruitFailed();
				}
				else if(type == NutType.questionBox)
				{
					// With an empty combo, the question box gives one fruit of a random species of
					// this level. Otherwise it adds 1 or 2 of the current type.
					if(gnGameMain.curFruit.m_type == NutType.none)
					{
						NutType nutType = gnGameMain.nowLevelNuts[UnityEngine.Random.Range(0, gnGameMain.nowLevelNuts.Count)];
						CheckNormalFruit(nutType, 1);
					}
					else
					{
						CheckNormalFruit(gnGameMain.curFruit.m_type, UnityEngine.Random.Range(1, 3));
					}
				}
				else if(type == NutType.badFruit)
				{
					UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_Nuts_black);
					// A bad fruit freezes camera dragging for 3 seconds.
					gnGameMain.PauseMoveBasket(3f);
				}
				else if(type == NutType.papaya)
				{
					// The papaya completes the combo. With an empty combo it counts as 3 and
					// scores 100. Holding lemon 1 with 1 lemon still falling: 1 + 1 < 3, so the
					// count is forced to 3 and scores 100. With 4 falling it adds 4, reaching 5
					// and scoring 200.
					int curFruitNum = gnGameMain.CountFallingFruit(gnGameMain.curFruit.m_type);

					if(gnGameMain.curFruit.m_type == NutType.none)
					{
						curFruitNum = 3;
					}
					else
					{
						if(curFruitNum + gnGameMain.curFruit.m_num < 3)
						{
							gnGameMain.curFruit.m_num = 3;
							curFruitNum = 0;
						}
					}

					CheckNormalFruit(gnGameMain.curFruit.m_type, curFruitNum);
				}
			}

			if(score > 0)
			{
				GameBaseData.singleton.score += score;

				Singleton<GameContext>.Instance.gn_addup_score += score;

				TUSingleton<FlyManager>.singleton.PlayWorld(FlyType.Score, score.ToString(), transformCached.position, Vector3.up * 0.2f, 1.0f);
			}

			gnGameMain.GetHighestScore();

			// The fruit is frozen before being returned to the pool.
			rigidbody.isKinematic = true;
			PoolManager.singleton.DestroyEx(gameObjectCached);
		}
	}

	private void CheckNormalFruit(NutType type, int num)
	{
		// A different type landing on a non-empty combo breaks it and costs a heart.
		if(gnGameMain.curFruit.m_type != type && gnGameMain.curFruit.m_type != NutType.none)
		{
			ClearFruitFailed();
		}
		else
		{
			int curFruitNum = gnGameMain.curFruit.m_num + num;

			GameGoingNutsUI.singleton.ShowFruitAdd(type, gnGameMain.curFruit.m_num, curFruitNum);

			gnGameMain.curFruit.Set(type, curFruitNum);

			if(curFruitNum >= 3)
			{
				// A combo of 3 scores 100, and each fruit beyond that adds 50: holding 2 and
				// catching 3 makes 5 and scores 200. The combo then empties.
				score = 100 + (curFruitNum - 3) * 50;

				TUSingleton<GameEffectManager>.singleton.PlayLocalEffect(EffectType.into_box, collection, Vector3.up);

				gnGameMain.curFruit.Clear();
			}

			SoundType soundType = SoundType.fx_Nuts_right;
			// Tips and sounds fire only for exact counts of 3, 4 and 5. Lower counts play the
			// plain sound.
			if(curFruitNum == 3)
			{
				soundType = SoundType.fx_Nuts_good;
				GameGoingNutsUI.singleton.ShowTip("Nuts_good");
			}
			else if(curFruitNum == 4)
			{
				soundType = SoundType.fx_Nuts_excellent;
				GameGoingNutsUI.singleton.ShowTip("Nuts_excellent");
			}
			else if(curFruitNum == 5)
			{
				soundType = SoundType.fx_Nuts_perfect;
				GameGoingNutsUI.singleton.ShowTip("prefact");
			}
			UnityTUSingleton<SoundController>.singleton.Play(soundType);
		}
	}

	/// <summary>
	/// Empties the combo in the game and UI, takes a heart without going below zero, and plays the
	/// failure effect and sound.
	/// </summary>
	private void ClearFruitFailed()
	{
		GameGoingNutsUI.singleton.ShowFruitAdd(NutType.none, 0, 0);

		gnGameMain.curFruit.Clear();

		if (gnGameMain.curBlood > 0)
		{
			gnGameMain.curBlood--;
			GameGoingNutsUI.singleton.ShowBlood();
			GameGoingNutsUI.singleton.ShowBloodWarn();
		}
		
		TUSingleton<GameEffectManager>.singleton.PlayLocalEffect(EffectType.into_box_black, collection, Vector3.up);

		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_Nuts_black);
	}
}
