/*
 * Runs the screen for a nut-catching level. It links the start, next-level, restart and continue
 * buttons to the game logic component on the "GameMain" object, and each frame it redraws hearts,
 * time, score and a row of collected-fruit icons. The game logic reports catches through
 * ShowFruitAdd, which queues row states. Update passes the oldest state to ShowFruit, which
 * animates one state at a time and uses canShowCurFruit as a lock. The success and failure panels
 * open when the shared GameBaseData flags are set, and Update clears each flag after showing its
 * panel so the panel opens once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using jalriNor.Cs;
using System.Linq;

/// <summary>
/// 当前状况的结构
/// </summary>
[Serializable]
public class CurFruitUIInfo
{
	public NutType type;
	/// <summary>
	/// First icon index that pulses when this state is shown; ShowFruitAdd keeps it between 0 and
	/// endNum.
	/// </summary>
	public int startNum;
	/// <summary>
	/// Last icon index that gets the fruit sprite; icons after it are blanked, and ShowFruitAdd
	/// clamps it to 0 to 4.
	/// </summary>
	public int endNum;
}

public class GameGoingNutsUI : GameBaseUI
{
	/// <summary>
	/// Pending row states, oldest first; ShowFruit removes an entry only when its animation ends,
	/// or at once for an empty entry.
	/// </summary>
	private List<CurFruitUIInfo> curFruitQueue = new List<CurFruitUIInfo>();								//当前状态队列
	/// <summary>
	/// False while a row animation runs; ShowFruit does nothing until the last pulse's OnComplete
	/// sets it back.
	/// </summary>
	private bool canShowCurFruit = true;																		//当前状态显示标签

	public Transform curFruit;																				//当前状态
	public Transform blood;																					//血量
	public Transform tip;																					//提示
	public Transform startPlayWin;																			//开始界面
	public UIButton startPlayBtn;																			//开始按钮

	private bool isTipPlaying = false;																		//提示是否播放
	public UISprite warn;																					//警告

	private GoingNutsGameMain gnGameMain;
	
	private static GameGoingNutsUI instance;
	
	public static GameGoingNutsUI singleton
	{
		get
		{
			return instance;
		}
	}
	
	void Awake()
	{
		// The static accessor returns whichever instance woke last, so the scene should hold one
		// of these.
		instance = this;
	}
	
	/// <summary>
	/// 开始函数
	/// </summary>
	void Start()
	{
		StartFirst ();
		
		StartCoroutine (LoadUI (delegate() 
		{
			//通关界面的按钮回调
			TUSingleton<SuccessfulUI>.singleton.nextBtnCallback = delegate()
			{
				ShowSuccessfulUI(false);
				// The level goes up before LevelShow and Play, so the new level is the one shown
				// and played; Play's callback then resets the UI, redraws hearts and queues an
				// empty row.
				GameBaseData.singleton.gameLevel ++;
				LevelShow();
				gnGameMain.Play(delegate()
				{
					ResetUI(true);
					
					ShowBlood();
					
					//初始化当前状态
					ShowFruitAdd();
				});
			};
			
			//失败界面的按钮回调
			TUSingleton<FailedUI>.singleton.restartCallback = delegate()
			{
				ShowFailedUI(false);
				// Level and score go back to zero before LevelShow, so the restarted run shows the
				// first level.
				GameBaseData.singleton.gameLevel = 0;
				GameBaseData.singleton.score = 0;
				LevelShow();
				gnGameMain.Play(delegate()
				{
					ResetUI(true);
					
					ShowBlood();
					
					//初始化当前状态
					ShowFruitAdd();
				});
			};
			
			TUSingleton<FailedUI>.singleton.playOnCallback = delegate()
			{
				// Continuing gives five more time units and one heart, capped at three as in
				// UseProp1; canPlay is set last so input resumes only after the hearts are
				// redrawn.
				GameBaseData.singleton.gameTime += 5;
				if(gnGameMain.curBlood < 3)
				{
					gnGameMain.curBlood ++;
				}
				ShowBlood();
				if(Singleton<GameContext>.Instance.relive_tutorial)
				{
					ShowTicket(-400);
				}
					
				
				GameBaseData.singleton.canPlay = true;
			};
		}));
		
		//找到游戏逻辑主体
		GameObject gameMain = GameObject.Find ("GameMain");
		// Start needs an active object named GameMain carrying this component; Find returns null
		// otherwise, and every callback and button below uses gnGameMain.
		gnGameMain = gameMain.GetComponent<GoingNutsGameMain> ();

		//添加道具1按钮的点击回调
		EventDelegate.Set(prop1Btn.onClick, delegate() 
		{
			//判断第一次增加红心
			if(GameBaseData.singleton.GetPropNum(PropType.Prop1).num > 0)
			{
				UseProp1();
			}
			else
			{
				AddProp(PropType.Prop1);
			}
		});
		
		//添加道具2按钮的点击回调
		EventDelegate.Set(prop2Btn.onClick, delegate() 
		{
			//判断第一次冰冻
			if(GameBaseData.singleton.GetPropNum(PropType.Prop2).num > 0)
			{
				UseProp2();
			}
			else
			{
				AddProp(PropType.Prop2);
			}
		});
		
		//开始游戏按钮的回调
		EventDelegate.Set (startPlayBtn.onClick, delegate() 
		{
			startPlayWin.gameObject.SetActiveRecursively(false);
			
			LevelShow();
			game.SetActiveRecursively(true);
			startPlayWin.gameObject.SetActiveRecursively(false);
			timeFrame.gameObject.SetActiveRecursively(false);
			prop1CountLabel.enabled = false;
			prop2CountLabel.enabled = false;
			
			// GameInit runs only on this first start; the next-level and restart paths call Play
			// alone. Play's callback queues an empty row and draws the starting hearts.
			gnGameMain.GameInit();
			gnGameMain.Play(delegate()
			{
				//初始化当前显示状态
				ShowFruitAdd();
				
				//显示初始化血量
				ShowBlood();
			});
		});
		
		startPlayWin.FindChild("Window/Title/Name").GetComponent<UILabel>().color = TUSingleton<ColorHelper>.singleton.titleColor2;
		startPlayWin.gameObject.SetActiveRecursively (true);
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		PhoneBackBtnCB ();
		
		// Drag input, target score and prop counts update only while canPlay is set, while time
		// and score labels refresh every frame.
		if (GameBaseData.singleton.canPlay) 
		{
			UpdateFingerDragEx();
			ShowTargetScore();
			ShowProp1Num();
			ShowProp2Num();
		}
		
		ShowTime ();
		
		ShowScore ();
		
		if(GameBaseData.singleton.isShowSucceful)
		{
			ShowSuccessfulUI(true);
			GameBaseData.singleton.isShowSucceful = false;
		}
		
		if(GameBaseData.singleton.isShowFailed)
		{
			ShowFailedUI(true);
			GameBaseData.singleton.isShowFailed = false;
		}
		
		// ShowFruit returns at once while another entry is animating, so each pass tries the
		// oldest entry; an empty entry is dropped at once and the next one then starts.
		for(int i = 0;i < curFruitQueue.Count;i ++)
		{
			ShowFruit(curFruitQueue[0]);
		}
	}
	
	/// <summary>
	/// 退出应用
	/// </summary>
	void OnApplicationPause () 
	{
		PhonePauseCB ();
	}
	
	/// <summary>
	/// 使用道具1
	/// </summary>
	void UseProp1()
	{
		// The sound plays even when the hearts are full and nothing is spent.
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
		
		// At three hearts the prop is kept and nothing else happens.
		if(gnGameMain.curBlood >= 3) 
		{
			return;
		}
		TUSingleton<StarFlyManager>.singleton.Fly (5, prop1Btn.transform.position, blood.transform.position, "Win_star");

		gnGameMain.curBlood ++;
		StartCoroutine(CountDown(1, 3));
		
		GameBaseData.singleton.SetPropNum(PropType.Prop1, -1);
		
		ShowBlood();
	}
	
	/// <summary>
	/// 使用道具2
	/// </summary>
	void UseProp2()
	{		
		// While frozen time is already showing, a press spends nothing; the effect and the
		// countdown both get ten.
		if (!GameBaseData.singleton.isShowfrozenTime)
		{
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
			
			ShowFrozenTimeEffect(10);
			StartCoroutine(CountDown(2, 10));
			
			GameBaseData.singleton.SetPropNum(PropType.Prop2, -1);
		}
	}

	/// <summary>
	/// 显示当前状态
	/// </summary>
	/// <param name="info">Info.</param>
	public void ShowFruit(CurFruitUIInfo info)
	{
		// Redraws the whole row for info and chains one pulse per icon from startNum to endNum
		// into a single sequence, so the icons pulse in order. Example: startNum 1 and endNum 2
		// show icons 0 to 2, blank 3 and 4, and pulse 1 then 2. The entry leaves the queue only
		// when the pulse on endNum completes.
		if (canShowCurFruit) 
		{
			canShowCurFruit = false;

			// SetUpdate(true) makes the pulses use unscaled time, so they still run when
			// Time.timeScale is zero.
			Sequence fruitSeq = DOTween.Sequence ().SetUpdate(true);

			for (int i = 0;i < curFruit.childCount;i ++) 
			{
				// Children must be named Icon0, Icon1 and so on, up to the child count, or
				// FindChild returns null.
				UISprite icon = curFruit.FindChild("Icon" + i).GetComponent<UISprite>();
				//显示已经收集到的
				if (i <= info.endNum) 
				{
					icon.spriteName = info.type.ToString();
				} 
				else 
				{
					icon.spriteName = null;
				}

				if (info.type != NutType.none) 
				{
					if (i >= info.startNum && i <= info.endNum)
					{
						if(i == info.endNum)
						{
							fruitSeq.Append(icon.transform.DOScale(1.2f, 0.1f).SetLoops(2, LoopType.Yoyo).SetUpdate(true).OnComplete(delegate( ) 
							                                                                                            {
								curFruitQueue.Remove(info);
								canShowCurFruit = true;
								
								// A completed set of three (endNum index 2) flies stars to the
								// score and queues an empty entry, which clears the row, unless
								// a fruit caught since is queued and redraws the row itself.
								if(info.endNum >= 2)
								{
									TUSingleton<StarFlyManager>.singleton.Fly(5, icon.transform.position, scoreLabel.transform.position, "Win_star");
									
									if(curFruitQueue.Count == 0)
									{
										ShowFruitAdd();
									}
								}
							}));
						}
						else
						{
							fruitSeq.Append(icon.transform.DOScale(1.2f, 0.1f).SetLoops(2, LoopType.Yoyo).SetUpdate(true));
						}
					}
				}
				else
				{
					// An empty entry has nothing to animate, so it leaves the queue and releases
					// the lock when the last icon is reached.
					if(i == curFruit.childCount - 1)
					{
						curFruitQueue.Remove(info);
						canShowCurFruit = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 当前状态队列增加
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="startNum">Start number.</param>
	/// <param name="endNum">End number.</param>
	public void ShowFruitAdd(NutType type = NutType.none, int startNum = 0, int endNum = 0)
	{
		// endNum is shifted down by one to an icon index, while startNum is used as an index as
		// given. For example, endNum 2 and startNum 1 show icons 0 and 1 and pulse only icon 1.
		// The defaults queue an empty entry, which blanks the row.
		CurFruitUIInfo info = new CurFruitUIInfo ();
		info.type = type;
		// The row holds icons 0 to 4; an endNum of 0 or 1 both become index 0. startNum stays at
		// most endNum (a papaya forcing the set to three passes 3, 3), so the last icon pulses.
		info.endNum = Mathf.Clamp (endNum - 1, 0, 4);
		info.startNum = Mathf.Clamp (startNum, 0, info.endNum);
		curFruitQueue.Add (info);
	}
	
	/// <summary>
	/// 显示血量
	/// </summary>
	public void ShowBlood()
	{
		// The first curBlood icons get the full heart and the rest the shadow; with three icons
		// and curBlood 2, icons 0 and 1 are full and icon 2 is a shadow.
		for (int i = 0;i < blood.childCount; i ++) 
		{
			UISprite bloodIcon = blood.FindChild("Icon" + i).GetComponent<UISprite>();
			if(i < gnGameMain.curBlood)
			{
				bloodIcon.spriteName = "Nuts_heart2";
			}
			else
			{
				bloodIcon.spriteName = "Nuts_heart2shadow";
			}
		}
	}

	public void ShowBloodWarn()
	{
		// Both tweens are targeted at warn, so DOKill stops a running flash and a new call
		// restarts it from alpha 0: up to 1 and back over one second, then a half-second fade.
		warn.DOKill ();

		warn.alpha = 0;
		DOTween.To(delegate() {
			return warn.alpha;
		}, delegate(float value) {
			warn.alpha = value;
		}, 1, 0.5f).SetLoops(2,LoopType.Yoyo).SetUpdate(true).SetTarget(warn).OnComplete(delegate() {
			DOTween.To(delegate() {
				return warn.alpha;
			}, delegate(float value) {
				warn.alpha = value;
			}, 0, 0.5f).SetTarget(warn);
		});
	}

	/// <summary>
	/// 显示提示
	/// </summary>
	/// <param name="spriteName">Sprite name.</param>
	public void ShowTip(string spriteName)
	{
		// The sprite changes at once even while a tip is playing; only the animation is guarded by
		// isTipPlaying. The animation grows from half size in 0.5 s, runs a two-step z-scale yoyo
		// of one second each, then hides the sprite.
		UISprite sp = tip.GetComponent<UISprite> ();
		sp.spriteName = spriteName;
		if(!isTipPlaying)
		{
			isTipPlaying = true;
			tip.localScale = Vector3.one * 0.5f;
			sp.enabled = true;
			tip.DOScale (1, 0.5f).SetEase (Ease.InOutBack).SetUpdate (true).OnComplete (delegate() {
				tip.DOScaleZ (2, 1f).SetUpdate (true).SetLoops (2, LoopType.Yoyo).OnComplete(delegate() {
					isTipPlaying = false;
					sp.enabled = false;
				});
			});
		}
	}

	/// <summary>
	/// 手的滚动动画
	/// </summary>
	/// <param name="t">T.</param>
	public void StartShowFinger(float t)
	{
		// The finger moves to the right by a fifth of the NGUI screen width.
		StartShowFingerAnimation (Vector3.right * Utils.GetNGUIScreenSize ().x * 0.2f, t);
	}	
}
