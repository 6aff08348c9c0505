/// <summary>
/// A game's two props; the numbers are the suffixes of the Prop table ids ("Basketball-1").
/// </summary>
public enum PropType
{
	Prop1 = 1,
	Prop2 = 2
}
