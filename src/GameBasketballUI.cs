/*
 * Drives the basketball game's HUD on top of GameBaseUI. Start initialises the shared widgets,
 * pools the dialogs and assigns their next, restart and play-on callbacks, wires the prop buttons
 * and starts BasketballGameMain. Update then polls flags set by the game logic and GameBaseData
 * each frame. It turns them into the last-ball animation and the result dialogs, clearing each
 * flag after it is handled.
 */
using UnityEngine;
using DG.Tweening;

public class GameBasketballUI : GameBaseUI {

	public UISprite lastBallSprite;		//球飞出去时的图片动画

	#region Controller 
	BasketballGameMain ballGameMain;	//游戏LOGIC类

	private static GameBasketballUI instance;
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static GameBasketballUI singlton { get { return instance; } }

	private void Awake() {

		instance = this;
	}

	#endregion

	// Use this for initialization
	void Start () {

		StartFirst();

		// The callbacks are assigned inside the load callback because LoadUI clears stale ones
		// just before calling it.
		StartCoroutine(LoadUI(() => {

			//Success
			TUSingleton<SuccessfulUI>.singleton.nextBtnCallback = () => {

				// Next level keeps the score, while restart below zeroes score and level. Both
				// reset the UI only after the terrain reset finishes.
				GameBaseData.singleton.gameLevel++;
				LevelShow(null);
				ballGameMain.ResetTerrain(() => { 
					ResetUI(true); 
				});
			};

			//Failed
			TUSingleton<FailedUI>.singleton.restartCallback = () => {

				ShowFailedUI(false);
				GameBaseData.singleton.score = 0;
				GameBaseData.singleton.gameLevel = 0;
				LevelShow(null);
				ballGameMain.ResetTerrain(()=>{
					ResetUI(true);
				});
			};
			TUSingleton<FailedUI>.singleton.playOnCallback = () => {

				// Continuing after a loss adds ten seconds and spawns a new ball.
				GameBaseData.singleton.gameTime += 10;
				GameBaseData.singleton.canPlay = true;
				ballGameMain.hasGetResult = false;
				ballGameMain.CreateBall();
				if (GameContext.Instance.relive_tutorial)
					ShowTicket(-400);

			};

		}));

		GameObject gameMain = GameObject.Find ("GameMain");
		ballGameMain = gameMain.GetComponent<BasketballGameMain> ();

		// A prop in stock is used; with none in stock, the click tries to buy one.
		EventDelegate.Set (prop1Btn.onClick, () => {

			if(GameBaseData.singleton.GetPropNum(PropType.Prop1).num > 0)
				UseProp1();
			else
				AddProp(PropType.Prop1);
		});
		EventDelegate.Set (prop2Btn.onClick, () => {

			if(GameBaseData.singleton.GetPropNum(PropType.Prop2).num > 0)
				UseProp2();
			else
				AddProp(PropType.Prop2);
		});

		LevelShow (null);
		game.SetActiveRecursively(true);

		timeFrame.gameObject.SetActiveRecursively (false);
		prop1CountLabel.enabled = false;
		prop2CountLabel.enabled = false;

		ballGameMain.GameInit ();
		ballGameMain.Play ();

	}
	
	// Update is called once per frame
	void Update () {

		PhoneBackBtnCB ();

		if (GameBaseData.singleton.canPlay) {

            UpdateFingerSwipe();
			ShowTargetScore ();
			ShowProp1Num ();
			ShowProp2Num ();
			//显示 LastBall 图片动画
			if (ballGameMain.isShowFire) {
				ballGameMain.isShowFire = false;
				if(lastBallSprite)
				{
					float animationSeconds = 2;
					lastBallSprite.gameObject.SetActiveRecursively(true);
					lastBallSprite.alpha = 0;
					lastBallSprite.transform.localScale = Vector3.one;
					
					DOTween.ToAlpha(()=>lastBallSprite.color,s=>lastBallSprite.color=s,1,animationSeconds*0.5f).SetLoops(2,LoopType.Yoyo);
		            lastBallSprite.transform.DOScale(1.5f,animationSeconds*0.5f).SetLoops (2,LoopType.Yoyo).OnComplete(()=>ballGameMain.FireLastBall());					
				}
			}
		}

		// Score and time refresh even after play stops, so the counters finish animating.
		ShowScore ();
		ShowTime ();
		// Each result flag opens its dialog once and stops play.
		if (GameBaseData.singleton.isShowFailed) {
			
			ShowFailedUI(true);
			GameBaseData.singleton.canPlay = false;
			GameBaseData.singleton.isShowFailed = false;
		}

		if (GameBaseData.singleton.isShowSucceful) {

			ShowSuccessfulUI (true);
			GameBaseData.singleton.canPlay = false;
			GameBaseData.singleton.isShowSucceful = false;
		}
	}
	
	void OnApplicationPause() {

		PhonePauseCB ();
	}

	/// <summary>
	/// Ignored while a bouquet is active. Otherwise it spends one prop and locks the button for a
	/// 3-second cooldown.
	/// </summary>
	void UseProp1() {

		if (!ballGameMain.isShowBouquet) {

			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);

			ballGameMain.isShowBouquet = true;
			ballGameMain.Bouquetball ();
			StartCoroutine (CountDown (1, 3));

			GameBaseData.singleton.SetPropNum(PropType.Prop1,-1);
		}
	}

	/// <summary>
	/// Ignored while a freeze runs; the freeze and the button cooldown both last 10 seconds.
	/// </summary>
	void UseProp2() {

		if (!GameBaseData.singleton.isShowfrozenTime) {

			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);

			ShowFrozenTimeEffect(10f);
			StartCoroutine (CountDown (2, 10));

			GameBaseData.singleton.SetPropNum(PropType.Prop2,-1);
		}
	}

	void DelayLastball(UITweener t, float time) {

		t.transform.DOScaleZ(1.1f, time*0.5f).SetLoops(2 ,LoopType.Yoyo).SetUpdate(true)
			.OnComplete(()=>{

			t.ResetToBeginning ();
			t.gameObject.SetActiveRecursively(false);
		});
	}

	public void StartShowFinger(float time) {

		// The offset passed is 30 percent of the screen height, pointing upward.
		StartShowFingerAnimation (Utils.GetNGUIScreenSize().y * 0.3f * Vector3.up, time);
	}
}
