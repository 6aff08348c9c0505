/*
 * Removes whatever hits this collider: coins other than metal and big play the sad sound once,
 * then the body is frozen, its children cleared and it returns to the pool.
 */
using UnityEngine;
using jalriNor.Cs;

public class CoinPusherCollection : BaseBehaviour
{
	public void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject)
		{
			CoinPusherCoinAttribute attr = collision.gameObject.GetComponent<CoinPusherCoinAttribute>();
			if(attr)
			{
				if(attr.type != CoinType.metal && attr.type != CoinType.big && !attr.isSoundPlayed)
				{
					UnityTUSingleton<SoundController>.singleton.Play( SoundType.fx_Coin_sad);
					attr.isSoundPlayed = true;
				}
			}
			
			Rigidbody rb = collision.gameObject.GetComponent<Rigidbody>();
			rb.isKinematic = true;
			Utils.DestroyChild(collision.transform);
			PoolManager.singleton.DestroyEx( collision.gameObject);
		}
	}
}
