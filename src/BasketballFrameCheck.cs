/*
 * Plays a hit sound and shakes this frame's rotation around the x axis each time a ball collides
 * with it.
 */
using UnityEngine;
using DG.Tweening;

public class BasketballFrameCheck : BaseBehaviour {
    public void Reset()
    {
        transformCached.rotation = Quaternion.Euler(Vector3.zero);
    }
    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject)
        {
            BasketballAttribute ba = collision.gameObject.GetComponent<BasketballAttribute>();

            if (!ba)
                return;
            else
            {
                SoundController.singleton.Play(SoundType.fx_BM_hitbasket);
                // Zeroed first so each shake starts from the rest rotation that Reset also
                // restores.
                transformCached.rotation = Quaternion.Euler(Vector3.zero);
                // SetUpdate(true) makes the shake run independently of Time.timeScale.
                transformCached.DOShakeRotation(2, Vector3.left * 2, 3, 90).SetUpdate(true).SetEase(Ease.InOutElastic);
            }
        }
    }
   
}
