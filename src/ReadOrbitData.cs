/*
 * Captures world positions of marker transforms under this object into serializable orbit lists
 * from an editor context menu; a static field holds the latest instance.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ReadOrbitData : MonoBehaviour {
	public static ReadOrbitData singlton;
	public List<OrbitInfo> mOrbitData = new List<OrbitInfo> ();

	public List<OrbitInfo> orbitData {
		get {
			return mOrbitData;
		}
	}

	void Awake(){
		singlton = this;
	}

	[ContextMenu("Save Path")]
	void SavePath(){
		// Expects children named Orbit0 onward, each holding children named 0, 1, 2 and so on; any
		// missing name makes FindChild return null, which then throws.
		mOrbitData.Clear();
		for (int i = 0; i < transform.childCount; i++) {
			Transform parent = transform.FindChild ("Orbit" + i);
			OrbitInfo orbitSingle = new OrbitInfo ();
			for (int j = 0; j < parent.childCount; j++) {
				Transform child = parent.FindChild (j.ToString ());
				Debug.Log ("child = " + child);
				OrbitData orbit = new OrbitData ();
				orbit.pos = child.position;
				orbitSingle.lod.Add (orbit);
			}
			mOrbitData.Add (orbitSingle);
		}
	}
}

[Serializable]
public class OrbitInfo{
	public List<OrbitData> lod;
	public OrbitInfo(){
		lod = new List<OrbitData> ();
	}
	/// <summary>
	/// Copies each position into new OrbitData objects, so later edits to the copy leave info
	/// untouched.
	/// </summary>
	public OrbitInfo(OrbitInfo info){
		this.lod = new List<OrbitData> ();
		for (int i = 0; i < info.lod.Count; i++) {
			OrbitData orbit = new OrbitData ();
			orbit.pos = info.lod [i].pos;
			lod.Add (orbit);
		}
	}
}

[Serializable]
public class OrbitData{
	public Vector3 pos;
}
