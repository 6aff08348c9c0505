using UnityEngine;

/// <summary>
/// Catch-all trigger: anything entering it counts as one spent ball, triggers a result check and
/// goes back to the pool.
/// </summary>
public class RollerballCollection : BaseBehaviour 
{
	private RollerballGameMain sbGameMain;

	private void Start()
	{
		GameObject obj = GameObject.Find("GameMain");
		sbGameMain = obj.GetComponent<RollerballGameMain>();
	}

	public void OnTriggerEnter(Collider other)
	{
		// The ball count never goes below zero.
		if(sbGameMain.ballCount > 0)
		{
			sbGameMain.ballCount--;
		}

		sbGameMain.GetGameResult();

		PoolManager.singleton.DestroyEx (other.gameObject);
	}
}
