/*
 * Plays a coin's landing sound by kind, once per coin: metal and toy coins each have their own
 * sound, and any coin not yet marked played gets canFly set.
 */
using UnityEngine;

public class CoinPusherCoinCheck : BaseBehaviour 
{
	public void OnTriggerEnter(Collider other)
	{
		if(other.gameObject)
		{
			CoinPusherCoinAttribute attr = other.gameObject.GetComponent<CoinPusherCoinAttribute>();
			if(attr)
			{
				if(attr.isSoundPlayed == false)
				{
					if(attr.type == CoinType.metal)
					{
						UnityTUSingleton<SoundController>.singleton.Play( SoundType.fx_Coin_board);
						attr.isSoundPlayed = true;
					}
					else if(attr.type == CoinType.toy)
					{
						UnityTUSingleton<SoundController>.singleton.Play( SoundType.fx_Coin_doll);
						attr.isSoundPlayed = true;
					}
					
					attr.canFly = true;
				}
			}
		}
	}
}
