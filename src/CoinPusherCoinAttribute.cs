/*
 * Per-coin state read by the coin pusher's triggers and collectors.
 */
using UnityEngine;
using jalriNor.Cs;

public class CoinPusherCoinAttribute : BaseBehaviour
{
	public CoinType type;
	
	public bool isSoundPlayed;
	
	public bool canFly = true;
}
