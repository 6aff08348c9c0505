/*
 * Base for flying UI effects that returns an effect object to the pool, optionally after a delay,
 * and runs a follow-up action.
 */
using UnityEngine;
using DG.Tweening;

public class FlyUI : BaseBehaviour 
{
	protected void DelayDestroy(GameObject go,float time,System.Action func = null)
	{
		if(time > 0)
		{
			// A Z-scale yoyo used as a timer: two loops of half the time last the full time, and
			// SetUpdate(true) keeps it running while time scale is 0.
			go.transform.DOScaleZ(2,time*0.5f).SetLoops(2,LoopType.Yoyo).SetUpdate(true).OnComplete(()=>
			{
				PoolManager.singleton.DestroyEx(go);
				if(func != null)
				{
					func();
				}
			});
		}
		else
		{
			if(func != null)
			{
				func();
			}
			PoolManager.singleton.DestroyEx(go);
		}
	}
}
