/// <summary>
/// What a fly-away popup shows.
/// </summary>
public enum FlyType
{
	Score,
	Ticket,
	Texture,
	Achievement
}
