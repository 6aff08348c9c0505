/*
 * Trigger that returns every entering object to PoolManager, whatever its layer.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class FrogLeapFrontBox : BaseBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        PoolManager.singleton.DestroyEx(other.gameObject);
    }
}
