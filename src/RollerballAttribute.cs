using UnityEngine;

/// <summary>
/// Component that carries only the public boolean hasObstacled.
/// </summary>
public class RollerballAttribute : BaseBehaviour 
{
	public bool hasObstacled;
}
