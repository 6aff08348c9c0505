/*
 * Scoring hole for the roller ball game. A ball entering scores the hole's value times the shared
 * bonus multiplier. A marker child (bonus, ticket or slot) adds its reward and counts toward the
 * streak milestones at 3 and 5 special holes. Every hole except a slot hole also uses up the ball
 * and checks the result.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using jalriNor.Cs;

public class RollerballCollectionScore : BaseBehaviour 
{
	private RollerballGameMain sbGameMain;

	/// <summary>
	/// isSlot and isSpecialHole are set by Check for the ball currently being handled.
	/// </summary>
	private bool isSlot;

	private bool isSpecialHole;

	private Vector3 camInitPos;

	private void Start()
	{
		GameObject obj = GameObject.Find("GameMain");
		sbGameMain = obj.GetComponent<RollerballGameMain>();

		camInitPos = Camera.main.transform.position;
	}

	public void OnTriggerEnter(Collider other)
	{
		// Only pooled ball clones score; other objects are ignored.
		if(string.Equals(other.gameObject.name, "Ball(Clone)"))
		{
			Check();

			// Check runs first, so a bonus hole raises the multiplier before it is applied. With
			// bonusCount 1, a "30" hole with a bonus marker scores 2 × 30 = 60.
			int score = sbGameMain.bonusCount * GetScore();

			GameBaseData.singleton.score += score;

			Singleton<GameContext>.Instance.sb_addup_score += score;

			if(isSpecialHole)
			{
				StartCoroutine(DelayFresh());

				TUSingleton<GameEffectManager>.singleton.PlayWorldEffect(EffectType.rollerBall_full, Vector3.zero);
			}

			// Three special holes turn on the tail effect, and the banner shows once.
			if(sbGameMain.specialHoleCount == 3)
			{
				sbGameMain.ShowTailEffect(true);

				if(!sbGameMain.isAddUpSpecialHole3)
				{
					sbGameMain.isAddUpSpecialHole3 = true;
					GameRollerballUI.singleton.ShowcumulativeSpecialHoleEffect("Skee_onfire");
				}
			}

			// Five special holes add one permanent multiplier step, once per flag.
			if(sbGameMain.specialHoleCount == 5)
			{
				if(!sbGameMain.isAddUpSpecialHole5)
				{
					sbGameMain.isAddUpSpecialHole5 = true;
					sbGameMain.bonusCount++;
					GameRollerballUI.singleton.ShowcumulativeSpecialHoleEffect("Skee_burningup");
				}
			}

			// A slot hole does not use up the ball here. The slot camera sequence follows instead.
			if(!isSlot)
			{
				if(sbGameMain.ballCount > 0)
				{
					sbGameMain.ballCount--;
				}

				sbGameMain.GetGameResult();
			}

			PoolManager.singleton.DestroyEx (other.gameObject);
		}
	}

	private IEnumerator DelayFresh()
	{
		ShowSpecialHoleEffect();

		// Slot holes wait 2 seconds before handing over to the slot camera.
		if(isSlot)
		{
			yield return new WaitForSeconds(2);

			sbGameMain.SlotCameraPlay();
		}
	}
	
	private void ShowSpecialHoleEffect()
	{
		TUSingleton<RollerballCollectionScoreManager>.singleton.ShowSpecialObjects();

		if(sbGameMain.usedBallCount > 0)
		{
			// The camera snaps back to its start position before shaking, so repeated shakes do
			// not drift.
			Camera.main.transform.position = camInitPos;

			Camera.main.transform.DOShakePosition(0.5f, 1f).SetUpdate(true);
		}
	}

	/// <summary>
	/// Looks through the hole's children for the first marker clone. Only that marker applies,
	/// because each branch breaks. Sound and effects then follow from the result.
	/// </summary>
	private void Check()
	{
		isSlot = false;
		isSpecialHole = false;

		SoundType soundType = SoundType.fx_RBall_down;
		for(int i = 0; i < transformCached.childCount; i++)
		{
			Transform childTsf = transformCached.GetChild(i);
			// The bonus marker raises both the multiplier and the special-hole count.
			if(string.Equals(childTsf.name, sbGameMain.BonusPre.name + "(Clone)"))
			{
				isSpecialHole = true;

				sbGameMain.bonusCount++;
				sbGameMain.specialHoleCount++;

				GameRollerballUI.singleton.ShowSpecialBallEffect("Skee_scorebonus");
				sbGameMain.isShowRewardBonus = true;

				soundType = SoundType.fx_RBall_special;
				
				break;
			}
			else if(string.Equals(childTsf.name, sbGameMain.TicketPre.name + "(Clone)"))
			{
				// The ticket marker pays a fixed 20 tickets.
				int ticket = 20;
				
				isSpecialHole = true;

				Singleton<GameContext>.Instance.tickets += ticket;
				Flurry.TicketsOut("Rollerball", ticket);

				sbGameMain.specialHoleCount++;

				GameRollerballUI.singleton.ShowTicket(ticket);
				soundType = SoundType.fx_RBall_special;
				
				break;
			}
			else if(string.Equals(childTsf.name, sbGameMain.SlotPre.name + "(Clone)"))
			{
				isSlot = true;
				isSpecialHole = true;
				
				sbGameMain.specialHoleCount++;

				GameRollerballUI.singleton.ShowSpecialBallEffect("Skee_slots");

				soundType = SoundType.fx_RBall_special;
				
				break;
			}
		}

		UnityTUSingleton<SoundController>.singleton.Play(soundType);

		if(CheckHighestHole())
		{
			TUSingleton<GameEffectManager>.singleton.PlayWorldEffect(EffectType.rollerBall_normal, transformCached.position);
		}

		if(soundType == SoundType.fx_RBall_special)
		{
			TUSingleton<GameEffectManager>.singleton.PlayWorldEffect(EffectType.rollerBall_special, transformCached.position);
		}
	}

	/// <summary>
	/// The hole's value comes from its object name. Both "100_left" and "100_right" are worth 100,
	/// and any unlisted name scores 0.
	/// </summary>
	private int GetScore()
	{
		if(string.Equals(gameObjectCached.name, "10"))
		{
			return 10;
		}
		else if(string.Equals(gameObjectCached.name, "20"))
		{
			return 20;
		}
		else if(string.Equals(gameObjectCached.name, "30"))
		{
			return 30;
		}
		else if(string.Equals(gameObjectCached.name, "40"))
		{
			return 40;
		}
		else if(string.Equals(gameObjectCached.name, "50"))
		{
			return 50;
		}
		else if(string.Equals(gameObjectCached.name, "100_left"))
		{
			return 100;
		}
		else if(string.Equals(gameObjectCached.name, "100_right"))
		{
			return 100;
		}

		return 0;
	}

	/// <summary>
	/// Every hole except "10" and "20" counts as high and shows the normal hit effect.
	/// </summary>
	private bool CheckHighestHole()
	{
		if(string.Equals(gameObjectCached.name, "10"))
		{
			return false;
		}
		else if(string.Equals(gameObjectCached.name, "20"))
		{
			return false;
		}

		return true;
	}
}
