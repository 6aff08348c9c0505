/*
 * Shared in-game HUD logic for the mini-games. A subclass calls StartFirst to cache the
 * prop-button widgets and seed the animated counters, runs LoadUI as a coroutine to pool the
 * pause, result, shop and rate dialogs, then calls the Show methods every frame. Score and time
 * labels don't jump to new values: NumBeat walks a stored display value toward the live value in
 * GameBaseData, one pulse tween at a time. Buying a prop spends tickets from GameContext and plays
 * the ticket banner, whose slide-out and return are coordinated through isPlayOver and waitTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class GameBaseUI : BaseUI {

	public UILabel scoreLabel;
	public UILabel targetScoreLabel;
	public UILabel timeLabel;
	public UISprite timeProgressBar;
	public UISprite timeFrame;
	public UIButton pauseBtn;
	public UIButton prop1Btn;
	public UIButton prop2Btn;
	public GameObject game;
	public Transform frozenEffect;
	public Transform ticket;
	[HideInInspector]public UISprite prop1Sprite;
	[HideInInspector]public UISprite prop2Sprite;
	[HideInInspector]public UILabel prop1NumLabel;
	[HideInInspector]public UILabel prop1CountLabel;
	[HideInInspector]public UILabel prop2NumLabel;
	[HideInInspector]public UILabel prop2CountLabel;
	public UILabel levelLabel;

	private UISprite prop1Aperture;
	private UISprite prop2Aperture;

	//这里以下没有使用到按钮点击事件了。改动了界面的加载方式
	private GameObject failedUI;
	private GameObject successfulUI;
	private GameObject pauseUI;
	private GameObject shopUI;
	private GameObject rateUI;
	/// <summary>
	/// Real-time stamp of the latest ShowTicket call. DelayDoing measures its hold from here, so
	/// each new ticket change restarts the two-second wait.
	/// </summary>
	private float waitTime;

	
	/// <summary>
	/// Design position captured in StartFirst. LevelShow returns the label here before each run, so
	/// a level banner restarted mid-flight doesn't start from a displaced spot.
	/// </summary>
	Vector3 levelLabelInitLocalPos;

	/// <summary>
	/// Display state per animated counter, keyed "score" and "addTime". Both keys are added in
	/// StartFirst and read without a key check in ResetUI and NumBeat.
	/// </summary>
	Dictionary<string, NumBeatData> numDataDic = new Dictionary<string, NumBeatData>();
	/// <summary>
	/// num is the value on screen. isNotNext blocks further steps while a pulse tween runs. isReset
	/// false makes the next NumBeat snap straight to its target instead of counting.
	/// </summary>
	public class NumBeatData {

		public int num = 0;
		public bool isNotNext = false;
		public bool isReset = false;

		public void Reset() {

			num = 0;
			isNotNext = false;
			isReset = false;
		}
	}
	
	/// <summary>
	/// True while the ticket banner is idle. It is cleared during the slide-out, hold and return,
	/// so overlapping ShowTicket calls only update the text and width.
	/// </summary>
	bool isPlayOver = true;
	
	/// <summary>
	/// Must run once before ResetUI or the Show methods. Calling it a second time throws, because
	/// Dictionary.Add rejects keys already present. Each prop button is expected to have children
	/// at Num/Label, Label and Aperture.
	/// </summary>
	protected void StartFirst() {

		numDataDic.Add ("score", new NumBeatData ());
		numDataDic.Add ("addTime", new NumBeatData ());

		FingerAnimationInit ();

		if (prop1Btn) {
			prop1Sprite = prop1Btn.GetComponent<UISprite> ();
			prop1Sprite.spriteName = GameBaseData.singleton.GetPropNum (PropType.Prop1).iconName;
			prop1NumLabel = prop1Btn.transform.FindChild ("Num/Label").GetComponent<UILabel> ();
			prop1CountLabel = prop1Btn.transform.FindChild ("Label").GetComponent<UILabel>();
			prop1Aperture = prop1Btn.transform.FindChild ("Aperture").GetComponent<UISprite> ();
		}

		if (prop2Btn) {
			prop2Sprite = prop2Btn.GetComponent<UISprite> ();
			prop2Sprite.spriteName = GameBaseData.singleton.GetPropNum (PropType.Prop2).iconName;
			prop2NumLabel = prop2Btn.transform.FindChild ("Num/Label").GetComponent<UILabel> ();
			prop2CountLabel = prop2Btn.transform.FindChild ("Label").GetComponent<UILabel>();
			prop2Aperture = prop2Btn.transform.FindChild ("Aperture").GetComponent<UISprite> ();
		}

		EventDelegate.Set (pauseBtn.onClick, () => {

			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
			ShowPauseUI (true);
		});
		
		// Recorded before any LevelShow tween moves the label.
		levelLabelInitLocalPos = levelLabel.transform.localPosition;
	}

	protected IEnumerator LoadUI(System.Action func) {

		string[] paths = {

			"PauseUI",
			"SuccessfulUI",
			"FailedUI",
			"ShopUI",
			"RateUI"
		};
		
		for(int i=0;i<paths.Length;i++)	{
			
			ResourcesManager rm = TUSingleton<ResourcesManager>.singleton;
			GameObject pre = rm.Load<GameObject>("UI/"+paths[i]);			

			// Yielding a plain object resumes on the next frame, so the dialogs are created one
			// per frame.
			yield return pre;

			// Each dialog is created inactive with neutral scale and rotation; the dialog
			// singletons open it later.
			GameObject ui = PoolManager.singleton.CreateEx(pre);
			ui.transform.localScale = Vector3.one;
			ui.transform.rotation = Quaternion.identity;
			ui.SetActiveRecursively(false);
			
			if(paths[i].Equals("PauseUI")) {
				pauseUI = ui;
				TUSingleton<PauseUI>.singleton.SetButton();
				// A pooled dialog keeps the last game's callbacks; func sets this game's own.
				TUSingleton<PauseUI>.singleton.quitBtnCallback = null;
			}else if(paths[i].Equals("SuccessfulUI")) {
				successfulUI = ui;
				TUSingleton<SuccessfulUI>.singleton.SetButton();
			}else if(paths[i].Equals("FailedUI")) {
				failedUI = ui;
				TUSingleton<FailedUI>.singleton.SetButton();
				TUSingleton<FailedUI>.singleton.restartCallback = null;
			}else if(paths[i].Equals("ShopUI")) {
				shopUI = ui;
			}else if(paths[i].Equals("RateUI")) {
				rateUI = ui;
			}
		}

		// Runs only after every dialog exists and its stale callbacks are cleared, so callbacks
		// assigned by func are not wiped.
		if(func != null)
			func();
	}

	/// <summary>
	/// Polled each frame. On Android the Escape key pauses the game only when no dialog or
	/// transition mask is showing. Otherwise, if a full-screen ad is up, the key hides ads and
	/// leaves any open dialog alone.
	/// </summary>
	protected void PhoneBackBtnCB() {

		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown (KeyCode.Escape)) {

			if(!TUSingleton<ShopUI>.singleton.gameObjectCached.active
			   && !TUSingleton<PauseUI>.singleton.gameObjectCached.active
			   && !TUSingleton<FailedUI>.singleton.gameObjectCached.active
			   && !TUSingleton<SuccessfulUI>.singleton.gameObjectCached.active
			   && !TUSingleton<RateUI>.singleton.gameObjectCached.active
			   && !MaskTransfer.singleton.gameObjectCached.active) {

				ShowPauseUI(true);
				
			}else if(DoodlePlatform.IsFullScreenShowing() 
			   || DoodlePlatform.IsFullScreenSmallIsShowing()) {

				DoodlePlatform.HideAds();
			} 
		}
	}

	/// <summary>
	/// Opens the pause dialog on app pause unless a dialog, full-screen ad or transition mask is
	/// already showing.
	/// </summary>
	protected void PhonePauseCB() {

		if (!TUSingleton<ShopUI>.singleton.gameObjectCached.active
			&& !TUSingleton<PauseUI>.singleton.gameObjectCached.active
			&& !TUSingleton<FailedUI>.singleton.gameObjectCached.active
			&& !TUSingleton<SuccessfulUI>.singleton.gameObjectCached.active
			&& !TUSingleton<RateUI>.singleton.gameObjectCached.active
			&& !DoodlePlatform.IsFullScreenShowing ()
			&& !MaskTransfer.singleton.gameObjectCached.active) {
			
			ShowPauseUI (true);
		}
	}

	/// <summary>
	/// Returns both counters to the snap state, so the next ShowScore and ShowTime show the new
	/// round's values at once instead of counting from the old ones. It also hides the freeze
	/// visuals and ends any prop cooldown display.
	/// </summary>
	protected void ResetUI(bool isStopFinger = true) {

		numDataDic ["score"].Reset ();
		numDataDic ["addTime"].Reset ();

		if (frozenEffect) {

			frozenEffect.gameObject.SetActiveRecursively (false);
			timeFrame.gameObject.SetActiveRecursively (false);
		}

		prop1Btn.isEnabled = true;
		prop1CountLabel.enabled = false;
		
		prop2Btn.isEnabled = true;
		prop2CountLabel.enabled = false;

		if(isStopFinger)
        	StopShowFinger();
	}

	protected void ShowPauseUI(bool isShow) {

		if (isShow) {
			TUSingleton<PauseUI>.singleton.Open();

		} else {

			TUSingleton<PauseUI>.singleton.Close();
		}
	}

	/// <summary>
	/// Opening the result dialog also increments gamePlayCount, so each win shown counts one game.
	/// Closing passes no callback.
	/// </summary>
	protected void ShowSuccessfulUI(bool isShow) {

		if (isShow) {
			
			TUSingleton<SuccessfulUI>.singleton.Open ();
			++GameBaseData.singleton.gamePlayCount;

		} else
			
			TUSingleton<SuccessfulUI>.singleton.Close (null);
	}

	/// <summary>
	/// Mirrors ShowSuccessfulUI for the failure dialog, including the gamePlayCount increment on
	/// open.
	/// </summary>
	protected void ShowFailedUI(bool isShow) {
		
		if (isShow) {
			
			TUSingleton<FailedUI>.singleton.Open();
			++GameBaseData.singleton.gamePlayCount;

		} else
			
			TUSingleton<FailedUI>.singleton.Close(null);
	}

	protected void ShowScore() {
		
		if (scoreLabel && scoreLabel.gameObject.active && numDataDic.ContainsKey("score")) {
			
			// Step 2 makes the score close half the remaining gap per pulse, and each pulse takes
			// 0.04 s up and 0.04 s back.
			NumBeat(scoreLabel, GameBaseData.singleton.score, "score", 0.04f, 2);
			scoreLabel.text = numDataDic ["score"].num.ToString ();
		}
	}
	
	/// <summary>
	/// Moves the stored display value one step toward targetNum and pulses the label to double
	/// size; no further step is taken until that pulse finishes. With a positive step the jump is
	/// the gap divided by step, truncated; otherwise it is one unit toward the target. A gap no
	/// larger than the absolute step is closed at once, which with step 0 never happens. Example
	/// with step 2, showing 10 and target 31: 10, 20, 25, 28, 29, 31.
	/// </summary>
	void NumBeat(UILabel label, int targetNum, string key, float t, int step) {
			
		// The first call after a reset only adopts the target, so a new round starts showing its
		// true value.
		if (!numDataDic [key].isReset) {

			numDataDic[key].num = targetNum;
			numDataDic[key].isReset = true;
			return;
		} 
		
		if (targetNum != numDataDic[key].num && !numDataDic[key].isNotNext) {
			
			int needAdd = targetNum - numDataDic[key].num;
			
			if(Mathf.Abs(needAdd) <= Mathf.Abs(step)) 
				numDataDic[key].num += needAdd;
			else {

				if(step > 0)
					numDataDic[key].num += needAdd/step;
				else
					numDataDic[key].num += Mathf.Abs(needAdd)/needAdd;

				// SetUpdate(true) runs the pulse on unscaled time, so counting continues while
				// time scale is 0.
				label.transform.DOScale (2, t).SetLoops (2, LoopType.Yoyo).SetEase(Ease.InQuad).SetUpdate (true)
					.OnComplete(()=> numDataDic[key].isNotNext = false);
				
				numDataDic[key].isNotNext = true;
			}
		}
	}

	/// <summary>
	/// Restarts the label at labelSize scale. With the effect on, it pulses the label to 1.5 times
	/// that size over 0.3 s and back. str is applied only when the effect is off.
	/// </summary>
	protected void ShowNum(UILabel label, float labelSize=1, string str=null, bool isShowEffect=true)
	{
		if (label) {
			
			label.DOKill(false);
			
			label.transform.localScale = Vector3.one*labelSize;
			
			if(isShowEffect)
				label.transform.DOScale (1.5f*labelSize,0.3f).SetEase (Ease.OutQuad).SetUpdate(true).SetLoops (2, LoopType.Yoyo);
			else
				label.text = str;
		}
	}

	protected void ShowTargetScore() {

		if(targetScoreLabel) {
			
			targetScoreLabel.text = GameBaseData.singleton.targetScore.ToString();
		}
	}

	protected void ShowProp1Num() {

		if (prop1NumLabel) {

			int num = GameBaseData.singleton.GetPropNum(PropType.Prop1).num;
			Color color=TUSingleton<ColorHelper>.singleton.gamePropNumColor_normal;

			// Zero or less uses the min colour, 999 or more the max colour, and anything between
			// the normal colour.
			if(num <= 0)
				color=TUSingleton<ColorHelper>.singleton.gamePropNumColor_min;
			else if(num >= 999)
				color=TUSingleton<ColorHelper>.singleton.gamePropNumColor_max;

			prop1NumLabel.color=color;
			prop1NumLabel.text = num.ToString ();
		}
	}

	protected void ShowProp2Num() {

		if (prop2NumLabel) {
			
			int num = GameBaseData.singleton.GetPropNum(PropType.Prop2).num;
			Color color=TUSingleton<ColorHelper>.singleton.gamePropNumColor_normal;
			
			if(num <= 0)
				color=TUSingleton<ColorHelper>.singleton.gamePropNumColor_min;
			else if(num >= 999)
				color=TUSingleton<ColorHelper>.singleton.gamePropNumColor_max;
			
			prop2NumLabel.color=color;
			prop2NumLabel.text = GameBaseData.singleton.GetPropNum(PropType.Prop2).num.ToString ();
		}
	}

	protected void ShowTime() {

		if (timeLabel && timeLabel.gameObject.active && timeProgressBar && numDataDic.ContainsKey("addTime")) {
			
			// Based on the displayed value rather than the live one, so the bar follows the
			// counting label.
			float timeLeftRatio = numDataDic["addTime"].num / GameBaseData.singleton.gameTimeMax;
			string spriteName = string.Empty;
			
			// Below 0.3 the bar is red, below 0.65 yellow, else green; a ratio of 0.5 falls to
			// yellow.
			if (timeLeftRatio < 0.3f)
				spriteName = "Timeline_red";
			else if(timeLeftRatio < 0.65f)
				spriteName = "Timeline_yellow";
			else
				spriteName = "Timeline_green";

			// Assigned only when the colour band changes.
			if(!timeProgressBar.spriteName.Equals(spriteName))
				timeProgressBar.spriteName = spriteName;

			timeProgressBar.fillAmount = timeLeftRatio;
			
			// In the last five seconds the count moves by one per slower 0.2 s pulse and turns
			// red. Otherwise it moves by one per 0.05 s pulse, so a large time bonus still counts
			// quickly.
			if (GameBaseData.singleton.gameTime <= 5) {
				
				NumBeat(timeLabel, (int)GameBaseData.singleton.gameTime, "addTime", 0.2f, 0);
				timeLabel.color = Color.red;

			} else {

				NumBeat(timeLabel, (int)GameBaseData.singleton.gameTime, "addTime", 0.05f, -1);
				timeLabel.color = Color.white;
			}

			timeLabel.text = Utils.CoverTimeMMSS (numDataDic ["addTime"].num);

		}
	}

	/// <summary>
	/// Shows a cooldown for prop button index 1 or 2. The button is disabled and its label counts
	/// down once a second, so count 3 shows 3, 2, 1, and then the button is re-enabled.
	/// WaitForSeconds follows Time.timeScale, so the cooldown halts while time is scaled to 0.
	/// </summary>
	protected IEnumerator CountDown(int index, int count) {

		if (index == 1) {
			
			prop1Btn.isEnabled = false;
			prop1CountLabel.enabled = true;
		} else if (index == 2) {
			
			prop2Btn.isEnabled = false;
			prop2CountLabel.enabled = true;
		}
		
		while (count > 0) {


			if (index == 1) {
				
				prop1CountLabel.text = count.ToString ();
			} else if (index == 2) {
				
				prop2CountLabel.text = count.ToString ();
			}

			--count;

			yield return new WaitForSeconds(1);
		}


		if (index == 1) {
			
			prop1Btn.isEnabled = true;
			prop1CountLabel.enabled = false;
		} else if (index == 2) {
			
			prop2Btn.isEnabled = true;
			prop2CountLabel.enabled = false;
		}
		
	}

	/// <summary>
	/// Shows LEVEL with the zero-based gameLevel plus one, so level 0 reads LEVEL 1. The label
	/// moves up, holds for a 0.5 s Z-scale yoyo each way, moves back, and then func is called.
	/// Killing earlier tweens and restoring levelLabelInitLocalPos lets a new call replace a
	/// running one.
	/// </summary>
	protected void LevelShow(System.Action func = null) {

		if (!levelLabel)
			return;

		levelLabel.transform.DOKill (false);
		levelLabel.text = "LEVEL " + (GameBaseData.singleton.gameLevel + 1);
		// Anchor cleared so NGUI doesn't pull the label back while its position is tweened.
		levelLabel.SetAnchor ((Transform)null);
		levelLabel.transform.localPosition = levelLabelInitLocalPos;

		Vector3 origLocalPos = levelLabel.transform.localPosition;
		// The rise is half the sum of screen height and label height; a 1280-unit screen and a
		// 100-unit label give 690 units up.
		Vector3 endPos = origLocalPos + Vector3.up * 0.5f * (Utils.GetNGUIScreenSize().y + Utils.GetNGUIWidgetSize(levelLabel).y);

		levelLabel.transform.DOLocalMove(endPos, 1).SetEase(Ease.InOutQuint).OnComplete(() => {
			
			levelLabel.transform.DOScaleZ(1.1f,0.5f).SetLoops(2 ,LoopType.Yoyo)
				.OnComplete(()=>{

				levelLabel.transform.DOLocalMove(origLocalPos, 1).SetEase(Ease.InOutQuint)
					.OnComplete(()=>{
					
					if(func != null)
						func();

				});
			});
		});

	}

	/// <summary>
	/// Buys one prop with tickets, but only while play is active. When tickets run short, the game
	/// freezes at time scale 0 and the shop opens; its close callback restores time scale 1.
	/// Otherwise the price is deducted and logged, one prop is added, and the ticket banner and
	/// button aperture animate.
	/// </summary>
	protected void AddProp(PropType type) {

		if (!GameBaseData.singleton.canPlay)
			return;

		int price =GameBaseData.singleton.GetPropNum (type).unit_price;
		string propName = Flurry.propStr [GameBaseData.singleton.curGame] [type];

		//No Enough Ticket
		if (GameContext.Instance.tickets < price) {

			Flurry.TicketsPurchasedFrom (propName);
			UnityTUSingleton<SoundController>.singleton.Play (SoundType.fx_window);
			Utils.SetTimeScale (0);
			TUSingleton<ShopUI>.singleton.closeCallback =  ()=>{
				
				Utils.SetTimeScale(1);
			};

			TUSingleton<ShopUI>.singleton.Open();
			return;
		}
		
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_use_tickets);
		GameContext.Instance.tickets -= price;
		Flurry.TicketsConsume (propName, price);
		Flurry.BuyProp (true, type, 0);

		GameBaseData.singleton.SetPropNum (type, 1);
		
		// Passed negative so the banner shows the balance before the purchase followed by the
		// amount spent.
		ShowTicket (-price);
		if(type == PropType.Prop1) {
			
			PropApertureAnimation(prop1Aperture);
		}
		
		if(type == PropType.Prop2) {

			PropApertureAnimation(prop2Aperture);
		}

	}

	/// <summary>
	/// Flashes the aperture with a 0.2 s alpha fade-in plus ten incremental 36-degree turns of 0.2
	/// s each, one full turn in 2 s on unscaled time. After that, the sprite and its alpha tween
	/// are switched off.
	/// </summary>
	void PropApertureAnimation(UISprite sp) {

		sp.enabled = true;
		sp.transform.rotation = Quaternion.identity;
		TweenAlpha ta = sp.GetComponent<TweenAlpha> ();
		ta.duration = 0.2f;
		ta.ResetToBeginning ();
		ta.PlayForward ();
		sp.transform.DORotate (Vector3.forward * 36, 0.2f, RotateMode.FastBeyond360).SetEase (Ease.Flash)
			.SetLoops (10, LoopType.Incremental).SetUpdate (true).OnComplete(() => {
			sp.enabled = false;
			ta.enabled = false;
		});
	}

	/// <summary>
	/// Waits in real time, not scaled time, until stayTime seconds have passed since waitTime.
	/// Because ShowTicket refreshes waitTime, every call during the hold pushes func further out.
	/// </summary>
	IEnumerator DelayDoing(float stayTime, System.Action func) {
		
		while(Time.realtimeSinceStartup - waitTime < stayTime) 
			yield return new WaitForEndOfFrame();
		
		if(func != null)
			func();
	}

	/// <summary>
	/// Plays forward for half of time and then in reverse, so the effect lasts time seconds in
	/// total. EventDelegate.Set replaces any earlier finish handler.
	/// </summary>
	protected void ShowTweenEffect(UITweener t, float time) {

		t.duration = time*0.5f;
		t.PlayForward();
		EventDelegate.Set(t.onFinished, () => {

			t.PlayReverse();
		});
	}

	/// <summary>
	/// Keeps the frame visible and isShowfrozenTime set for time scaled seconds; UseProp2 checks
	/// that flag to block a second freeze.
	/// </summary>
	IEnumerator DelayFrozenTime(float time) {

		timeFrame.gameObject.SetActiveRecursively (true);
		GameBaseData.singleton.isShowfrozenTime = true;
		yield return new WaitForSeconds (time);
		timeFrame.gameObject.SetActiveRecursively (false);
		GameBaseData.singleton.isShowfrozenTime = false;
	}

	//显示冰冻效果
	public void ShowFrozenTimeEffect(float time) {
		
		TweenAlpha ta= frozenEffect.FindChild("Main").GetComponent<TweenAlpha>();
		TweenAlpha tip = frozenEffect.FindChild ("Tip").GetComponent<TweenAlpha> ();

		// Started by name so a freeze still pending from a restarted round cannot end this one.
		StopCoroutine("DelayFrozenTime");
		StartCoroutine("DelayFrozenTime", time);
		frozenEffect.gameObject.SetActiveRecursively (true);
		// Main fades over the whole freeze, while Tip fades over 2 seconds.
		ShowTweenEffect(ta, time);
		ShowTweenEffect(tip, 2);
		
	}

	/// <summary>
	/// Shows a ticket change of num in a banner that slides in toward the left edge. It holds for
	/// two real seconds after the last call, then slides back and re-anchors. Width and anchors are
	/// recomputed on every call, even while a slide is running.
	/// </summary>
	public void ShowTicket(int num)
	{
		
		if (ticket == null)
			return;
		
		waitTime = Time.realtimeSinceStartup;
		
		UISprite ticketWidget = ticket.GetComponent<UISprite> ();
		UISprite bgWidget = ticket.FindChild ("Bg").GetComponent<UISprite> ();
		UILabel textWidget = ticket.FindChild ("Text").GetComponent<UILabel> ();
		
		int origBgWidth = 13;
		// The background grows 13 units per count; GetIntNum results of 3 and 3 give (3 + 3 + 1) ×
		// 13 = 91.
		int bgWidth = ((Utils.GetIntNum (GameContext.Instance.tickets) + Utils.GetIntNum(num) + 1)) * origBgWidth;
		// The target lies 15 units inside the left screen edge. The return position is the current
		// x shifted left by bgWidth.
		float targeHPosX = -Utils.GetNGUIScreenSize ().x * 0.5f + 15;
		float orginPosX = ticket.localPosition.x - bgWidth;
		
		ticketWidget.leftAnchor.absolute = -85 - bgWidth;
		ticketWidget.rightAnchor.absolute = -27 - bgWidth;
		bgWidget.rightAnchor.absolute = 27 + bgWidth;
		textWidget.rightAnchor.absolute = 15 + bgWidth;
		
		if (isPlayOver) {
			
			isPlayOver = false;
			// Detached during the slide so anchors don't override the tween, then reattached to
			// the parent when it ends.
			ticketWidget.SetAnchor((Transform)null);
			
			ticket.DOLocalMoveX (targeHPosX, 0.5f).SetEase (Ease.OutBack).SetUpdate (true).OnComplete (() => {
				
				StartCoroutine (DelayDoing (2, () => {
					
					ticket.DOLocalMoveX (orginPosX, 0.5f).SetEase (Ease.OutBack).SetUpdate (true).OnComplete (() => {
						
						ticketWidget.SetAnchor (ticketWidget.transform.parent);
						
						isPlayOver = true;
					});
				}));
			});
		}
		
		//Num Change
		string addStr = num.ToString ();
		if (num > 0)
			addStr = "+" + addStr;
		
		// When tickets already holds the new balance, as after AddProp, subtracting num shows the
		// old balance. For example, 900 left after spending 100 reads 1000 followed by -100 inside
		// NGUI green colour markup.
		textWidget.text = (GameContext.Instance.tickets - num).ToString () + "[00FF00]" + addStr + "[-]";
	}
}
