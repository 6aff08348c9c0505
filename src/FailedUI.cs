/*
 * Game-over popup for the mini-games that offers a paid continue, a restart or a quit. Open pauses
 * play with time scale 0 and runs a chained animation in which each step's completion callback
 * starts the next one: window, title, icon, description, the three buttons, then either the
 * tutorial finger or an ad, and finally the ticket count. The owning game screen supplies
 * playOnCallback, restartCallback and quitCallback, and SetButton must run to bind the buttons.
 * Close animates the window away, returns the object to the pool, restores time scale and then
 * runs the given action.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class FailedUI : TUSingleton<FailedUI> 
{
	
	/// <summary>
	/// Ticket price of one continue; SetButton also shows it on the play-on button.
	/// </summary>
	private const int playOnTicket = 400;
	public UISprite windowSprite;
	public UISprite titleSprite;
	public UISprite failedIconSprite;
	public UISprite ticketSprite;
	public UISprite fingerSprite;

	public UILabel playOnDescribeLabel;
	public UILabel playOnticketLabel;
	public UIButton playOnBtn;
	public UIButton restartBtn;
	public UIButton quitBtn;
	public UIButton playOnTutorialBtn;
	public Action playOnCallback;
	public Action restartCallback;
	public Action quitCallback;
	
	private GameObject shopUI;
	
	// Use this for initialization
	void Start () 
	{
		// Creates a shop instance from the pool with reset scale and rotation and keeps it hidden.
		this.shopUI = PoolManager.singleton.CreateEx(TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/ShopUI"));
		this.shopUI.transform.localScale = Vector3.one;
		this.shopUI.transform.rotation = Quaternion.identity;
		this.shopUI.SetActiveRecursively(false);
	}
	
	public void Open()
	{
		Debug.Log("FailUI Open!");
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_stage_lose);
		SetRewardText();
		gameObjectCached.SetActiveRecursively(true);
		FreshTicketPosition ();
		fingerSprite.parent.gameObject.SetActiveRecursively (false);
		// Time scale 0 freezes gameplay while the popup is up; Close sets it back to 1.
		Utils.SetTimeScale(0);
		OpenAnimation();
		DoodlePlatform.ShowFeatureview();
		Flurry.GameLevel(GameState.GAME_FAILED);
	}
	
	public void Close(Action func = null)
	{
		Debug.Log("FailUI Close!");
		Utils.UIModel_window_close(windowSprite.transform,()=>{
			PoolManager.singleton.DestroyEx(this.gameObjectCached);
			Utils.SetTimeScale(1);
			// Stops the breathing tween on the play-on button so it does not keep running on the
			// pooled object.
			playOnBtn.DOKill(false);
			if(func != null)
			{
				func();
			}
		});
		// Runs right away, before the close animation finishes.
		DoodlePlatform.HideFeatureview();
	}
	
	private void SetRewardText()
	{
		// Default text for any game with no case below.
		string playOnText = "Get 10 seconds to play on";
		if(GameBaseData.singleton.curGame == GameType.Roller_Ball)
		{
			playOnText = "Get 3 ball to play on";
		}
		else if(GameBaseData.singleton.curGame == GameType.Shoot_Gallery)
		{
			playOnText = "Get 5 seconds and 5 bullets to play on";
		}
		else if(GameBaseData.singleton.curGame == GameType.Doll_Catcher)
		{
			playOnText = "Get 3 claw to play on";
		}
		else if(GameBaseData.singleton.curGame == GameType.Balloon_Darts)
		{
			playOnText = "Get 10 seconds and 3 dart to play on";
		}
		playOnDescribeLabel.text = playOnText;
	}
	
	private void OpenAnimation()
	{
		windowSprite.transform.localScale = Vector3.one;
		windowSprite.gameObject.SetActiveRecursively(true);
		// Every child starts hidden, and each animation step below reveals its own element.
		for(int i = 0;i < windowSprite.transform.childCount;i++)
		{
			windowSprite.transform.GetChild(i).gameObject.SetActiveRecursively(false);
		}
		WindowAnim();
	}

	private void WindowAnim()
	{
		Utils.UIModel_bg(windowSprite, 0.3f * Vector3.up, 0.05f, 0.1f, TitleAnim);
	}
	
	private void TitleAnim()
	{
		titleSprite.gameObject.SetActiveRecursively(true);
		Utils.UIModel_title(titleSprite, 0.05f*Vector3.up, 0.1f, FailedIconAnim);
	}
	
	private void FailedIconAnim()
	{
		failedIconSprite.gameObject.SetActiveRecursively(true);
		Utils.UIModel_bg(failedIconSprite, 0.1f * Vector3.up, 0.4f, 0.1f, PlayOnDiscribeAnim);
	}
	
	private void PlayOnDiscribeAnim()
	{
		Utils.UIModel_context(playOnDescribeLabel,0.5f,PlayOnBtnAnim);
	}
	
	private void PlayOnBtnAnim()
	{
		playOnBtn.gameObject.SetActiveRecursively(true);									   
		Utils.UIModel_btn(playOnBtn.GetComponent<UISprite>(),1.2f,0.1f,()=>RestartBtnAnim());
	}
	
	private void RestartBtnAnim()
	{
		restartBtn.gameObject.SetActiveRecursively(true);
		Utils.UIModel_btn(restartBtn.GetComponent<UISprite>(),1.2f,0.1f,()=>QuitBtnAnim());
	}
	
	private void QuitBtnAnim()
	{
		quitBtn.gameObject.SetActiveRecursively(true);
		Utils.UIModel_btn(quitBtn.GetComponent<UISprite>(),1.2f,0.1f,()=>
                          {
			// Until the continue tutorial is done, a finger and a breathing tutorial button point
			// at play-on; after that an ad is shown and the normal play-on button breathes
			// instead.
			if(!jalriNor.Cs.Singleton<GameContext>.Instance.relive_tutorial)
			{
				fingerSprite.parent.gameObject.SetActiveRecursively(true);
				Utils.UIModel_btn_breathing(fingerSprite);
				Utils.UIModel_btn_breathing(playOnTutorialBtn.GetComponent<UISprite>());
				EventDelegate.Set(playOnTutorialBtn.onClick,()=>{
					fingerSprite.parent.gameObject.SetActiveRecursively(false);
					playOnTutorialBtn.DOKill(false);
					PlayOnBtnCB();
				});
			}
			else
			{
				GameBaseData.singleton.ShowAds();
				Utils.UIModel_btn_breathing(playOnBtn.GetComponent<UISprite>());
			}
			TicketAnim();
		});
	}
	
	private void TicketAnim()
	{
		ticketSprite.gameObject.SetActiveRecursively(true);
		Utils.UIModel_btn(ticketSprite,1.2f,0.1f,null);
	}
	
	private void PlayOnBtnCB()
	{
		int cost = playOnTicket;
		if(!jalriNor.Cs.Singleton<GameContext>.Instance.relive_tutorial)
		{
			// The first continue, taken through the tutorial, costs nothing.
			cost = 0;
		}
		if(jalriNor.Cs.Singleton<GameContext>.Instance.tickets >= cost)
		{
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
			jalriNor.Cs.Singleton<GameContext>.Instance.tickets -= cost;
			
			Flurry.TicketsConsume("GameRelive",cost);
			Flurry.GameLevel(GameState.GAME_PLAY_ON);
			
			// The tutorial flag is set only after playOnCallback runs, so the game's callback
			// still sees it as false on the free continue.
			Close(()=>{
				playOnCallback();
				if(!jalriNor.Cs.Singleton<GameContext>.Instance.relive_tutorial)
				{
					jalriNor.Cs.Singleton<GameContext>.Instance.relive_tutorial = true;
				}
			});
		}
		else
		{
			// After buying tickets the continue is retried; it closes the screen once it passes
			// the ticket check.
			TUSingleton<ShopUI>.singleton.buySuccessfulCallback = PlayOnBtnCB;
			TUSingleton<ShopUI>.singleton.closeCallback = ()=>{
				DoodlePlatform.ShowFeatureview();
			};
			
			DoodlePlatform.HideFeatureview();
			Flurry.TicketsPurchasedFrom("GameRelive");
			
			TUSingleton<ShopUI>.singleton.Open();
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_window);
		}
	}
	
	public void SetButton()
	{
		EventDelegate.Set(playOnBtn.onClick,()=>{
			PlayOnBtnCB();
		});
		
		EventDelegate.Set(restartBtn.onClick,()=>{
			Flurry.GameLevel(GameState.GAME_RESTART);
			
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
			Close(restartCallback);
		});
		
		EventDelegate.Set(quitBtn.onClick,()=>{
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
			// Restart hands its callback to Close, which null-checks it; quit checks its own
			// callback here.
			if(quitCallback != null)
			{
				quitCallback();
			}
			PoolManager.singleton.DestroyEx(this.gameObjectCached);			
			TUSingleton<GameSceneManager>.singleton.EnterSelectGame();
		});
		playOnticketLabel.text = "X" + playOnTicket;
		titleSprite.transform.FindChild("Label").GetComponent<UILabel> ().color = TUSingleton<ColorHelper>.singleton.titleColor;
	}
	
	void FreshTicketPosition()
	{
		int digits = 0;
		int width = 13;
		int allTickets = jalriNor.Cs.Singleton<GameContext>.Instance.tickets;
		// Zero is counted as one digit for layout.
		if(allTickets == 0)
		{
			digits = 1;
		}
		else
		{
			digits = Utils.GetIntNum(allTickets);
		}
		UILabel label = ticketSprite.transform.FindChild("Label").GetComponent<UILabel>();
		// Moves the label left by 13 units per digit on top of a 14-unit base: 0 tickets gives
		// -27, and a count GetIntNum reports as 4 digits gives -66.
		label.leftAnchor.absolute = -14 - digits * width;
		label.text = " "+jalriNor.Cs.Singleton<GameContext>.Instance.tickets;
	}
}
