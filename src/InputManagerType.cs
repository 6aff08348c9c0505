/// <summary>
/// Where InputManager reads its input from.
/// </summary>
public enum InputManagerType
{
	Android,
	PC
}
