/*
 * Claw trigger: when a Toy-layer collider enters, it finds the toy's Rigidbody, on the collider or
 * on its parent, and starts DollCatcherGameMain.PawsGrap with it, closing the claw early.
 */
using UnityEngine;

/// <summary>
/// 玩具机抓手碰撞触发器
/// </summary>
/// 
public class DollCatcherPawCheck : MonoBehaviour
{
    private DollCatcherGameMain dcGameMain;         // 遥控器主程序

	// Use this for initialization
	void Start ()
    {
        GameObject main = GameObject.Find("GameMain");
        dcGameMain = main.GetComponent<DollCatcherGameMain>();
	}
	
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Toy"))
        {
            Transform t = other.transform;
            Rigidbody rb = t.GetComponent<Rigidbody>();
            if (rb == null)
            {
                rb = t.parent.GetComponent<Rigidbody>();
            }

            // PawsGrap ignores later calls within one drop.
            StartCoroutine(dcGameMain.PawsGrap(rb));
        }
    }
}
