/*
 * Holds per-session game state (current game, level, time, scores, UI flags) behind the static
 * singleton set in Awake. Start caches screen sizes, reads every Prop row from GameMain.ins.model
 * and builds propInfoDic, which maps each game to its two prop slots. GetPropNum and SetPropNum
 * route each slot to a counter on the GameContext singleton, so prop counts live there and
 * PropInfo.num is only a refreshed copy. ChangeGame resets the session fields and refreshes both
 * slots for the new game; ClearData does the reset alone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using jalriNor.Excel;
using jalriNor.Cs;

public class GameBaseData : BaseBehaviour
{
    private Vector2 mScreen;
    /// <summary>
    /// Window size in pixels captured in Start; zero before then.
    /// </summary>
    public Vector2 screen
    {
        get { return mScreen; }
    }
    private Vector2 m_resolution;
    /// <summary>
    /// Current display resolution captured in Start, which can differ from the window size held in
    /// screen.
    /// </summary>
    public Vector2 resolution
    {
        get { return m_resolution; }
    }

    public GameType curGame = GameType.Basketball;//当前游戏
    public int gameLevel = 0;
    public int gameLevelMax = 0;
    public int gamePlayCount = 0;
    public float gameTimeMax = 0;
    public int score = 0;
    public int targetScore = 0;
    public int highestScore = 0;
    public int rewardTicket = 0;
    public string gameServerTime = string.Empty;
    public bool isFirstMainScene = true;
    public bool isFirstShowLimitOffer = true;

    private float m_gameTime = 0;
    /// <summary>
    /// Reading clamps the stored value to gameTimeMax and keeps the clamped value. With gameTimeMax
    /// 60, a set of 75 reads back as 60 and stays 60 even if gameTimeMax is raised later. Setting
    /// itself does no clamping.
    /// </summary>
    public float gameTime
    {
        get
        {
            if (m_gameTime > gameTimeMax)
            {
                m_gameTime = gameTimeMax;
            }
            return m_gameTime;
        }
        set
        {
            m_gameTime = value;
        }
    }

    public bool isShowfrozenTime = false;
    public bool isShowFailed = false;
    public bool isShowSucceful = false;

    public bool canPlay = false;
    public bool canDragCamera = false;
    public string mobileModelId = string.Empty;

    /// <summary>
    /// The first instance to run Awake; any later one destroys its own GameObject.
    /// </summary>
    private static GameBaseData ins;
    public static GameBaseData singleton
    {
        get { return ins; }
    }

    /// <summary>
    /// Maps game to prop slot to PropInfo, filled once by GetPropInfo. A game with no matching
    /// config rows has no entry.
    /// </summary>
    Dictionary<GameType, Dictionary<PropType, PropInfo>> propInfoDic = new Dictionary<GameType, Dictionary<PropType, PropInfo>>();

    public void Awake()
    {
        if (ins == null)
        {
            ins = this;
        }
        else if (ins != this)
        {
            Debug.LogWarning("tow GameBaseData is exists delete the second");
            // Destroy removes the whole GameObject of the duplicate, so any other components on it
            // go too.
            Destroy(this.gameObject);
        }
    }
    void Start()
    {
        mScreen = new Vector2(Screen.width, Screen.height);
        m_resolution = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);

        // GetPropInfo needs propCfgInfo filled first. Until this runs, propInfoDic is empty and
        // GetPropNum throws a KeyNotFoundException.
        propCfgInfo = GameMain.ins.model.SelectAll<Prop>();
        GetPropInfo();
    }

    List<Prop> propCfgInfo;

    public void ShowAds()
    {
        // True when gamePlayCount is 0, 3, 6 and so on, so ads show on every third count, starting
        // from zero.
        bool isCouldShow = singleton.gamePlayCount % 3 == 0;

        if (isCouldShow)
        {
            DoodlePlatform.ShowAds();
        }
    }

    /// <summary>
    /// Gives whole days between gameServerTime and GameContext.dayliy_date (milliseconds converted
    /// by Utils.MillsToDateTime), taken modulo 7. The cast truncates before the remainder, so 9.6
    /// days gives 9 and then 2. A server time earlier than the stored date gives zero or a negative
    /// result; -3.5 days gives -3. Any parse failure is logged and yields 0.
    /// </summary>
    public int GetWeekDays()
    {
        try
        {
            DateTime dt1 = DateTime.Parse(singleton.gameServerTime);
            DateTime dt2 = Utils.MillsToDateTime(Double.Parse(Singleton<GameContext>.Instance.dayliy_date));

            TimeSpan ts = dt1.Subtract(dt2);

            return (int)ts.TotalDays % 7;
        }
        catch (Exception e)
        {
            Debug.Log("Daliy e" + e);
            return 0;
        }
    }

    #region 道具和刷新界面用

    /// <summary>
    /// 切换关卡。
    /// </summary>
    /// <param name="gameType">需要进入的游戏(关卡)类型</param>
    public void ChangeGame(GameType gameType)
    {
        ClearData();
        curGame = gameType;

        // These reads refresh the cached PropInfo.num of both slots for the new game. They throw
        // if that game lacks a config entry for either slot.
        GetPropNum(PropType.Prop1);
        GetPropNum(PropType.Prop2);
    }

    /// <summary>
    /// relativeValue is a delta added to the count read from GameContext: with bm_bouquet at 3 in
    /// Basketball, SetPropNum(Prop1, -1) stores 2. Several games map Prop2 to the same frozentime
    /// counter, so using it in one game lowers it in the others. No lower bound is applied. The
    /// cached PropInfo.num changes only when GetPropNum runs again.
    /// </summary>
    public void SetPropNum(PropType propType,int relativeValue)
    {
        int tmp = GetPropNum(propType).num + relativeValue;
        // A curGame outside these eight cases writes nothing.
        switch (curGame)
        {
            case GameType.Basketball:
                if (propType == PropType.Prop1)
                {
                    Singleton<GameContext>.Instance.bm_bouquet = tmp;
                }
                else if (propType == PropType.Prop2)
                {
                    Singleton<GameContext>.Instance.frozentime = tmp;
                }
                break;
            case GameType.Shoot_Gallery:
                if (propType == PropType.Prop1)
                {
                    Singleton<GameContext>.Instance.cd_bullet = tmp;
                }
                else if (propType == PropType.Prop2)
                {
                    Singleton<GameContext>.Instance.frozentime = tmp;
                }
                break;
            case GameType.Balloon_Darts:
                if (propType == PropType.Prop1)
                {
                    Singleton<GameContext>.Instance.bd_1dart = tmp;
                }
                else if (propType == PropType.Prop2)
                {
                    Singleton<GameContext>.Instance.bd_4dart = tmp;
                }
                break;
            case GameType.Frog_Leap:
                if (propType == PropType.Prop1)
                {
                    Singleton<GameContext>.Instance.fl_goldfinger = tmp;
                }
                else if (propType == PropType.Prop2)
                {
                    Singleton<GameContext>.Instance.frozentime = tmp;
                }
                break;
            case GameType.Going_Nuts:
                if (propType == PropType.Prop1)
                {
                    Singleton<GameContext>.Instance.gn_2score= tmp;
                }
                else if (propType == PropType.Prop2)
                {
                    Singleton<GameContext>.Instance.frozentime = tmp;
                }
                break;
            case GameType.Doll_Catcher:
                if (propType == PropType.Prop1)
                {
                    Singleton<GameContext>.Instance.tm_pawticket = tmp;
                }
                else if (propType == PropType.Prop2)
                {
                    Singleton<GameContext>.Instance.tm_godhand= tmp;
                }
                break;
            case GameType.Coin_Pusher:
                if (propType == PropType.Prop1)
                {
                    Singleton<GameContext>.Instance.cp_1coin = tmp;
                }
                else if (propType == PropType.Prop2)
                {
                    Singleton<GameContext>.Instance.cp_wall = tmp;
                }
                break;
            case GameType.Roller_Ball:
                if (propType == PropType.Prop1)
                {
                    Singleton<GameContext>.Instance.sb_1ball = tmp;
                }
                else if (propType == PropType.Prop2)
                {
                    Singleton<GameContext>.Instance.sb_3score = tmp;
                }
                break;
        }
    }

    public PropInfo GetPropNum(PropType propType)
    {
        // Overwrites num on the shared PropInfo held in propInfoDic and returns that same
        // instance, so callers holding an earlier result also see the refreshed count.
        PropInfo propInfo = propInfoDic[curGame][propType];

        switch (curGame)
        {
            case GameType.Basketball:
                if (propType == PropType.Prop1)
                {
                    propInfo.num = Singleton<GameContext>.Instance.bm_bouquet;
                }
                else if (propType == PropType.Prop2)
                {
                    propInfo.num = Singleton<GameContext>.Instance.frozentime;
                }
                break;
            case GameType.Shoot_Gallery:
                if (propType == PropType.Prop1)
                {
                    propInfo.num = Singleton<GameContext>.Instance.cd_bullet;
                }
                else if (propType == PropType.Prop2)
                {
                    propInfo.num = Singleton<GameContext>.Instance.frozentime;
                }
                break;
            case GameType.Balloon_Darts:
                if (propType == PropType.Prop1)
                {
                    propInfo.num = Singleton<GameContext>.Instance.bd_1dart;
                }
                else if (propType == PropType.Prop2)
                {
                    propInfo.num = Singleton<GameContext>.Instance.bd_4dart;
                }
                break;
            case GameType.Frog_Leap:
                if (propType == PropType.Prop1)
                {
                    propInfo.num = Singleton<GameContext>.Instance.fl_goldfinger;
                }
                else if (propType == PropType.Prop2)
                {
                    propInfo.num = Singleton<GameContext>.Instance.frozentime;
                }
                break;
            case GameType.Going_Nuts:
                if (propType == PropType.Prop1)
                {
                    propInfo.num = Singleton<GameContext>.Instance.gn_2score;
                }
                else if (propType == PropType.Prop2)
                {
                    propInfo.num = Singleton<GameContext>.Instance.frozentime;
                }
                break;
            case GameType.Doll_Catcher:
                if (propType == PropType.Prop1)
                {
                    propInfo.num = Singleton<GameContext>.Instance.tm_pawticket;
                }
                else if (propType == PropType.Prop2)
                {
                    propInfo.num = Singleton<GameContext>.Instance.tm_godhand;
                }
                break;
            case GameType.Coin_Pusher:
                if (propType == PropType.Prop1)
                {
                    propInfo.num = Singleton<GameContext>.Instance.cp_1coin;
                }
                else if (propType == PropType.Prop2)
                {
                    propInfo.num = Singleton<GameContext>.Instance.cp_wall;
                }
                break;
            case GameType.Roller_Ball:
                if (propType == PropType.Prop1)
                {
                    propInfo.num = Singleton<GameContext>.Instance.sb_1ball;
                }
                else if (propType == PropType.Prop2)
                {
                    propInfo.num = Singleton<GameContext>.Instance.sb_3score;
                }
                break;
        }

        return propInfo;
    }

    /// <summary>
    /// Casts 0 to 7 to GameType and keeps each config row whose id, split on '-', starts with the
    /// enum name with underscores turned into spaces. For Frog_Leap, a row id "Frog Leap-1" matches
    /// and is filed under (PropType)1.
    /// </summary>
    private void GetPropInfo()
    {
        for (int i = 0; i < 8; i++)
        {
            GameType tmpGame = (GameType)i;
            for (int j = 0; j < propCfgInfo.Count; j++)
            {
                string[] strs = propCfgInfo[j].id.Split('-');
                // This parse runs for every row on every pass, even rows for other games, so any
                // id without a number after '-' throws.
                PropType propType = (PropType)int.Parse(strs[1]);

                if (strs[0].Equals(tmpGame.ToString().Replace('_', ' ')))
                {
                    // Only the config fields are copied; num stays 0 until GetPropNum reads
                    // GameContext.
                    PropInfo info = new PropInfo();
                    info.name = propCfgInfo[j].name;
                    info.iconName = propCfgInfo[j].iconName;
                    info.introduce = propCfgInfo[j].introduce;
                    info.unit_price = propCfgInfo[j].price;
                    if (propInfoDic.ContainsKey(tmpGame))
                    {
                        // A second row with the same game and slot makes Add throw.
                        propInfoDic[tmpGame].Add(propType, info);
                    }
                    else
                    {
                        Dictionary<PropType, PropInfo> tmpDic = new Dictionary<PropType, PropInfo>();
                        tmpDic.Add(propType, info);
                        propInfoDic.Add(tmpGame, tmpDic);
                    }
                }
            }
        }
    }
    #endregion

    #region 清理缓存
    /// <summary>
    /// 清理缓存数据
    /// </summary>
    public void ClearData()
    {
        // gameLevelMax, gamePlayCount, rewardTicket, curGame and the first-time flags are left
        // unchanged.
        gameLevel = 0;
        gameTime = 0;
        gameTimeMax = 0;
        score = 0;
        targetScore = 0;
        highestScore = 0;
        isShowfrozenTime = false;
        isShowSucceful = false;
        isShowFailed = false;
        canPlay = false;
    }
    #endregion
}

/// <summary>
/// Display data and price of one prop slot, plus num, the last count copied from GameContext.
/// </summary>
public class PropInfo
{
    public string name;
    public string iconName;
    public string introduce;
    public int num;
    public int unit_price;
}
