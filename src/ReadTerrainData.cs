/*
 * Records where the child objects under this object sit, as serializable terrain records, and
 * exposes a static instance set in Awake. The records are built by running the editor context-menu
 * command. Each child group becomes one TerrainInfo, holding one TerrainData per grandchild.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ReadTerrainData : MonoBehaviour {
	public static ReadTerrainData singlton;
	public List<TerrainInfo> mTerrainData = new List<TerrainInfo> ();

	public List<TerrainInfo> terrainData {
		get {
			return mTerrainData;
		}
	}

	void Awake(){
		singlton = this;
	}

	[ContextMenu("Save Terrain")]
	void SaveTerrain(){
		mTerrainData.Clear();
		for (int i = 0; i < transform.childCount; i++) {
			// Groups are found by name, not by position, so the children must be named Terrain0 up
			// to TerrainN-1. A missing name returns null and the inner loop then throws.
			Transform parent = transform.FindChild ("Terrain" + i);
			TerrainInfo terrainInfo = new TerrainInfo ();
			for (int j = 0; j < parent.childCount; j++) {
				Transform child = parent.GetChild (j);
				TerrainData terrain = new TerrainData ();
				// A grandchild name needs a comma, and the text after the first comma becomes the
				// record name: "Rock,Tree" gives "Tree". A name with no comma throws.
				terrain.name = child.name.Split (',') [1];
				terrain.pos = child.position;
				terrain.rota = child.rotation.eulerAngles;
				terrain.scale = child.localScale;
				terrainInfo.ltd.Add (terrain);
			}
			mTerrainData.Add (terrainInfo);
		}
	}
}

[Serializable]
public class TerrainInfo{
	public List<TerrainData> ltd;
	public TerrainInfo(){
		ltd = new List<TerrainData> ();
	}
	public TerrainInfo(TerrainInfo info){
		this.ltd = new List<TerrainData> ();
		for (int i = 0; i < info.ltd.Count; i++) {
			TerrainData td = new TerrainData ();
			td.name = info.ltd [i].name;
			td.pos = info.ltd [i].pos;
			td.rota = info.ltd [i].rota;
			td.scale = info.ltd [i].scale;
			ltd.Add (td);
		}
	}
}

[Serializable]
public class TerrainData{
	public string name;
	public Vector3 pos;
	public Vector3 rota;
	public Vector3 scale;
}
