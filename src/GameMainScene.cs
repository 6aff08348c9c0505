/*
 * Runs the main hub scene. It plays the hub music, binds the menu buttons, spins the sky slowly,
 * lets a one-finger horizontal drag turn the main camera within a small range, and sends taps on
 * 3D objects to game select, slot or the more-games page. On Android the back key closes the
 * topmost open window in a fixed order, or opens the exit window when none is open. Start must
 * call SetButton before ShowAllMainSceneUI, because the latter reads the button fields that
 * SetButton fills. The limited offer countdown compares saved dates with a server time string in
 * GameBaseData, and a once-per-second tick moves that string forward.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class GameMainScene : BaseUI
{
    public float skySpeed = 0.02f;

    public Transform gameSelectTsf;
    public Transform slotTsf;
    public GameObject moreGameTipGo;
    public GameObject slotTipGo;
    public Transform sky;
    public GameObject hideGo;
    public GameObject lightGo;

    public GameObject gameMainUI;
    public GameObject daliyUI;
    public GameObject achievementUI;
    public GameObject limitedTimeOfferUI;

    public Transform camMain;

    public Transform cam3d;

    //for exit
	public GameObject exitUI;
	public Transform exitTitle;
	public Transform exitBottom;
	public UIButton exitYesBtn;
	public UIButton exitNoBtn;
	public UIButton exitMoreGameBtn;

    /// <summary>
    /// Index of the finger that started the current drag. -1 means no drag is being tracked, so
    /// moves from other fingers are ignored.
    /// </summary>
    private int dragFingerIndex = -1;

    /// <summary>
    /// Drag offset added to camInitRotation. Only y is changed, and it stays within -3 to 3.
    /// </summary>
    private Vector3 angleOffset;
    private Vector3 camInitRotation;

    private UIButton achievementBtn;
    private UIButton daliyBtn;
    private UIButton limitedTimeOfferBtn;
    private UIButton settingBtn;
    private UILabel limitedTime;

    /// <summary>
    /// True while the exit window is open. The back key then closes that window instead of acting
    /// on anything else.
    /// </summary>
    private bool isExitWinShow = false;

    private static GameMainScene ins;

    /// <summary>
    /// Set in Awake, so this is null until this object has awoken. A later instance replaces the
    /// earlier one.
    /// </summary>
    public static GameMainScene singlton
    {
        get { return ins; }
    }
    private void Awake()
    {
        ins = this;

        // On low-performance devices the hideGo hierarchy is switched off and the lightGo
        // hierarchy is switched on.
        if (Utils.IsLowProfilerHeavy())
        {
            hideGo.SetActiveRecursively(false);
            lightGo.SetActiveRecursively(true);
        }
    }

    void Start()
    {
        MusicController.singleton.Play(MusicType.m_ingame);

        // Captured once, before any drag, so every drag offset is measured from the same starting
        // angle.
        camInitRotation = camMain.transform.rotation.eulerAngles;
       
        SetButton();
        ShowAllMainSceneUI();
    
        // The flag lives in shared game data, so the ads and feature view appear only on the first
        // entry to this scene, not on later returns.
        if (GameBaseData.singleton.isFirstMainScene)
        {
            DoodlePlatform.ShowAds();
			DoodlePlatform.ShowFeatureview(); 
			GameBaseData.singleton.isFirstMainScene = false;
        }
    }

    void Update()
    {
        // Scaling by frame time keeps the sky turning at the same rate at any frame rate.
        sky.RotateAroundLocal(Vector3.up, skySpeed * Time.deltaTime);

        // The branches run in priority order, so one press closes only one thing: the exit window,
        // then a full-screen ad, achievements, the limited offer, and the daily reward. Only when
        // none of these is open does the press open the exit window.
        if (Application.platform == RuntimePlatform.Android)
            if (Input.GetKeyDown(KeyCode.Escape)) //Android key : back
            {
                if (isExitWinShow) //close exit win
                {
                    // Without a network the title and bottom were slid apart on opening, so they
                    // slide back here.
                    if (DoodlePlatform.IsNetworkOk() == false)
                    {
                        ExitNoNetAnimation(false);
                    }

                    GameBaseData.singleton.canDragCamera = true;
                    DoodlePlatform.HideAds();
                    CloseAds();
                }
                else if (DoodlePlatform.IsFullScreenSmallIsShowing() == true)
                {
                    DoodlePlatform.HideAds();
                }
                else if (achievementUI.active == true)
                {
                    achievementUI.SetActiveRecursively(false);
                }
                else if (limitedTimeOfferUI.active == true)
                {
                    limitedTimeOfferUI.SetActiveRecursively(false);
                }
                else if (daliyUI.active == true)
                {
                    daliyUI.SetActiveRecursively(false);
                }
                else
                {
                    if (DoodlePlatform.IsNetworkOk() == true)
                    {
                        DoodlePlatform.ShowExitAds();
                    }
                    else
                    { 
                        ExitNoNetAnimation(true);
                    }

                    DoodlePlatform.HideFeatureview();
					// Blocking the camera drag stops swipes over the exit window from turning the
					// camera.
					GameBaseData.singleton.canDragCamera = false;
					exitUI.SetActiveRecursively(true);
					isExitWinShow = true;
                }
            }
    }

    /// <summary>
    /// When isOpen is true, moves the exit bottom up and the title down by 0.3 units over 0.5
    /// seconds. When false, it passes the opposite offsets, which undoes the open.
    /// </summary>
    void ExitNoNetAnimation(bool isOpen)
    {
        UIWidget bottomUIWidget = exitBottom.GetComponent<UIWidget>();
        UIWidget titleUIWidget = exitTitle.GetComponent<UIWidget>();

        if (isOpen)
        {
            Utils.UIModel_title_ex(bottomUIWidget, Vector3.up * 0.3f, 0.5f);
            Utils.UIModel_title_ex(titleUIWidget, -Vector3.up * 0.3f, 0.5f);
        }
        else
        {
            Utils.UIModel_title_ex(bottomUIWidget, -Vector3.up * 0.3f, 0.5f);
            Utils.UIModel_title_ex(titleUIWidget, Vector3.up * 0.3f, 0.5f);
        }
    }

    private void OnTap(TapGesture gesture)
    {
        // Taps over an NGUI widget are skipped, so pressing a button never also triggers the 3D
        // object behind it.
        if (!UICamera.hoveredObject)
        {
            // Objects are matched by GameObject name. A selected object with any other name still
            // reaches the ad and feature view hiding below.
            if (gesture.Selection == null)
                return;

            if (gesture.Selection.name.Equals("GameSelect"))
            {
                GameSceneManager.singleton.EnterSelectGame();
            }
            else if (gesture.Selection.name.Equals("Slot"))
            {
                GameSceneManager.singleton.EnterSlot();
            }
            else if (gesture.Selection.name.Equals("MoreGame"))
            {
                DoodlePlatform.MoreGames();
				// Clearing the saved flag keeps the tip badge hidden on later visits, because
				// ShowAllMainSceneUI reads it.
				jalriNor.Cs.Singleton<GameContext>.Instance.moregametip = false;
				moreGameTipGo.SetActiveRecursively(false);
            }

            DoodlePlatform.HideAds();
			DoodlePlatform.HideFeatureview(); 
        }
    }

    private void OnDrag(DragGesture gesture)
    {
        // Only the first finger is read. It is bound on Started, and later phases from a different
        // finger are ignored.
        FingerGestures.Finger finger = gesture.Fingers[0];

        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            dragFingerIndex = finger.Index;
        }
        else if (finger.Index == dragFingerIndex)
        {
            if (gesture.Phase == ContinuousGesturePhase.Updated)
            {
                if (GameBaseData.singleton.canDragCamera)
                {
                    // For example, a TotalMove.x of 150 subtracts 1.5 from y. The clamp then keeps
                    // y within -3 to 3.
                    angleOffset += Vector3.down * gesture.TotalMove.x * 0.01f;
                    angleOffset.y = Mathf.Clamp(angleOffset.y, -3f, 3f);

                    // The Lerp factor of deltaTime * 10 eases the camera toward the target angle
                    // rather than snapping to it.
                    camMain.transform.rotation = Quaternion.Lerp(camMain.transform.rotation, Quaternion.Euler(camInitRotation + angleOffset), Time.deltaTime * 10f);
                }
            }
            else
            {
                // Any phase other than Updated from the tracked finger ends the drag and frees the
                // index.
                dragFingerIndex = -1;
            }
        }
    }

    /// <summary>
    /// The short wait lets the scene settle before the finger hint is placed. The game select step
    /// runs first. The slot step runs only once game_tutorial is saved as done. Each step shows
    /// only its own object in the tutorial camera.
    /// </summary>
    private IEnumerator CheckTutorial()
    {
        yield return new WaitForSeconds(0.2f);

        if (!Utils.IsTutorialOver())
        {
			FingerAnimationInit();
			finger.gameObject.SetActiveRecursively(true);
            cam3d.gameObject.SetActiveRecursively(true);

            Transform gameSelect = cam3d.FindChild("Sportmain_gameSelect");
            Transform slot = cam3d.FindChild("Sportmain_slots");
            if (!jalriNor.Cs.Singleton<GameContext>.Instance.game_tutorial)
            {
                gameSelect.gameObject.SetActiveRecursively(true);
                slot.gameObject.SetActiveRecursively(false);
                UpdateFingerTap(Utils.GetScreenPos(gameSelectTsf.position));
                Flurry.GameTutorial(true);               
            }
            else if(!jalriNor.Cs.Singleton<GameContext>.Instance.slot_tutorial)
            {
                gameSelect.gameObject.SetActiveRecursively(false);
                slot.gameObject.SetActiveRecursively(true);
                UpdateFingerTap(Utils.GetScreenPos(slotTsf.position));
                Flurry.SlotTutorial(true);
            }
        }
        else
        {
            cam3d.gameObject.SetActiveRecursively(false);   
            finger.gameObject.SetActiveRecursively(false);
        }
    }
 
    /// <summary>
    /// Finds the menu buttons under gameMainUI by child name and binds every click handler.
    /// EventDelegate.Set replaces any earlier handlers, so calling this again does not stack
    /// duplicates.
    /// </summary>
    private void SetButton()
    {
        achievementBtn = gameMainUI.transform.FindChild("Achievement").GetComponent<UIButton>();
        daliyBtn = gameMainUI.transform.FindChild("DaliyReward").GetComponent<UIButton>();
        limitedTimeOfferBtn = gameMainUI.transform.Find("LimitedTimeOffer").GetComponent<UIButton>();
        settingBtn = gameMainUI.transform.FindChild("Setting").GetComponent<UIButton>();

		EventDelegate.Set(achievementBtn.onClick, delegate()
		{
			SoundController.singleton.Play(SoundType.fx_window);
		    ShowUI(achievementUI,true);
        });

		EventDelegate.Set(daliyBtn.onClick, delegate()
		{
			SoundController.singleton.Play(SoundType.fx_window);
           ShowUI(daliyUI,true);
        });

		EventDelegate.Set(limitedTimeOfferBtn.onClick, delegate()
		{
			SoundController.singleton.Play(SoundType.fx_window);
           ShowUI(limitedTimeOfferUI, true);
        });

		EventDelegate.Set(settingBtn.onClick, delegate()
		{
			SoundController.singleton.Play(SoundType.fx_button);
			settingBtn.GetComponent<GameSetting>().SettingBtnCB();
        });

		EventDelegate.Set(exitYesBtn.onClick, delegate()
		{
			Resources.UnloadUnusedAssets();
            GC.Collect();
			Application.Quit();                 
        });   
		
		EventDelegate.Set(exitNoBtn.onClick, delegate()
		{
			exitUI.SetActiveRecursively(false);
			// Undoes the no-network slide applied when the window opened, the same way the
			// back-key close path does.
			if (DoodlePlatform.IsNetworkOk() == false)
			{
				ExitNoNetAnimation(false);
			}
			GameBaseData.singleton.canDragCamera = true;
			isExitWinShow = false;
			DoodlePlatform.HideExitAds();
			DoodlePlatform.ShowFeatureview(); 
        });

		EventDelegate.Set(exitMoreGameBtn.onClick, delegate()
		{
            DoodlePlatform.MoreGames();
        });
    }

	private void ShowUI(GameObject ui,bool visiable)
	{
        ui.SetActiveRecursively(visiable);
	}

    /// <summary>
    /// Menu UI, camera drag and the badges are switched on only after the tutorial. The tutorial
    /// coroutine starts in either case.
    /// </summary>
    private void ShowAllMainSceneUI()
    {
		if (Utils.IsTutorialOver())
        {
			gameMainUI.SetActiveRecursively(true);
            // Passing false hides the daily and offer buttons until ShowDaliyAndLimitOfferUI shows
            // them.
            DaliyAndLimitOfferUIVisiable(false);
            GameBaseData.singleton.canDragCamera = true;

            DoodlePlatform.GetTime();

            bool b = achievementUI.GetComponent<AchievementUI>().HasTag();
			achievementBtn.transform.FindChild("Tip").gameObject.SetActiveRecursively(b);
			
			slotTipGo.SetActiveRecursively(CheckSlot());
			
			moreGameTipGo.SetActiveRecursively(jalriNor.Cs.Singleton<GameContext>.Instance.moregametip);
        }
        StartCoroutine(CheckTutorial());
    }

    /// <summary>
    /// The offer button can show only when server time is less than 48 hours past gamelatestdate,
    /// gamefree is false and playcount is at least 8. For example, a gap of 10 hours qualifies and
    /// a gap of 50 does not. If either date fails to parse, both buttons are hidden.
    /// </summary>
    private void DaliyAndLimitOfferUIVisiable(bool visible)
    {
		try
        {
			if(System.DateTime.Parse(GameBaseData.singleton.gameServerTime).Subtract(System.DateTime.Parse(jalriNor.Cs.Singleton<GameContext>.Instance.gamelatestdate)).TotalHours<48 && !jalriNor.Cs.Singleton<GameContext>.Instance.gamefree && jalriNor.Cs.Singleton<GameContext>.Instance.playcount >= 8)
            {
                limitedTimeOfferBtn.gameObject.SetActiveRecursively(visible);
                if (visible == true)
                {
                    // The label is cached so that TimeTick can write the countdown into it every
                    // second.
                    limitedTime = limitedTimeOfferBtn.GetComponentInChildren<UILabel>();
                    ShowTime();
                }
            }
            else
            {
                limitedTimeOfferBtn.gameObject.SetActiveRecursively(false);
            }
            daliyBtn.gameObject.SetActiveRecursively(visible);
        }
        catch (Exception) 
        {
            limitedTimeOfferBtn.gameObject.SetActiveRecursively(false);
            daliyBtn.gameObject.SetActiveRecursively(false);
            Debug.Log("MainScene Parse Date Time !");
        }      
    }

    /// <summary>
    /// Each index i in logincount holds one day's flag. If any flag before weekDay is unset, the
    /// streak resets and today becomes index 0. For example, with weekDay 3 and flag 1 unset, the
    /// loop resets at i = 1 and then sets flag 0 on a zero value.
    /// </summary>
    private void CheckDialy()
    {
        int weekDay = GameBaseData.singleton.GetWeekDays();
        int value = jalriNor.Cs.Singleton<GameContext>.Instance.logincount;

        Debug.Log("Login: weekDay = " + weekDay + " --- login value " + value);

        for (int i = 0; i < weekDay; i++)
        {
            if (Utils.GetFlagValue(value, i) == 0)
            {
                weekDay = 0;
                value = 0;
                jalriNor.Cs.Singleton<GameContext>.Instance.dayliy_reward = 0;
                jalriNor.Cs.Singleton<GameContext>.Instance.logincount = 0;
                jalriNor.Cs.Singleton<GameContext>.Instance.dayliy_date = Utils.DateTimeToMillis(System.DateTime.UtcNow).ToString();
                break;
            }
        }

        if(Utils.GetFlagValue(value,weekDay) == 0)
        {
            jalriNor.Cs.Singleton<GameContext>.Instance.logincount = Utils.SetFlagValue(value,weekDay);
		}
    }

    /// <summary>
    /// Returns true when the saved slot value is the string "null", or when it parses as a
    /// millisecond time that is now or already past. A future time or a parse failure gives false.
    /// </summary>
    private bool CheckSlot()
    {
		bool result = false;
		if(string.Equals(jalriNor.Cs.Singleton<GameContext>.Instance.slot, "null"))
        {
            result = true;
        }
        else
        {
            try
            {
				TimeSpan ts = System.DateTime.UtcNow.Subtract(Utils.MillsToDateTime(double.Parse(jalriNor.Cs.Singleton<GameContext>.Instance.slot)));
                if (ts.TotalMilliseconds >= 0)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Debug.Log("GameMainScene Slot Date Check = " + ex);
            }
        }
        Debug.Log("Check Slot Res = " + result);
        return result;
    }

    /// <summary>
    /// After the tutorial, and with no achievement window open, this records today's login, opens
    /// the daily window if a reward can be claimed, and opens the offer window only while
    /// isFirstShowLimitOffer is set.
    /// </summary>
    public void ShowDaliyAndLimitOfferUI()
    {
        DaliyAndLimitOfferUIVisiable(true);
		if (Utils.IsTutorialOver() && !achievementUI.active)
        {
            CheckDialy();

            if (daliyUI.GetComponent<DaliyRewardUI>().CanReceiveDaliyReward())
            {
                daliyUI.SetActiveRecursively(true);
            }

			if (limitedTimeOfferBtn.gameObject.active && GameBaseData.singleton.isFirstShowLimitOffer&& jalriNor.Cs.Singleton<GameContext>.Instance.playcount >= 8)
            {
                limitedTimeOfferUI.SetActiveRecursively(true);
                GameBaseData.singleton.isFirstShowLimitOffer = false;
            }
        }
    }

    /// <summary>
    /// The feature view is restored unless the limited offer window is open.
    /// </summary>
    public void CloseAds() //close judge
    {
		exitUI.SetActiveRecursively(false);

		if (!limitedTimeOfferUI.active)
		{
			DoodlePlatform.ShowFeatureview(); //limitedTimeOffer condition
		}

		isExitWinShow = false;
    }

    /// <summary>
    /// Cancelling first stops repeated calls from stacking several ticks. The first tick runs at
    /// once.
    /// </summary>
    private void ShowTime()
    {
        CancelInvoke("TimeTick");      
        InvokeRepeating("TimeTick", 0f, 1f);
    } 

    /// <summary>
    /// For example, a latest date of day 1 at 10:00 with a server time of day 2 at 09:00 shows 25
    /// hours left. The stored time is then moved on by one second. A parse failure stops the
    /// ticking.
    /// </summary>
    private void TimeTick()
    {
        try
        {
            DateTime serverTime = System.DateTime.Parse(GameBaseData.singleton.gameServerTime);//current time
            DateTime deadline = System.DateTime.Parse(jalriNor.Cs.Singleton<GameContext>.Instance.gamelatestdate).AddHours(48);//cds 48

            TimeSpan ts = deadline.Subtract(serverTime);

            limitedTime.text = Utils.CoverTimeHHMMSS(48, ts);
            GameBaseData.singleton.gameServerTime = serverTime.AddSeconds(1).ToString();//plus a sec
        }
        catch (Exception) 
        {
            CancelInvoke("TimeTick");
            Debug.Log("MainScene timeTick Parse Date Time !");
        }
    }
}
