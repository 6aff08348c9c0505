/*
 * Loads each CommonPrefabName prefab from the Common resources folder into commonPrefabs, keyed by
 * enum value, through a singleton instance.
 */
using System.Collections.Generic;
using UnityEngine;

public enum CommonPrefabName
{
    cherry_particle = 0,
    drink_particle,
    coins,
    coin_eff,
    coins_particle,
    collect_coin_particle,
	share,
	AddTime,
	Ticket,
	BounsX2_good,
	BounsX2_bad,
	BounsX3_good,
	BounsX3_bad,
	BounsX4_good,
	BounsX4_bad,
	tutorial
}

public class GamePrefabLoad : TUSingleton<GamePrefabLoad>
{
    public Dictionary<CommonPrefabName, PrefabData> commonPrefabs = new Dictionary<CommonPrefabName, PrefabData>();

    public override void Awake()
    {
        base.Awake();
    }

    public void LoadCommonPrefab()
    {
        // Walks enum values 0 through tutorial, so it depends on them being consecutive.
        // ContainsKey stops a second call from throwing, although the load still runs.
        for (int i = 0; i < (int)CommonPrefabName.tutorial+1; i++)
        {
            CommonPrefabName pName = (CommonPrefabName)i;
            PrefabData pData = new PrefabData();
            pData.pre = ResourcesManager.singleton.Load<GameObject>("Common/" + pName.ToString());
            if (!commonPrefabs.ContainsKey(pName))
                commonPrefabs.Add(pName, pData);
        }
    }
}

public class PrefabData
{
    public GameObject pre;
}
