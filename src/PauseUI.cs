/*
 * Shows a pause window that stops game time and makes the continue button pulse, and on close
 * returns the window to the pool and restarts time. SetButton wires the three buttons: continue
 * and restart both end in Close, and quit runs quitBtnCallback and leaves for game selection.
 */
using DG.Tweening;
using UnityEngine;

public class PauseUI : TUSingleton<PauseUI>
{
    public UIButton continueBtn;
    public UIButton quitBtn;
    public UIButton restartBtn;
    public UILabel titleLabel;
    public Transform window;
    public System.Action quitBtnCallback;

    public override void Awake()
    {
        base.Awake();
    }

    public void Open()
    {
        Debug.Log("PauseUI Open!");
        UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_window);
        Utils.SetTimeScale(0f);
        Utils.UIModel_window_open(transformCached ,()=>{
            // SetUpdate(true) makes DOTween run the pulse on unscaled time, so it still moves
            // while the time scale is 0.
            continueBtn.transform.DOScale(1.1f, 0.8f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
        });

        DoodlePlatform.ShowFeatureview();
    }

    public void Close()
    {
        Debug.Log("PauseUI Close!");
        Utils.UIModel_window_close(window ,()=>{
            PoolManager.singleton.DestroyEx(gameObjectCached);
            // The time scale goes back to 1 only in the close animation's callback, so the game
            // stays frozen while the window shrinks.
            Utils.SetTimeScale(1f);
            continueBtn.transform.DOKill();
        });
        DoodlePlatform.HideFeatureview();
    }

    public void SetButton()
    {
        EventDelegate.Set(continueBtn.onClick, delegate
        {
            Close();
        });

        EventDelegate.Set(quitBtn.onClick, delegate
        {
            if (quitBtnCallback != null) quitBtnCallback();
            PoolManager.singleton.DestroyEx(gameObjectCached);
            TUSingleton<GameSceneManager>.singleton.EnterSelectGame();
        });

        EventDelegate.Set(restartBtn.onClick, delegate
        {
            if (TUSingleton<FailedUI>.singleton.restartCallback != null) TUSingleton<FailedUI>.singleton.restartCallback();
            Flurry.GameLevel(GameState.GAME_RESTART);
            Close();
        });
        titleLabel.color = TUSingleton<ColorHelper>.singleton.titleColor;
    }
}
