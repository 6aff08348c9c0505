/*
 * Builds the analytics labels for each game and prop and turns game events into FlurryLogger
 * calls. Init fills two lookup tables: gameStr maps eight GameType values to names, and propStr
 * maps each game's Prop1 and Prop2 to a label. Lookups in them throw KeyNotFoundException until
 * Init has run. Several methods also send a one-time "first" event, guarded by flags kept on
 * GameContext.
 */
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Cs;

public class Flurry {
	/// <summary>
	/// Holds the last source passed to TicketsPurchasedFrom; each call overwrites it.
	/// </summary>
	public static string purcharsedStr;
	public static Dictionary<GameType, Dictionary<PropType, string>> propStr = new Dictionary<GameType, Dictionary<PropType, string>>();

	private static Dictionary<GameType, string> gameStr = new Dictionary<GameType, string> ();

	public static string[] ticketPrice = new string[]{ "1.99", "4.99", "9.99", "19.99", "49.99" };

	private static void SetFlurryStr(){
		SetGameFlurryStr (GameType.Basketball, PropType.Prop1, "ColorBall");
		SetGameFlurryStr (GameType.Basketball, PropType.Prop2, "Freeze");

		SetGameFlurryStr (GameType.Frog_Leap, PropType.Prop1, "GoldHand");
		SetGameFlurryStr (GameType.Frog_Leap, PropType.Prop2, "Freeze");

		SetGameFlurryStr (GameType.Shoot_Gallery, PropType.Prop1, "Bullet");
		SetGameFlurryStr (GameType.Shoot_Gallery, PropType.Prop2, "Freeze");

		SetGameFlurryStr (GameType.Going_Nuts, PropType.Prop1, "Heart");
		SetGameFlurryStr (GameType.Going_Nuts, PropType.Prop2, "Freeze");

		SetGameFlurryStr (GameType.Balloon_Darts, PropType.Prop1, "ExtraDarts");
		SetGameFlurryStr (GameType.Balloon_Darts, PropType.Prop2, "Burstdart");

		SetGameFlurryStr (GameType.Doll_Catcher, PropType.Prop1, "ExtraClaw");
		SetGameFlurryStr (GameType.Doll_Catcher, PropType.Prop2, "ExtraDoll");

		SetGameFlurryStr (GameType.Coin_Pusher, PropType.Prop1, "ExtraCoins");
		SetGameFlurryStr (GameType.Coin_Pusher, PropType.Prop2, "Wall");

		SetGameFlurryStr (GameType.Roller_Ball, PropType.Prop1, "ExtraBall");
		SetGameFlurryStr (GameType.Roller_Ball, PropType.Prop2, "BonusBall");
	}

	/// <summary>
	/// A one-entry inner dictionary is kept only when gt is new; for a known game the pair is added
	/// to the existing inner dictionary instead. Dictionary.Add throws on a repeated key, so a
	/// second Init throws ArgumentException on its first pair.
	/// </summary>
	private static void SetGameFlurryStr(GameType gt,PropType pt,string str){
		Dictionary<PropType, string> valueDic = new Dictionary<PropType, string>();
		valueDic.Add (pt, str);
		if (propStr.ContainsKey (gt)) {
			propStr[gt].Add(pt, str);
		} else {
			propStr.Add(gt, valueDic);
		}
	}

	public static void Init(){
		SetFlurryStr ();
		gameStr.Add (GameType.Basketball, "Basketball");
		gameStr.Add (GameType.Roller_Ball, "Rollerball");
		gameStr.Add (GameType.Coin_Pusher, "CoinPusher");
		gameStr.Add (GameType.Frog_Leap, "Frogleap");
		gameStr.Add (GameType.Shoot_Gallery, "ShootGallery");
		gameStr.Add (GameType.Balloon_Darts, "BalloonDarts");
		gameStr.Add (GameType.Doll_Catcher, "DollCatcher");
		gameStr.Add (GameType.Going_Nuts, "GoingNuts");
	}

	//获得奖票
	public static void TicketsOut(string str,int num){
		Singleton<FlurryLogger>.Instance.Tickets_Out (str, num);
	}

	//消耗奖票
	public static void TicketsConsume(string str,int num){
		// Tickets_Consume is logged on every call; First_Tickets_Consume only while
		// first_tickets_consume is false, after which the flag is set so later calls skip it.
		Singleton<FlurryLogger>.Instance.Tickets_Consume (str, num);
		if (!Singleton<GameContext>.Instance.first_tickets_consume) {
			Singleton<FlurryLogger>.Instance.First_Tickets_Consume (str, num);
			Singleton<GameContext>.Instance.first_tickets_consume = true;
		}
	}

	//已购买
	public static void TicketsPurchased(string str,string price){
		// A null or empty price counts as opening the ticket store, so only calls with a price
		// reach Tickets_Purchased and the first-purchase event.
		if (string.IsNullOrEmpty (price)) {
			Debug.Log ("str = " + str);
			Singleton<FlurryLogger>.Instance.Tickets_Open (str);
		} else {
			Singleton<FlurryLogger>.Instance.Tickets_Purchased (str, price);
			if (!Singleton<GameContext>.Instance.first_tickets_purchased) {
				Singleton<FlurryLogger>.Instance.First_Tickets_Purchased (str, price);
				Singleton<GameContext>.Instance.first_tickets_purchased = true;
			}
		}
	}

	//从哪里购入
	public static void TicketsPurchasedFrom(string str){
		purcharsedStr = str;
	}

	//游戏状态：
	public static void GameLevel (GameState state){
		// Only these three states are reported, with the current game's name and level; any other
		// state logs nothing.
		if (state == GameState.GAME_PLAY_ON) {
			Singleton<FlurryLogger>.Instance.Stage_Relive (gameStr [GameBaseData.singleton.curGame], GameBaseData.singleton.gameLevel);
		} else if (state == GameState.GAME_RESTART) {
			Singleton<FlurryLogger>.Instance.Stage_Replay (gameStr [GameBaseData.singleton.curGame], GameBaseData.singleton.gameLevel);
		} else if (state == GameState.GAME_FAILED) {
			Singleton<FlurryLogger>.Instance.Stage_Failed (gameStr [GameBaseData.singleton.curGame], GameBaseData.singleton.gameLevel);
		}
	}

	//指引游戏开始/结束
	public static void GameTutorial(bool isStart){
		if (isStart) {
			// Start and complete send the same fixed label string.
			Singleton<FlurryLogger>.Instance.GameTutorial_Start ("games,basketball,start");
		} else {
			Singleton<FlurryLogger>.Instance.GameTutorial_Complete ("games,basketball,start");
		}
	}
	//指引转盘开始/结束
	public static void SlotTutorial(bool isStart){
		if (isStart) {
			Singleton<FlurryLogger>.Instance.SlotsTutorial_Start ("back,slots,free");
		} else {
			Singleton<FlurryLogger>.Instance.SlotsTutorial_Complete ("back,slots,free");
		}
	}
	//Dayliy
	public static void DailyRecieve(int day){
		Singleton<FlurryLogger>.Instance.DailyBonusUI_Open (day);
	}
	//LimitOfferTime
	public static void LimitOfferTime(bool isBuy){
		if (isBuy) {
			Singleton<FlurryLogger>.Instance.LTO_Purchase ();
		} else {
			Singleton<FlurryLogger>.Instance.LTO_Open ();
		}
	}
	public static void SlotOpen(){
		Singleton<FlurryLogger>.Instance.Slots_Open ();
	}
	public static void SlotDone(string str){
		Singleton<FlurryLogger>.Instance.Slots_statistics (str);
	}
	//Game Start open
	public static void GameIn(){
		GameType gt = GameBaseData.singleton.curGame;
		Singleton<FlurryLogger>.Instance.Game_In (gameStr [gt]);
		// game_firstopen is read as flags indexed by the game's enum value. While this game's flag
		// is 0, GameIn also logs Game_FirstOpen and sets the flag, so later calls log only
		// Game_In.
		if (Utils.GetFlagValue (Singleton<GameContext>.Instance.game_firstopen, (int)gt) == 0) {
			Singleton<FlurryLogger>.Instance.Game_FirstOpen (gameStr [gt]);
			Singleton<GameContext>.Instance.game_firstopen = Utils.SetFlagValue (Singleton<GameContext>.Instance.game_firstopen, (int)gt);
		}
	}
	//关卡数量 stage
	public static void GameLevel(){
		// Stage_FirstOpen is sent on every call, not once, and Coin_Pusher reports cp_userlevel in
		// place of gameLevel.
		GameType gt = GameBaseData.singleton.curGame;
		int level = GameBaseData.singleton.gameLevel;
		if (gt == GameType.Coin_Pusher)//coinpusher 特殊处理,永远都是最高级
			level = Singleton<GameContext> .Instance.cp_userlevel;
		Singleton<FlurryLogger>.Instance.Stage_FirstOpen (gameStr [gt], level);
		// Stage_FirstPass_All fires once per game, when level first reaches gameLevelMax; e.g.
		// gameLevelMax 10, level 10 and an unset flag logs and sets it. Coin_Pusher is excluded.
		if (gt != GameType.Coin_Pusher && level >= GameBaseData.singleton.gameLevelMax && Utils.GetFlagValue (Singleton<GameContext>.Instance.stage_firstpass_all, (int)gt) == 0) {
			Singleton<FlurryLogger>.Instance.Stage_FirstPass_All (gameStr [gt]);
			Singleton<GameContext>.Instance.stage_firstpass_all = Utils.SetFlagValue (Singleton<GameContext>.Instance.stage_firstpass_all, (int)gt);
		}
	}
	//Prop Use
	public static void BuyProp(bool isInGame,PropType t,int num = 0){
		GameType gt = GameBaseData.singleton.curGame;
		// Both branches index propStr[gt][t], which holds only Prop1 and Prop2 per game; the
		// out-of-game branch sends num, which defaults to 0.
		if (isInGame) {
			Singleton<FlurryLogger>.Instance.In_Buy (gameStr [gt], propStr[gt][t]);
		} else {
			Singleton<FlurryLogger>.Instance.Out_Buy (propStr[gt][t], num);
		}
	}
	//评分判断
	public static void Rate(bool isRate){
		if (isRate) {
			Singleton<FlurryLogger>.Instance.Rate_Open ();
		} else {
			Singleton<FlurryLogger>.Instance.Rate_Back ();
		}
	}
}
