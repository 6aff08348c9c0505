/*
 * Destroys its own GameObject once scaled time since Start passes SecondsToDie, ten by default.
 */
using UnityEngine;

public class DieTimer : MonoBehaviour 
{
	public float SecondsToDie =10 ; 
	private float m_fTimer ;
	
	void  Start () 
	{
		m_fTimer = 0 ;
	}
		
	void  Update () 
	{       
		m_fTimer += Time.deltaTime;
		
		if(m_fTimer > SecondsToDie)
		{
			Destroy(gameObject);
		}
	}
}
