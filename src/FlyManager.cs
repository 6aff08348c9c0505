/*
 * Spawns floating UI pieces (score, ticket, texture and achievement tips) at a world or screen
 * position. Each piece comes from a prefab loaded through ResourcesManager and copied by
 * PoolManager, and the animation component is added by name and started at once. Achievement tips
 * differ: only one is on screen at a time, and later requests wait in atInfoList.
 * ShowNextAchievementTipUI is passed as the tip's finish callback; it replays the same object for
 * each queued entry in arrival order, then clears achievementUIGo.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyManager : TUSingleton<FlyManager>
{
    /// <summary>
    /// The achievement tip now playing. Null means none, so the next achievement request creates
    /// one instead of queueing.
    /// </summary>
    GameObject achievementUIGo;
    bool isShowOver = true;

    /// <summary>
    /// Pending achievement requests, first in first out.
    /// </summary>
    List<AchievementTipInfo> atInfoList = new List<AchievementTipInfo>();

    public override void Awake()
    {
        base.Awake();
    }
    void Start()
    {
        atInfoList.Clear();
        achievementUIGo = null;
    }

    /// <summary>
    /// Score and Ticket both drive a ScoreUI and differ only in prefab. Returns the spawned copy,
    /// or null for any other type, including Achievement.
    /// </summary>
    public GameObject PlayWorld(FlyType type, string content, Vector3 worldPos, Vector3 distance, float flyTime = 1.0f, float stayTime = 0)
    {
        if (type == FlyType.Score)
        {
            Transform flyCopy = PoolManager.singleton.CreateEx(TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/ScoreUI")).transform;
            ScoreUI scoreUI = Utils.AddComponentEx(flyCopy.gameObject, "ScoreUI") as ScoreUI;
            scoreUI.PlayScoreInWorld(content, worldPos, distance, flyTime, stayTime);
            return flyCopy.gameObject;
        }
        else if (type == FlyType.Ticket)
        {
            Transform flyCopy = PoolManager.singleton.CreateEx(TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/TicketUI")).transform;
            ScoreUI scoreUI = Utils.AddComponentEx(flyCopy.gameObject, "ScoreUI") as ScoreUI;
            scoreUI.PlayScoreInWorld(content, worldPos, distance, flyTime, stayTime);
            return flyCopy.gameObject;
        }
        else if (type == FlyType.Texture)
        {
            GameObject src = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/TextureUI");
            Transform flyCopy = PoolManager.singleton.CreateEx(src).transform;
            TextureUI textureUI = Utils.AddComponentEx(flyCopy.gameObject, "TextureUI") as TextureUI;
            textureUI.PlayScoreFlyInWorld(content, worldPos, distance, flyTime, stayTime);
            return flyCopy.gameObject;
        }
        return null;
    }

    /// <summary>
    /// The first three types return their own copy. Achievement and any unmatched type return
    /// achievementUIGo: the new tip, the tip a queued request waits behind, or null when none is
    /// showing.
    /// </summary>
    public GameObject PlayScreen(FlyType type, string content, Vector3 screenPos, Vector3 distance, float flyTime = 1.0f, float stayTime = 0)
    {
        if (type == FlyType.Score)
        {
            Transform flyCopy = PoolManager.singleton.CreateEx(TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/ScoreUI")).transform;
            ScoreUI scoreUI = Utils.AddComponentEx(flyCopy.gameObject, "ScoreUI") as ScoreUI;
            scoreUI.PlayScoreInScreen(content, screenPos, distance, flyTime, stayTime);
            return flyCopy.gameObject;
        }
        else if (type == FlyType.Ticket)
        {
            Transform flyCopy = PoolManager.singleton.CreateEx(TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/TicketUI")).transform;
            ScoreUI scoreUI = Utils.AddComponentEx(flyCopy.gameObject, "ScoreUI") as ScoreUI;
            scoreUI.PlayScoreInScreen(content, screenPos, distance, flyTime, stayTime);
            return flyCopy.gameObject;
        }
        else if (type == FlyType.Texture)
        {
            GameObject src = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/TextureUI");
            Transform flyCopy = PoolManager.singleton.CreateEx(src).transform;
            TextureUI textureUI = Utils.AddComponentEx(flyCopy.gameObject, "TextureUI") as TextureUI;
            textureUI.PlayScoreInScreen(content, src.transform.localPosition, distance, flyTime, stayTime);
            return flyCopy.gameObject;
        }
        else if (type == FlyType.Achievement)
        {
            if (achievementUIGo == null)
            {
                GameObject src = TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/AchievementTipUI");
                achievementUIGo = PoolManager.singleton.CreateEx(src);
                AchievementTipUI atUI = Utils.AddComponentEx(achievementUIGo, "AchievementTipUI") as AchievementTipUI;
                atUI.PlayScoreInScreen(content, screenPos, distance, flyTime, stayTime, ShowNextAchievementTipUI);
            }
            else
            {
                // A tip is already showing, so this request is stored and played later by
                // ShowNextAchievementTipUI.
                AchievementTipInfo info = new AchievementTipInfo(content, screenPos, distance, flyTime, stayTime);
                atInfoList.Add(info);
            }
        }

        return achievementUIGo;
    }

    /// <summary>
    /// Runs when a tip finishes. With entries waiting, it activates the same tip object again,
    /// plays the oldest entry with itself as the next callback, and drops that entry; with two
    /// queued, three tips run back to back. With none waiting it nulls achievementUIGo, so the next
    /// request spawns a fresh copy.
    /// </summary>
    private void ShowNextAchievementTipUI()
    {
        if (atInfoList.Count > 0)
        {
            achievementUIGo.SetActiveRecursively(true);
            AchievementTipUI atUI = achievementUIGo.GetComponent<AchievementTipUI>();
            AchievementTipInfo info = atInfoList[0];
            atUI.PlayScoreInScreen(info.content, info.screenPos, info.distance, info.flyTime, info.stayTime, ShowNextAchievementTipUI);
            // Remove matches by reference, and each entry is its own instance, so this drops
            // exactly the entry at index 0.
            atInfoList.Remove(info);
        }
        else
        {
            achievementUIGo = null;
        }
    }

    /// <summary>
    /// Holds the arguments of one queued achievement call from PlayScreen.
    /// </summary>
    private class AchievementTipInfo
    {
        public string content;
        public Vector3 screenPos;
        public Vector3 distance;
        public float flyTime;
        public float stayTime;
        public AchievementTipInfo(string c, Vector3 sp, Vector3 dis, float ft, float st)
        {
            content = c;
            screenPos = sp;
            distance = dis;
            flyTime = ft;
            stayTime = st;
        }
    }
}
