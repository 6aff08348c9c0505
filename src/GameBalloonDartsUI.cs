/*
 * Balloon darts game screen that sets up the start window, the prop buttons and the success and
 * failure popup callbacks, then refreshes the HUD each frame while play is allowed. The popup
 * callbacks are assigned only after LoadUI finishes; they advance the level, reset to level 0 with
 * a score of zero, or grant a continue. Success and failure arrive as flags on GameBaseData, which
 * Update turns into popups.
 */
using UnityEngine;

public class GameBalloonDartsUI : GameBaseUI 
{
	public UILabel dartCountLabel;
	public Transform startPlayWin;
	public UIButton startPlayBtn;
	
	
	private BalloonDartsGameMain dartGameMain;
	/// <summary>
	/// Set in Awake, so it holds whichever instance woke most recently.
	/// </summary>
	private static GameBalloonDartsUI instance = null;
	public static GameBalloonDartsUI singlton
	{
		get{ return instance;}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		StartFirst();
		StartCoroutine(LoadUI(()=>{
			TUSingleton<SuccessfulUI>.singleton.nextBtnCallback = ()=>{
				ShowSuccessfulUI (false);
				GameBaseData.singleton.gameLevel++;
				LevelShow();
				dartGameMain.Play();
				ResetUI(true);
			};
			TUSingleton<FailedUI>.singleton.restartCallback = ()=>{
				ShowFailedUI (false);
				GameBaseData.singleton.gameLevel = 0;
				GameBaseData.singleton.score = 0;
				LevelShow();
				dartGameMain.Play();
				ResetUI(true);
			};
			
			// A continue adds 10 seconds and 3 darts. ShowTicket(-400) runs only for paid
			// continues, because the free tutorial continue calls this before the tutorial flag is
			// set.
			TUSingleton<FailedUI>.singleton.playOnCallback = ()=>{
				GameBaseData.singleton.gameTime += 10;
				GameBaseData.singleton.canPlay = true;
				dartGameMain.dartCount += 3;
				if(jalriNor.Cs.Singleton<GameContext>.Instance.relive_tutorial)
				{
					ShowTicket(-400);
				}
			};
		}));
		
		GameObject go = GameObject.Find("GameMain");
		dartGameMain = go.GetComponent<BalloonDartsGameMain>();
		
		// With the prop in stock a tap uses one; with none it calls AddProp for that prop.
		EventDelegate.Set(prop1Btn.onClick,()=>
		{
			if(GameBaseData.singleton.GetPropNum(PropType.Prop1).num > 0)
			{
				UseProp1 ();
			}
			else
			{
				AddProp(PropType.Prop1);
			}
		});
		
		EventDelegate.Set(prop2Btn.onClick,()=>
		{
			if(GameBaseData.singleton.GetPropNum(PropType.Prop2).num > 0)
			{
				UseProp2 ();
			}
			else
			{
				AddProp(PropType.Prop2);
			}
		});
		
		
		EventDelegate.Set(startPlayBtn.onClick,()=>{
			startPlayWin.gameObject.SetActiveRecursively(false);
			LevelShow();
			game.SetActiveRecursively(true);
			startPlayWin.gameObject.SetActiveRecursively(false);
			prop1CountLabel.enabled = false ;
			prop2CountLabel.enabled = false;
			dartGameMain.GameInit();
			dartGameMain.Play();
		});
		startPlayWin.FindChild ("Window/Title/Name").GetComponent<UILabel> ().color = TUSingleton<ColorHelper>.singleton.titleColor2;
		startPlayWin.gameObject.SetActiveRecursively(true);
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		PhoneBackBtnCB();
		if(GameBaseData.singleton.canPlay)
		{
			UpdateTextTap();
			ShowTargetScore();
			ShowNum(dartCountLabel,1,"X"+dartGameMain.dartCount,false);
			ShowProp1Num();
			ShowProp2Num();
		}

		ShowTime();
		ShowScore();
		if(GameBaseData.singleton.isShowSucceful)
		{
			// Each flag is cleared after its popup opens, so setting a flag once opens the popup
			// once.
			ShowSuccessfulUI(true);
			GameBaseData.singleton.isShowSucceful = false;
		}
		if(GameBaseData.singleton.isShowFailed)
		{
			ShowFailedUI(true);
			GameBaseData.singleton.isShowFailed = false;
		}
	}	
	
	void OnApplicationPause()
	{
		PhonePauseCB();
	}
	
	void UseProp1()
	{
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
		dartGameMain.dartCount += 3;
		StartCoroutine(CountDown(1,3));
		// Passes a change of -1, the same call DialogUI makes with a positive count to grant
		// props.
		GameBaseData.singleton.SetPropNum(PropType.Prop1, -1);
		TUSingleton<StarFlyManager>.singleton.Fly(5,prop1Btn.transform.position,dartCountLabel.transform.position,"Win_star");
		ShowNum(dartCountLabel,1,null,true);
	}
	
	void UseProp2()
	{
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
		dartGameMain.SetBlashDrat();
		StartCoroutine(CountDown(2,3));
		GameBaseData.singleton.SetPropNum(PropType.Prop2, -1);
	}
	
	public void StartShowFinger(float t)
	{
		// Starts the finger animation offset upward by 20 percent of the NGUI screen height.
		StartShowFingerAnimation(Vector3.up * Utils.GetNGUIScreenSize().y * 0.2f,t);
	}
}
