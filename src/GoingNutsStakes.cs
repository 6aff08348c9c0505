/*
 * An editor context-menu tool that builds the 12 fruit spawn points as children of this object.
 */
using UnityEngine;

public class GoingNutsStakes : BaseBehaviour 
{
	public Transform treeTsf;

	public Transform basketTsf;

	private int v = 10;

	private int h = 10;

	private float range = 0.8f;

	[ContextMenu("CreateSpawn")]
	private void CreateSpawn()
	{
		float stepDis = Vector3.Distance(treeTsf.position, basketTsf.position);

		float angle;
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				// Lane i covers a 90° quarter, with points at 22.5°, 45° and 67.5° inside it: lane
				// 1, point 0 is at 112.5°.
				angle = Mathf.Deg2Rad * (i * 90 + (j + 1) * 22.5f);

				Debug.Log("angle = " + angle);

				Transform spawnTsf = new GameObject(i + "_" + j).transform;
				spawnTsf.parent = transform;
				spawnTsf.localScale = Vector3.one;
				spawnTsf.rotation = Quaternion.identity;
				// Points lie on a circle around the tree whose radius is the tree-to-basket
				// distance, 25 units up. Angle 0 points along +X and 90° along +Z.
				spawnTsf.position = treeTsf.position + (Mathf.Sin(angle) * Vector3.forward + Mathf.Cos(angle) * Vector3.right) * stepDis + Vector3.up * 25;
			}
		}
	}
}
