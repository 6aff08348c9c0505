/*
 * Runs the doll catcher HUD. Each frame while play is allowed, it updates the joystick finger
 * hint, prop counts and paw ticket label from the DollCatcherGameMain on "GameMain". Game code
 * asks for the result dialogs by setting isShowSucceful or isShowFailed, which Update clears and
 * answers by opening the dialog. Start hooks the success and failure dialog buttons once LoadUI
 * finishes. The start window's button begins play, places the finger hint on the joystick and
 * fills the target toy icons.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using jalriNor.Cs;

public class GameDollCatcherUI : GameBaseUI
{
	public Transform toys;

	public UILabel pawTicketNumLabel;

	public Transform getDoll;

	public Transform startPlayWin;

	public UIButton startPlayBtn;

	/// <summary>
	/// Screen position of the game's start button, read by StartShowFinger half a second after play
	/// begins. Until then it is the zero vector.
	/// </summary>
	private Vector3 startBtnScreenPos;

	private DollCatcherGameMain tmGameMain;

	private static GameDollCatcherUI instance;

	public static GameDollCatcherUI singleton
	{
		get
		{
			return GameDollCatcherUI.instance;
		}
	}

	private void Awake()
	{
		GameDollCatcherUI.instance = this;
	}

	private void Start()
	{
		base.StartFirst();
		base.StartCoroutine(base.LoadUI(delegate
		{
			TUSingleton<SuccessfulUI>.singleton.nextBtnCallback = delegate()
			{
				this.ShowSuccessfulUI(false);
				this.tmGameMain.Play();
				this.LevelShow(null);
				this.FreshIcon();
				this.ResetUI(true);
			};
			TUSingleton<FailedUI>.singleton.restartCallback = delegate()
			{
				// Restart is ignored unless the game main allows control or play has ended. The level
				// goes back to 0 before Play, so Play starts at the first level.
				if (this.tmGameMain.canCtr || !GameBaseData.singleton.canPlay)
				{
					this.ShowFailedUI(false);
					GameBaseData.singleton.gameLevel = 0;
					this.tmGameMain.Play();
					this.LevelShow(null);
					this.FreshIcon();
				}
			};
			TUSingleton<FailedUI>.singleton.playOnCallback = delegate()
			{
				GameBaseData.singleton.canPlay = true;
				this.tmGameMain.SetPawTickets(3);
				if (Singleton<GameContext>.Instance.relive_tutorial)
				{
					this.ShowTicket(-400);
				}
			};
		}));
		GameObject gameMain = GameObject.Find("GameMain");
		this.tmGameMain = gameMain.GetComponent<DollCatcherGameMain>();
		EventDelegate.Set(this.prop1Btn.onClick, delegate()
		{
			if (GameBaseData.singleton.GetPropNum(PropType.Prop1).num > 0)
			{
				this.UseProp1();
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
			UIWidget fingerWidget = this.finger.GetComponent<UIWidget>();
			// The anchor is cleared before moving the finger and set again afterward, so it is
			// rebuilt around the joystick's screen position rather than pulling the finger back.
			fingerWidget.SetAnchor(null);
			this.finger.position = Utils.GetScreenPos(this.tmGameMain.joystickTsf.position, null);
			fingerWidget.SetAnchor(this.finger.parent);
			// StartShowFinger starts before Play but waits 0.5 s, so the start button position is
			// read after Play has run.
			base.StartCoroutine(this.StartShowFinger());
			this.tmGameMain.Play();
			this.FreshIcon();
		});
		this.startPlayWin.FindChild("Window/Title/Name").GetComponent<UILabel>().color = TUSingleton<ColorHelper>.singleton.titleColor2;
		this.startPlayWin.gameObject.SetActiveRecursively(true);
	}

	private void Update()
	{
		base.PhoneBackBtnCB();
		if (GameBaseData.singleton.canPlay)
		{
			base.UpdateFingerDollJoystick(this.startBtnScreenPos);
			this.ShowProp1Num();
			this.ShowProp2Num();
			base.ShowNum(this.pawTicketNumLabel, 1f, "X" + this.tmGameMain.usePawTickets, false);
		}
		// Each flag is cleared as soon as it is seen, so one request opens its dialog once.
		if (GameBaseData.singleton.isShowSucceful)
		{
			GameBaseData.singleton.isShowSucceful = false;
			this.ShowSuccessfulUI(true);
		}
		if (GameBaseData.singleton.isShowFailed)
		{
			GameBaseData.singleton.isShowFailed = false;
			this.ShowFailedUI(true);
		}
	}

	private void OnApplicationPause()
	{
		base.PhonePauseCB();
	}

	private void UseProp1()
	{
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
		// Passes 3 to SetPawTickets and -1 for Prop1, then flies five stars from the prop button
		// to the ticket label.
		this.tmGameMain.SetPawTickets(3);
		GameBaseData.singleton.SetPropNum(PropType.Prop1, -1);
		TUSingleton<StarFlyManager>.singleton.Fly(5, this.prop1Btn.transform.position, this.pawTicketNumLabel.transform.position, "Win_star");
		base.ShowNum(this.pawTicketNumLabel, 1f, null, true);
		base.StartCoroutine(base.CountDown(1, 3));
	}

	private void UseProp2()
	{
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
		this.tmGameMain.AddTargetToy(3);
		base.StartCoroutine(base.CountDown(2, 3));
		GameBaseData.singleton.SetPropNum(PropType.Prop2, -1);
	}

	public void FreshIcon()
	{
		// Every slot is hidden first, so slots past the current target count stay hidden. Target j
		// then fills slot j, so toys needs at least as many children as targetDolls has entries.
		for (int i = 0; i < this.toys.childCount; i++)
		{
			this.toys.GetChild(i).gameObject.SetActiveRecursively(false);
		}
		for (int j = 0; j < this.tmGameMain.targetDolls.Count; j++)
		{
			DollCfgInfo dollCfgInfo = this.tmGameMain.targetDolls[j];
			int count = dollCfgInfo.count;
			int caughtCount = 0;
			// The caught count comes from the first curDolls entry of the same type and stays 0 if
			// none match. A target of 5 with 2 caught shows "2/5".
			for (int k = 0; k < this.tmGameMain.curDolls.Count; k++)
			{
				if (this.tmGameMain.curDolls[k].type == dollCfgInfo.type)
				{
					caughtCount = this.tmGameMain.curDolls[k].count;
					break;
				}
			}
			Transform child = this.toys.GetChild(j);
			UISprite icon = child.FindChild("Icon").GetComponent<UISprite>();
			UILabel label = child.FindChild("Icon/Label").GetComponent<UILabel>();
			icon.spriteName = dollCfgInfo.GetToysIconName();
			label.text = caughtCount + "/" + count.ToString();
			child.gameObject.SetActiveRecursively(true);
		}
	}

	public void ShowGetDoll()
	{
		if (this.getDoll)
		{
			this.getDoll.localScale = Vector3.zero;
			this.getDoll.gameObject.SetActiveRecursively(true);
			this.getDoll.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(delegate
			{
				// DOScaleZ leaves the flat widget looking the same, so it acts as a two-second
				// hold before hiding.
				this.getDoll.DOScaleZ(1.2f, 2f).SetUpdate(true).OnComplete(delegate
				{
					this.getDoll.gameObject.SetActiveRecursively(false);
				});
			});
		}
	}

	public void TargetDoll(string spriteName)
	{
		for (int i = 0; i < this.toys.childCount; i++)
		{
			Transform child = this.toys.GetChild(i);
			UISprite icon = child.FindChild("Icon").GetComponent<UISprite>();
			// Slots are matched by the icon sprite name FreshIcon set. Only the first match pulses
			// out to 1.5 and back over two yoyo loops, and receives the flying stars.
			if (icon.spriteName.Equals(spriteName))
			{
				child.DOScale(1.5f, 0.8f).SetEase(Ease.OutBack).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
				TUSingleton<StarFlyManager>.singleton.Fly(5, this.getDoll.transform.position, child.position, spriteName);
				break;
			}
		}
	}

	private IEnumerator StartShowFinger()
	{
		yield return new WaitForSeconds(0.5f);
		this.startBtnScreenPos = Utils.GetScreenPos(this.tmGameMain.startBtnTsf.position, null);
		base.StartShowFingerAnimation(Vector3.zero, 0f);
		yield break;
	}
}
