/*
 * Scores coins that fall into this trigger: each entering body is frozen and returned to the pool,
 * and coins are credited to CoinPusherGameMain by kind as coins and experience. Metal coins build
 * a streak whose UI and particle effects grow from double to triple to attack, while special coins
 * show a separate effect on the other side. Each effect clears four seconds after its latest
 * trigger, and the normal timer also ends the streak.
 */
using UnityEngine;
using System.Collections;
using jalriNor.Cs;

public class CoinPusherCollectionScore : BaseBehaviour 
{
	CoinPusherGameMain cpGameMain;
	private int coinCount;
	private int startTime;
	private GameObject curNormalParticleEffect;
	private GameObject curSpecialParticleEffect;
	private float flyTime = 0.5f;
	private float intervalTime = 4;
	
	void Start()
	{
		// Needs a scene object named GameMain carrying CoinPusherGameMain before any coin arrives.
		GameObject gameMainGo = GameObject.Find("GameMain");
		cpGameMain = gameMainGo.GetComponent<CoinPusherGameMain>();
	}
	
	public void OnTriggerEnter(Collider other)
	{
		CoinPusherCoinAttribute attr = other.GetComponent<CoinPusherCoinAttribute>();
		
		Rigidbody rb = other.gameObject.GetComponent<Rigidbody>();
		if(rb)
		{
			rb.isKinematic = true;
		}
		// The body is pooled before the attribute check, so non-coin objects that enter are
		// removed too.
		PoolManager.singleton.DestroyEx(other.gameObject);
		if(!attr)
			return;
		
		SoundType fx = SoundType.fx_Coin_special;
		
		if(attr.type == CoinType.metal)
		{
			fx = SoundType.fx_Coin_getonecoin;
			coinCount ++;
			cpGameMain.UserCoinNum(1);
			cpGameMain.UserExp(1);
			startTime = System.DateTime.UtcNow.Second;
			ShowNormalEffect();
		}
		else if(attr.type == CoinType.big)
		{
			cpGameMain.UserCoinNum(5);
			cpGameMain.UserExp(5);
		}
		else if(attr.type == CoinType.toy)
		{
			cpGameMain.UserCoinNum(5);
			cpGameMain.UserExp(10);
			
			GameCoinPusherUI.singleton.ShowDoll();
		}
		else
		{
			if(attr.type == CoinType.casino2 || attr.type == CoinType.casino3 || attr.type == CoinType.casino4)
			{
				int _num = 0;
				int _exp = 0;
				
				if(attr.type == CoinType.casino2)
				{
					_num = _exp = 2;
				}
				else if(attr.type == CoinType.casino3)
				{
					_num = _exp = 3;
				}
				else if(attr.type == CoinType.casino4)
				{
					_num = _exp = 4;
				}
				
				cpGameMain.UserCoinNum(_num);
				cpGameMain.UserExp(_exp);
				ShowSpecialEffect("chipstack");
			}
			else if(attr.type == CoinType.diamond)
			{
				cpGameMain.CreateOneBigCoin();
				cpGameMain.bigCoinEffectCount ++;
				cpGameMain.UserExp(3);
			}
			else if(attr.type == CoinType.question)
			{
				cpGameMain.UserExp(3);
				StartCoroutine( cpGameMain.CreateMoreNormalCoin());
				ShowSpecialEffect("coin_shower");
			}
			// Counted for every coin kind other than metal, big and toy.
			Singleton<GameContext>.Instance.cp_specialcoin ++;
		}
		
		// Sounds play only while the streak is at most four, so a fifth metal coin in the same
		// window is silent, and so is any other coin until the streak resets.
		if(coinCount <= 4)
		{
			UnityTUSingleton<SoundController>.singleton.Play( fx);
		}
	}
	
	IEnumerator CalculateNoramlResult()
	{
		yield return new WaitForSeconds(intervalTime);
		
		if(curNormalParticleEffect != null)
		{
			GameEffectManager.singleton.DestroyEffect(curNormalParticleEffect);
			curNormalParticleEffect = null;
		}
		
		// Counted only when the streak ended at exactly four.
		if(coinCount == 4)
		{
			Singleton<GameContext>.Instance.cp_coinattack ++;
		}
		
		coinCount = 0;
	}
	
	IEnumerator CalculateSpecialResult()
	{
		yield return new WaitForSeconds(intervalTime);
		
		if(curSpecialParticleEffect != null)
		{
			GameEffectManager.singleton.DestroyEffect(curSpecialParticleEffect);
			curSpecialParticleEffect = null;
		}
	}
	
	/// <summary>
	/// A first coin only starts the streak timer; 2 shows double, 3 triple with its own sound, 4
	/// attack; from 5 on nothing is shown and the timer is not restarted, so the streak ends four
	/// seconds after the fourth coin.
	/// </summary>
	void ShowNormalEffect()
	{
		string effectStr = "Coin";
		if(coinCount == 2)
		{
			effectStr = "coin_double";
		}
		else if(coinCount == 3)
		{
			effectStr = "triple";
		}
		else if(coinCount >= 4)
		{
			effectStr = "coin_attack";
		}
		else
		{
			StopCoroutine("CalculateNoramlResult");
			StartCoroutine("CalculateNoramlResult");
			return;
		}
		
		if(coinCount <= 4)
		{
			if(coinCount == 3)
			{
				UnityTUSingleton<SoundController>.singleton.Play( SoundType.fx_Coin_triple);
			}
			
			// The UI effect flies in for 0.5 s and holds for the rest of the 4 s window.
			GameCoinPusherUI.singleton.ShowRightEffect(effectStr, flyTime, intervalTime - flyTime);
			// One particle effect serves the whole window; later coins reuse it until the timer
			// destroys it.
			if(!curNormalParticleEffect)
			{
				Vector3 pos = transformCached.position + Vector3.left + Vector3.up * 4;
				curNormalParticleEffect = GameEffectManager.singleton.PlayWorldEffectManual(EffectType.coinPusher_score, pos, true, null);
			}
			StopCoroutine("CalculateNoramlResult");
			StartCoroutine("CalculateNoramlResult");
		}
	}
	
	void ShowSpecialEffect(string str)
	{
		GameCoinPusherUI.singleton.ShowLeftEffect(str, flyTime, intervalTime - flyTime);
		if(!curSpecialParticleEffect)
		{
			Vector3 pos = transformCached.position + Vector3.right + Vector3.up * 4;
			curSpecialParticleEffect = GameEffectManager.singleton.PlayWorldEffectManual(EffectType.coinPusher_score, pos, true, null);
		}
		// Restarting by name resets the 4 s countdown, so the effect stays while special coins
		// keep arriving.
		StopCoroutine("CalculateSpecialResult");
		StartCoroutine("CalculateSpecialResult");
	}
}
