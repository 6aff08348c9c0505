/// <summary>
/// Shoot Gallery's targets; the ClickDuck rows give Orange, Yellow or Black by value.
/// </summary>
public enum DuckType
{
	Orange,
	Yellow,
	Black,
	Bottle,
	Target_edge,
	Target_center
}
