/*
 * Runs the game-select screen. Start clears game data, works out each game's lock state from the
 * saved unlock timer, applies free play, and wires the buttons. Each game button opens a "how to
 * play" window whose parts are revealed by a chain of nested animations. The start button charges
 * tickets according to the lock state and loads the chosen game's scene. AsynLoad then loads the
 * intro texts and pooled dialog and shop windows, and starts a 0.1-second FreshUI refresh of the
 * ticket and prop counts. Update maps the Android back key onto whichever layer is open.
 */
using UnityEngine;
using System.Collections;
using System;
using jalriNor.Cs;
using DG.Tweening;
using System.Collections.Generic;
using jalriNor.Excel;

public class GamesSelectUI : BaseUI 
{
    [Serializable]
    public class GameLockInfo
    {
        /// <summary>
        /// Bit position of this game in the lockedgame flag value; a set bit means the game is
        /// permanently unlocked.
        /// </summary>
        public int index;
        public GameType type;
        public UIButton btn;

        /// <summary>
        /// Entry cost charged while the game is still locked; paying it sets the game's unlock bit.
        /// </summary>
        public int ticket;
        /// <summary>
        /// Cost of each play once unlocked; it is set to 0 for every game in free mode, and the
        /// start button then shows "Free".
        /// </summary>
        public int unit_ticket;
        /// <summary>
        /// Hours added to the current UTC time when this game's unlock timer starts.
        /// </summary>
        public int lockedTime;
        public int unlockTimeState;     //要开启时间的解锁状态 0:未解锁开门票 1：限时开票 2：限时 不开票

    }

    /*---------    游戏列表      ---------*/
    [HideInInspector]
    public Transform games;

    /*---------    怎么玩界面     ---------*/
    [HideInInspector]
    public Transform howToShow;
    public UISprite title3;
    public UISprite title4;
    public UILabel title_text1;
    public UILabel title_text2;
    public UILabel gameIntroduce;

    public UIButton returnBtn;
    public UIButton backBtn;
    public UIButton startBtn;
    public UIButton ticketAddBtn;
    public UILabel ticketTsf;

    public UIButton propLeftBtn;
    public UIButton propRightBtn;

    public GameLockInfo[] gameLockInfo;

    private List<GameIntroduce> gameIntroduceInfo;

    private GameObject dialog;
    private GameObject shop;

    private GameLockInfo curGameInfo;

    /// <summary>
    /// Stays false while the how-to-play reveal chain runs, so new game taps and the back key are
    /// ignored until it ends.
    /// </summary>
    private bool isAnimationOver        = true;

    void Start () 
    {
        GameBaseData.singleton.ClearData();
        //Audio
        UnityTUSingleton<MusicController>.singleton.Play(MusicType.m_ingame);

        // feature
        DoodlePlatform.ShowFeatureview();

        // The lock states must be set before the free check and before any window reads
        // curGameInfo.unlockTimeState.
        CheckGameUnlockTime();

        CheckGameIsFree();

        CheckGameSelectIcon();

        EventDelegate.Set(returnBtn.onClick, () =>
        {
            ReturnButtonCB();
        });

        EventDelegate.Set(backBtn.onClick, () =>
        {
            UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_window);
            BackButtonCB();
        });

        EventDelegate.Set(startBtn.onClick, () =>
        {
            StartButtonCB();
        });

        EventDelegate.Set(ticketAddBtn.onClick, () =>
        {
            DoodlePlatform.HideFeatureview();
            UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_window);
            Flurry.TicketsPurchasedFrom("GamesBuy");
            TUSingleton<ShopUI>.singleton.Open();
            TUSingleton<ShopUI>.singleton.closeCallback = () =>
            {
                DoodlePlatform.ShowFeatureview();
            };
        });

        EventDelegate.Set(propLeftBtn.onClick, () =>
        {
            UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_window);
            BuyProp(PropType.Prop1);
        });

        EventDelegate.Set(propRightBtn.onClick, () =>
        {
            UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_window);
            BuyProp(PropType.Prop2);
        });

        // Index is copied into a local so each closure keeps its own game; capturing i would leave
        // every button using the loop's final value.
        for (int i = 0; i < gameLockInfo.Length; i++ )
        {
            int index = i;
            EventDelegate.Set(gameLockInfo[i].btn.onClick, () =>
            {
                ShowHowToPlayWindow(gameLockInfo[index]);
            });
        }

        FingerAnimationInit();

        TutorialGameSelectCheck();

        StartCoroutine(AsynLoad());
    }

    void Update()
    {
        // The back key is ignored while the mask is active. Otherwise it closes the topmost layer
        // in this order: shop, dialog, the how-to-play window (only once its animation has ended),
        // and finally it returns to the main scene.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) && !MaskTransfer.singleton.gameObjectCached.active)
        {
            if (TUSingleton<ShopUI>.singleton.gameObject.active)
            {
                PoolManager.singleton.DestroyEx(TUSingleton<ShopUI>.singleton.gameObjectCached);
            }
            else if (TUSingleton<DialogUI>.singleton.gameObject.active)
            {
                PoolManager.singleton.DestroyEx(TUSingleton<DialogUI>.singleton.gameObjectCached);
            }
            else if(isHowToPlayWinShow)
            {
                if(isAnimationOver)
                {
                    BackButtonCB();
                }
            }
            else
            {
                ReturnButtonCB();
            }
        }
    }

    IEnumerator AsynLoad()
    {
        // Waiting until the end of the frame lets the screen draw once before the table load and
        // window creation.
        yield return new WaitForEndOfFrame();

        gameIntroduceInfo = GameMain.ins.model.SelectAll<GameIntroduce>();

        // The dialog and shop are created inactive here, so BuyProp and the back key need this
        // coroutine to have run before they use them.
        GameObject dialogPre = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/DialogUI");
        dialog = PoolManager.singleton.CreateEx(dialogPre);
        dialog.transform.localScale = Vector3.one;
        dialog.SetActiveRecursively(false);
       

        GameObject shopPre = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/ShopUI");
        shop = PoolManager.singleton.CreateEx(shopPre);
        shop.transform.localScale = Vector3.one;
        shop.SetActiveRecursively(false);

        // FreshUI starts right away and repeats every 0.1 seconds for as long as this component
        // keeps running.
        InvokeRepeating("FreshUI", 0, 0.1F);
    }

    void CheckGameIsFree()
    {
        // In free mode every game's unit_ticket becomes 0; otherwise the inspector values stay as
        // they are.
        for (int i = 0; i < gameLockInfo.Length; i++)
        {
            if(GameContext.Instance.gamefree)
                gameLockInfo[i].unit_ticket = 0;
        }
    }

    /// <summary>
    /// Only after the tutorial does this run, and before that the inspector states are kept. Games
    /// whose bit is set get state 1. Only the first locked game checks the shared timer and, if
    /// game_unlock is "null", starts it at now plus its lockedTime. If the deadline has passed,
    /// that game is unlocked and given state 1, and the timer is cleared to "null", so the next
    /// locked game starts its own timer but is still given state 0. Otherwise the first locked game
    /// gets state 2, and every later locked game gets state 0.
    /// </summary>
    void CheckGameUnlockTime()
    {
        if (Utils.IsTutorialOver())
        {
            Debug.Log("game_unlock = " + GameContext.Instance.game_unlock + " --- lock game = " + GameContext.Instance.lockedgame);
            bool isFlag = false;

            for(int i  = 0;i < gameLockInfo.Length;i++)
            {
                int time = gameLockInfo[i].lockedTime;
                int id = gameLockInfo[i].index;
                if (Utils.GetFlagValue(GameContext.Instance.lockedgame, id) == 0)
                {
                    if (GameContext.Instance.game_unlock.Equals("null"))
                        GameContext.Instance.game_unlock = Utils.DateTimeToMillis(DateTime.UtcNow.AddHours(time)).ToString();

                    if (!isFlag)
                    {
                        isFlag = true;
                        // ts is now minus the deadline, so it is zero or more once the deadline is
                        // reached.
                        TimeSpan ts = DateTime.UtcNow.Subtract(Utils.MillsToDateTime(double.Parse(GameContext.Instance.game_unlock)));
                        if (ts.TotalMilliseconds >= 0)
                        {
                            GameContext.Instance.lockedgame = Utils.SetFlagValue(GameContext.Instance.lockedgame, id);
                            GameContext.Instance.game_unlock = "null";
                            gameLockInfo[i].unlockTimeState = 1;
                        }
                        else gameLockInfo[i].unlockTimeState = 2;
                    }
                    else gameLockInfo[i].unlockTimeState = 0;

                }
                else
                {
                    gameLockInfo[i].unlockTimeState = 1;
                }
            }
        }
    }

    void FreshUI()
    {
        int interval = 10;

        int ticketDigits = Utils.GetIntNum(GameContext.Instance.tickets);
        UILabel label = ticketTsf.GetComponent<UILabel>();
        // The anchor moves left 10 units for each unit of ticketDigits. If GetIntNum returns 4,
        // the anchor is -30 - 40 = -70.
        label.leftAnchor.absolute = -30 - ticketDigits * interval;

        ticketTsf.text = " " + GameContext.Instance.tickets.ToString();

        FreshProp(propLeftBtn.transform.FindChild("Num").GetComponentInChildren<UILabel>(), PropType.Prop1);
        FreshProp(propRightBtn.transform.FindChild("Num").GetComponentInChildren<UILabel>(), PropType.Prop2);
    }

    void FreshProp(UILabel label, PropType type)
    {
        int num = GameBaseData.singleton.GetPropNum(type).num;
        Color color = TUSingleton<ColorHelper>.singleton.gamePropNumColor_normal;
        // With 0 or fewer props the count uses the minimum color, with 999 or more the maximum
        // color, and otherwise the normal color.
        if (num <= 0)
            color = TUSingleton<ColorHelper>.singleton.gamePropNumColor_min;
        else if (num >= 999)
            color = TUSingleton<ColorHelper>.singleton.gamePropNumColor_max;

        if (label)
        {
            label.color = color;
            label.text = num.ToString();
        }
    }

    private bool isHowToPlayWinShow;
    void SetHowToPlayWindowVisiable(bool visible)
    {
        howToShow.gameObject.SetActiveRecursively(visible);
        isHowToPlayWinShow = visible;
    }

    void BuyProp(PropType type)
    {
        // The dialog is filled for the chosen prop type before it is shown.
        TUSingleton<DialogUI>.singleton.Init(type);
        dialog.SetActiveRecursively(true);
    }

    string GetGameIntroduce(GameType type)
    {
        string str = string.Empty;
        for(int i = 0;i < gameIntroduceInfo.Count;i++)
        {
            // Rows are matched by the enum name with underscores turned into spaces, so
            // Shoot_Gallery matches the id "Shoot Gallery". If no row matches, the result is an
            // empty string.
            if(gameIntroduceInfo[i].id.Equals(type.ToString().Replace('_',' ')))
            {
                str = gameIntroduceInfo[i].introduce;
                break;
            }
        }
        return str;
    }

    void BackButtonCB()
    {
        // Closing the window brings back the tutorial finger on the first game while the tutorial
        // is not yet done.
        SetHowToPlayWindowVisiable(false);
        TutorialGameSelectCheck();
    }

    void ReturnButtonCB()
    {
        UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
        TUSingleton<GameSceneManager>.singleton.EnterMainScene();
    }

    void StartButtonCB()
    {
        UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
        DoodlePlatform.HideFeatureview();

        // The first start marks the game tutorial done, which stops the tutorial finger from
        // coming back.
        if (!GameContext.Instance.game_tutorial)
        {
            GameContext.Instance.game_tutorial = true;
            Flurry.GameTutorial(false);
        }

       
        // States 0 and 2 charge the entry cost, and BuyGameCB then unlocks the game for good.
        // State 1 charges the per-play cost and counts a play. If there are not enough tickets,
        // the shop opens and the method returns before anything is charged or any scene loads.
        if (curGameInfo.unlockTimeState != 1)
        {
            if (GameContext.Instance.tickets - curGameInfo.ticket < 0)
            {
                TUSingleton<ShopUI>.singleton.Open();
                TUSingleton<ShopUI>.singleton.closeCallback = () =>
                {
                    DoodlePlatform.ShowFeatureview();
                };
                return;
            }
            GameContext.Instance.tickets -= curGameInfo.ticket;
            BuyGameCB();
        }
        else
        {
            if (GameContext.Instance.tickets - curGameInfo.unit_ticket < 0)
            {
                Flurry.TicketsPurchasedFrom("EnterGame");
                TUSingleton<ShopUI>.singleton.Open();
                TUSingleton<ShopUI>.singleton.closeCallback = () =>
                {
                    DoodlePlatform.ShowFeatureview();
                };
                return;
            }
            GameContext.Instance.tickets -= curGameInfo.unit_ticket;
            Flurry.TicketsConsume("EnterGame", curGameInfo.unit_ticket);
            GameContext.Instance.playcount++;
        }

        Flurry.GameIn();

        // curGame was set by ChangeGame in the first step of the how-to-play animation, so it
        // matches the game whose window is open.
        if (GameBaseData.singleton.curGame == GameType.Basketball)
        {
            TUSingleton<GameSceneManager>.singleton.EnterBasketballMachineGame();
        }
        else if (GameBaseData.singleton.curGame == GameType.Shoot_Gallery)
        {
            TUSingleton<GameSceneManager>.singleton.EnterClickDuckGame();
        }
        else if (GameBaseData.singleton.curGame == GameType.Balloon_Darts)
        {
            TUSingleton<GameSceneManager>.singleton.EnterDartBalloonGame();
        }
        else if (GameBaseData.singleton.curGame == GameType.Frog_Leap)
        {
            TUSingleton<GameSceneManager>.singleton.EnterFrogLeapGame();
        }
        else if (GameBaseData.singleton.curGame == GameType.Going_Nuts)
        {
            TUSingleton<GameSceneManager>.singleton.EnterGoingNutGame();
        }
        else if (GameBaseData.singleton.curGame == GameType.Doll_Catcher)
        {
            TUSingleton<GameSceneManager>.singleton.EnterToyMachineGame();
        }
        else if (GameBaseData.singleton.curGame == GameType.Coin_Pusher)
        {
            TUSingleton<GameSceneManager>.singleton.EnterCoinPusherGame();
        }
        else if(GameBaseData.singleton.curGame == GameType.Roller_Ball)
        {
            TUSingleton<GameSceneManager>.singleton.EnterSkeeBallGame();
        }
        
    }

    void BuyGameCB()
    {
        // Setting the bit makes CheckGameUnlockTime give this game state 1 from now on.
        GameContext.Instance.lockedgame = Utils.SetFlagValue(GameContext.Instance.lockedgame, curGameInfo.index);
        // Buying the game that owned the running timer clears the timer, so the next locked game
        // starts its own timer the next time the lock states are checked.
        if (curGameInfo.unlockTimeState == 2)
        {
            GameContext.Instance.game_unlock = "null";
        }
    }

    void ShowHowToPlayWindow(GameLockInfo info)
    {
        // While a reveal is running, the tap is dropped; the flag comes back only when the start
        // button's pop-in finishes.
        if (!isAnimationOver)
            return;

        isAnimationOver = false;

        UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
        SetHowToPlayWindowVisiable(true);

        if (!GameContext.Instance.game_tutorial)
        {
            StopShowFinger();
            finger.parent.gameObject.SetActiveRecursively(false);
        }

        // Only the tapped game's "Select" mark stays visible.
        CheckGameSelectIcon(info.btn.gameObject);

        // Every part of the window is hidden first and then shown one at a time, each in the
        // callback of the one before, so the pieces appear in order.
        curGameInfo = info;
        title3.gameObject.SetActiveRecursively(false);
        title4.gameObject.SetActiveRecursively(false);
        title_text1.gameObject.SetActiveRecursively(false);
        title_text2.gameObject.SetActiveRecursively(false);
        propLeftBtn.gameObject.SetActiveRecursively(false);
        propRightBtn.gameObject.SetActiveRecursively(false);
        gameIntroduce.gameObject.SetActiveRecursively(false);
        backBtn.gameObject.SetActiveRecursively(false);
        startBtn.gameObject.SetActiveRecursively(false);

        Utils.UIModel_bg(howToShow.GetComponent<UIWidget>(), Vector3.up * 0.3f, 0.1F, 0.1F, () =>
        {
            GameBaseData.singleton.ChangeGame(info.type);
            title3.gameObject.SetActiveRecursively(true);

            Utils.UIModel_bg(title3, Vector3.up * 0.3f, 0.2F, 0.1F, () =>
            {
                title4.gameObject.SetActiveRecursively(true);
                Utils.UIModel_bg(title4, Vector3.up * 0.3f, 0.2F, 0.1F, () =>
                {
                    Utils.UIModel_title(title_text1, Vector3.up * 0.05f, 0.1F, () =>
                    {
                        propLeftBtn.gameObject.SetActiveRecursively(true);
                        propLeftBtn.GetComponent<UISprite>().spriteName = GameBaseData.singleton.GetPropNum(PropType.Prop1).iconName;
                        Utils.UIModel_btn(propLeftBtn.GetComponent<UISprite>(), 1.2f, 0.1f, () =>
                        {
                            propRightBtn.gameObject.SetActiveRecursively(true);
                            propRightBtn.GetComponent<UISprite>().spriteName = GameBaseData.singleton.GetPropNum(PropType.Prop2).iconName;
                            Utils.UIModel_btn(propRightBtn.GetComponent<UISprite>(), 1.2f, 0.1f, () =>
                            {
                                Utils.UIModel_title(title_text2, Vector3.up * 0.05f, 0.1F, () =>
                                {
                                    gameIntroduce.text = GetGameIntroduce(GameBaseData.singleton.curGame);
                                    Utils.UIModel_context(gameIntroduce, 0.4F, () =>
                                    {
                                        backBtn.gameObject.SetActiveRecursively(true);
                                        Utils.UIModel_btn(backBtn.GetComponent<UISprite>(), 1.2f, 0.1f, () =>
                                        {
                                            startBtn.gameObject.SetActiveRecursively(true);

                                            // The start button's contents are set before it pops
                                            // in, using the curGameInfo assigned above.
                                            SetStartBtnVisiable();

                                            UISprite sp = startBtn.GetComponent<UISprite>();
                                            Utils.UIModel_btn(sp, 1.2f, 0.1f, () =>
                                            {
                                                Utils.UIModel_btn_breathing(sp);

                                                isAnimationOver = true;
                                            });
                                            
                                            // This runs as soon as the start button begins to pop
                                            // in, without waiting for that animation to end.
                                            TutorialStartBtnCheck();
                                        });
                                    });
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    void SetStartBtnVisiable()
    {
        Transform label = startBtn.transform.Find("Label");
        Transform unit = startBtn.transform.FindChild("Ticket");

        // States 0 and 2 show only the ticket group, with the entry cost; state 1 also shows the
        // label and writes the per-play cost, or "Free" when unit_ticket is 0.
        unit.FindChild("Num").GetComponent<UILabel>().text = "X" + curGameInfo.ticket;
        if (curGameInfo.unlockTimeState == 0)
        {
            label.gameObject.SetActiveRecursively(false);
            unit.gameObject.SetActiveRecursively(true);
        }
        else if (curGameInfo.unlockTimeState == 1)
        {
            label.gameObject.SetActiveRecursively(true);
            UILabel temp = unit.FindChild("Num").GetComponent<UILabel>();
            unit.gameObject.SetActiveRecursively(true);

            if (curGameInfo.unit_ticket > 0)
            {
                temp.text = "X" + curGameInfo.unit_ticket;
            }
            else temp.text = "Free";
        }
        else if (curGameInfo.unlockTimeState == 2)
        {
            label.gameObject.SetActiveRecursively(false);
            unit.gameObject.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// With the default null no child matches, so every select mark is hidden. Each child of games
    /// needs a "Select" child.
    /// </summary>
    void CheckGameSelectIcon(GameObject select = null)
    {
        for (int i = 0; i < games.childCount; i++) 
        {
            Transform temp = games.GetChild(i);
            UISprite select_icon = temp.FindChild("Select").GetComponent<UISprite>();

            if (temp.gameObject == select)
            {
                select_icon.gameObject.SetActiveRecursively(true);
            }
            else
            {
                select_icon.gameObject.SetActiveRecursively(false);
            }

        }
    }

    void TutorialStartBtnCheck()
    {
        // The finger moves to the start button only while the game tutorial is not done.
        if (!GameContext.Instance.game_tutorial)
        {
            SetTutorialVisiable(1);
        }
    }

    void TutorialGameSelectCheck()
    {
        if (!GameContext.Instance.game_tutorial)
        {
            SetTutorialVisiable(0);
        }
    }

    /// <summary>
    /// Index 0 points the finger at the first game's button and index 1 at the start button; any
    /// other index only shows the finger's parent.
    /// </summary>
    void SetTutorialVisiable(int index)
    {
        finger.parent.gameObject.SetActiveRecursively(true);

        if (index == 0)
        {
            StopShowFinger();
            UpdateFingerTap(gameLockInfo[0].btn.transform.position);
        }
        else if (index == 1)
        {
            StopShowFinger();
            UpdateFingerTap(startBtn.transform.position);
        }
    }
}
