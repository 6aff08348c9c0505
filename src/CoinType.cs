/// <summary>
/// Coin Pusher's coins; the standard coin is made as normal and collected as metal: one coin.
/// </summary>
public enum CoinType
{
	normal = 0,
	metal = normal,
	big,
	casino2,
	casino3,
	casino4,
	diamond,
	question,
	toy
}
