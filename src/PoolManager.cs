using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene pool of prefab copies. CreateEx hands out an active copy, reusing a parked one of the same
/// prefab; DestroyEx deactivates a copy and parks it under the pool (or the given parent), out of
/// its old parent's children.
/// </summary>
public class PoolManager : TUSingleton<PoolManager>
{
	Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
	Dictionary<GameObject, List<GameObject>> parked = new Dictionary<GameObject, List<GameObject>>();

	public GameObject CreateEx(GameObject prefab)
	{
		List<GameObject> list;
		if (parked.TryGetValue(prefab, out list)) {
			list.RemoveAll(go => go == null);
			if (list.Count > 0) {
				GameObject go = list[0];
				list.RemoveAt(0);
				go.transform.parent = null;
				go.SetActiveRecursively(true);
				return go;
			}
		}
		GameObject copy = (GameObject)Instantiate(prefab);
		prefabOf[copy] = prefab;
		return copy;
	}

	public void DestroyEx(GameObject go)
	{
		DestroyEx(go, transformCached);
	}

	public void DestroyEx(GameObject go, Transform parent)
	{
		go.SetActiveRecursively(false);
		go.transform.parent = parent;
		GameObject prefab;
		if (!prefabOf.TryGetValue(go, out prefab)) {
			prefab = go;
		}
		List<GameObject> list;
		if (!parked.TryGetValue(prefab, out list)) {
			list = new List<GameObject>();
			parked.Add(prefab, list);
		}
		if (!list.Contains(go)) {
			list.Add(go);
		}
	}
}
