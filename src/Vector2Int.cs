/*
 * Holds an integer 2D point; Vector2 values convert to it implicitly, dropping fractions toward
 * zero, e.g. (2.7, -1.9) gives {2, -1}.
 */
using UnityEngine;

public struct Vector2Int
{
	public int x;
	public int y;
	public Vector2Int(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
	public Vector2Int(Vector2 value)
	{
		x = (int)value.x;
		y = (int)value.y;
	}
	public override string ToString()
	{
		return "{" + x + ", " + y + "}";
	}
	public static implicit operator Vector2Int(Vector2 value)
	{
		return new Vector2Int((int)value.x, (int)value.y);
	}
}
