/// <summary>
/// Going Nuts' fruits: the species codes 0 to 3 of the data, then none and the special drops.
/// </summary>
public enum NutType
{
	apple = 0,
	lemon,
	banana,
	berry,
	none,
	bomb,
	badFruit,
	questionBox,
	papaya
}
