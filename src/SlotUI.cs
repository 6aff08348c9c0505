/*
 * Runs a slot wheel screen. Pressing and releasing a 3D button spins a ten-face wheel, for free
 * once the stored cooldown has passed or else for 1000 tickets; with too few tickets the shop
 * opens instead. Before each spin the faces are refilled, one face is drawn, its prize is granted
 * at once, and it is shown in rewardWin when the wheel stops. GameContext.slot holds the next free
 * deadline as UTC milliseconds, or "null" before the first spin. isSlotAnimaitonOver blocks
 * presses and leaving during a spin.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;
using jalriNor.Cs;
using Object = UnityEngine.Object;

public class SlotUI : BaseUI
{
    /// <summary>
    /// This is the radius of the circle that SetSlotPlanePosition lays the faces on.
    /// </summary>
    public float slotItemR = 1f;
    /// <summary>
    /// These are the hours between free spins, used with AddHours.
    /// </summary>
    private const int FREE_SLOT_TIME = 6;
    private const int slotSpendTicket = 1000;
    public GameObject free;
    public GameObject spin;
    public Transform arrowInitPos;
    public Transform slotBtn;
    public Transform spinSpend;
    public Transform slotPlane;
    public Transform rewardWin;
    public UILabel nextFreeTimeLabel;
    public UILabel ticketTsf;
    public Material trunTableMat;
    public Material slotBtnMat;
    public UIButton backBtn;
    public UIButton ticketAddBtn;
    public UIButton okBtn;
    public UIButton closeBtn;
    public GameObject mask;
    public GameObject gameUI;
    public GameObject lightGo;
    List<jalriNor.Excel.SlotReward> srInfo;

    /// <summary>
    /// canSlot is true while the next spin is free. isDown records a press that began on the
    /// button, so only a release that follows such a press counts.
    /// </summary>
    bool canSlot;
    bool isDown;
    bool isShowNextFreetime;

    GameObject arrowPre;
    /// <summary>
    /// Each arrow lives this many seconds, and a new pair spawns every 0.3 of it, which is 0.45
    /// seconds.
    /// </summary>
    float arrowMoveTime = 1.5f;

    Color slotFreeBtnCl = Color.green;
    Color slotSpinBtnCl = Color.white;

    #region Reward
    /// <summary>
    /// Each instance is built from one table row: icon holds two integers joined by '_', and reward
    /// holds an id and a count joined by '-', so "tickets-500" gives rewardID "tickets" and num
    /// 500. If either string is null or empty, the list stays empty: that face is not painted, and
    /// drawing it grants nothing.
    /// </summary>
    [System.Serializable]
    public class SlotRewardInfo
    {
        public List<RewardInfo> rewards;
        public SlotRewardInfo(string icon, string iconName, string reward)
        {
            rewards = new List<RewardInfo>();
            if (string.IsNullOrEmpty(reward) || string.IsNullOrEmpty(icon))
                return;
            string[] icons = icon.Split('_');
            string[] rewardStr = reward.Split('-');
            RewardInfo info = new RewardInfo();
            info.rewardID = rewardStr[0];
            info.num = int.Parse(rewardStr[1]);
            info.iconIndex = new int[]{int.Parse(icons[0]),int.Parse(icons[1])};
            info.iconName = iconName;
            rewards.Add(info);
        }
    }
    [System.Serializable]
    public class RewardInfo
    {
        public string rewardID;
        public int num;
        public int[] iconIndex;
        public string iconName;
    }
    /// <summary>
    /// rewards holds every table row in order, curRewards holds the wheel's ten current faces, and
    /// freshRewards is the pool the random faces come from.
    /// </summary>
    List<SlotRewardInfo> rewards = new List<SlotRewardInfo>();
    List<SlotRewardInfo> curRewards = new List<SlotRewardInfo>();
    List<SlotRewardInfo> freshRewards = new List<SlotRewardInfo>();
    #endregion

    bool isSlotAnimaitonOver = true;

    /// <summary>
    /// This many leading table rows are always on the wheel.
    /// </summary>
    int fixedNum = 3;

    void Awake()
    {
        if (Utils.IsLowProfilerHeavy())
        {
            lightGo.SetActiveRecursively(true);
        }
    }

    void Start()
    {
        srInfo = GameMain.ins.model.SelectAll<jalriNor.Excel.SlotReward>();

        //抽奖开启弹出界面
        GameObject prefab = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/ShopUI");
        GameObject go = PoolManager.singleton.CreateEx(prefab);
        arrowPre = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("Arrow");
        go.transform.localScale = Vector3.one;
        go.SetActiveRecursively(false);

        // The anchor is cleared so the cost label can be placed by hand, at the button's position
        // plus (1, 1.6), converted to the screen.
        spinSpend.GetComponent<UIWidget>().SetAnchor((Transform)null);
        spinSpend.position = Utils.GetScreenPos(slotBtn.transform.position + new Vector3(1, 1.6f, 0));
        EventDelegate.Set(backBtn.onClick, delegate
        {
            if (isSlotAnimaitonOver)
            {
                BackButtonCB();
            }
        });

        EventDelegate.Set(ticketAddBtn.onClick, delegate
        {
            UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_window);
            Flurry.TicketsPurchasedFrom("Slotsbuy");
            TUSingleton<ShopUI>.singleton.Open();
        });
        EventDelegate.Set(okBtn.onClick, delegate
        {
            UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
            Close();
        });
        EventDelegate.Set(closeBtn.onClick, delegate
        {
            UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
            Close();
        });

        // The order matters: materials must exist before FreshUI writes to them, and the table
        // must become rewards before RefreshRewards picks from it.
        InitSlotMaterial();
        HandleExcelData();
        CheckFreeSlot();
        RefreshRewards();
        InvokeRepeating("CreateLeftArrow", arrowMoveTime * 0.3f, arrowMoveTime * 0.3f);
        InvokeRepeating("CreateRightArrow", arrowMoveTime * 0.3f, arrowMoveTime * 0.3f);
        InvokeRepeating("FreshTicket", 0, 1);

        TutorialCheck();
        DoodlePlatform.GetTime();
        Flurry.SlotOpen();
    }

    void Update()
    {
        if (nextFreeTimeLabel.gameObject.active)
        {
            try
            {
                // The deadline is parsed on every frame, and any failure, such as parsing "null",
                // is only logged.
                var timeSlot = double.Parse(Singleton<GameContext>.Instance.slot);
                nextFreeTimeLabel.text = "Next Free Time " + Utils.CoverTimeHHMMSS(FREE_SLOT_TIME, Utils.MillsToDateTime(timeSlot).Subtract(DateTime.UtcNow));
                // A countdown that runs out between spins makes the next spin free at once.
                if (!canSlot && isSlotAnimaitonOver && Utils.MillsToDateTime(timeSlot) <= DateTime.UtcNow)
                {
                    CheckFreeSlot();
                }
            }catch(Exception e)
            {
                Debug.Log("Slot DateTime " + e);
            }
        }

        // The Android back key acts like the back button and likewise waits for the spin to end.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (isSlotAnimaitonOver)
                BackButtonCB();
        }
    }

    void OnFingerDown(FingerDownEvent e)
    {
        // Touches that land on NGUI widgets are ignored so the 3D button does not react under the
        // UI, and the button takes no press while the wheel turns.
        if (UICamera.hoveredObject) return;
        if (e.Selection == slotBtn.gameObject && isSlotAnimaitonOver)
        {
            SlotDown();
        }
    }

    void OnFingerUp(FingerUpEvent e)
    {
        if (e.Selection == slotBtn.gameObject && isDown)
        {
            SlotUp();
            if (canSlot)
            {
                // Before the first spin slot is "null", so the cooldown starts here. Later free
                // spins already had their next deadline set by CheckFreeSlot.
                if (string.Equals(Singleton<GameContext>.Instance.slot, "null"))
                {
                    Singleton<GameContext>.Instance.slot = Utils.DateTimeToMillis(DateTime.UtcNow.AddHours(FREE_SLOT_TIME)).ToString();
                }
                DoSlotAnimation();
                Flurry.SlotDone("Free");
            }
            else if (Singleton<GameContext>.Instance.tickets >= slotSpendTicket)
            {
                Singleton<GameContext>.Instance.tickets -= slotSpendTicket;
                Flurry.TicketsConsume("Slots", slotSpendTicket);
                TUSingleton<FlyManager>.singleton.PlayWorld(FlyType.Ticket,"Tickets",slotBtn.position, Vector3.up * 0.2f);
                DoSlotAnimation();
                Flurry.SlotDone("Pay");
            }
            else
            {
                Flurry.TicketsPurchasedFrom("Slots");
                TUSingleton<ShopUI>.singleton.Open();
            }
        }
        // Every release clears the press, even one off the button, so a new press is needed each
        // time.
        isDown = false;
    }

    [ContextMenu("Excute")]
    void SetSlotPlanePosition()
    {
        // The children go on a circle of radius slotItemR, 36 degrees apart, so ten of them fill
        // it. Each is pushed 0.35 forward and rotated by its angle. Face 1 sits at (sin 36°, cos
        // 36°) * R, which is about (0.59, 0.81) for R = 1.
        for (int i = 0; i < slotPlane.childCount; i++)
        {
            Transform slotItem = slotPlane.GetChild(i);
            float angle = 36 * i;
            float radians = Mathf.PI / 180 * angle;
            slotItem.localPosition = (Vector3.right * Mathf.Sin(radians) + Vector3.up * Mathf.Cos(radians)) * slotItemR
                                    + Vector3.forward * 0.35f;
            slotItem.rotation = Quaternion.Euler(Vector3.back * angle);
        }
    }

    void BackButtonCB()
    {
        UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
        TUSingleton<GameSceneManager>.singleton.EnterMainScene();
    }

    void CreateLeftArrow()
    {
        ArrowAnimation(1);
    }

    void CreateRightArrow()
    {
        ArrowAnimation(-1);
    }

    void TutorialCheck()
    {
        // Until slot_tutorial is set, a mask and a finger tapping the spin button cover the screen
        // and the game UI is hidden; DoSlotAnimation lifts this after the first spin.
        if (Singleton<GameContext>.Instance.slot_tutorial)
        {
            mask.SetActiveRecursively(false);
            finger.gameObject.SetActiveRecursively(false);
            gameUI.SetActiveRecursively(true);
            
        }
        else
        {
            mask.SetActiveRecursively(true);
            FingerAnimationInit();
            finger.gameObject.SetActiveRecursively(true);
            UpdateFingerTap(Utils.GetScreenPos(slotBtn.transform.position));
            gameUI.SetActiveRecursively(false);
        }
        // The button's rest scale and place are stored here; SlotDown scales to 0.9 of it and
        // lowers it, and SlotUp returns to them.
        slotBtnInitScale = slotBtn.localScale;
        slotBtnInitPos = slotBtn.localPosition;
    }

    void ArrowAnimation(int direction)
    {
        float offset = 4.5f;
        Vector3 pos = arrowInitPos.position;
        // Passing -1 mirrors the spawn point across x = 0 for the right side, and the arrow then
        // moves by -direction * offset.
        pos.x *= direction;
        GameObject go = PoolManager.singleton.CreateEx(arrowPre);
        Renderer rd = go.transform.GetComponent<Renderer>();
        go.transform.position = pos;
        // The near-instant fade to full opacity starts each arrow. Then it is turned, the right
        // arrow by 180 degrees about y, slid 4.5 units along x while fading out, and returned to
        // the pool.
        rd.material.DOFade(1f, 0.01f).OnComplete(() =>
        {
            if (direction == -1)
            {
                go.transform.rotation = Quaternion.Euler(180 * Vector3.up);
            }
            else
            {
                go.transform.rotation = Quaternion.Euler(Vector3.zero);
            }

            go.transform.DOMoveX(pos.x - direction * offset, arrowMoveTime).SetEase(Ease.Flash).OnComplete(() =>
            {
                PoolManager.singleton.DestroyEx(go);
            });
            
            rd.material.DOFade(0f, arrowMoveTime).SetEase(Ease.InQuad);

        });
    }
    Vector3 slotBtnInitScale;
    Vector3 slotBtnInitPos;
    void SlotDown()
    {
        isDown = true;
        slotBtn.transform.DOScale(slotBtnInitScale * 0.9f, 0.2f);
        slotBtn.DOLocalMove(slotBtnInitPos - 0.1f * Vector3.up, 0.2f);
    }
    void SlotUp()
    {
        UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_use_tickets);
        slotBtn.transform.DOScale(slotBtnInitScale, 0.2f);
        slotBtn.DOLocalMove(slotBtnInitPos, 0.2f);
    }

    void DoSlotAnimation()
    {
        isSlotAnimaitonOver = false;
        canSlot = false;
        // The faces are redrawn before the draw, so the prize comes from the set the wheel shows
        // while spinning.
        RefreshRewards();
        // Close puts this 0.1 back to 1.
        TUSingleton<IllumeBulb>.singleton.delay = 0.1f;
        SlotPlaneAnimation();
        if (!Singleton<GameContext>.Instance.slot_tutorial)
        {
            mask.SetActiveRecursively(false);
            StopShowFinger();
            finger.gameObject.SetActiveRecursively(false);
            gameUI.SetActiveRecursively(true);
            Singleton<GameContext>.Instance.slot_tutorial = true;
            Flurry.SlotTutorial(false);
        }
    }

    void FreshTicket()
    {
        int perDigit = 10;

        // This runs every second from Start; with digit 4 the left anchor becomes -30 - 40 = -70,
        // which widens the label to the left.
        int digit = Utils.GetIntNum(Singleton<GameContext>.Instance.tickets);
        UILabel label = ticketTsf.GetComponent<UILabel>();
        label.leftAnchor.absolute = - 30 - digit * perDigit;
        ticketTsf.text = " " + Singleton<GameContext>.Instance.tickets;
    }

    void InitSlotMaterial()
    {
        for (int i = 0; i < slotPlane.childCount; i++)
        {
            Transform itemTsf = slotPlane.GetChild(i);
            // Each face gets its own copy of trunTableMat, so FreshUI can write a different _Index
            // per face through sharedMaterial.
            itemTsf.GetComponent<Renderer>().material = new Material(trunTableMat);
        }
    }

    void CheckFreeSlot()
    {
        if (string.Equals(Singleton<GameContext>.Instance.slot, "null"))
        {
            FreeSlot();
        }
        else
        {
            try
            {
                DateTime now = DateTime.UtcNow;
                var timeSpan = now.Subtract(Utils.MillsToDateTime(double.Parse(Singleton<GameContext>.Instance.slot)));
                // A deadline at or before now makes the spin free and at once sets the next
                // deadline six hours ahead, so the next cooldown already runs from this check.
                if (timeSpan.TotalMilliseconds >= 0)
                {
                    FreeSlot();
                    Singleton<GameContext>.Instance.slot = Utils.DateTimeToMillis(DateTime.UtcNow.AddHours(FREE_SLOT_TIME)).ToString();
                }
                else
                {
                    ShowNextFreetime(true);
                    SetSlotBtnTextVisiable(false);
                }
            }catch(Exception e)
            {
                // On a parse failure the button state is left as it was.
                Debug.Log("Slot Date Check = " + e);
            }
        }
    }

    void FreeSlot()
    {
        SetSlotBtnTextVisiable(true);
        canSlot = true;
        ShowNextFreetime(false);
    }

    void ShowNextFreetime(bool visible)
    {
        isShowNextFreetime = visible;
        nextFreeTimeLabel.enabled = visible;
    }

    void SetSlotBtnTextVisiable(bool isFree)
    {
        // When the spin is free the free caption shows and the shared button material turns green
        // over 0.5 s; otherwise the spin caption and cost show, tinted white.
        free.gameObject.SetActiveRecursively(isFree);
        spin.gameObject.SetActiveRecursively(!isFree);
        spinSpend.gameObject.SetActiveRecursively(!isFree);
        if (isFree)
        {
            slotBtnMat.DOColor(slotFreeBtnCl, "_Color", 0.5f);
        }
        else
        {
            slotBtnMat.DOColor(slotSpinBtnCl, "_Color", 0.5f); 
        }
    }

    void HandleExcelData()
    {
        for (int i = 0; i < srInfo.Count; i++)
        {
            SlotRewardInfo info = new SlotRewardInfo(srInfo[i].iconIndex, srInfo[i].icon, srInfo[i].reward);
            rewards.Add(info);
        }
    }

    void FixedRewards()
    {
        for (int i = 0; i < fixedNum; i++)
        {
            // Faces 0 to 2 always hold the first three table rows.
            curRewards.Add(rewards[0+i]);
        }
    }

    void UnfixedRewards()
    {
        int count = 0;
        for (int i = 0; i < rewards.Count; i++)
        {
            if(i >= fixedNum)
            {
                freshRewards.Add(rewards[i]);
            }
        }
        // Rows are drawn without repeats until seven (10 - fixedNum) are added or the pool runs
        // out; with 12 table rows, 9 are candidates and 7 are picked. Filling all ten faces takes
        // at least ten rows.
        for (int i = 0, n = freshRewards.Count; i < n; i++)
        {
            if (count >= 10 - fixedNum)
                break;
            int index = UnityEngine.Random.Range(0, freshRewards.Count);
            curRewards.Add(freshRewards[index]);
            freshRewards.RemoveAt(index);
            count++;
        }
    }

    void RefreshRewards()
    {
        curRewards.Clear();
        freshRewards.Clear();
        FixedRewards();
        UnfixedRewards();
        FreshUI();
    }

    void FreshUI()
    {
        // Face i shows curRewards[i], and the icon's two indices go into z and w of the shader's
        // _Index vector.
        for (int i = 0; i < slotPlane.childCount; i++)
        {
            Transform itemTsf = slotPlane.GetChild(i);
            for (int k = 0; k < curRewards[i].rewards.Count; k++)
            {
                int[] index = curRewards[i].rewards[k].iconIndex;
                Material mat = itemTsf.GetComponent<Renderer>().sharedMaterial;
                mat.SetVector("_Index", new Vector4(4, 4, index[0], index[1]));
            }
        }
    }

    void SlotPlaneAnimation()
    {
        UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_slots_on);
        const int maxRndNum = 10;
        // rnd runs from 0 to 9, and the tutorial spin always lands on face 1.
        int rnd = UnityEngine.Random.Range(0, maxRndNum + 0);
        if (!Singleton<GameContext>.Instance.slot_tutorial)
        {
            rnd = 1;
        }
        int num = 0;
        string iconName = string.Empty;
        string rewardID = string.Empty;
        for (int i = 0; i < curRewards[rnd].rewards.Count; i++)
        {
            rewardID = curRewards[rnd].rewards[i].rewardID;
            iconName = curRewards[rnd].rewards[i].iconName;
            num = curRewards[rnd].rewards[i].num;
            // Prizes are granted here, before the wheel turns. Only rewardID "tickets" plays the
            // ticket sound and is logged as tickets out.
            Utils.SetPrefValue(rewardID, num);
            if(rewardID.Equals("tickets"))
            {
                UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_get_tickets);
                Flurry.TicketsOut("Slots",num);
            }
            else
            {
                UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_get_props);
            }
        }
        Debug.Log("rnd = " + rnd);
        ShowNextFreetime(false);

        // The rotation is reset so the end angle is exact: (40 + rnd) * 36 degrees is four full
        // turns plus rnd face steps. For example, rnd 3 gives 1548 = 1440 + 108, three steps past
        // the rest pose.
        slotPlane.rotation = Quaternion.identity;
        slotPlane.DORotate((40 + rnd) * 36 * Vector3.forward, 2f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            TUSingleton<IllumeBulb>.singleton.isStop = true;
            
            ShowNextFreetime(true);
            // This either shows the countdown with the paid caption, or frees the next spin if the
            // deadline has already passed.
            CheckFreeSlot();
            Transform icon = rewardWin.FindChild("Icon");
            UISprite bg = rewardWin.FindChild("IconBg").GetComponent<UISprite>();
            bg.transform.DOKill();
            bg.transform.DORotate(Vector3.forward * 360, 2f, RotateMode.FastBeyond360).SetEase(Ease.Flash).SetLoops(-1);
            UISprite iconSprite = icon.GetComponent<UISprite>();
            UILabel count = icon.FindChild("Num").GetComponent<UILabel>();
            iconSprite.spriteName = iconName;
            iconSprite.MakePixelPerfect();
            count.text = "x" + num;
            Utils.UIModel_window_open(rewardWin);
            // Only from here can the button, the back key and the back button act again.
            isSlotAnimaitonOver = true;
        });
    }

    void Close()
    {
        // Once the reward window has closed it is hidden, and the bulbs resume at a delay of 1.
        Utils.UIModel_window_close(rewardWin, () =>
        {
            rewardWin.gameObject.SetActiveRecursively(false);
            TUSingleton<IllumeBulb>.singleton.isStop = false;
            TUSingleton<IllumeBulb>.singleton.delay = 1f;
        });
    }
}
