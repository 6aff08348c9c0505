/*
 * Runs the fruit-catching mini game. GameInit loads every level row, starts music and achievement
 * tracking, and sizes the drag range. Play then builds a round from the current row: it resets the
 * clock, hearts and the combo held in curFruit, clears old fruit, clouds and effects, and starts
 * repeating spawns from the lane spawn points. Spawned fruit are pooled under one parent, and
 * their GoingNutsNutAttribute components read and change curFruit, curBlood and nowLevelNuts here.
 * Dragging orbits the camera around the tree, Delaytime ticks the clock and spawns clouds, and
 * Update ends the round when time or hearts run out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using jalriNor.Excel;
using jalriNor.Cs;

/// <summary>
/// The combo being built in the basket: which fruit type, and how many of it have been caught so
/// far. NutType.none with 0 means it is empty.
/// </summary>
[System.Serializable]
public class FruitData
{
	public NutType m_type;

	public int m_num;

	public void Set(NutType type, int num)
	{
		m_type = type;
		m_num = num;
	}

	public void Clear()
	{
		m_type = NutType.none;

		m_num = 0;
	}
}

public class GoingNutsGameMain : BaseBehaviour 
{
	/// <summary>
	/// Fruit prefabs keyed by asset name, such as "apple_2" for normal fruit or "bomb" for special
	/// ones.
	/// </summary>
	private Dictionary<string, GameObject> fruitPres = new Dictionary<string, GameObject>();

	private GameObject cloudPre;

	public Transform treeTsf;

	public Transform spawnPos;

	public Transform cloudParent;

	public GameObject light;

	private Transform fruitParent;

	private float moveSpeed = 100f;

	private float moveOffset;

	private float fruitDrag;

	/// <summary>
	/// Index of the finger that began the current drag, or -1 when no drag is tracked.
	/// </summary>
	private int dragFingerIndex = -1;

	/// <summary>
	/// moveMin and moveMax are 30% and 70% of screen width, set in GameStart.
	/// </summary>
	private float moveMin;

	private float moveMax;

	public int curBlood = 3;

	private bool isPause;

	public FruitData curFruit;

	public List<NutType> nowLevelNuts = new List<NutType>();

	private List<GoingNut> cfgInfo;

	/// <summary>
	/// One shuffle bag of species ids for each of the four lanes, refilled when empty.
	/// </summary>
	private List<int>[] speciesBags = { new List<int>(), new List<int>(), new List<int>(), new List<int>() };

	private void Awake()
	{
		// A low-profile check switches on the extra light object and all its children.
		if(Utils.IsLowProfilerHeavy())
		{
			light.SetActiveRecursively(true);
		}

		cloudPre = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("GoingNuts/Cloud");
		SetFruitPre();

		fruitParent = new GameObject("Fruits").transform;
	}
	
	private void OnDestroy()
	{
		TUSingleton<GameAchievement>.singleton.AchievementCheckEnd(TUSingleton<GameAchievement>.singleton.gn_achievement_list);
	}

	private void Update()
	{
		if(GameBaseData.singleton.canPlay)
		{
			GetGameResult();
		}
	}

	private void OnDrag(DragGesture gesture)
	{
		if(!GameBaseData.singleton.canPlay)
		{
			return;
		}

		if(isPause)
		{
			return;
		}

		// Only the first finger is tracked. Updates from any other finger are ignored.
		FingerGestures.Finger finger = gesture.Fingers[0];
		if(gesture.Phase == ContinuousGesturePhase.Started)
		{
			dragFingerIndex = finger.Index;

			GameGoingNutsUI.singleton.StopShowFinger();
		}
		else if (finger.Index == dragFingerIndex)
		{
			if(gesture.Phase == ContinuousGesturePhase.Updated)
			{
				moveOffset = 0;
				if (gesture.TotalMove.x > 0)
				{
					// Drag distance is clamped to moveMin..moveMax and then scaled. With width
					// 1000, a 100 px drag clamps to 300 and gives 300/700 × 100 ≈ 43 degrees per
					// second, while 900 px gives the full 100 degrees per second.
					moveOffset = Mathf.Clamp(gesture.TotalMove.x, moveMin, moveMax) / moveMax * moveSpeed * Time.deltaTime;
				}
				else if (gesture.TotalMove.x < 0)
				{
					moveOffset = Mathf.Clamp(gesture.TotalMove.x, -moveMax, -moveMin) / moveMax * moveSpeed * Time.deltaTime;
				}

				if (moveOffset != 0)
				{
					// The pivot is the tree position raised to camera height, so the camera orbits
					// level around the tree's up axis.
					Vector3 center = treeTsf.position;
					center.y = Camera.main.transform.position.y;
					Camera.main.transform.RotateAround(center, treeTsf.up, moveOffset);
				}
			}
			else
			{
				if(gesture.Phase == ContinuousGesturePhase.Ended)
				{
					GameGoingNutsUI.singleton.StartShowFinger(5f);
				}

				// Both Ended and cancelled drags release the finger. Only Ended brings the finger
				// hint back after 5 seconds.
				dragFingerIndex = -1;
			}
		}
	}

	/// <summary>
	/// Must run before Play, because InitGame, Delaytime and the spawners all index cfgInfo.
	/// </summary>
	private void GameStart()
	{
		cfgInfo = GameMain.ins.model.SelectAll<GoingNut>();

		UnityTUSingleton<MusicController>.singleton.Play(MusicType.m_goingnuts);

		//成就统计开始
		TUSingleton<GameAchievement>.singleton.AchievementCheckStart(TUSingleton<GameAchievement>.singleton.gn_achievement_list);

		moveMin = GameBaseData.singleton.resolution.x * 0.3f;
		moveMax = GameBaseData.singleton.resolution.x * 0.7f;
	}

	private void InitGame()
	{
		GameBaseData.singleton.gameLevelMax = cfgInfo.Count;

		// The level wraps around the row count: with 5 rows, level 7 uses row 2.
		GameBaseData.singleton.gameLevel = GameBaseData.singleton.gameLevel % cfgInfo.Count;
		GoingNut goingNutCfgInfo = cfgInfo[GameBaseData.singleton.gameLevel];

		GameBaseData.singleton.canPlay = true;
		// The target is cumulative. With a score of 400 and a row target of 300, the round needs
		// 700.
		GameBaseData.singleton.targetScore = goingNutCfgInfo.targetScore + GameBaseData.singleton.score;
		GameBaseData.singleton.gameTimeMax = goingNutCfgInfo.levelTime;
		GameBaseData.singleton.rewardTicket = goingNutCfgInfo.ticket;

		// isPause is reset here because DestroyAllNuts stops every coroutine, including a pending
		// PauseBasket that would otherwise clear it.
		isPause = false;
		GameBaseData.singleton.isShowfrozenTime = false;
		curBlood = goingNutCfgInfo.levelHeart;

		curFruit.m_num = 0;
		curFruit.m_type = NutType.none;
		fruitDrag = goingNutCfgInfo.Speed;

		GameGoingNutsUI.singleton.StartShowFinger(0f);

		// CountTime uses InvokeRepeating rather than a coroutine, so the StopAllCoroutines inside
		// DestroyAllNuts below leaves the clock running.
		CountTime(goingNutCfgInfo.levelTime);
		
		DestroyAllEffect();
		DestroyAllCloud();
		DestroyAllNuts();
		CreateNuts();

		nowLevelNuts.Clear();
		// Species ids from the row, such as "0_2", are cast straight to NutType. Question-box
		// fruit draw from this list.
		string[] speciesInfo = goingNutCfgInfo.Species.Split('_');
		for(int i = 0; i < speciesInfo.Length; i++)
		{
			nowLevelNuts.Add((NutType)(int.Parse(speciesInfo[i])));
		}
	}

	/// <summary>
	/// Each prefab is keyed by its name. Two assets with the same name would make Add throw.
	/// </summary>
	private void SetFruitPre()
	{
		Object[] objs = TUSingleton<ResourcesManager>.singleton.LoadAll("GoingNuts/Fruit");
		foreach(Object obj in objs)
		{
			GameObject pre = obj as GameObject;

			fruitPres.Add(pre.name, pre);
		}
	}
	
	/// <summary>
	/// Restarts the one-second countdown tick, cancelling any earlier one so that only one runs.
	/// </summary>
	private void CountTime(float t)
	{
		GameBaseData.singleton.gameTime = 0;

		GameBaseData.singleton.gameTime += t;

		CancelInvoke("Delaytime");
		InvokeRepeating("Delaytime", 1, 1);
	}

	/// <summary>
	/// Ticks once a second. It stops at zero and does not count while isShowfrozenTime is set.
	/// </summary>
	private void Delaytime()
	{
		GoingNut goingNutCfgInfo = cfgInfo[GameBaseData.singleton.gameLevel];
		if (GameBaseData.singleton.gameTime > 0)
		{
			if(!GameBaseData.singleton.isShowfrozenTime)
			{
				GameBaseData.singleton.gameTime--;

				// AppearTime lists the remaining seconds that trigger a cloud. For "50_20", a
				// cloud appears when the clock reaches 50 and again at 20.
				string[] timeInfo = goingNutCfgInfo.AppearTime.Split('_');
				for(int i = 0; i < timeInfo.Length; i++)
				{
					if(GameBaseData.singleton.gameTime == (int)float.Parse(timeInfo[i]))
					{
						CreateCloud();
					}
				}
			}
		}
	}

	/// <summary>
	/// Normal fruit spawn at once and then every 1.7 seconds. Special fruit spawn first after 3
	/// seconds and then every 3 seconds.
	/// </summary>
	private void CreateNuts()
	{
		InvokeRepeating("CreateNormalFruit", 0, 1.7f);
		InvokeRepeating("CreateSpecialFruit", 3, 3);
	}

	private void CancelCreateNuts()
	{
		CancelInvoke("CreateSpecialFruit");
		CancelInvoke("CreateNormalFruit");

		StopAllCoroutines();
	}

	/// <summary>
	/// Drops one fruit per lane. Each lane shares one cluster size chosen for this wave.
	/// </summary>
	private void CreateNormalFruit()
	{
		GoingNut goingNutCfgInfo = cfgInfo[GameBaseData.singleton.gameLevel];

		string[] numInfo = goingNutCfgInfo.NutRatio.Split('_');
		
		int num = 0;
		// A roll from 0 to 99 is split by NutRatio. With "50_30", a roll below 50 gives 1, below
		// 80 gives 2, and anything higher gives 3.
		int ratio = Random.Range(0, 100);
		if (ratio < int.Parse(numInfo[0]))
		{
			num = 1;
		}
		else if (ratio < int.Parse(numInfo[0]) + int.Parse(numInfo[1]))
		{
			num = 2;
		}
		else
		{
			num = 3;
		}

		
		Vector3 pos;
		int randomNum;
		string[] speciesInfo = goingNutCfgInfo.Species.Split('_');
		// Each lane draws species without replacement from its own bag, so every species appears
		// once per lane before any repeats.
		for(int i = 0; i < 4; i++)
		{
			if(speciesBags[i].Count == 0)
			{
				for(int j = 0; j < speciesInfo.Length; j++)
				{
					speciesBags[i].Add(int.Parse(speciesInfo[j]));
				}
			}

			randomNum = speciesBags[i][Random.Range(0, speciesBags[i].Count)];
			speciesBags[i].Remove(randomNum);

			NutType type;
			// Ids 0, 1 and 2 map to apple, lemon and banana. Any other id maps to berry.
			if(randomNum == 0)
			{
				type = NutType.apple;
			}
			else if(randomNum == 1)
			{
				type = NutType.lemon;
			}
			else if(randomNum == 2)
			{
				type = NutType.banana;
			}
			else
			{
				type = NutType.berry;
			}

			// Picks one of the three points named "lane_j" that GoingNutsStakes creates, with j
			// from 0 to 2.
			pos = spawnPos.FindChild(i + "_" + Random.Range(0, 3)).position;
			
			// The lane index doubles as the delay, so lanes 0 to 3 drop 0, 1, 2 and 3 seconds
			// apart.
			StartCoroutine(CreatFruit(pos, type, num, i, true));
		}
	}

	private void CreateSpecialFruit()
	{
		// One to three special fruit, each in a lane taken from the returned values.
		int num = Random.Range(1, 4);

		List<object> indexs = Utils.GetUnrepeatIntValue(4, num);
		Vector3 pos;
		NutType type;
		// The roll is split by SpecialNutRatio. With "20_30_10", a roll below 20 gives bomb, below
		// 50 bad fruit, below 60 question box, and anything higher papaya.
		string[] ratioInfo = cfgInfo[GameBaseData.singleton.gameLevel].SpecialNutRatio.Split('_');
		for(int i = 0; i < indexs.Count; i++)
		{
			pos = spawnPos.FindChild(indexs[i] + "_" + Random.Range(0, 3)).position;

			num = Random.Range(0, 100);

			if (num < int.Parse(ratioInfo[0]))
			{
				type = NutType.bomb;
			}
			else if (num < int.Parse(ratioInfo[0]) + int.Parse(ratioInfo[1]))
			{
				type = NutType.badFruit;
			}
			else if (num < int.Parse(ratioInfo[0]) + int.Parse(ratioInfo[1]) + int.Parse(ratioInfo[2]))
			{
				type = NutType.questionBox;
			}
			else
			{
				type = NutType.papaya;
			}

			// Here the delay is the position in the list, not the lane.
			StartCoroutine(CreatFruit(pos, type, 1, i, false));
		}
	}

	/// <summary>
	/// Takes a cloud from the pool, places it at the cloud parent, and starts scrolling its child
	/// clouds.
	/// </summary>
	private void CreateCloud()
	{
		Transform tsf = PoolManager.singleton.CreateEx(cloudPre).transform;
		tsf.parent = cloudParent;
		tsf.localRotation = Quaternion.Euler(Vector3.zero);
		tsf.localPosition = Vector3.zero;

		for(int i = 0; i < tsf.childCount; i++)
		{
			Transform childTsf = tsf.GetChild(i);
			GoingNutsCloudMove cloudMove = childTsf.GetComponent<GoingNutsCloudMove>();
			cloudMove.Play();
		}

		// The 15-second Z scale tween, run independently of time scale, works as the cloud's
		// lifetime. When it completes, scrolling stops and the cloud goes back to the pool.
		tsf.DOScaleZ(1.1f, 15).SetUpdate(true).SetEase(Ease.Flash).OnComplete(delegate() {
			
			for(int i = 0; i < tsf.childCount; i++)
			{
				Transform childTsf = tsf.GetChild(i);
				GoingNutsCloudMove cloudMove = childTsf.GetComponent<GoingNutsCloudMove>();
				cloudMove.Stop();
			}

			PoolManager.singleton.DestroyEx(tsf.gameObject);
		});
	}

	private void DestroyAllEffect()
	{
		Transform tsfEffects = Camera.main.transform.FindChild("Basket/Effects");
		Utils.DestroyChild(tsfEffects);
	}

	private void DestroyAllCloud()
	{
		Utils.DestroyChild(cloudParent);
	}

	/// <summary>
	/// After waiting time seconds, takes a pooled fruit and resets all its state, since pooled
	/// objects keep values from their last use.
	/// </summary>
	private IEnumerator CreatFruit(Vector3 pos, NutType type, int num, float time, bool isNormal = true)
	{
		yield return new WaitForSeconds(time);

		string preName = type.ToString();
		if(isNormal)
		{
			// Normal prefabs carry the cluster size in their name, as in "lemon_3". Special
			// prefabs use the type name alone.
			preName = preName + "_" + num;
		}

		GameObject pre = fruitPres[preName];
		Transform tsf = PoolManager.singleton.CreateEx(pre).transform;

		GoingNutsNutAttribute attr = Utils.AddComponentEx(tsf.gameObject, "GoingNutsNutAttribute")
			as GoingNutsNutAttribute;
		attr.type = type;
		attr.num = num;
		attr.isNoraml = isNormal;
		attr.isSoundPlayed = false;
		// hasCheck must be cleared so that the reused fruit can score again.
		attr.hasCheck = false;

		Rigidbody rb = tsf.GetComponent<Rigidbody>();
		rb.isKinematic = false;
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		rb.drag = fruitDrag;
		
		tsf.parent = fruitParent;
		tsf.position = pos;
		tsf.localScale = Vector3.one;
	}

	/// <summary>
	/// Runs every frame while playing. When the clock reaches zero, the round succeeds if the score
	/// has reached the target and pays the row's tickets; otherwise it fails.
	/// </summary>
	private void GetGameResult()
	{
		if(GameBaseData.singleton.gameTime <= 0)
		{
			int targetScore = GameBaseData.singleton.targetScore;
			if (GameBaseData.singleton.score >= targetScore)
			{
				int tickets = GameBaseData.singleton.rewardTicket;

				Singleton<GameContext>.Instance.tickets += tickets;
				Flurry.TicketsOut("GoingNuts", tickets);

				GameBaseData.singleton.isShowSucceful = true;
			}
			else
			{
				GameBaseData.singleton.isShowFailed = true;
			}

			GameGoingNutsUI.singleton.StopShowFinger();

			GameBaseData.singleton.canPlay = false;
		}

		// Losing every heart ends the round as a failure, whatever time is left.
		if(curBlood <= 0)
		{
			GameGoingNutsUI.singleton.StopShowFinger();
			GameBaseData.singleton.isShowFailed = true;
			GameBaseData.singleton.canPlay = false;
		}
	}

	/// <summary>
	/// Blocks camera dragging for the given number of seconds.
	/// </summary>
	private IEnumerator PauseBasket(float time)
	{
		isPause = true;
		yield return new WaitForSeconds(time);
		isPause = false;
	}

	/// <summary>
	/// Stops both spawners and pending drops, returns every fruit under the parent, and empties the
	/// lane bags so they refill from the new row.
	/// </summary>
	private void DestroyAllNuts()
	{
		CancelCreateNuts();
		StopAllCoroutines();
		Utils.DestroyChild(fruitParent);

		for(int i = 0; i < speciesBags.Length; i++)
		{
			speciesBags[i].Clear();
		}
	}

	public void GameInit()
	{
		GameStart();
	}

	/// <summary>
	/// Sets up the round from the current level and then calls the optional callback.
	/// </summary>
	public void Play(System.Action func)
	{
		InitGame();

		if(func != null)
		{
			func();
		}
	}

	public void GetHighestScore()
	{
		if(GameBaseData.singleton.score > Singleton<GameContext>.Instance.gn_highest_score)
		{
			Singleton<GameContext>.Instance.gn_highest_score = GameBaseData.singleton.score;
		}
	}

	public void PauseMoveBasket(float time)
	{
		StartCoroutine(PauseBasket(time));
	}

	/// <summary>
	/// Sums the cluster sizes of the given type that are still under the fruit parent, meaning not
	/// yet caught or removed.
	/// </summary>
	public int CountFallingFruit(NutType type)
	{
		int curFruitNum = 0;
		for(int i = 0; i < fruitParent.childCount; i++)
		{
			Transform childTsf = fruitParent.GetChild(i);
			GoingNutsNutAttribute attr = childTsf.GetComponent<GoingNutsNutAttribute>();
			if(attr.type == type)
			{
				curFruitNum += attr.num;
			}
		}

		return curFruitNum;
	}
}
