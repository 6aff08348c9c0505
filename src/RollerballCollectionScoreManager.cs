/*
 * Before each round, this clears the score holes and places two or three randomly chosen special
 * prefabs on distinct holes. The prefabs come from the RollerballGameMain on the "GameMain"
 * object, fetched in Start, so ShowSpecialObjects needs Start to have run. ResetList refills both
 * candidate lists so that RandomSpecialObject can remove each pick and never repeat a prefab or a
 * hole.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class RollerballCollectionScoreManager : TUSingleton<RollerballCollectionScoreManager>
{

	public List<Transform> scores;
	private int specialHoleNum;
	private RollerballGameMain sbGameMain;
	private List<Transform> scoresTsf = new List<Transform>();
	private List<GameObject> goPres = new List<GameObject>();

	public override void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		GameObject main = GameObject.Find("GameMain");
		sbGameMain = main.GetComponent<RollerballGameMain>();
	}

	private void ResetList()
	{
		goPres.Clear();
		goPres.Add(sbGameMain.BonusPre);
		goPres.Add(sbGameMain.TicketPre);
		goPres.Add(sbGameMain.SlotPre);
		scoresTsf.Clear();
		for (int i = 0; i < scores.Count; i++)
		{
			scoresTsf.Add(scores[i]);
		}
		
	}

	//随机两到三个特殊物体出来
	private void RandomSpecialObject()
	{
		// The upper bound of Random.Range is exclusive, so this yields 2 or 3. Because only three
		// prefabs are listed, each pick is removed and cannot repeat.
		specialHoleNum = Random.Range(2, 4);
		for (int i = 0; i < specialHoleNum; i++)
		{

			GameObject pre = goPres[Random.Range(0, goPres.Count)];

			Transform tsf = scoresTsf[Random.Range(0, scoresTsf.Count)];

			CreateOneSpecialObject(pre, tsf);
			goPres.Remove(pre);
			scoresTsf.Remove(tsf);
		}
	}

	//创建一个特殊物体
	private void CreateOneSpecialObject(GameObject pre, Transform p)
	{
		GameObject go = PoolManager.singleton.CreateEx(pre);
		go.transform.parent = p;
		go.transform.localPosition = Vector3.forward * 2;
		go.transform.localScale = Vector3.one;
		go.transform.DOScale(0.7f, 2).SetLoops(-1, LoopType.Yoyo);
	}

	public void ShowSpecialObjects()
	{
		ResetList();
		for (int i = 0; i < scores.Count; i++)
		{
			Utils.DestroyChild(scores[i]);
		}
		RandomSpecialObject();
	}

}
