/*
 * Runs the screen for a ball-rolling level. It links the start, next-level, restart and continue
 * buttons to the game logic component on GameMain, and each frame it redraws the ball, bonus and
 * score counters. The game logic asks for reward animations by setting isShowRewardTicket,
 * isShowRewardBall and isShowRewardBonus. Update polls these flags, starts the matching animation
 * and clears the flag so each animation plays once, and the ticket and ball animations call
 * SlotCameraPlayReserve when done. The two effect methods keep their tweeners, so a new call can
 * kill a running one first.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using jalriNor.Cs;

public class GameRollerballUI : GameBaseUI
{
	public UILabel ballNumLabel;																		//"瓶盖"数量
	public UILabel bonusNumLabel;																		//"冰镇"数量
	public Transform reward;																			//奖励层
	public UISprite specialHoleEffect;																	//特殊特效																	
	public UISprite cumulativeSpecialHoleEffect;														//累积的特殊特效
	public Transform startWin;																			//开始界面
	public UIButton startBtn;																			//开始按钮
	
	/// <summary>
	/// These four are looked up in Start from the Bg, Ticket, Ticket/Label and Ball children of
	/// reward.
	/// </summary>
	private UISprite rewardBg;																			//奖励背景
	private UISprite rewardTicket;																		//奖励的票图片
	private UISprite rewardBall;																		//奖励的球图片		
	private UILabel rewardTicketNum;																	//奖励的票的数量
	
	private RollerballGameMain sbGameMain;																//Sb的游戏主题
	/// <summary>
	/// Holds only the slide-in tween, so a new call can stop it before starting another.
	/// </summary>
	private Tweener specialHoleTweener;																	//特殊奖励的动画
	private Tweener cumulativeSpecialHoleTweener;														//累积的特殊奖励的动画
	
	private static GameRollerballUI instance;
	
	public static GameRollerballUI singleton
	{
		get
		{
			return instance;
		}
	}
	
	void Awake()
	{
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
				GameBaseData.singleton.gameLevel ++;
				
				LevelShow();
				
				// Play here takes no callback, so ResetUI runs right after it.
				sbGameMain.Play();
				ResetUI(true);
			};
			
			//失败界面的按钮回调
			TUSingleton<FailedUI>.singleton.restartCallback = delegate()
			{
				ShowFailedUI(false);
				// Score and level go back to zero before LevelShow, so the restart shows the first
				// level.
				GameBaseData.singleton.score = 0;
				GameBaseData.singleton.gameLevel = 0;
				LevelShow();
				
				sbGameMain.Play();
				ResetUI(true);
			};
			
			TUSingleton<FailedUI>.singleton.playOnCallback = delegate()
			{
				// Continuing turns play back on and grants three balls.
				GameBaseData.singleton.canPlay = true;

				sbGameMain.AddBall(3);
				

				if(Singleton<GameContext>.Instance.relive_tutorial)
				{
					ShowTicket(-400);
				}
				
			};
		}));
		
		//找到游戏逻辑主体
		GameObject gameMain = GameObject.Find ("GameMain");
		sbGameMain = gameMain.GetComponent<RollerballGameMain> ();
		
		//获得奖励面板
		rewardBg = reward.FindChild ("Bg").GetComponent<UISprite> ();
		rewardTicket = reward.FindChild ("Ticket").GetComponent<UISprite> ();
		rewardTicketNum = reward.FindChild ("Ticket/Label").GetComponent<UILabel> ();
		rewardBall = reward.FindChild ("Ball").GetComponent<UISprite> ();
		
		//添加道具1按钮的点击回调
		EventDelegate.Set(prop1Btn.onClick, delegate() 
		{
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
			// The bonus prop is used only with stock in hand and when the game logic allows a
			// bonus ball; otherwise the press goes to AddProp, even if stock remains.
			if (GameBaseData.singleton.GetPropNum(PropType.Prop2).num > 0 && sbGameMain.canUseBonusBall)
			{
				UseProp2();
			}
			else
			{
				AddProp(PropType.Prop2);
			}
		});
		
		EventDelegate.Set (startBtn.onClick, delegate() 
		{
			startWin.gameObject.SetActiveRecursively(false);
			
			LevelShow();
			
			// The start button calls Play without any init call, unlike the nut screen.
			sbGameMain.Play();
		});
		
		startWin.FindChild("Window/Title/Name").GetComponent<UILabel>().color = TUSingleton<ColorHelper>.singleton.titleColor2;

		startWin.gameObject.SetActiveRecursively (true);
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		PhoneBackBtnCB ();
		
		if (GameBaseData.singleton.canPlay) 
		{
			UpdateFingerSwipe();
			ShowTargetScore();
			ShowProp1Num();
			ShowProp2Num();
			
			// Counters are shown with an "X" prefix, e.g. "X5".
			ShowNum(ballNumLabel,1, "X" + sbGameMain.usedBallCount,false);	
			ShowNum(bonusNumLabel,1, "X" + sbGameMain.bonusCount,false);
		} 
		
		ShowScore ();
		
		// Reward flags are polled every frame, even while play is off, with one-second animations.
		ShowRewardTicket(1f);
		
		ShowRewardBall(1f);
		
		ShowRewardBonus(1);
		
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
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
		sbGameMain.AddBall (3);
		StartCoroutine(CountDown(1, 3));
		
		TUSingleton<StarFlyManager>.singleton.Fly (5, prop1Btn.transform.position, ballNumLabel.transform.position, "Win_star");
		ShowNum(ballNumLabel, 1f, null, true);
		
		GameBaseData.singleton.SetPropNum(PropType.Prop1, -1);
	}
	
	/// <summary>
	/// 使用道具2
	/// </summary>
	void UseProp2()
	{
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
		// The bonus prop adds to the game logic's count directly, unlike the ball prop, which goes
		// through AddBall.
		sbGameMain.bonusCount ++;
		StartCoroutine(CountDown(2, 3));
		
		TUSingleton<StarFlyManager>.singleton.Fly (5, prop2Btn.transform.position, bonusNumLabel.transform.position, "Win_star");
		ShowNum(bonusNumLabel, 1f, null, true);
		
		GameBaseData.singleton.SetPropNum(PropType.Prop2, -1);
	}
	
	
	/// <summary>
	/// 显示特殊球特效
	/// </summary>
	public void ShowSpecialBallEffect(string spriteName)
	{
		//再次判断特效
		if(specialHoleTweener != null && specialHoleTweener.IsPlaying())
		{
			specialHoleTweener.Kill();
		}

		// A null or empty name only stops a running slide-in and shows nothing new.
		if (string.IsNullOrEmpty (spriteName)) 
		{
			return;
		}
		else
		{
			// The anchor is detached so the position set below sticks during the move, and it is
			// re-attached to the parent after the slide back.
			specialHoleEffect.SetAnchor((Transform)null);
			specialHoleEffect.spriteName = spriteName;
			specialHoleEffect.MakePixelPerfect();
			Vector3 pos = specialHoleEffect.transform.localPosition;
			// With a screen width of 1280 and a sprite 200 wide, the sprite starts at x = -740,
			// slides 220 right to -520, waits two seconds and slides 220 back.
			pos.x = - Utils.GetNGUIScreenSize().x * 0.5f - specialHoleEffect.width * 0.5f;
			specialHoleEffect.transform.localPosition = pos;
			float offset = specialHoleEffect.width + 20;
			specialHoleTweener = specialHoleEffect.transform.DOLocalMoveX (specialHoleEffect.transform.localPosition.x + offset, 0.5f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(delegate() 
			{
				StartCoroutine(DelayDoSomthing(2, delegate() 
				{
					specialHoleEffect.transform.DOLocalMoveX (specialHoleEffect.transform.localPosition.x - offset, 0.5f).SetEase(Ease.OutQuad).SetUpdate(true).OnComplete(delegate() 
					{
						specialHoleEffect.SetAnchor(specialHoleEffect.transform.parent);
					});
				}));
			});
		}
	}
	
	/// <summary>
	/// 显示累积的特殊特效
	/// </summary>
	/// <param name="spriteName">Sprite name.</param>
	public void ShowcumulativeSpecialHoleEffect(string spriteName)
	{
		//再次判断特效
		if(cumulativeSpecialHoleTweener != null && cumulativeSpecialHoleTweener.IsPlaying())
		{
			cumulativeSpecialHoleTweener.Kill();
		}
		
		if (string.IsNullOrEmpty (spriteName)) 
		{
			return;
		}
		else
		{
			// The sprite spins once and scales to one over a second; then the reward ticket, not
			// this sprite, pulses four steps of 0.25 s before the effect is hidden.
			cumulativeSpecialHoleEffect.enabled = true;
			cumulativeSpecialHoleEffect.spriteName = spriteName;
			cumulativeSpecialHoleEffect.MakePixelPerfect();
			float time = 1;
			cumulativeSpecialHoleEffect.transform.DORotate(Vector3.forward * 360, time, RotateMode.FastBeyond360).SetUpdate(true);
			cumulativeSpecialHoleTweener = cumulativeSpecialHoleEffect.transform.DOScale(Vector3.one, time).OnComplete(delegate() 
			{
				rewardTicket.transform.DOScale(1.1f, 0.25f).SetLoops(4, LoopType.Yoyo).SetUpdate(true).OnComplete(delegate() 
				{
					cumulativeSpecialHoleEffect.enabled = false;
				});
			});
		}
	}

	/// <summary>
	/// 延时处理一些事情
	/// </summary>
	/// <returns>The something.</returns>
	/// <param name="time">Time.</param>
	private IEnumerator DelayDoSomthing(float time, Action func)
	{
		// WaitForSeconds counts scaled time, so this wait stops with Time.timeScale, unlike the
		// SetUpdate(true) tweens that call it.
		yield return new WaitForSeconds (time);
		
		if (func != null) 
		{
			func();
		}
	}
	
	private void ShowRewardTicket(float time)
	{
		// The flag is cleared in the same frame, so the animation starts once. The ticket grows
		// from zero with a full spin over time, pulses for one second, then the panel hides and
		// the game logic's SlotCameraPlayReserve is called.
		if (sbGameMain.isShowRewardTicket) 
		{
			SetRewardVisiable(false, true);
			rewardTicket.transform.localScale = Vector3.zero;
			rewardTicket.transform.DORotate(Vector3.forward * 360, time, RotateMode.FastBeyond360).SetUpdate(true);
			rewardTicket.transform.DOScale(Vector3.one, time).SetUpdate(true).OnComplete(delegate()
			{
				rewardTicket.transform.DOScale(1.1f, 0.25f).SetLoops(4, LoopType.Yoyo).SetUpdate(true).OnComplete(delegate() 
				{
					SetRewardVisiable(false, false);
					sbGameMain.SlotCameraPlayReserve();
				});
			});

			sbGameMain.isShowRewardTicket = false;
		}	
	}
	
	private void ShowRewardBall(float time)
	{
		if (sbGameMain.isShowRewardBall) 
		{
			SetRewardVisiable(true, true);
			// The ball starts at the world origin and flies to the parent of the ball counter.
			rewardBall.transform.position = Vector3.zero;
			rewardBall.transform.DOMove(ballNumLabel.parent.transform.position, time).SetEase(Ease.OutQuint).SetUpdate(true).OnComplete(delegate()
			{
				SetRewardVisiable(true, false);
				sbGameMain.SlotCameraPlayReserve();
			});
			
			sbGameMain.isShowRewardBall = false;
		}	
	}
	
	private void SetRewardVisiable(bool isBall, bool visible)
	{
		// The background follows visible; the ball, or the ticket and its label, show only when
		// visible is true and the type matches.
		rewardBg.enabled = visible;
		rewardBall.enabled = isBall && visible;
		rewardTicket.enabled = !isBall && visible;
		rewardTicketNum.enabled = !isBall && visible;
	}
	
	private void ShowRewardBonus(float time)
	{
		if (sbGameMain.isShowRewardBonus) 
		{
			// The flag is cleared first; the camera is released only in slot mode. The counter
			// scales to double and back over time, half of time each way.
			sbGameMain.isShowRewardBonus = false;
			if(sbGameMain.isSlot)
			{
				sbGameMain.SlotCameraPlayReserve();
			}
			bonusNumLabel.transform.localScale = Vector3.one;
			bonusNumLabel.transform.DOScale(Vector3.one * 2, time * 0.5f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutBack).SetUpdate(true);
		}	
	}
	
	/// <summary>
	/// 手的滚动动画
	/// </summary>
	/// <param name="time">Time.</param>
	public void StartShowFinger(float time)
	{
		// The finger moves upward by 30% of the NGUI screen height.
		StartShowFingerAnimation (Utils.GetNGUIScreenSize ().y * 0.3f * Vector3.up, time);
	}	
}
