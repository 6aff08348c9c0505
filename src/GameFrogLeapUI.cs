/*
 * Runs the frog leap HUD on top of the FrogLeapGameMain found on "GameMain". While play is
 * allowed, Update refreshes tap text, target score and prop counts, plus the power bar when the
 * game main flags it. Time and score refresh every frame regardless, and the isShowSucceful and
 * isShowFailed flags open their dialogs. Start wires the next, restart and play-on callbacks, the
 * two prop buttons and the start button, which calls GameInit and then Play. PauseTimeEffect shows
 * a five-step countdown label.
 */
using DG.Tweening;
using UnityEngine;

public class GameFrogLeapUI : GameBaseUI
{
	private const int pauseTimeDefault = 5;

	public UISprite powerBar;

	public UISprite goldHand;

	public Transform startPlayWin;

	public UIButton startPlayBtn;

	public UILabel pauseTimeLabel;

	private FrogLeapGameMain flGameMain;

	private static GameFrogLeapUI instance;

	private TweenAlpha goldHandTween;

	/// <summary>
	/// The number shown by the pause countdown label. It is reset to pauseTimeDefault at the start
	/// and end of each countdown.
	/// </summary>
	private int pauseTime = pauseTimeDefault;

	public static GameFrogLeapUI siglton
	{
		get
		{
			return GameFrogLeapUI.instance;
		}
	}

	private void Awake()
	{
		GameFrogLeapUI.instance = this;
	}

	private void Start()
	{
		base.StartFirst();
		base.StartCoroutine(base.LoadUI(delegate
		{
			TUSingleton<SuccessfulUI>.singleton.nextBtnCallback = delegate()
			{
				this.ShowSuccessfulUI(false);
				// The level goes up before LevelShow, so the new level is the one shown.
				// ResetUI(true) runs through Play's callback.
				GameBaseData.singleton.gameLevel++;
				this.LevelShow(null);
				this.flGameMain.Play(delegate
				{
					this.ResetUI(true);
				});
			};
			TUSingleton<FailedUI>.singleton.restartCallback = delegate()
			{
				this.ShowFailedUI(false);
				GameBaseData.singleton.score = 0;
				GameBaseData.singleton.gameLevel = 0;
				this.LevelShow(null);
				this.flGameMain.Play(delegate
				{
					this.ResetUI(true);
				});
			};
			TUSingleton<FailedUI>.singleton.playOnCallback = delegate()
			{
				// Play-on grants 11 more seconds of gameTime before play resumes.
				GameBaseData.singleton.gameTime += 11f;
				GameBaseData.singleton.canPlay = true;
				this.flGameMain.PlayOn();
				if (jalriNor.Cs.Singleton<GameContext>.Instance.relive_tutorial)
				{
					this.ShowTicket(-400);
				}
			};
		}));
		GameObject gameMain = GameObject.Find("GameMain");
		this.flGameMain = gameMain.GetComponent<FrogLeapGameMain>();
		EventDelegate.Set(this.prop1Btn.onClick, delegate()
		{
			if (GameBaseData.singleton.GetPropNum(PropType.Prop1).num > 0)
			{
				// A held Prop1 is ignored while the gold hand is already active, so it is not
				// spent twice.
				if (!this.flGameMain.isShowGoldHand)
				{
					this.UseProp1();
				}
			}
			else
			{
				this.AddProp(PropType.Prop1);
			}
		});
		EventDelegate.Set(this.prop2Btn.onClick, delegate()
		{
			if (GameBaseData.singleton.GetPropNum(PropType.Prop2).num > 0)
			{
				this.UseProp2();
			}
			else
			{
				this.AddProp(PropType.Prop2);
			}
		});
		EventDelegate.Set(this.startPlayBtn.onClick, delegate()
		{
			this.startPlayWin.gameObject.SetActiveRecursively(false);
			this.LevelShow(null);
			this.game.SetActiveRecursively(true);
			this.startPlayWin.gameObject.SetActiveRecursively(false);
			this.finger.gameObject.SetActiveRecursively(false);
			this.timeFrame.gameObject.SetActiveRecursively(false);
			this.pauseTimeLabel.gameObject.SetActiveRecursively(false);
			this.prop1CountLabel.enabled = false;
			this.prop2CountLabel.enabled = false;
			// GameInit is called here before the first Play. This Play passes false to ResetUI,
			// while the next and restart callbacks pass true.
			this.flGameMain.GameInit();
			this.flGameMain.Play(delegate
			{
				this.ResetUI(false);
			});
		});
		this.startPlayWin.FindChild("Window/Title/Name").GetComponent<UILabel>().color = TUSingleton<ColorHelper>.singleton.titleColor2;
		this.startPlayWin.gameObject.SetActiveRecursively(true);
		this.goldHandTween = this.goldHand.GetComponent<TweenAlpha>();
	}

	private void Update()
	{
		base.PhoneBackBtnCB();
		if (GameBaseData.singleton.canPlay)
		{
			base.UpdateTextTap();
			this.ShowTargetScore();
			this.ShowProp1Num();
			this.ShowProp2Num();
			if (this.flGameMain.isShowPowerbar)
			{
				this.ShowPowerbar();
			}
		}
		this.ShowTime();
		this.ShowScore();
		if (GameBaseData.singleton.isShowSucceful)
		{
			this.ShowSuccessfulUI(true);
			GameBaseData.singleton.isShowSucceful = false;
		}
		if (GameBaseData.singleton.isShowFailed)
		{
			this.ShowFailedUI(true);
			GameBaseData.singleton.isShowFailed = false;
		}
	}

	private void OnApplicationPause()
	{
		base.PhonePauseCB();
	}

	private void UseProp1()
	{
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
		this.ShowGoldHand();
		base.StartCoroutine(this.flGameMain.ShowGoldHand(8f));
		base.StartCoroutine(base.CountDown(1, 8));
		GameBaseData.singleton.SetPropNum(PropType.Prop1, -1);
	}

	private void UseProp2()
	{
		// Prop2 does nothing, and is not spent, while a frozen-time effect is already showing.
		if (!GameBaseData.singleton.isShowfrozenTime)
		{
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
			this.ShowFrozenTimeEffect(10f);
			base.StartCoroutine(base.CountDown(2, 10));
			GameBaseData.singleton.SetPropNum(PropType.Prop2, -1);
		}
	}

	private void ShowPowerbar()
	{
		// A negative power leaves the bar at its last fill.
		if (this.powerBar && this.flGameMain.power >= 0f)
		{
			this.powerBar.fillAmount = this.flGameMain.power;
		}
	}

	private void ShowGoldHand()
	{
		this.ShowTweenEffect(this.goldHandTween, 2f);
	}

	public void StartShowFinger(float t)
	{
		// Offsets the finger downward by 10% of the screen height, so a 1280-unit-high screen
		// gives 128 units.
		base.StartShowFingerAnimation(Vector3.down * Utils.GetNGUIScreenSize().y * 0.1f, t);
	}

	public void PauseTimeEffect()
	{
		if (this.pauseTimeLabel)
		{
			this.pauseTime = pauseTimeDefault;
			this.pauseTimeLabel.transform.localScale = Vector3.one;
			this.pauseTimeLabel.text = this.pauseTime.ToString();
			// Killing earlier tweens lets a repeat call restart the countdown from 5.
			this.pauseTimeLabel.transform.DOKill(false);
			this.pauseTimeLabel.gameObject.SetActiveRecursively(true);
			// Runs five one-second pulses to scale 2. After each pulse, scale returns to one and
			// the number drops, showing 4, 3, 2, 1 and 0. Completion hides the label and resets
			// the number to 5. Without SetUpdate(true), this tween follows Time.timeScale.
			this.pauseTimeLabel.transform.DOScale(2f, 1f).SetEase(Ease.OutQuint).SetLoops(this.pauseTime, LoopType.Restart).OnStepComplete(delegate
			{
				this.pauseTimeLabel.transform.localScale = Vector3.one;
				if (this.pauseTime > 0)
				{
					this.pauseTime--;
				}
				this.pauseTimeLabel.text = this.pauseTime.ToString();
			}).OnComplete(delegate
			{
				this.pauseTimeLabel.gameObject.SetActiveRecursively(false);
				this.pauseTime = pauseTimeDefault;
			});
		}
	}
}
