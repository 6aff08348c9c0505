/// <summary>
/// How a level ended or went on, as reported to Flurry.
/// </summary>
public enum GameState
{
	GAME_RESTART,
	GAME_FAILED,
	GAME_PLAY_ON
}
