/*
 * Marks an object as a missile, holding its type and play flag.
 */
using UnityEngine;

public class FrogLeapMissileAttribute : BaseBehaviour
{
	public MissileType type;
	public bool isPlaying;
}
