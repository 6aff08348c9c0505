/// <summary>
/// How a basketball hoop moves; the BasketballMachine rows give the value.
/// </summary>
public enum OrbitType
{
	PingPongX,
	PingPongY,
	M,
	Circle,
	Diagonal_00_11,
	Diagonal_10_01
}
