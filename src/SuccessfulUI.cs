/*
 * Drives the level-complete window. Open pauses game time, plays the win sound and starts a chain
 * of staged animations, each launched from the previous one's completion callback. The stages run
 * window, title, three shine stars, highest score, reward lines, reward title, ticket and finally
 * the next-level button. The button stage may then show the rating window and ads. Close stops the
 * looping tweens, returns the window to the pool, restores time scale 1 and runs the caller's
 * callback.
 */
using UnityEngine;
using System;
using jalriNor.Cs;
using DG.Tweening;

public class SuccessfulUI : TUSingleton<SuccessfulUI>
{
	public UISprite windowSprite;
	public UISprite titleSprite;
	public Transform reward;
	public Transform titleShineStar;
	public UIButton nextLevelBtn;
	public UILabel highestScorelabel;
	/// <summary>
	/// Passed to Close when the next-level button is clicked and read at click time, so it may be
	/// set after SetButton.
	/// </summary>
	public Action nextBtnCallback;

	public override void Awake()
	{
		base.Awake();
	}

	public void Open()
	{
		Debug.Log("SuccessfulUI Open!");
		// With time scale 0, the star and shine tweens below still run because they use
		// SetUpdate(true).
		Utils.SetTimeScale(0);
		SoundController.singleton.Play(SoundType.fx_stage_win);
		// 显示界面
		gameObjectCached.SetActiveRecursively(true);
		OpenAnimation();
		DoodlePlatform.ShowFeatureview();
		Flurry.GameLevel();

	}

	public void Close(Action func=null)
	{
		Debug.Log("SuccessfulUI Close!");
		// Shine children rotate in an endless loop started in ShineStartSingle; killing them and
		// zeroing rotation lets a pooled reuse start from rest.
		for (int i=0;i<titleShineStar.childCount;i++)
		{
			Transform shine=titleShineStar.GetChild(i).FindChild("Shine");
			shine.DOKill();
			shine.localRotation=Quaternion.Euler(Vector3.zero);
		}
		Utils.UIModel_window_close(windowSprite.transform,()=>
		                           {
			// Pool return, time-scale restore and the callback wait for the close animation;
			// DOKill stops the button's breathing tween.
			PoolManager.singleton.DestroyEx(gameObjectCached);
			Utils.SetTimeScale(1);
			nextLevelBtn.DOKill();
			// 回调函数
			if (func!=null)
			{
				func();
			}
		});
		DoodlePlatform.HideFeatureview();
	}

	public void SetButton()
	{
		// The button does nothing until this runs; a click plays the button sound and closes with
		// nextBtnCallback.
		EventDelegate.Set(nextLevelBtn.onClick,()=>
		                  {
			SoundController.singleton.Play(SoundType.fx_button);
			Close(nextBtnCallback);
		});
		titleSprite.transform.FindChild("Label").GetComponent<UILabel>().color=ColorHelper.singleton.titleColor;
	}

	private void ShowRateWin()
	{
		// Shown at most once, because the flag is cleared on opening. The level threshold is 1, or
		// 2 for Doll_Catcher, so Doll_Catcher at gameLevel 1 skips the prompt.
		if (jalriNor.Cs.Singleton<GameContext>.Instance.game_tutorial&&jalriNor.Cs.Singleton<GameContext>.Instance.showratewin)
		{
			int level=1;
			if (GameBaseData.singleton.curGame==GameType.Doll_Catcher)
			{
				level=2;
			}
			if (GameBaseData.singleton.gameLevel>=level)
			{
				jalriNor.Cs.Singleton<GameContext>.Instance.showratewin=false;
				RateUI.singleton.Open();
			}
		}
	}

	private int GetHighestScore()
	{
		// Game types not matched below yield 0.
		int highestScore=0;
		if (GameBaseData.singleton.curGame==GameType.Balloon_Darts)
		{
			highestScore=jalriNor.Cs.Singleton<GameContext>.Instance.bd_highest_score;
		}
		else if (GameBaseData.singleton.curGame==GameType.Basketball)
		{
			highestScore=jalriNor.Cs.Singleton<GameContext>.Instance.bm_highest_score;
		}
		else if (GameBaseData.singleton.curGame==GameType.Doll_Catcher)
		{
			highestScore=jalriNor.Cs.Singleton<GameContext>.Instance.tm_highest_level;
		}
		else if (GameBaseData.singleton.curGame==GameType.Frog_Leap)
		{
			highestScore=jalriNor.Cs.Singleton<GameContext>.Instance.fl_highest_score;
		}
		else if (GameBaseData.singleton.curGame==GameType.Going_Nuts)
		{
			highestScore=jalriNor.Cs.Singleton<GameContext>.Instance.gn_highest_score;
		}
		else if (GameBaseData.singleton.curGame==GameType.Roller_Ball)
		{
			highestScore=jalriNor.Cs.Singleton<GameContext>.Instance.sb_highest_score;
		}
		else if (GameBaseData.singleton.curGame==GameType.Shoot_Gallery)
		{
			highestScore=jalriNor.Cs.Singleton<GameContext>.Instance.cd_highest_score;
		}
		return highestScore;
	}


	// ****************Anim******************
	private void OpenAnimation()
	{
		// Every later stage starts hidden and is revealed by its own step; the score label is
		// hidden through alpha rather than deactivation.
		windowSprite.gameObject.SetActiveRecursively(true);
		titleSprite.gameObject.SetActiveRecursively(false);
		titleShineStar.gameObject.SetActiveRecursively(false);
		highestScorelabel.alpha=0;
		reward.gameObject.SetActiveRecursively(false);
		nextLevelBtn.gameObject.SetActiveRecursively(false);
		WindowAnim();
	}

	// p0 window and bg
	private void WindowAnim()
	{
		Utils.UIModel_bg(windowSprite,0.3f*Vector3.up,0.05f,0.1f,()=>
		                 {
			TitleAnim();
		});
	}

	// p1 title
	private void TitleAnim()
	{
		titleSprite.gameObject.SetActiveRecursively(true);
		Utils.UIModel_bg(titleSprite,0.1f*Vector3.up,0.4f,0.1f,()=>
		                 {
			ShineStarAnim();
		});
	}

	// p2 star
	private void ShineStarAnim()
	{	
		// Hides every Shine and Star first, then reveals stars 0, 1 and 2 in turn, so
		// titleShineStar needs at least three children.
		titleShineStar.gameObject.SetActiveRecursively(true);
		for (int i=0;i<titleShineStar.childCount;i++)
		{
			Transform temp=titleShineStar.GetChild(i);
			Transform shine=temp.FindChild("Shine");
			Transform star=temp.FindChild("Star");
			shine.gameObject.SetActiveRecursively(false);
			star.gameObject.SetActiveRecursively(false);
		}

		ShineStartSingle(0,()=>
        {
			ShineStartSingle(1,()=>
	        {
				ShineStartSingle(2,()=>
				{
					HighestScoreAnim();
				});
			});
		});
	}

	private void ShineStartSingle(int index,Action func)
	{
		Transform temp=titleShineStar.GetChild(index);
		Transform shine=temp.FindChild("Shine");
		Transform star=temp.FindChild("Star");
		shine.gameObject.SetActiveRecursively(true);
		// Adds 30 degrees every 0.16 s forever (loops -1, incremental); only DOKill in Close stops
		// it.
		shine.DOLocalRotate(30*Vector3.forward,0.16f).SetLoops(-1,LoopType.Incremental).SetUpdate(true);
		star.localScale=Vector3.one*0.5f;
		star.gameObject.SetActiveRecursively(true);
		// The next star waits for this 0.1 s pop from half to full scale, not for the endless
		// shine.
		star.DOScale(1f,0.1f).SetEase(Ease.OutQuad,4).SetUpdate(true).OnComplete(()=>
                    {
			if (func!=null)
			{
				func();
			}
		});
	}

	private void HighestScoreAnim()
	{
		// Doll_Catcher goes straight to the reward section without a score line.
		if (GameBaseData.singleton.curGame!=GameType.Doll_Catcher)
		{
			highestScorelabel.text="Highest Score: "+GetHighestScore();
			Utils.UIModel_context(highestScorelabel,0.5f,()=>
			        {
				RewardAnimLine();
			});
		}
		else
		{
			RewardAnimLine();
		}
	}

	private void RewardAnimLine()
	{
		reward.gameObject.SetActiveRecursively(true);
		for (int i=0;i<reward.childCount;i++)
		{
			reward.GetChild(i).gameObject.SetActiveRecursively(false);
		}
		// reward needs children named Left, Right, Title and Ticket, with a Label under Ticket.
		UISprite leftLine=reward.FindChild("Left").GetComponent<UISprite>();
		UISprite rightLine=reward.FindChild("Right").GetComponent<UISprite>();
		leftLine.gameObject.SetActiveRecursively(true);
		rightLine.gameObject.SetActiveRecursively(true);
		Utils.UIModel_context(leftLine,0.1f);
		Utils.UIModel_title(leftLine,0.1f*Vector3.left,0.1f);
		Utils.UIModel_context(rightLine,0.1f);
		// Both lines take the same 0.1 s in opposite directions; only the right line's completion
		// continues the chain.
		Utils.UIModel_title(rightLine,0.1f*Vector3.right,0.1f,()=>
        {
			RewardTitleAnim();
		});
	}

	private void RewardTitleAnim()
	{
		UILabel title=reward.FindChild("Title").GetComponent<UILabel>();
		title.gameObject.SetActiveRecursively(true);
		Utils.UIModel_btn(title,1.2f,0.1f,()=>
		                  {
			RewardTicketAnim();
		});
	}

	private void RewardTicketAnim()
	{
		UISprite ticket=reward.FindChild("Ticket").GetComponent<UISprite>();
		UILabel ticketCount=reward.FindChild("Ticket/Label").GetComponent<UILabel>();
		// For a rewardTicket of 5 this shows "+5".
		ticketCount.text="+"+GameBaseData.singleton.rewardTicket;
		ticket.gameObject.SetActiveRecursively(true);
		Utils.UIModel_btn(ticket,1.2f,0.1f,()=>
		                  {
			NextBtnAnim();
		});
	}

	private void NextBtnAnim()
	{
		nextLevelBtn.gameObject.SetActiveRecursively(true);
		UISprite sp=nextLevelBtn.GetComponent<UISprite>();
		Utils.UIModel_btn(sp,1.2f,0.1f,()=>
                  {
			// Runs only after the button has appeared, so the rating prompt and ads come at the
			// end of the sequence.
			ShowRateWin();
			GameBaseData.singleton.ShowAds();
			// 呼吸效果
			Utils.UIModel_btn_breathing(sp,null);
		});
	}
}
