/*
 * Spawns size pooled star icons, gives each its start, end and sprite, then waits a random short
 * yoyo tween before calling Fly so the stars leave staggered.
 */
using UnityEngine;
using DG.Tweening;

public class StarFlyManager : TUSingleton<StarFlyManager> {

    public override void Awake() {
        base.Awake();
    }


    public void Fly(int size, Vector3 startPos, Vector3 endPos, string iconName = "Win_star") {
        var go = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/StarFlyUI");
        for (int i = 0; i < size; i++) {
            var starTsf = PoolManager.singleton.CreateEx(go).transform;
            var sf = starTsf.GetComponent<StarFlyUI>();
            sf.startPos = startPos;
            sf.endPos = endPos;
            sf.icon.spriteName = iconName;
            // Each leg lasts 0 to 0.25s, and two yoyo loops make up to 0.5s in all.
            starTsf.DOScaleZ(1.1f, Random.Range(0, 0.5f) * 0.5f).SetLoops(2, LoopType.Yoyo).SetUpdate(true)
                .OnComplete(()=>{
                    sf.Fly();
            });
        }
    }
}
