/*
 * Loads every achievement row from the shared model in Start, sorts each row into one of eight
 * per-game lists by its group, and parses its condition text into a bool expression. A game scene
 * then passes its own list to AchievementCheckStart to register callbacks, and to
 * AchievementCheckEnd to stop them. The first time a callback fires for an incomplete achievement,
 * it plays a sound, flies a banner on screen, marks the row complete and writes it back, so later
 * firings only log. gameItemInfoList collects one entry per game type that has at least one
 * achievement.
 */
using UnityEngine;
using System.Collections.Generic;
using jalriNor.Excel;
using jalriNor.Cs;

public class GameAchievement : TUSingleton<GameAchievement>
{
	/// <summary>
	/// Pairs a database achievement row with the expression parsed from its condition text.
	/// </summary>
	public class AchievementListerInfo
	{
		public GameContextBoolExpression gameContextBoolExpression;
		public AchievementInfo achievement;
	}
	public class GameItemInfo
	{	
		public string name;
		public GameType type;
	}

	/// <summary>
	/// Rows read in Start; SetGameInfo reads from this list by index while Start loops over it.
	/// </summary>
	List<AchievementInfo> achievementInfo ;

	public List<AchievementListerInfo> bm_achievement_list = new List<AchievementListerInfo>();
	public List<AchievementListerInfo> fl_achievement_list = new List<AchievementListerInfo>();
	public List<AchievementListerInfo> cd_achievement_list = new List<AchievementListerInfo>();
	public List<AchievementListerInfo> gn_achievement_list = new List<AchievementListerInfo>();
	public List<AchievementListerInfo> db_achievement_list = new List<AchievementListerInfo>();
	public List<AchievementListerInfo> sb_achievement_list = new List<AchievementListerInfo>();
	public List<AchievementListerInfo> tm_achievement_list = new List<AchievementListerInfo>();
	public List<AchievementListerInfo> cp_achievement_list = new List<AchievementListerInfo>();

	public List<GameItemInfo> gameItemInfoList = new List<GameItemInfo>();

	public override void Awake ()
	{
		base.Awake ();
	}

	void Start(){
		achievementInfo = GameMain.ins.model.SelectAll<AchievementInfo>();

		// Empties every list before filling it, so the lists hold only rows from this read.
		ClearList ();

		for (int i = 0; i < achievementInfo.Count; i++)
		{
			// Group ids are matched against GameType names, which use underscores. For example, a
			// group of "Frog Leap" becomes "Frog_Leap" and goes to fl_achievement_list. Rows whose
			// group matches none of the eight names are left out of every list.
			string name = achievementInfo [i].group_id.Replace (' ', '_');

			if (name.Equals (GameType.Basketball.ToString ())) {

				SetGameInfo (bm_achievement_list, i, GameType.Basketball);

			} else if (name.Equals (GameType.Frog_Leap.ToString ())) {

				SetGameInfo (fl_achievement_list, i, GameType.Frog_Leap);

			} else if (name.Equals (GameType.Shoot_Gallery.ToString ())) {

				SetGameInfo (cd_achievement_list, i, GameType.Shoot_Gallery);

			} else if (name.Equals (GameType.Going_Nuts.ToString ())) {

				SetGameInfo (gn_achievement_list, i, GameType.Going_Nuts);

			} else if (name.Equals (GameType.Balloon_Darts.ToString ())) {

				SetGameInfo (db_achievement_list, i, GameType.Balloon_Darts);

			} else if (name.Equals (GameType.Roller_Ball.ToString ())) {

				SetGameInfo (sb_achievement_list, i, GameType.Roller_Ball);

			} else if (name.Equals (GameType.Doll_Catcher.ToString ())) {

				SetGameInfo (tm_achievement_list, i, GameType.Doll_Catcher);

			} else if (name.Equals (GameType.Coin_Pusher.ToString ())) {

				SetGameInfo (cp_achievement_list, i, GameType.Coin_Pusher);

			}
		}
	}

	void ClearList()
	{
		gameItemInfoList.Clear ();

		bm_achievement_list.Clear ();
		fl_achievement_list.Clear ();
		cd_achievement_list.Clear ();
		gn_achievement_list.Clear ();
		db_achievement_list.Clear ();
		sb_achievement_list.Clear ();
		tm_achievement_list.Clear ();
		cp_achievement_list.Clear ();
	}
		
	/// <summary>
	/// 设置Game's info.
	/// </summary>
	/// <param name="infoList">Info list.</param>
	/// <param name="index">Index.</param>
	/// <param name="type">Type.</param>
	void SetGameInfo(List<AchievementListerInfo> infoList,int index,GameType type) {

		AchievementListerInfo listerInfo = new AchievementListerInfo ();
		// The condition is trimmed before parsing, so leading and trailing spaces in the data
		// never reach GameContextBoolExpression.Get.
		listerInfo.gameContextBoolExpression = GameContextBoolExpression.Get (this.achievementInfo [index].condition.Trim ());
		listerInfo.achievement = this.achievementInfo [index];
		infoList.Add (listerInfo);

		GameItemInfo gameItemInfo = new GameItemInfo ();
		// The raw group id, with its spaces kept, becomes the display name.
		gameItemInfo.name = this.achievementInfo [index].group_id;
		gameItemInfo.type = type;
		SetGameItemInfo (gameItemInfo);
	}

	/// <summary>
	/// Sets the game item info.
	/// </summary>
	/// <param name="info">Info.</param>
	void SetGameItemInfo(GameItemInfo info){
		// Keeps gameItemInfoList at one entry per game type: the first achievement seen for a type
		// sets its name, and later ones are dropped.
		for (int i = 0; i < gameItemInfoList.Count; i++) {
			if (gameItemInfoList [i].type == info.type) {
				return;
			}
		}

		gameItemInfoList.Add (info);
	}

	/// <summary>
	/// Starts the achievement checks.
	/// </summary>
	/// <param name="infoList">Info list.</param>
	public void AchievementCheckStart(List<AchievementListerInfo> infoList){
		for (int i = 0; i < infoList.Count; i++) {
		
			// The element is copied into a local declared inside the loop, so each callback
			// captures its own info rather than a shared loop variable.
			AchievementListerInfo info = infoList [i];
			info.gameContextBoolExpression.StartListening ((key, message) =>
				{
					UnityEngine.Debug.Log("Achievement Name: " + info.achievement.name + " --- Is Complete " + info.achievement.complete);

					// The complete flag makes the reward run once per achievement; after it is set
					// and saved, repeat triggers only log.
					if(!info.achievement.complete)
					{
						SoundController.singleton.Play(SoundType.fx_achievement);
						string name = info.achievement.icon + "-" + info.achievement.name;
						float height = Utils.GetNGUIScreenSize().y;
						FlyManager.singleton.PlayScreen(FlyType.Achievement, name, Vector3.up * height, Vector3.down * height * 0.5f,0.5f,1.5f);
						info.achievement.complete = true;

						// Writes the changed row back through the model so the complete flag is
						// stored.
						GameMain.ins.model.Update<AchievementInfo>(info.achievement);
					}         
				});
		}
	}

	/// <summary>
	/// Ends the achievement checks.
	/// </summary>
	/// <param name="infoList">Info list.</param>
	public void AchievementCheckEnd(List<AchievementListerInfo> infoList){
		for (int i = 0; i < infoList.Count; i++) {
			// Meant to receive the same list that was given to AchievementCheckStart, as the
			// shooting gallery does from its OnDestroy.
			infoList [i].gameContextBoolExpression.StopListening (null);
		}
	}
}
