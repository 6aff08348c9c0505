/*
 * Fills a sprite and label from content of the form "sprite-text", sets the widget at the given
 * local position, then tweens it by the offset and hands it to DelayDestroy with the stay time and
 * callback.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class AchievementTipUI : FlyUI {
    Transform content_parent;
    public UILabel describe;
    public UISprite sprite;
    void Awake() {
        content_parent = GameObject.Find("UI Root").transform;
    }

    public void PlayScoreInScreen(string content, Vector3 screenPos, Vector3 distance, float flyTime, float stayTime, Action func) {
        Init(content);
        transformCached.localPosition = screenPos;
        // SetUpdate(true) keeps the move running while Time.timeScale is zero.
        transformCached.DOLocalMove(transformCached.localPosition + distance, flyTime).SetEase(Ease.OutQuad).OnComplete(()=>{
            DelayDestroy(gameObjectCached, stayTime, func);
        }).SetUpdate(true);
    }

    void Init(string content) {
        // For example, "icon-Great" gives sprite "icon" and text "Great".
        string[] ss = content.Trim().Split('-');
        if (sprite) {
            sprite.spriteName = ss[0];
            sprite.MakePixelPerfect();
        }
        if (describe) {
            describe.text = ss[1];
        }
    }
}
