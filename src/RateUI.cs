/*
 * Shows a rating prompt whose two buttons both close the window. Rating opens the store page and
 * logs a yes after the close animation ends, while dismissing logs a no at once.
 */
using DG.Tweening;
using UnityEngine;

public class RateUI : TUSingleton<RateUI>
{
    public UIButton rateBtn;
    public UIButton rateCloseBtn;

    public override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        EventDelegate.Set(rateBtn.onClick, delegate
        {
            Close(()=>{
                DoodlePlatform.Rate("com.alsania.carnival");
                Flurry.Rate(true);
            });
        });

        EventDelegate.Set(rateCloseBtn.onClick, delegate
        {
            Close(null);
            Flurry.Rate(false);
        });
    }

    public void Open()
    {
        Utils.UIModel_window_open(transformCached);
    }

    public void Close(System.Action func=null)
    {
        // func runs only after the window is back in the pool.
        Utils.UIModel_window_close(transformCached, () =>
        {
            PoolManager.singleton.DestroyEx(gameObjectCached);
            if (func != null) func();
        });
    }
}
