/*
 * Shows a persistent loading overlay while a caller's coroutine runs. OnShow cancels any transfer
 * in progress, stores the coroutine factory and starts DoTransfer. DoTransfer shows the spinning
 * loading UI for at least durtion seconds and runs the caller's coroutine to its end. It then
 * clears the ResourcesManager cache, unloads unused assets, collects garbage and hides itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using DG.Tweening;


public class MaskTransfer : BaseBehaviour
{
	float defaultDurtion=0.5f;//最小过度时间
	float durtion = 0.5f;//真正显示最小过渡时间,
	float timer;
	bool istransfer;

	static GameObject loadingUIPre;
	static MaskTransfer mInstance = null;
	static Func<IEnumerator> delegateFun=null;//该函数返回一个协程

	public static MaskTransfer singleton{
		get{
			if(null==mInstance){
				mInstance = new GameObject("MaskTransfer").AddComponent<MaskTransfer>();
				loadingUIPre = ResourcesManager.singleton.Load<GameObject>("UI/LoadingUI");
				DontDestroyOnLoad(loadingUIPre);
				DontDestroyOnLoad(mInstance);
			}
			return mInstance;
		}
	}
	void OnDestroy(){
		mInstance = null;
	}
	public void SetDurtion(float t){
		durtion=t;
	}
	public void OnShow (Func<IEnumerator> func)
	{
		if (istransfer) {
			// Stopping by name works because DoTransfer is started by name below.
			StopCoroutine ("DoTransfer");
			delegateFun=null;
			istransfer=false;
		}
		delegateFun=func;

		gameObjectCached.SetActiveRecursively (true);
		Time.timeScale = 1;//防止在战斗过程中切换场景或关闭战斗界面时停止游戏
		StartCoroutine ("DoTransfer");
	}
	
	IEnumerator DoTransfer ()
	{
		istransfer = true;
		timer = 0;
		if (PoolManager.singleton) {
			Transform loading = PoolManager.singleton.CreateEx (loadingUIPre).transform;
			Transform loadingBalloon = loading.FindChild("Loading_balloon");
			loading.localScale=Vector3.one;
			loading.rotation=Quaternion.identity;
			loadingBalloon.DORotate (Vector3.forward * 360f, 2f, RotateMode.FastBeyond360).SetEase(Ease.Flash).SetLoops(-1, LoopType.Restart);
			
			// Counts frame time; at 60 frames per second the default 0.5 seconds takes about 30
			// frames.
			while (0f <= timer && timer < durtion) {
				timer += Time.deltaTime;
				yield return new WaitForSeconds (Time.deltaTime);
			}
			if(delegateFun!=null)
			{
				yield return StartCoroutine(delegateFun());
				delegateFun=null;
			}
			yield return null;
			ResourcesManager.singleton.Release();
			Resources.UnloadUnusedAssets();
			GC.Collect();
			yield return null;
			istransfer = false;
			// A value from SetDurtion therefore lasts for one transfer only.
			durtion=defaultDurtion;
			gameObjectCached.SetActiveRecursively(false);
		}
	}
}
