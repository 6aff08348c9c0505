/*
 * Persists transform state as a binary file under persistentDataPath: a 4-byte count followed by
 * 44-byte records. Save(Transform) turns every descendant except the parent into a Storage value
 * and passes the list to Save(List), which overwrites the file. Load reads the records back. It
 * returns null when the file is missing, shorter than 4 bytes, or its count doesn't fit.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public static class SaveLoad
{
	private static string kSavedFile = Application.persistentDataPath + "/lastgame.gd";

	/// <summary>
	/// One int type plus ten floats at 4 bytes each: 4 + 10 × 4 = 44.
	/// </summary>
	private const int kRecordSize = 44;

	public static void Save(Transform parent) 
	{
		// The result includes the parent itself and all deeper descendants, hence the instance-ID
		// filter below.
		Component[] trans = parent.GetComponentsInChildren<Transform>();
		if (trans == null) 
		{
			deleteIfExists();
			return;
		}
		
		int parentId = parent.GetInstanceID();
		List<Storage> coins = new List<Storage>();
		foreach (Transform tran in trans)
		{
			if (tran && tran.GetInstanceID() != parentId)
			{
				Storage store = new Storage ();
				store.setPos(tran.position);
				store.setQuaternion (tran.rotation);
				// type stays at its default 0, the only value the reload switch handles.
				store.setVelocity (tran.rigidbody.velocity);

				coins.Add (store);
			}
		}
		
		Debug.Log ("Save " + coins.Count);
		Save(coins);
	}
	
	public static void Save(List<Storage> coins) 
	{
		FileStream fos = File.Create(kSavedFile);
		BinaryWriter writer = new BinaryWriter(fos);
		
		writer.Write(coins.Count);
		foreach (Storage store in coins)
		{
			writer.Write(store.type);
			writer.Write(store.px);
			writer.Write(store.py);
			writer.Write(store.pz);
			writer.Write(store.rx);
			writer.Write(store.ry);
			writer.Write(store.rz);
			writer.Write(store.rw);
			writer.Write(store.vx);
			writer.Write(store.vy);
			writer.Write(store.vz);
		}
		writer.Close();
	}
	
	public static List<Storage> Load() 
	{
		List<Storage> list = null;
		if(File.Exists(kSavedFile))
		{
			FileStream file = File.Open(kSavedFile, FileMode.Open);
			BinaryReader reader = new BinaryReader(file);
			if (file.Length >= 4)
			{
				int count = reader.ReadInt32();
				// Rejects negative counts and counts the remaining bytes can't hold; a 92-byte
				// file allows at most (92 − 4) / 44 = 2 records.
				if (count >= 0 && count <= (file.Length - 4) / kRecordSize)
				{
					list = new List<Storage>(count);
					for (int i = 0; i < count; i++)
					{
						Storage store = new Storage();
						store.type = reader.ReadInt32();
						store.px = reader.ReadSingle();
						store.py = reader.ReadSingle();
						store.pz = reader.ReadSingle();
						store.rx = reader.ReadSingle();
						store.ry = reader.ReadSingle();
						store.rz = reader.ReadSingle();
						store.rw = reader.ReadSingle();
						store.vx = reader.ReadSingle();
						store.vy = reader.ReadSingle();
						store.vz = reader.ReadSingle();
						list.Add(store);
					}
				}
			}
			reader.Close();
		}
		
		return list;
	}

	public static bool hasSave() 
	{
		return File.Exists(kSavedFile);
	}

	private static void deleteIfExists()
	{
		if(File.Exists(kSavedFile)) 
		{
			File.Delete(kSavedFile);
		}
	}
}
