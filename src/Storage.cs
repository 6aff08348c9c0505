/*
 * Holds one object's saved type, position, rotation quaternion and velocity as flat fields, which
 * SaveLoad writes in field order as a 44-byte record.
 */
using UnityEngine;

[System.Serializable]
public struct Storage  
{
	// Coin类型
	public int type;
	// Coin位置
	public float px, py, pz;
	// Coin角度
	public float rx, ry, rz, rw;
	// Coin速度
	public float vx, vy, vz;
	
	public void setPos(Vector3 pos)
	{
		px = pos.x;
		py = pos.y;
		pz = pos.z;
	}
	
	public void setQuaternion(Quaternion qua) 
	{
		rx = qua.x;
		ry = qua.y;
		rz = qua.z;
		rw = qua.w;
	}
	
	public void setVelocity(Vector3 velocity) 
	{
		vx = velocity.x;
		vy = velocity.y;
		vz = velocity.z;
	}
}
