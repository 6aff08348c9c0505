/*
 * Keeps one persistent instance that native code calls by method name with string arguments. Start
 * loads the limited-time offer and shop tables, which PurchaseSuccess relies on. Purchases change
 * the shared GameContext, refresh UI singletons and log to Flurry. Server time fills in the stored
 * dates and restarts the daily period once it is a week old.
 */
using System;
using System.Collections.Generic;
using jalriNor.Cs;
using jalriNor.Excel;
using UnityEngine;

//接收android方法的类；可以被android调用
public class UnityHandler : BaseBehaviour {
	[HideInInspector] static UnityHandler ins;
	List<LimitTimeOffer> lto_cfgInfo;
	List<jalriNor.Excel.Shop> shopInfo;
	void Awake(){
		if (ins == null) {
			ins = this;
		} else if (ins != this) {
			// Only the first instance stays; later copies destroy themselves.
			Destroy (gameObjectCached);
		}
	}
	[HideInInspector]
	public static UnityHandler singlton {
		get { return ins; }
	}

	void Start(){
		DontDestroyOnLoad(gameObject);
		lto_cfgInfo = GameMain.ins.model.SelectAll<LimitTimeOffer>();
		shopInfo = GameMain.ins.model.SelectAll<jalriNor.Excel.Shop>();
	}

	public void PurchaseSuccess(string result) {
		int purchaseId = int.Parse (result);
		// Ids 0 to 5 index the shop table directly, so it needs at least six rows. Id 6 grants the
		// limited-time offer, and any other id does nothing.
		if (purchaseId < 6) {
			int ticketNum = shopInfo [purchaseId].num;
			Singleton<GameContext> .Instance.tickets += ticketNum;
			if (TUSingleton<ShopUI>.singleton) {
				TUSingleton<ShopUI>.singleton.FreshTicket ();
				// The callback is cleared before it is invoked, so each stored callback fires at
				// most once.
				Action bought = TUSingleton<ShopUI>.singleton.buySuccessfulCallback;
				TUSingleton<ShopUI>.singleton.buySuccessfulCallback = null;
				if (bought != null)
					bought ();
			}
			Flurry.TicketsPurchased (Flurry.purcharsedStr, Flurry.ticketPrice[purchaseId]);
			Flurry.TicketsOut ("BuyTickets", ticketNum);
		} else if (purchaseId == 6) {
			// The loop starts at 1, so the first offer row is never granted.
			for (int i = 1; i < lto_cfgInfo.Count; i++) {
				Utils.SetPrefValue (lto_cfgInfo [i].good_id, (int)lto_cfgInfo [i].good_count);
				if (lto_cfgInfo [i].good_icon.Equals ("Tickets"))
					Flurry.TicketsOut ("LTO", (int)lto_cfgInfo [i].good_count);
			}
			Flurry.LimitOfferTime (true);
			Singleton<GameContext>.Instance.gamefree = true;
			if(TUSingleton<LimitedTimeOfferUI>.singleton)
				TUSingleton<LimitedTimeOfferUI>.singleton.gameObjectCached.SetActiveRecursively(false);
		}
	}

	public void GetServerTime(string serverTime) {
		double seconds = Double.Parse (serverTime);
		// Negative seconds are ignored, and text that is not a number makes Double.Parse throw.
		if (seconds >= 0) {
			DateTime date = Utils.dtBase.AddSeconds (seconds);
			// The literal string "null" marks an unset date, so only the first server time
			// received fills it.
			if (string.Equals(Singleton<GameContext>.Instance.gamelatestdate, "null")) {
				Singleton<GameContext>.Instance.gamelatestdate = date.ToString();
			}
			if (string.Equals(Singleton<GameContext>.Instance.dayliy_date, "null")) {
				Singleton<GameContext>.Instance.dayliy_date = Utils.DateTimeToMillis(date).ToString();
			}

			GameBaseData.singleton.gameServerTime = date.ToString ();
			TimeSpan ts = date.Subtract (Utils.MillsToDateTime(Double.Parse(Singleton<GameContext>.Instance.dayliy_date)));
			// Once seven or more days have passed since the stored daily date, rewards and login
			// count reset and the period restarts from now.
			if (ts.TotalDays >= 7) {
				Singleton<GameContext>.Instance.dayliy_reward = 0;
				Singleton<GameContext>.Instance.logincount = 0;
				Singleton<GameContext>.Instance.dayliy_date = Utils.DateTimeToMillis(date).ToString();
			}
			if (GameMainScene.singlton)
				GameMainScene.singlton.ShowDaliyAndLimitOfferUI ();
			Debug.Log ("serverTime  now = " + date + " --- base = " + Singleton<GameContext>.Instance.gamelatestdate);
			Debug.Log ("dayliy_date = " + Utils.MillsToDateTime (Double.Parse (Singleton<GameContext>.Instance.dayliy_date)));
		}
	}
	public void Handle(string str){
		if (str.Equals ("onFullScreenClosed")) {
			if (GameMainScene.singlton)
				GameMainScene.singlton.CloseAds ();
		}
	}
}
