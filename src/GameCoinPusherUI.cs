/*
 * Drives the coin pusher HUD. Each frame while play is allowed, it copies the coin count, recovery
 * timer, level, experience fill and continue-coin row from the CoinPusherGameMain on "GameMain".
 * Start wires the prop buttons, the offline dialog and the no-coin window to call back into that
 * game main, and sets up a repeating ad call. Game code calls the public Show methods to show
 * banners. Side banners rise from below the screen and are gated by one busy flag per side in
 * isPlayOver, while middle banners pop in by scale.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class GameCoinPusherUI : GameBaseUI
{
	public Transform continueCoinParent;

	public UILabel userCoinLabel;

	public UILabel userCoinRecoverTimeLabel;

	public UILabel level;

	public UISprite levelProgressBar;

	public UISprite right_effect;

	public UISprite left_effect;

	public UISprite doll_effect;

	public UISprite levelUp_effect;

	public GameObject offlineDialog;

	public UILabel titleLabel;

	public UILabel title1Label;

	public UIButton continueBtn;

	public Transform noCoin;

	public UILabel noCoinDescribe;

	public UIButton noCoinBuyBtn;

	public UIButton noCoincloseBtn;

	private CoinPusherGameMain cpGameMain;

	private static GameCoinPusherUI instance;

	/// <summary>
	/// Filled in Start from continueCoinParent's children, in child order.
	/// </summary>
	private UISprite[] continueCoins;

	/// <summary>
	/// One busy flag per side banner: index 0 is the right effect and 1 is the left. True means the
	/// slot is idle and a new rise may start.
	/// </summary>
	private bool[] isPlayOver = new bool[]
	{
		true,
		true
	};

	public static GameCoinPusherUI singleton
	{
		get
		{
			return GameCoinPusherUI.instance;
		}
	}

	public void Awake()
	{
		GameCoinPusherUI.instance = this;
	}

	private void Start()
	{
		base.StartFirst();
		base.StartCoroutine(base.LoadUI(delegate
		{
			TUSingleton<PauseUI>.singleton.quitBtnCallback = this.cpGameMain.SaveScene;
			TUSingleton<FailedUI>.singleton.quitCallback = this.cpGameMain.SaveScene;
		}));
		GameObject gameMain = GameObject.Find("GameMain");
		this.cpGameMain = gameMain.GetComponent<CoinPusherGameMain>();
		this.continueCoins = new UISprite[this.continueCoinParent.childCount];
		for (int i = 0; i < this.continueCoinParent.childCount; i++)
		{
			this.continueCoins[i] = this.continueCoinParent.GetChild(i).GetComponent<UISprite>();
		}
		EventDelegate.Set(this.prop1Btn.onClick, delegate()
		{
			// With at least one Prop1 it is used, otherwise AddProp is offered. The Prop2 button
			// below follows the same rule.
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
		EventDelegate.Set(this.continueBtn.onClick, delegate()
		{
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
			this.offlineDialog.SetActiveRecursively(false);
			this.cpGameMain.Play();
		});
		EventDelegate.Set(this.noCoinBuyBtn.onClick, delegate()
		{
			// When no Prop1 is left, AddProp runs first. UseProp1 then runs in either case and the
			// window closes.
			if (GameBaseData.singleton.GetPropNum(PropType.Prop1).num <= 0)
			{
				this.AddProp(PropType.Prop1);
			}
			this.UseProp1();
			this.SetNoCoinWinVisiable(false);
		});
		EventDelegate.Set(this.noCoincloseBtn.onClick, delegate()
		{
			this.SetNoCoinWinVisiable(false);
		});
		this.titleLabel.color = TUSingleton<ColorHelper>.singleton.titleColor;
		base.InvokeRepeating("ShowAds", 60f, 60f);
	}

	private void Update()
	{
		base.PhoneBackBtnCB();
		// All HUD refreshes run only while canPlay is set. The no-coin text is refreshed only
		// while that window is shown.
		if (GameBaseData.singleton.canPlay)
		{
			if (this.noCoin.gameObject.active)
			{
				this.noCoinDescribe.text = "Next Coin In:\n" + Utils.CoverTime(this.cpGameMain.userCoinRecoverTime);
			}
			base.ShowNum(this.userCoinLabel, 2f, this.cpGameMain.userCoinCount.ToString(), false);
			this.FreshContinueCoin();
			this.ShowUserCoinRecoverTime();
			this.ShowLevel();
			this.ShowProp1Num();
			this.ShowProp2Num();
		}
	}

	private void OnApplicationPause()
	{
		base.PhonePauseCB();
	}

	private void ShowAds()
	{
		GameBaseData.singleton.ShowAds();
	}

	private void UseProp1()
	{
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
		GameBaseData.singleton.SetPropNum(PropType.Prop1, -1);
		this.cpGameMain.UserCoinNum(20);
		base.StartCoroutine(base.CountDown(1, 3));
		TUSingleton<StarFlyManager>.singleton.Fly(5, this.prop1Btn.transform.position, this.userCoinLabel.transform.position, "Win_star");
		base.ShowNum(this.userCoinLabel, 2f, null, true);
	}

	private void UseProp2()
	{
		UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
		GameBaseData.singleton.SetPropNum(PropType.Prop2, -1);
		base.StartCoroutine(this.cpGameMain.WallUp(10f));
		base.StartCoroutine(base.CountDown(2, 10));
	}

	private void ShowLevel()
	{
		if (this.level)
		{
			this.level.text = "Lv:" + (this.cpGameMain.userLevel + 1);
		}
		if (this.levelProgressBar)
		{
			this.levelProgressBar.fillAmount = this.cpGameMain.expScale;
		}
	}

	private void ShowUserCoinRecoverTime()
	{
		if (this.userCoinRecoverTimeLabel != null)
		{
			this.userCoinRecoverTimeLabel.text = "Next Coin In:\n" + Utils.CoverTime(this.cpGameMain.userCoinRecoverTime);
		}
	}

	private void FreshContinueCoin()
	{
		// Every icon is first reset to Pusher_littlecoin02, then icons from the last index down to
		// nowContinueCoin switch to Pusher_littlecoin. With five icons and nowContinueCoin 2,
		// indices 0 and 1 keep the first look and 2 to 4 take the second. At 5 or more none
		// switch, and at 0 all do.
		for (int i = 0; i < this.continueCoins.Length; i++)
		{
			this.continueCoins[i].spriteName = "Pusher_littlecoin02";
		}
		for (int j = this.continueCoins.Length - 1; j >= this.cpGameMain.nowContinueCoin; j--)
		{
			this.continueCoins[j].spriteName = "Pusher_littlecoin";
		}
	}

	public void SetNoCoinWinVisiable(bool visible)
	{
		this.noCoin.gameObject.SetActiveRecursively(visible);
	}

	public void ShowNoCoin()
	{
		// Does nothing while coins remain. The button reads BUY and Title1 shows when no Prop1 is
		// held; otherwise it reads USE and Title1 is hidden.
		if (this.cpGameMain.userCoinCount <= 0)
		{
			this.SetNoCoinWinVisiable(true);
			UILabel buyLabel = this.noCoinBuyBtn.transform.FindChild("Label").GetComponent<UILabel>();
			Transform title1 = this.noCoin.FindChild("Windows/Title1");
			if (GameBaseData.singleton.GetPropNum(PropType.Prop1).num <= 0)
			{
				buyLabel.text = "BUY";
				title1.gameObject.SetActiveRecursively(true);
			}
			else
			{
				buyLabel.text = "USE";
				title1.gameObject.SetActiveRecursively(false);
			}
		}
	}

	public void ShowRightEffect(string spriteName, float flyTime, float stayTime)
	{
		this.ShowEffect(0, this.right_effect, spriteName, flyTime, stayTime);
	}

	public void ShowLeftEffect(string spriteName, float flyTime, float stayTime)
	{
		this.ShowEffect(1, this.left_effect, spriteName, flyTime, stayTime);
	}

	private void ShowEffect(int index, UISprite sprite, string spriteName, float flyTime, float stayTime)
	{
		// While a rise is running on this side, only the sprite image is swapped. The running rise
		// and its timing carry on unchanged.
		if (!this.isPlayOver[index])
		{
			sprite.spriteName = spriteName;
			return;
		}
		if (string.IsNullOrEmpty(spriteName))
		{
			return;
		}
		this.isPlayOver[index] = false;
		sprite.SetAnchor(null);
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();
		this.DoComplete(sprite);
		sprite.gameObject.SetActiveRecursively(true);
		// Rises by 30% of the NGUI screen height, so a 1280-unit-high screen gives 384 units.
		// SetUpdate(true) lets the tween run even when Time.timeScale is zero.
		float riseHeight = Utils.GetNGUIScreenSize().y * 0.3f;
		sprite.transform.DOLocalMoveY(sprite.transform.localPosition.y + riseHeight, flyTime, false).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(delegate
		{
			// Two coroutines start after the rise. The first waits stayTime and frees the slot.
			// The second polls each frame until the slot is free, then parks, re-anchors and hides
			// the sprite. The banner therefore stays up for stayTime in scaled seconds.
			base.StartCoroutine(this.DelayDoSomthing(stayTime, index, delegate
			{
				this.isPlayOver[index] = true;
			}));
			base.StartCoroutine(this.DelayDoSomthing(0f, index, delegate
			{
				this.DoComplete(sprite);
				sprite.SetAnchor(sprite.transform.parent);
				sprite.gameObject.SetActiveRecursively(false);
			}));
		});
	}

	protected IEnumerator DelayDoSomthing(float time, int index, Action func)
	{
		// A time of zero or less means waiting, checked once per frame, until isPlayOver[index]
		// turns true. A positive time is a plain scaled-time wait.
		if (time <= 0f)
		{
			while (!this.isPlayOver[index])
			{
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			yield return new WaitForSeconds(time);
		}
		if (func != null)
		{
			func();
		}
		yield break;
	}

	private void DoComplete(UISprite sprite)
	{
		Vector3 localPosition = sprite.transform.localPosition;
		// The centre goes half a screen height plus half the sprite height below the parent's
		// origin, which puts the sprite just out of view. A 1280 screen and a 200-high sprite give
		// y = -740.
		localPosition.y = -Utils.GetNGUIScreenSize().y * 0.5f - sprite.height * 0.5f;
		sprite.transform.localPosition = localPosition;
	}

	public void ShowOfflineDialog(int coinNum, bool normal)
	{
		if (normal)
		{
			this.title1Label.text = "While you were offline you gained [00FF00]" + coinNum + "[-] Coins";
		}
		else
		{
			this.title1Label.text = "You already have more coins than the Coin Regeneration Limit!";
		}
		this.offlineDialog.SetActiveRecursively(true);
	}

	public void ShowLevelUp()
	{
		this.ShowMiddleEffect(this.levelUp_effect, "Coin_levelup");
	}

	public void ShowDoll()
	{
		this.ShowMiddleEffect(this.doll_effect, "Coin_price");
	}

	private void ShowMiddleEffect(UISprite sp, string spriteName)
	{
		sp.spriteName = spriteName;
		sp.MakePixelPerfect();
		// Killing running tweens on the transform lets a repeat call restart the pop from scale
		// zero.
		sp.transform.DOKill(false);
		sp.transform.localScale = Vector3.zero;
		sp.gameObject.SetActiveRecursively(true);
		sp.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(delegate
		{
			// Scaling only Z leaves a flat sprite looking unchanged, so this acts as a one-second
			// hold before hiding.
			sp.transform.DOScaleZ(2f, 1f).SetUpdate(true).OnComplete(delegate
			{
				sp.gameObject.SetActiveRecursively(false);
			});
		});
	}
}
