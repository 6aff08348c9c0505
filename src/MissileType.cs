/// <summary>
/// Frog Leap's projectiles (the data's missielRatio gives frog_duck, stone takes the rest).
/// </summary>
public enum MissileType
{
	Frog,
	Duck,
	Stone
}
