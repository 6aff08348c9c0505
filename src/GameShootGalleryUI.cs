/*
 * Runs the shooting-gallery game's HUD. Start wires the success and failure dialog callbacks, the
 * two prop buttons and the start button to the ShootGalleryGameMain found on the "GameMain"
 * object, then shows the start window. Update polls GameBaseData each frame: it refreshes the
 * target, bullet and prop labels only while canPlay is true, always refreshes time and score, and
 * opens the success or failure UI when the matching flag is set. The static singlton property
 * returns the most recently awakened instance.
 */
using UnityEngine;
using DG.Tweening;
using jalriNor.Cs;
using jalriNor.Excel;

public class GameShootGalleryUI : GameBaseUI
{
    const int pauseTimeDefault   = 3;

    public UILabel bulletCountLabel;
    public UILabel pauseTimeLabel;

    public Transform startPlayWin;
    public UIButton startPlayBtn;

    private ShootGalleryGameMain cdGameMain;
    private int pauseTime               = pauseTimeDefault;

    private static GameShootGalleryUI instance;
    public static GameShootGalleryUI singlton {
        get {return instance;}
    }

	/// <summary>
	/// The instance is stored in Awake so other scripts can reach it through singlton before any
	/// Start runs.
	/// </summary>
	void Awake () {
        instance = this;
	}

	// Use this for initialization
	void Start () {

        StartFirst();
        StartCoroutine(LoadUI(() =>
        {
            // Next keeps the score and advances one level, while restart below resets both level
            // and score to 0; both replay and hide the pause countdown.
            TUSingleton<SuccessfulUI>.singleton.nextBtnCallback = () =>
            {
                ShowSuccessfulUI(false);

                GameBaseData.singleton.gameLevel++;
                LevelShow();

                cdGameMain.Play();

                ResetUI(true);

                pauseTimeLabel.gameObject.SetActiveRecursively(false);
            };

            TUSingleton<FailedUI>.singleton.restartCallback = () =>
            {
                ShowFailedUI(false);

                GameBaseData.singleton.gameLevel = 0;
                GameBaseData.singleton.score = 0;
                LevelShow();

                cdGameMain.Play();

                ResetUI(true);

                pauseTimeLabel.gameObject.SetActiveRecursively(false);
            };

            // Playing on adds 5 seconds, capped at gameTimeMax, so with time 58 and max 60 the
            // result is 60; it also adds 5 bullets and resumes by setting canPlay.
            TUSingleton<FailedUI>.singleton.playOnCallback = () =>
            {
                GameBaseData.singleton.gameTime += 5;

                if (GameBaseData.singleton.gameTime > GameBaseData.singleton.gameTimeMax)
                {
                    GameBaseData.singleton.gameTime = GameBaseData.singleton.gameTimeMax;
                }

                cdGameMain.bulletCount += 5;

                GameBaseData.singleton.canPlay = true;

                if (GameContext.Instance.relive_tutorial)
                    ShowTicket(-400);
            };
        }));

        // The callbacks above read cdGameMain when they run, not when they are created, so
        // assigning it here is enough as long as they fire later.
        GameObject gameMain = GameObject.Find("GameMain");
        cdGameMain          = gameMain.GetComponent<ShootGalleryGameMain>();

        // Each prop button spends one prop when any are left and otherwise opens the AddProp flow
        // for that type.
        EventDelegate.Set(prop1Btn.onClick, () =>
        {
            if (GameBaseData.singleton.GetPropNum(PropType.Prop1).num > 0)
            {
                UseProp1();
            }
            else
            {
                AddProp(PropType.Prop1);
            }
        });

        EventDelegate.Set(prop2Btn.onClick, () =>
        {
            if (GameBaseData.singleton.GetPropNum(PropType.Prop2).num > 0)
            {
                UseProp2();
            }
            else
            {
                AddProp(PropType.Prop2);
            }
        });

        // GameInit runs before Play so the game is set up before the first round starts; the timer
        // frame and prop counts stay hidden until then.
        EventDelegate.Set(startPlayBtn.onClick, () =>
        {
            startPlayWin.gameObject.SetActiveRecursively(false);

            LevelShow();
            game.SetActiveRecursively(true);
            startPlayWin.gameObject.SetActiveRecursively(false);
            timeFrame.gameObject.SetActiveRecursively(false);

            prop1CountLabel.enabled = false;
            prop2CountLabel.enabled = false;
            pauseTimeLabel.gameObject.SetActiveRecursively(false);

            cdGameMain.GameInit();
            cdGameMain.Play();
        });

        startPlayWin.FindChild("Window/Title/Name").GetComponent<UILabel>().color = TUSingleton<ColorHelper>.singleton.titleColor2;

        startPlayWin.gameObject.SetActiveRecursively(true);
	}
	
	// Update is called once per frame
	void Update () 
    {
        PhoneBackBtnCB();
        if (GameBaseData.singleton.canPlay)
        {
            ShowTargetScore();

            // The bullet label reads "X" plus the count, so 12 bullets shows "X12".
            ShowNum(bulletCountLabel, 1, "X" + cdGameMain.bulletCount, false);
            ShowProp1Num();
            ShowProp2Num();
        }

        ShowTime();

        ShowScore();

        // Each flag is cleared right after its UI is shown, so the window opens once per time the
        // flag is raised.
        if (GameBaseData.singleton.isShowSucceful)
        {
            ShowSuccessfulUI(true);
            GameBaseData.singleton.isShowSucceful = false;
        }

        if (GameBaseData.singleton.isShowFailed)
        {
            ShowFailedUI(true);
            GameBaseData.singleton.isShowFailed = false;
        }
    }

    private void OnApplicationPause()
    {
        PhonePauseCB();
    }

    /// <summary>
    /// Prop1 spends one prop, adds 10 bullets, starts CountDown(1, 3) and flies 5 stars from the
    /// button to the bullet label.
    /// </summary>
    void UseProp1()
    {
        UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
        GameBaseData.singleton.SetPropNum(PropType.Prop1, -1);

        cdGameMain.bulletCount += 10;
        StartCoroutine(CountDown(1, 3));

        TUSingleton<StarFlyManager>.singleton.Fly(5, prop1Btn.transform.position, bulletCountLabel.transform.position, "Win_star");

        ShowBullet();
    }

    void UseProp2()
    {
        // While the frozen-time effect is showing, the tap does nothing and no prop is spent;
        // otherwise time freezes for 10 seconds.
        if (!GameBaseData.singleton.isShowfrozenTime)
        {
            UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_game_props);
            ShowFrozenTimeEffect(10);
            StartCoroutine(CountDown(2, 10));

            GameBaseData.singleton.SetPropNum(PropType.Prop2, -1);
        }

       
    }

    public void ShowBullet()
    {
        ShowNum(bulletCountLabel, 1);
    }

    /// <summary>
    /// Shows a 3-2-1-0 countdown: three one-second loops scale the label from 1 to 2, and each loop
    /// end resets the scale and lowers the number. At the end the label hides and the count resets
    /// to 3. DOKill first stops any earlier run, so calling this again restarts cleanly. If the
    /// label is missing, nothing happens.
    /// </summary>
    public void PauseTimeEffect()
    {
        if (pauseTimeLabel)
        {
            pauseTime = pauseTimeDefault;
            pauseTimeLabel.transform.localScale = Vector3.one;
            pauseTimeLabel.text = pauseTime.ToString();
            pauseTimeLabel.transform.DOKill();
            pauseTimeLabel.gameObject.SetActiveRecursively(true);

            pauseTimeLabel.transform.DOScale(2, 1).SetEase(Ease.OutQuint).SetLoops(pauseTimeDefault).OnStepComplete(() =>
            {
                pauseTimeLabel.transform.localScale = Vector3.one;
                if (pauseTime > 0)
                {
                    pauseTime--;
                }
                pauseTimeLabel.text = pauseTime.ToString();
            }).OnComplete(() =>
            {
                pauseTimeLabel.gameObject.SetActiveRecursively(false);
                pauseTime = pauseTimeDefault;
            });
        }  
    }

}
