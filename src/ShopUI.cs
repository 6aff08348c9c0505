/*
 * Runs the ticket shop window. On Start it fills one goods row per child of goodsTsf from the Shop
 * table, and wires each buy button to a platform purchase by row index. Open shows the window and
 * sizes the ticket counter to the current balance. Close returns the window to the pool, drops
 * buySuccessfulCallback and then runs closeCallback.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class ShopUI : TUSingleton<ShopUI>
{
    public UILabel title;
    public Transform goodsTsf;
    public Transform ticketTsf;
    public Transform window;
    public UIButton closeBtn;
    public System.Action closeCallback;
    public override void Awake()
    {
        base.Awake();
    }
    public System.Action buySuccessfulCallback;

    List<jalriNor.Excel.Shop> shopInfo;

    void Start()
    {
        shopInfo = GameMain.ins.model.SelectAll<jalriNor.Excel.Shop>();
        SetBuyBtns();
        title.color = TUSingleton<ColorHelper>.singleton.titleColor;

        EventDelegate.Set(closeBtn.onClick, delegate
        {
            UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
            Close();
        });
    }

    void SetBuyBtns()
    {
        // Child i is paired with table row i, so the table needs at least as many rows as goodsTsf
        // has children.
        for (int i = 0; i < goodsTsf.childCount; i++)
        {
            float price = shopInfo[i].price;
            int num = shopInfo[i].num;
            // The index is copied on each pass so that each click handler keeps its own row rather
            // than the shared loop variable.
            int index = i;
            Transform tsf = goodsTsf.GetChild(i);
            UIButton btn = tsf.FindChild("BuyBtn").GetComponent<UIButton>();
            UILabel priceLabel = btn.transform.FindChild("Price").GetComponent<UILabel>();

            priceLabel.text = "$" + price;

            UILabel numLabel = tsf.FindChild("Num").GetComponent<UILabel>();
            numLabel.text = num.ToString();

            UISprite icon = tsf.FindChild("Icon/Sprite").GetComponent<UISprite>();
            icon.spriteName = shopInfo[i].icon;

            EventDelegate.Set(btn.onClick, delegate
            {
                UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
                BuyBtnCB(index, num);
            });
        }
    }

    public void FreshTicket()
    {
        int digit = 0;
        int perDigit = 11;

        int ticket = jalriNor.Cs.Singleton<GameContext>.Instance.tickets;
        // A zero balance counts as one digit wide.
        if (ticket == 0)
        {
            digit = 1;
        }
        else
        {
            digit = Utils.GetIntNum(ticket);
        }
        UISprite sprite = ticketTsf.GetComponent<UISprite>();
        UILabel label = ticketTsf.GetComponentInChildren<UILabel>();
        // With digit 4: v = ceil(4 * 11 * 0.5) = 22, so the sprite anchors become -62 and -2 and
        // the label's right anchor 59; a larger digit moves the frame left and stretches the label
        // right.
        int v = Mathf.CeilToInt(digit * perDigit * 0.5f);
        sprite.leftAnchor.absolute = -40 - v;
        sprite.rightAnchor.absolute = 20 - v;
        label.rightAnchor.absolute = 15 + v * 2;
        label.text = " " + jalriNor.Cs.Singleton<GameContext>.Instance.tickets;
    }

    void BuyBtnCB(int goodIndex, int num)
    {
        DoodlePlatform.Purchase(goodIndex);
    }

    public void Open()
    {
        Utils.UIModel_window_open(transformCached);
        FreshTicket();
        Flurry.TicketsPurchased(Flurry.purcharsedStr, string.Empty);
    }

    public void Close()
    {
        PoolManager.singleton.DestroyEx(gameObjectCached);
        Utils.UIModel_window_close(transformCached);
        buySuccessfulCallback = null;

        if (null != closeCallback)
            closeCallback();
    }
}
