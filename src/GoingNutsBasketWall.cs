/*
 * Sets a hitting rigidbody's velocity to its offset from the parent, projected onto the parent's
 * right axis.
 */
using UnityEngine;

public class GoingNutsBasketWall : BaseBehaviour 
{
	private void OnCollisionEnter(Collision collision)
	{
		Vector3 dis = collision.transform.position - transformCached.parent.position;
		Rigidbody rb = collision.gameObject.GetComponent<Rigidbody>(); 
		if(rb)
		{
			rb.velocity = transformCached.parent.right * Vector3.Dot(dis, transformCached.parent.right);
			Debug.Log("--------");
		}
	}
}
