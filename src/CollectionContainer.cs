/*
 * Restores saved child objects on Start and writes them out on quit, with SaveLoad as the file
 * store. Start loads only when a save file exists. Each stored record repositions an existing
 * child or, once the children run out, spawns a new one from CoinSpawner. Children left over are
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionContainer : MonoBehaviour 
{
	/// <summary>
	/// 创建器
	/// </summary>
	public Transform CoinSpawner;

	/// <summary>
	/// 初始化所有可收藏物品的集合
	/// </summary>
	void Start () 
	{
		if (SaveLoad.hasSave())
		{
			Debug.Log ("Has Save File");
			reloadCoinCollection ();
		}
	}

	private void OnApplicationQuit() 
	{
		SaveLoad.Save (transform);
	}
	
	/// <summary>
	/// 加载收藏物品的集合
	/// </summary>
	void reloadCoinCollection() 
	{
		Transform tran = transform;

		List<Storage> storeages = SaveLoad.Load ();
		if (storeages == null)
			return;

		int child = tran.childCount;

		// 加载回保存的可收藏物品
		for (int i = 0; i < storeages.Count; i ++) 
		{
			Storage store = storeages[i];
			// child counts down from childCount, so records reuse children from the last index
			// backwards; with 5 children and 3 records, indices 4, 3 and 2 are reused and child
			// ends at 2.
			Transform tranC = getTransform (store, --child);

			tranC.position = new Vector3 (store.px, store.py, store.pz);
			tranC.rotation = new Quaternion (store.rx, store.ry, store.rz, store.rw);
			tranC.rigidbody.velocity = new Vector3 (store.vx, store.vy, store.vz);
		}

		//（1）删除无用的集合
		for (int i = child - 1; i >= 0; i--) 
		{
			// Indices below the last reused one are surplus; when records outnumber children,
			// child is negative and this loop destroys nothing.
			Transform tranChild = tran.GetChild(i);
			if (tranChild != null && tranChild.gameObject != null) 
			{
				Destroy(tranChild.gameObject);
			}
		}
	}

	private Transform getTransform(Storage store, int child) 
	{
		Transform tran = null;

		switch (store.type) 
		{
		case 0:
		{
			if (child >= 0) 
			{
				tran = transform.GetChild(child);
			} 
			else 
			{
				// Reached once child drops below zero, that is, when there are more records than
				// existing children.
				tran = createBySpawner(CoinSpawner);
			}
			
			break;
		}
		}

		return tran;
	}

	private Transform createBySpawner(Transform tran) 
	{
		Transform coin = (Transform)Instantiate(tran);
		if (coin) 
		{
			// Parenting the spawned coin under this object lets the next Save on quit include it.
			coin.parent = transform;
			coin.rigidbody.useGravity = true;
			coin.rigidbody.isKinematic= false;
		}
		
		return coin;
	}
}
