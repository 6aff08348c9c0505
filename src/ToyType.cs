/// <summary>
/// The eight toys of the claw machine are 0 to 7; all stands for any toy in a level's targets.
/// </summary>
public enum ToyType
{
	bear,
	cat,
	pig,
	bird,
	hat,
	hammer,
	suger01,
	suger02,
	all
}
