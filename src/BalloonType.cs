/// <summary>
/// The four balloon colours, 0 to 3 (the data's BalloonRatio gives black_yellow_red, green takes the rest).
/// </summary>
public enum BalloonType
{
	black,
	yellow,
	red,
	green
}
