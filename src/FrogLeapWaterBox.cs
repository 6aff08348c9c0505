/*
 * When an object carrying FrogLeapMissileAttribute enters this trigger, it plays the splash sound
 * and effect, returns the object to the pool, and asks FrogLeapGameMain to create the next
 * missile.
 */
using UnityEngine;

public class FrogLeapWaterBox : BaseBehaviour 
{
	private FrogLeapGameMain flGameMain;

	private void Start()
	{
		GameObject obj = GameObject.Find("GameMain");
		flGameMain = obj.GetComponent<FrogLeapGameMain>();
	}

	public void OnTriggerEnter(Collider other)
	{
		FrogLeapMissileAttribute attr = other.gameObject.GetComponent<FrogLeapMissileAttribute>();
		if(attr)
		{
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_FL_fallinwater);
			// The splash is placed 1.4 units above the missile along this box's own up axis.
			Vector3 pos = other.gameObject.transform.position + transformCached.up * 1.4f;

			TUSingleton<GameEffectManager>.singleton.PlayWorldRotaionEffect(EffectType.fall_into_water, pos, Vector3.right * 340f, false);

			PoolManager.singleton.DestroyEx(other.gameObject);
			flGameMain.CreateMissile();
		}
	}
}
