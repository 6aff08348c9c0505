/*
 * Shows a floating number that moves by a given offset, then removes itself after a pause. The
 * world variant first converts a world point to a screen position; the screen variant takes local
 * coordinates as given. Both ease out and run on unscaled time, so they move during pause.
 */
using DG.Tweening;
using UnityEngine;

public class ScoreUI : FlyUI
{
    public UILabel numLabel_good;
    public UILabel numLabel_bad;

    void OnEnable()
    {
        // The scale is reset on every enable, so a reused instance starts at full size.
        transformCached.localScale = Vector3.one;
    }

    public void PlayScoreInWorld(string content, Vector3 worldPos, Vector3 distance, float flyTime, float stayTime)
    {
        Init(content);
        transformCached.position = Utils.GetScreenPos(worldPos);

        transformCached.DOMove(transformCached.position + distance, flyTime).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            DelayDestroy(gameObjectCached, stayTime);
        }).SetUpdate(true);
    }

    public void PlayScoreInScreen(string content, Vector3 screenPos, Vector3 distance, float flyTime, float stayTime)
    {
        Init(content);
        transformCached.localPosition = screenPos;

        transformCached.DOLocalMove(transformCached.localPosition + distance, flyTime).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            DelayDestroy(gameObjectCached, stayTime);
        }).SetUpdate(true);
    }


    void Init(string content)
    {
        if (numLabel_good && numLabel_bad)
        {
            // int.Parse throws unless content is an int; "5" shows "+5" on the good label, while
            // "0" and "-3" show unchanged on the bad one.
            if (int.Parse(content) > 0)
            {
                numLabel_good.enabled = true;
                numLabel_bad.enabled = false;
                numLabel_good.text = "+" + content;
            }
            else
            {
                numLabel_good.enabled = false;
                numLabel_bad.enabled = true;
                numLabel_bad.text = content;
            }
        }
    }
}
