/*
 * Shows a sprite that floats by a given offset and then returns itself to the pool. It starts
 * either from a screen-space local position or from a world point converted by Utils.GetScreenPos.
 * Both entry points set the sprite first and then start an unscaled-time tween.
 */
using UnityEngine;
using DG.Tweening;

// 图片飘字
public class TextureUI :FlyUI
{
	public UISprite sprite;
	// 在Unity世界坐标系统中 增加图片飘字效果
	public void PlayScoreFlyInWorld(string spriteName,Vector3 worldPos,Vector3 distance,float flyTime,float stayTime)
	{
		Init(spriteName);
		DoWorldAnimation(worldPos,distance,flyTime,stayTime);
	}
	// 在屏幕坐标系游戏中 增加图片飘字效果
	public void PlayScoreInScreen(string spriteName,Vector3 screenPos,Vector3 distance,float flyTime,float stayTime)
	{
		Init(spriteName);
		DoScreenAnimation(screenPos,distance,flyTime,stayTime);
	}

	private void Init(string spriteName)
	{
		sprite.spriteName=spriteName;
		// Resizes the sprite to its source pixel size after the name change.
		sprite.MakePixelPerfect();
	}

	// 屏幕坐标系中动画效果
	private void DoScreenAnimation(Vector3 screenPos,Vector3 distance,float flyTime,float stayTime)
	{
		transformCached.localPosition=screenPos;
		// The end point is sprite.transform.localPosition plus distance, read after the position
		// is set above.
		transformCached.DOLocalMove(sprite.transform.localPosition+distance,flyTime).SetEase(Ease.OutQuad).SetUpdate(true).OnComplete(() =>
        {
			PoolManager.singleton.DestroyEx(gameObjectCached);
		});
	}

	// Unity世界坐标系中的动画效果
	private void DoWorldAnimation(Vector3 worldPos,Vector3 distance,float flyTime,float stayTime)
	{
		transformCached.position=Utils.GetScreenPos(worldPos);
		// The offset is added in the converted space, after the position has been replaced by the
		// screen point.
		transformCached.DOMove(transformCached.position+distance,flyTime).SetEase(Ease.OutQuad).SetUpdate(true).OnComplete(() =>
        {
			PoolManager.singleton.DestroyEx(gameObjectCached);
		});
	}

}
