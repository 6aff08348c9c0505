/// <summary>
/// The eight mini-games are 0 to 7: loops cast 0..7 and the values are bit indexes in the
/// lockedgame, game_unlock and firstopen flags.
/// </summary>
public enum GameType
{
	Basketball = 0,
	Shoot_Gallery,
	Balloon_Darts,
	Frog_Leap,
	Going_Nuts,
	Doll_Catcher,
	Coin_Pusher,
	Roller_Ball,
	Faunch_Machine
}
