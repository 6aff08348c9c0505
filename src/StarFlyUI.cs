/*
 * Plays a one-second pooled fly-to-target effect. The object pops in at startPos, holds, then
 * shrinks while flying to endPos, and returns itself to PoolManager. Every tween uses
 * SetUpdate(true), so it keeps running while Time.timeScale is zero.
 */
using UnityEngine;
using DG.Tweening;

public class StarFlyUI : BaseBehaviour
{
    [HideInInspector] public Vector3 startPos;
    [HideInInspector] public Vector3 endPos;
    [HideInInspector] public UISprite icon;

    public void Fly()
    {
        transformCached.position = Vector3.one * 1000;
        transformCached.position = startPos;
        transformCached.localScale = Vector3.zero * 0.3f;

        float popTime = 0.2f;
        float holdTime = 0.3f;
        float flyTime = 0.5f;

        // Pop phase, 0.2 s: grow from zero scale, spin a full turn about z, and drift up to 0.06
        // units off startPos on x and y.
        transformCached.DOScale(Vector3.one, popTime).SetEase(Ease.OutQuad).SetUpdate(true);
        transformCached.DORotate(Vector3.forward * 360, popTime,  RotateMode.FastBeyond360).SetEase(Ease.OutFlash).SetUpdate(true);
        transformCached.DOMove(startPos + Random.Range(-0.06f,0.06f) * Vector3.right + Random.Range(-0.06f,0.06f) * Vector3.up, popTime).SetEase(Ease.OutFlash).SetUpdate(true).OnComplete(()=>
        {
            // Hold phase, 0.3 s, stretching only the z scale before the 0.5 s flight.
            transformCached.DOScaleZ(2, holdTime).SetUpdate(true).OnComplete(()=>
            {
                transformCached.DOScale(Vector3.one * 0.5f, flyTime).SetEase(Ease.OutQuad).SetUpdate(true);
                transformCached.DOMove(endPos, flyTime, false).SetEase(Ease.OutFlash).SetUpdate(true).OnComplete(()=>
                {
                    PoolManager.singleton.DestroyEx(gameObjectCached);
                });
            });
        });
    }

}
