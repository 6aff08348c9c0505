/*
 * Each public method names one analytics event and passes its parameters to LogEvent as key-value
 * pairs, with the keys taken from GameContext constants. LogEvent joins them into a single "Flurry
 * <event> key=value ..." line and writes it with Debug.Log. The methods share no state, so they
 * can be called in any order.
 */
using UnityEngine;

/// <summary>
/// Records the game's analytics events with their parameters, named by GameContext's keys. The
/// analytics service is not part of the game, so each event goes to the log.
/// </summary>
public class FlurryLogger {

	public void Tickets_Out(string str, int num) {
		LogEvent("Tickets_Out", GameContext.OUT_TICKET_TYPE, str, GameContext.COUNT, num);
	}

	public void Tickets_Consume(string str, int num) {
		LogEvent("Tickets_Consume", GameContext.CONSUME_TICKET_TYPE, str, GameContext.COUNT, num);
	}

	/// <summary>
	/// This logs the same keys as Tickets_Consume under a separate event name, and the caller
	/// chooses which one applies. First_Tickets_Purchased pairs with Tickets_Purchased in the same
	/// way.
	/// </summary>
	public void First_Tickets_Consume(string str, int num) {
		LogEvent("First_Tickets_Consume", GameContext.CONSUME_TICKET_TYPE, str, GameContext.COUNT, num);
	}

	public void Tickets_Open(string str) {
		LogEvent("Tickets_Open", GameContext.OPEN_TICKETSHOP_TYPE, str);
	}

	public void Tickets_Purchased(string str, string price) {
		// The price arrives as a string and is written exactly as given, with no number
		// formatting.
		LogEvent("Tickets_Purchased", GameContext.PURCHASE_TICKET_TYPE, str, GameContext.DOLLARS_TYPE, price);
	}

	public void First_Tickets_Purchased(string str, string price) {
		LogEvent("First_Tickets_Purchased", GameContext.PURCHASE_TICKET_TYPE, str, GameContext.DOLLARS_TYPE, price);
	}

	public void Stage_Relive(string game, int level) {
		LogEvent("Stage_Relive", GameContext.GAME_TYPE, game, GameContext.LEVEL_ID, level);
	}

	public void Stage_Replay(string game, int level) {
		LogEvent("Stage_Replay", GameContext.GAME_TYPE, game, GameContext.LEVEL_ID, level);
	}

	public void Stage_Failed(string game, int level) {
		LogEvent("Stage_Failed", GameContext.GAME_TYPE, game, GameContext.LEVEL_ID, level);
	}

	public void Stage_FirstOpen(string game, int level) {
		LogEvent("Stage_FirstOpen", GameContext.GAME_TYPE, game, GameContext.LEVEL_ID, level);
	}

	public void Stage_FirstPass_All(string game) {
		LogEvent("Stage_FirstPass_All", GameContext.GAME_TYPE, game);
	}

	public void GameTutorial_Start(string str) {
		LogEvent("GameTutorial_Start", GameContext.GAMETUTORIAL_TYPE, str);
	}

	public void GameTutorial_Complete(string str) {
		LogEvent("GameTutorial_Complete", GameContext.GAMETUTORIAL_TYPE, str);
	}

	public void SlotsTutorial_Start(string str) {
		LogEvent("SlotsTutorial_Start", GameContext.SLOTSTUTORIAL_TYPE, str);
	}

	public void SlotsTutorial_Complete(string str) {
		LogEvent("SlotsTutorial_Complete", GameContext.SLOTSTUTORIAL_TYPE, str);
	}

	public void DailyBonusUI_Open(int day) {
		LogEvent("DailyBonusUI_Open", GameContext.DAILY_DAY, day);
	}

	/// <summary>
	/// Events without parameters skip the loop, so the line is just "Flurry LTO_Purchase".
	/// </summary>
	public void LTO_Purchase() {
		LogEvent("LTO_Purchase");
	}

	public void LTO_Open() {
		LogEvent("LTO_Open");
	}

	public void Slots_Open() {
		LogEvent("Slots_Open");
	}

	public void Slots_statistics(string str) {
		LogEvent("Slots_statistics", GameContext.SLOTS_TYPE, str);
	}

	public void Game_In(string game) {
		LogEvent("Game_In", GameContext.GAME_TYPE, game);
	}

	public void Game_FirstOpen(string game) {
		LogEvent("Game_FirstOpen", GameContext.GAME_TYPE, game);
	}

	public void In_Buy(string game, string prop) {
		LogEvent("In_Buy", GameContext.GAME_TYPE, game, GameContext.PROP_TYPE, prop);
	}

	public void Out_Buy(string prop, int num) {
		LogEvent("Out_Buy", GameContext.PROP_TYPE, prop, GameContext.PROP_NUM, num);
	}

	public void Rate_Open() {
		LogEvent("Rate_Open");
	}

	public void Rate_Back() {
		LogEvent("Rate_Back");
	}

	// parameters come in pairs: key, value
	void LogEvent(string eventName, params object[] parameters) {
		// For example, LogEvent("Stage_Failed", GAME_TYPE, "Basketball", LEVEL_ID, 3) writes
		// "Flurry Stage_Failed <GAME_TYPE>=Basketball <LEVEL_ID>=3", where each key appears as its
		// GameContext value.
		string line = "Flurry " + eventName;
		// The condition i + 1 < Length steps through whole pairs only, so a trailing key with no
		// value is dropped. A null value concatenates as an empty string.
		for (int i = 0; i + 1 < parameters.Length; i += 2) {
			line += " " + parameters[i] + "=" + parameters[i + 1];
		}
		Debug.Log(line);
	}
}
