/*
 * Shows a limited-time offer window as a singleton, filled from the LimitTimeOffer rows. Row 0
 * gives the description and price, and each later row fills one "Goods" child. Opening the window
 * hides the feature view and stops camera drag. Closing it plays an animation, then deactivates
 * the window and turns drag back on. A countdown to 48 hours after the latest saved date is
 * redrawn every second from the server time.
 */
using UnityEngine;
using DG.Tweening;
using System;
using jalriNor.Excel;
using jalriNor.Cs;
using System.Collections.Generic;

public class LimitedTimeOfferUI : TUSingleton<LimitedTimeOfferUI>
{
    public UILabel leftTime;
    public UILabel describe;
    public Transform goodParent;
    public UIButton closeBtn;
    public UIButton buyBtn;
    public Transform iconBg;

    TimeSpan limitTime = new TimeSpan(48, 0, 0);

    private List<LimitTimeOffer> cfgInfo;

    public override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        // Start reads cfgInfo[0] at once, so the table needs at least one row.
        cfgInfo = GameMain.ins.model.SelectAll<LimitTimeOffer>();

        EventDelegate.Set(buyBtn.onClick, () =>
        {
            UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_get_tickets);
            DoodlePlatform.Purchase(6);
        });

        EventDelegate.Set(closeBtn.onClick, () =>
        {
            CloseButtonCB();
        });

        describe.text = cfgInfo[0].good_id;
        // The price label is built from row 0's good_count, for example "$ 5".
        buyBtn.GetComponentInChildren<UILabel>().text = "$ " + cfgInfo[0].good_count.ToString();

        SetGoods();
        ShowTime();

        Flurry.LimitOfferTime(false);
    }

    void OnEnable()
    {
        DoodlePlatform.HideFeatureview();
        Utils.UIModel_window_open(transformCached, () =>
        {
            Utils.UIModel_btn_breathing(buyBtn.GetComponent<UISprite>());
        });
        GameBaseData.singleton.canDragCamera = false;
    }

    private void OnDisable()
    {
        DoodlePlatform.ShowFeatureview();
    }

    void CloseButtonCB()
    {
        UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
        Utils.UIModel_window_close(transformCached, () =>
        {
            gameObjectCached.SetActiveRecursively(false);
            GameBaseData.singleton.canDragCamera = true;
        });
    }


    void SetGoods()
    {
        iconBg.DOKill();
        iconBg.rotation = Quaternion.identity;
        // The icon background spins a full turn every 2 seconds with no end; DOKill and the
        // rotation reset stop an earlier spin from stacking.
        iconBg.DORotate(Vector3.forward * 360, 2, RotateMode.FastBeyond360).SetEase(Ease.Flash).SetLoops(-1);

        // Row i fills the child "Goods" + (i - 1), so three rows fill Goods0 and Goods1; each of
        // those children must exist.
        for (int i = 1; i < cfgInfo.Count; i++)
        {
            int index = i - 1;

            Transform temp = goodParent.FindChild("Goods" + index);
            temp.parent = goodParent;
            temp.localScale = Vector3.one;
            temp.rotation = Quaternion.identity;

            Debug.Log("Limit offset good: name " + cfgInfo[i].good_icon + "count = " + cfgInfo[i].good_count);

            UISprite sprite = temp.GetComponent<UISprite>();
            sprite.spriteName = cfgInfo[i].good_icon;

            UILabel num = temp.FindChild("Num").GetComponent<UILabel>();
            num.text = "X" + cfgInfo[i].good_count;
        }
    }

    void ShowTime()
    {
        // Cancelling first keeps repeated calls from stacking a second once-per-second tick.
        CancelInvoke("TimeTick");
        InvokeRepeating("TimeTick", 0, 1);
    }

    void TimeTick()
    {
        try
        {
            DateTime nowTime = DateTime.Parse(GameBaseData.singleton.gameServerTime);
            // The deadline is the latest saved date plus 48 hours. If that date is 10 hours before
            // the server time, ts is 38 hours.
            DateTime targetTime = DateTime.Parse(GameContext.Instance.gamelatestdate).AddHours(48);
            TimeSpan ts = targetTime.Subtract(nowTime);
            leftTime.text = Utils.CoverTimeHHMMSS(48, ts);
        }
        catch (Exception)
        {
            // Any failure, such as an unparsable date, stops the ticking, and the label keeps its
            // last text.
            CancelInvoke("TimeTick");
            Debug.Log("LimitTimeOffer Parse Date Time !");
        }
        
    }
}
