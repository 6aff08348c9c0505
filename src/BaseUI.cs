/*
 * Drives the tutorial finger hint, which is active only while gameLevel is 0. Subclasses call
 * FingerAnimationInit to cache the finger's sprite, widget and starting local position.
 * StartShowFingerAnimation then arms a delayed show, and a later call to one of the UpdateFinger*
 * methods, once the delay has passed, resets and reveals the finger a single time and starts a
 * looping DOTween animation. StopShowFinger hides the finger and kills its tweens; canFingerShow
 * is the shared flag that limits each arming to one show.
 */
using UnityEngine;
using DG.Tweening;

public class BaseUI : BaseBehaviour
{
	public Transform finger;

	private UISprite tutorialBgSprite = null;
	private UIWidget tutorialWidget;      
	private Vector3 fingerInitLocalPos;

	/// <summary>
	/// Realtime moment after which the armed finger may appear.
	/// </summary>
	private float fingerTime = 0;
	private bool canFingerShow = false;
	private Sequence fingerSq;

	private Vector3 fingerOffset = Vector3.zero;

	void Awake()
	{
		Utils.AdaptiveUI();
	}

	protected void FingerAnimationInit()
	{
		if (finger)
		{
			Transform spr = finger.FindChild("Sprite");
			if (spr)
			{
				tutorialBgSprite = spr.GetComponent<UISprite>();
			}

			tutorialWidget = finger.GetComponent<UIWidget> ();
			fingerInitLocalPos = finger.localPosition;
			// Anchoring is cleared so the finger can be moved freely by tweens.
			tutorialWidget.SetAnchor((Transform)null);
		}
	}

	/// <summary>
	/// The delay is measured in realtimeSinceStartup, so timeScale does not stretch it.
	/// </summary>
	public void StartShowFingerAnimation(Vector3 offset, float t = 0.0f)
	{
		if (GameBaseData.singleton.gameLevel == 0)
		{
			fingerOffset = offset;
			fingerTime = Time.realtimeSinceStartup + t;
			// StopShowFinger clears canFingerShow, so it has to run before the flag is set.
			StopShowFinger();
			canFingerShow = true;
		}
	}

	public void StopShowFinger()
	{
		// Depends on FingerAnimationInit having set tutorialWidget, which is used here without a
		// check.
		canFingerShow = false;
		finger.gameObject.SetActiveRecursively(false);
		tutorialWidget.enabled = false;
		
		if (tutorialBgSprite)
		{	
			tutorialBgSprite.DOKill();
		}
		finger.DOKill();
		fingerSq.Kill();
	}

	protected void UpdateFingerSwipe()
	{
		UpdateFinger(delegate()
		{
			finger.DOLocalMove(fingerInitLocalPos + fingerOffset, 1 * Time.timeScale).SetLoops(-1);
		});
	}

	protected void UpdateFingerDrag()
	{
		UpdateFinger(delegate()
		{
			fingerSq = DOTween.Sequence();
			fingerSq.Append(finger.DOScale(0.8f, 0.8f * Time.timeScale).SetEase(Ease.OutQuad));
			fingerSq.Append(finger.DOLocalMove(fingerInitLocalPos + fingerOffset, 0.5f * Time.timeScale));
			fingerSq.SetLoops(-1);
		});
	}

	protected void UpdateFingerDollJoystick(Vector3 pos)
	{
		UpdateFinger(delegate()
		{
			fingerSq = DOTween.Sequence();
			// The leg is 7% of the NGUI screen height; the finger goes up, right, down and left,
			// each out and back, snapping to its start between steps, then moves to the world pos
			// and pulses four times, repeating forever.
			float legLength = Utils.GetNGUIScreenSize().y * 0.07f;
			fingerSq.Append(finger.DOLocalMove(fingerInitLocalPos + Vector3.up * legLength, 1 * Time.timeScale).SetLoops(2).SetEase(Ease.Flash).OnStepComplete(delegate() {
					finger.localPosition = fingerInitLocalPos;
				}));
			fingerSq.Append(finger.DOLocalMove(fingerInitLocalPos + Vector3.right * legLength, 1 * Time.timeScale).SetLoops(2).SetEase(Ease.Flash).OnStepComplete(delegate() {
					finger.localPosition = fingerInitLocalPos;
				}));
			fingerSq.Append(finger.DOLocalMove(fingerInitLocalPos + Vector3.down * legLength, 1 * Time.timeScale).SetLoops(2).SetEase(Ease.Flash).OnStepComplete(delegate() {
					finger.localPosition = fingerInitLocalPos;
				}));
			fingerSq.Append(finger.DOLocalMove(fingerInitLocalPos + Vector3.left * legLength, 1 * Time.timeScale).SetLoops(2).SetEase(Ease.Flash).OnStepComplete(delegate() {
					finger.position = pos;
				}));
			fingerSq.Append(finger.DOScale(0.8f, 1 * Time.timeScale).SetEase(Ease.OutQuad).SetLoops(4, LoopType.Yoyo));
			fingerSq.SetLoops(-1);
		});
	}

	protected void UpdateTextTap()
	{
		if (GameBaseData.singleton.gameLevel == 0)
		{
			UpdateFinger(delegate()
			{
				if (tutorialBgSprite)
				{
					// Fades to half alpha and back, running independently of timeScale; SetTarget
					// lets StopShowFinger's DOKill on the sprite stop it.
					DOTween.ToAlpha(() => tutorialBgSprite.color, c => tutorialBgSprite.color = c, 0.5f, 1.2f * Time.timeScale).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).SetTarget(tutorialBgSprite);
				}
			});
		}
	}

	/// <summary>
	/// Shows the finger immediately at a world position, skipping the delay and the armed flag.
	/// </summary>
	public void UpdateFingerTap(Vector3 pos)
	{
		if (GameBaseData.singleton.gameLevel == 0)
		{
			finger.position = pos;
			finger.localScale = Vector3.one;
			finger.gameObject.SetActiveRecursively(true);
			tutorialWidget.enabled = true;
			finger.DOScale(0.8f, 0.8f * Time.timeScale).SetEase(Ease.OutQuad).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
            
		}
	}

	protected void UpdateFingerDragEx()
	{
		UpdateFinger(delegate()
		{
			fingerSq = DOTween.Sequence();
			fingerSq.Append(finger.DOScale(0.8f, 0.8f * Time.timeScale).SetEase(Ease.OutQuad));
			// After the first drag the finger resets, then repeats the drag toward the mirrored
			// offset.
			fingerSq.Append(finger.DOLocalMove(fingerInitLocalPos + fingerOffset, 0.5f * Time.timeScale).OnComplete(delegate(){
					finger.localScale = Vector3.one;
					finger.localPosition = fingerInitLocalPos;
				}));
			fingerSq.Append(finger.DOScale(0.8f, 0.8f * Time.timeScale).SetEase(Ease.OutQuad));
			fingerSq.Append(finger.DOLocalMove(fingerInitLocalPos - fingerOffset, 0.5f * Time.timeScale));
			fingerSq.SetLoops(-1);
		});
	}

	private void UpdateFinger(System.Action func)
	{
		if (GameBaseData.singleton.gameLevel == 0)
		{
			if (canFingerShow)
			{
				// A 0.01 s tolerance lets the show fire just before the exact deadline.
				if (Time.realtimeSinceStartup > (fingerTime - 0.01f))
				{
					if (tutorialBgSprite)
					{
						tutorialBgSprite.alpha = 1.0f;
					}
					finger.localPosition = fingerInitLocalPos;
					finger.localScale = Vector3.one;
					tutorialWidget.SetAnchor((Transform)null);
					finger.gameObject.SetActiveRecursively(true);
					tutorialWidget.enabled = true;
					if (func != null)
					{
						func();
					}
					// Disarmed after one show, so later calls do nothing until the finger is armed
					// again.
					canFingerShow = false;
				}
			}
		}
		else
		{
			// Outside the tutorial level any pending show is cancelled.
			canFingerShow = false;
		}
	}
}
