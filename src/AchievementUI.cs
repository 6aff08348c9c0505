/*
 * Builds a scrollable accordion of game headers, each of which can expand into its achievement
 * rows, and lets the player claim rewards from those rows. Opening the panel rebuilds the headers
 * from the achievement data. Clicking a header either inserts its rows into itemList just below it
 * or removes them, and then UpdatePosition stacks every entry top-down and grows the parent widget
 * to fit. itemList is the shared on-screen order that both layout and removal depend on. Closing
 * the panel recomputes the red-dot tip, which shows whether any reward is waiting to be claimed.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using jalriNor.Excel;
using jalriNor.Cs;

public class AchievementUI : BaseBehaviour 
{
	public Transform gamesParent;
	public UIScrollView gameScrollView;
	public UIButton backBtn;
	//achievement color
	public Color achievementNormalBg;
	public Color achievementGrayBg;
	//game item color
	public Color gameItemOpenColor;
	public Color gameItemCloseColor;
	//achievement available without open the panel
	public GameObject achievementTip;
	// achievements prefab
	private GameObject gameItemPre;
	private GameObject achievementItemPre;
	//achievement height
	private float gameItemHeight;
	private float achievementItemHeight;
	
	/// <summary>
	/// Parent widget height captured once in Awake; it is restored on every open and serves as the
	/// minimum height in UpdatePosition.
	/// </summary>
	private int srcHeight;
	
	/// <summary>
	/// Game headers and expanded achievement rows in top-to-bottom screen order; positions are
	/// assigned purely from this order.
	/// </summary>
	private List<Transform> itemList = new List<Transform>();

	/// <summary>
	/// Loads both prefabs and reads their sprite heights once, so layout later needs no per-item
	/// measurement.
	/// </summary>
	void Awake () 
	{
		gameItemPre = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/GameItemUI");
		achievementItemPre = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/AchievementItemUI");
		EventDelegate.Set(backBtn.onClick,()=>
		{
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
			// Deactivation and re-enabling camera drag happen in the close callback, so the camera
			// stays locked until the close animation ends.
			Utils.UIModel_window_close(this.transformCached, ()=> 
			{ 
				this.gameObjectCached.SetActiveRecursively(false);
				GameBaseData.singleton.canDragCamera=true;
			});
		});
		gameItemHeight = gameItemPre.GetComponent<UISprite>().height;
		achievementItemHeight = achievementItemPre.GetComponent<UISprite>().height;
		srcHeight = gamesParent.GetComponent<UIWidget>().height;
	}

	void OnEnable () 
	{
		DoodlePlatform.HideFeatureview();
		Utils.UIModel_window_open(transformCached,null);
		GameBaseData.singleton.canDragCamera=false;
		//init data
		itemList.Clear();
		// A previous expansion may have enlarged the parent, so the original height is restored
		// before rebuilding.
		gamesParent.GetComponent<UIWidget>().height = srcHeight;
		//destroy child
		Utils.DestroyChild(gamesParent, gamesParent);
		//init and create game items
		InitGameItems();
	}
	
	void OnDisable()
	{
		//sprite show tip
		achievementTip.SetActiveRecursively(HasTag());
		DoodlePlatform.ShowFeatureview();
	}
	
	private void InitGameItems()
	{
		CreateGameItems();
		UpdatePosition(); 
	}
	
	private void CreateGameItems()
	{
		// One header per gameItemInfoList entry, appended in list order; each starts collapsed,
		// with its arrows turned 180 degrees and given the closed colour almost instantly (0.01
		// s).
		for(int i=0;i<TUSingleton<GameAchievement>.singleton.gameItemInfoList.Count;i++)
		{
			Transform item = PoolManager.singleton.CreateEx(gameItemPre).transform;
			item.parent = gamesParent;
			item.localScale = Vector3.one;
			item.rotation = Quaternion.identity;
			GameAchievement.GameItemInfo info = TUSingleton<GameAchievement>.singleton.gameItemInfoList[i];
			                                        
			item.GetComponentInChildren<UILabel>().text = info.name;
			item.GetComponent<UIDragScrollView>().scrollView = gameScrollView;
			// GameItemButtonCB calls AddComponentEx again and reads the isClick value stored here
			// to decide whether to expand.
			ItemAttributeUI indata = Utils.AddComponentEx(item.gameObject,"ItemAttributeUI") as ItemAttributeUI;
			indata.isClick = false;
			SetArrow(item,indata.isClick,Vector3.forward*180,0.01f);
			EventDelegate.Set(item.GetComponent<UIButton>().onClick, ()=>
			{
				UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
				GameItemButtonCB(item,info.type);
			});
			
			//setting sprite 'tag'of game item show; 游戏的主类目是否有成就未领取，如有， 则小红点显示
			item.FindChild("Tag").gameObject.SetActiveRecursively(CheckTag(info.type));
			                         
			itemList.Add(item);
		}
	}
	//set arrow
	private void SetArrow(Transform t,bool isClick,Vector3 angle,float time=0.01f)
	{
		Transform left = t.FindChild("Title_left");
		Transform right = t.FindChild("Title_right");
		left.DORotate(angle,time,RotateMode.FastBeyond360).SetEase(Ease.OutQuint);
		right.DORotate(angle,time,RotateMode.FastBeyond360).SetEase(Ease.OutQuint);
		//change color
		if(isClick)
		{
			left.GetComponent<UISprite>().color = gameItemOpenColor;
			right.GetComponent<UISprite>().color = gameItemOpenColor;
		}
		else
		{
			left.GetComponent<UISprite>().color = gameItemCloseColor;
			right.GetComponent<UISprite>().color = gameItemCloseColor;
		}
	}

	/// <summary>
	/// Toggles the expanded state: expanding inserts rows and points the arrows to 0 degrees,
	/// collapsing removes rows and turns them back to 180, animating over one second.
	/// </summary>
	private void GameItemButtonCB(Transform item,GameType type)
	{
		ItemAttributeUI indata = Utils.AddComponentEx(item.gameObject,"ItemAttributeUI") as ItemAttributeUI;
		indata.isClick=!indata.isClick;
		indata.gameType = type;
		Vector3 angle = Vector3.zero;
		if(indata.isClick)
		{
			CreateAchievementItems(item,type);
			UpdatePosition();
		}
		else
		{
			DestroyAchievementItems(item,type);
			UpdatePosition();
			angle = Vector3.forward*180;
		}
		SetArrow(item,indata.isClick,angle,1f);
	}

	private void CreateAchievementItems(Transform gameItem,GameType type)
	{
		List<GameAchievement.AchievementListerInfo> info = GetAchievementInfo(type);
		// Each new row is inserted right after the previous one, so rows stay in data order under
		// their header; for example [A, B] with two achievements under A becomes [A, a1, a2, B].
		Transform preList = gameItem;
		for(int i=0;i<info.Count;i++)
		{
			// Per-iteration copy so the claim closure captures this row's index.
			int index = i;
			Transform item = PoolManager.singleton.CreateEx(achievementItemPre).transform; 
			item.parent = gamesParent;
			item.localScale = Vector3.one;
			item.rotation = Quaternion.identity;
			Transform progress = item.FindChild("Progress");
			Transform getBtn = item.FindChild("GetBtn");
			Transform ok = item.FindChild("Ok");
			Transform icon = item.FindChild("Icon");
			Transform iconBg = item.FindChild("Icon/IconBg");
			Transform num = item.FindChild("Num");
			Transform describe = item.FindChild("Describe");
			UISprite iconSprite = icon.GetComponent<UISprite>();
			UISprite itemBgSprite = item.GetComponent<UISprite>();
			UISprite oksprite = ok.GetComponent<UISprite>();
			UILabel describeLabel = describe.GetComponent<UILabel>();
			
			describeLabel.text = info[index].achievement.description;
			iconSprite.spriteName = info[index].achievement.reward_icon;
			num.GetComponent<UILabel>().text = "X"+info[index].achievement.reward_count;
			
			// The stat key is the text before the first '>' and the target is the text after the
			// first '=', so "k>=5" reads pref "k" against 5; int.Parse throws if that part is not
			// an integer.
			int value = Singleton<GameContext>.Instance.GetKvPref<int>(info[index].achievement.condition.Split('>')[0]);
			int condition=int.Parse(info[index].achievement.condition.Split('=')[1]);
			// Three states: below target shows a progress label whose current value is
			// green-tinted; reached and claimed shows the Ok mark on a gray background; reached
			// but unclaimed shows the get button and a spinning icon background.
			if(value < condition )
			{
				SetColor(item,itemBgSprite,false);
				progress.gameObject.SetActiveRecursively(true);
				progress.GetComponent<UILabel>().text = "[3cfe00]"+value+"[-]/"+condition;
				getBtn.gameObject.SetActiveRecursively(false);
				ok.gameObject.SetActiveRecursively(false);
				iconBg.gameObject.SetActiveRecursively(false);
			}
			else if(info[index].achievement.reward_receive)
			{
				SetColor(item,itemBgSprite,true);
				progress.gameObject.SetActiveRecursively(false);
				getBtn.gameObject.SetActiveRecursively(false);
				ok.gameObject.SetActiveRecursively(true);
				iconBg.gameObject.SetActiveRecursively(false);
			}
			else
			{
				SetColor(item,itemBgSprite,false);
				progress.gameObject.SetActiveRecursively(false);
				getBtn.gameObject.SetActiveRecursively(true);
				GameAchievement.AchievementListerInfo data = info[index];
				// Claiming marks the achievement received, saves it through the model, refreshes
				// the header's red dot, stops the spin and adds reward_count under reward_id;
				// tickets get their own sound and a Flurry event.
				EventDelegate.Set(getBtn.GetComponent<UIButton>().onClick, ()=>
				{
					SetColor(item,itemBgSprite,true);
					ok.gameObject.SetActiveRecursively(true);
					getBtn.gameObject.SetActiveRecursively(false);
					data.achievement.reward_receive = true;
					//modef data(已经领取了成就， 改变相关数据)
					GameMain.ins.model.Update<AchievementInfo>(data.achievement);
					//modify sprite 'tag'of game item (已经领取了成就， 重新检测tag状态)
					gameItem.FindChild("Tag").gameObject.SetActiveRecursively(CheckTag(type));
					//modify icon show
					DOTween.Kill(iconBg,false);
					iconBg.gameObject.SetActiveRecursively(false);


					int rewardCount=info[index].achievement.reward_count;
					Utils.SetPrefValue(info[index].achievement.reward_id,rewardCount);

					if (info[index].achievement.reward_id.Equals("tickets"))
					{
						UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_get_tickets);
						Flurry.TicketsOut("Achievement", rewardCount);
					}
					else
					{
						UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_get_props);
					}
               	});
				// The Ok mark stays hidden until the reward is claimed.
				ok.gameObject.SetActiveRecursively(false);
				//achievementItemIconBg
				iconBg.rotation = Quaternion.identity;
				iconBg.gameObject.SetActiveRecursively(true);
				DOTween.Kill(iconBg,false);
				iconBg.DORotate(Vector3.forward*360,1,RotateMode.FastBeyond360)
					.SetEase(Ease.Flash)
					.SetLoops(-1,LoopType.Restart);
			}
			item.GetComponent<UIDragScrollView>().scrollView = gameScrollView;
			//add component set type
			ItemAttributeUI indata = Utils.AddComponentEx(item.gameObject,"ItemAttributeUI") as ItemAttributeUI;
			indata.gameType = type;
			
			// Placed directly after the previous entry in the chain, starting from the header.
			itemList.Insert(itemList.IndexOf(preList)+1,item);
			preList = item;
		}
	}
    
	//achievement is not completed, show gray bg
	private void SetColor(Transform item,UISprite itemBg,bool isGray)
	{
		// Claimed rows get the gray colour and unclaimed ones the normal colour; alpha is then
		// forced to 1 whichever colour was chosen.
		if(isGray)
		{
			itemBg.color = achievementGrayBg;
		}
		else
		{
			itemBg.color = achievementNormalBg;
		}
		Utils.SetGameEnabel(item,!isGray);
		itemBg.color = Utils.SetAlpha(itemBg.color,1);
	}
	
	private void DestroyAchievementItems(Transform item,GameType type)
	{
		List<Transform> tmpList = new List<Transform>();
		for(int i=0;i<itemList.Count;i++)
		{
			// Achievement rows are recognised by a name equal to the prefab name plus "(Clone)";
			// headers and the rows of other games are carried over in order.
			if(itemList[i].name.Equals(achievementItemPre.name+"(Clone)"))
			{
				ItemAttributeUI indata = itemList[i].GetComponent<ItemAttributeUI>();
				if(indata)
				{
					if(indata.gameType == type)
					{
						PoolManager.singleton.DestroyEx(itemList[i].gameObject,gamesParent);
					}
					else
					{
						tmpList.Add(itemList[i]);
					}
				}
			}
			else
			{
				tmpList.Add(itemList[i]);
			}
		}
		// The filtered list replaces itemList, so later layout only sees entries that were kept.
		itemList.Clear();
		itemList = tmpList;
	}
	
	private List<GameAchievement.AchievementListerInfo> GetAchievementInfo(GameType type)
	{
		// Maps each game type to its achievement list; any other value returns null.
		switch(type)
		{
			case GameType.Basketball:
				return TUSingleton<GameAchievement>.singleton.bm_achievement_list;
			case GameType.Frog_Leap:
				return TUSingleton<GameAchievement>.singleton.fl_achievement_list;
			case GameType.Shoot_Gallery:
				return TUSingleton<GameAchievement>.singleton.cd_achievement_list;
			case GameType.Balloon_Darts:
				return TUSingleton<GameAchievement>.singleton.db_achievement_list;
			case GameType.Going_Nuts:
				return TUSingleton<GameAchievement>.singleton.gn_achievement_list;
			case GameType.Doll_Catcher:
				return TUSingleton<GameAchievement>.singleton.tm_achievement_list;
			case GameType.Coin_Pusher:
				return TUSingleton<GameAchievement>.singleton.cp_achievement_list;
			case GameType.Roller_Ball:
				return TUSingleton<GameAchievement>.singleton.sb_achievement_list;
		}
		return null;
	}
	
	private void UpdatePosition()
	{
		// Entries are stacked from y = 0 downward, each moving the offset by its prefab height;
		// with header 100 and row 80, [A, a1, a2, B] lands at 0, -100, -180, -260 for a total of
		// 360.
		Vector3 offset = Vector3.zero;
		for(int i=0;i<itemList.Count;i++)
		{
			itemList[i].localPosition = offset;
			if(itemList[i].name.Equals(achievementItemPre.name+"(Clone)"))
			{
				offset+=Vector3.down*achievementItemHeight;
			}
			else if(itemList[i].name.Equals(gameItemPre.name+"(Clone)"))
			{
				offset+=Vector3.down*gameItemHeight;
			}
            
		}
		// The parent grows to the content height when that exceeds the original height, and
		// otherwise falls back to it.
		if(-offset.y>srcHeight)
		{
			gamesParent.GetComponent<UIWidget>().height = (int)-offset.y;
		}
		else
		{
			gamesParent.GetComponent<UIWidget>().height = srcHeight;
		}
		gameScrollView.Press(false);
	}
	
	private bool CheckTag(GameType type)
	{
		List<GameAchievement.AchievementListerInfo> info = GetAchievementInfo(type);
		// Returns true at the first achievement that has reached its target but is not yet
		// claimed.
		for(int i=0;i<info.Count;i++)
		{
			int value = Singleton<GameContext>.Instance.GetKvPref<int>(info[i].achievement.condition.Split('>')[0]);
			int condition=int.Parse(info[i].achievement.condition.Split('=')[1]);
			
			if(value>=condition && !info[i].achievement.reward_receive)
			{
				return true;
			}
		}
		return false;
	}
	
	//settings total tag show (主面板按钮右上角显示)
	public bool HasTag()
	{
		// Checks GameType values 0 through 7 by casting the loop index.
		for(int i=0;i<8;i++)
		{
			if(CheckTag((GameType)i))
			{
				return true;
			}
		}
		return false;
	}
}
