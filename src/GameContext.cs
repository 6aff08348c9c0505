/*
 * Keeps game settings and player progress as string-keyed values in two stores: Unity PlayerPrefs
 * on disk, and in-memory dictionaries held in kvDictTable, one per value type. A write through
 * SetKvPref or SetKv stores the value first and then notifies the key's three listener lists:
 * typed, untyped and key-only. Each named property wraps GetKvPref and SetKvPref for one key
 * constant, and the constructor seeds PlayerPrefs with the same defaults those getters fall back
 * on. GetMethodInfo, GetMethodName and GetValue resolve an untyped key the same way: they check
 * the memory dictionaries first, then probe PlayerPrefs with sentinel defaults, and cache the
 * outcome per key. A separate table of answer delegates lets callers register a function under a
 * key with AddAnwser and call it later with Ask.
 */
using System.Reflection;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using jalriNor.Cs;

/// <summary>
/// Derives from Singleton&lt;GameContext&gt;. Every member below is an instance member, so the
/// stores, listener tables and caches belong to whichever object that base provides.
/// </summary>
public class GameContext : Singleton<GameContext> {

	#region "KV pair key list"
    /// <summary>
    /// Each constant is the PlayerPrefs key used by the constructor and by the matching property.
    /// The same string can also be passed to SetKv, GetValue or the listener methods, since all of
    /// them key on plain strings. Changing a value changes which stored entry is read, so data
    /// already saved under the old text is no longer found.
    /// </summary>
    public const string TICKETS = "tickets";
    public const string LOCKEDGAME = "lockedGame";
    public const string DAYLIY_REWARD = "dayliy_reward";
    public const string FROZENTIME = "frozenTime";
    public const string BM_BOUQUET = "BM_bouquet";
    public const string BM_HIGHEST_SCORE = "BM_highest_score";
    public const string BM_ADDUP_SCORE = "BM_addup_score";
    public const string CD_BULLET = "CD_bullet";
    public const string CD_HIGHEST_SCORE = "CD_highest_score";
    public const string CD_ADDUP_SCORE = "CD_addup_score";
    public const string BD_1DART = "BD_1Dart";
    public const string BD_4DART = "BD_4Dart";
    public const string BD_HIGHEST_SCORE = "BD_highest_score";
    public const string BD_ADDUP_SCORE = "BD_addup_score";
    public const string GN_2SCORE = "GN_2score";
    public const string GN_HIGHEST_SCORE = "GN_highest_score";
    public const string GN_ADDUP_SCORE = "GN_addup_score";
    public const string FL_GOLDFINGER = "FL_goldFinger";
    public const string FL_HIGHEST_SCORE = "FL_highest_score";
    public const string FL_SHIPS = "FL_ships";
    public const string TM_PAWTICKET = "TM_pawTicket";
    public const string TM_GODHAND = "TM_godHand";
    public const string TM_HIGHEST_LEVEL = "TM_highest_level";
    public const string TM_ADDUP_CAT = "TM_addup_cat";
    public const string TM_ADDUP_BEAR = "TM_addup_bear";
    public const string TM_ADDUP_PIG = "TM_addup_pig";
    public const string TM_ADDUP_HAMMER = "TM_addup_hammer";
    public const string TM_ADDUP_BIRD = "TM_addup_bird";
    public const string TM_ADDUP_SUGER01 = "TM_addup_suger01";
    public const string TM_ADDUP_SUGER02 = "TM_addup_suger02";
    public const string TM_ADDUP_HAT = "TM_addup_hat";
    public const string CP_GAMETIME = "CP_gameTime";
    public const string CP_USERCOIN = "CP_userCoin";
    public const string CP_USEREXP = "CP_userExp";
    public const string CP_USERLEVEL = "CP_userLevel";
    public const string CP_WALL = "CP_wall";
    public const string CP_1COIN = "CP_1coin";
    public const string CP_COINATTACK = "CP_coinAttack";
    public const string CP_SPECIALCOIN = "CP_specialCoin";
    public const string SB_1BALL = "SB_1Ball";
    public const string SB_3SCORE = "SB_3Score";
    public const string SB_HIGHEST_SCORE = "SB_highest_score";
    public const string SB_ADDUP_SCORE = "SB_addup_score";
    public const string AUDIO_MUSIC = "Audio_music";
    public const string AUDIO_SOUND = "Audio_sound";
    public const string GAME_PUSH = "Game_push";
    public const string RELIVE_TUTORIAL = "Relive_tutorial";
    public const string GAME_TUTORIAL = "Game_tutorial";
    public const string SLOT_TUTORIAL = "Slot_tutorial";
    public const string SHOWRATEWIN = "showRateWin";
    public const string SLOT = "SLOT";
    public const string GAME_UNLOCK = "GAME_UNLOCK";
    public const string DAYLIY_DATE = "dayliy_date";
    public const string GAMELATESTDATE = "gameLatestDate";
    public const string ADFREE = "adFree";
    public const string LOGINCOUNT = "loginCount";
    public const string OUT_TICKET_TYPE = "out_ticket_type";
    public const string COUNT = "count";
    public const string CONSUME_TICKET_TYPE = "consume_ticket_type";
    public const string PURCHASE_TICKET_TYPE = "purchase_ticket_type";
    public const string DOLLARS_TYPE = "dollars_type";
    public const string OPEN_TICKETSHOP_TYPE = "open_ticketshop_type";
    public const string GAME_TYPE = "game_type";
    public const string LEVEL_ID = "level_id";
    public const string GAMETUTORIAL_TYPE = "gametutorial_type";
    public const string SLOTSTUTORIAL_TYPE = "slotstutorial_type";
    public const string DAILY_DAY = "daily_day";
    public const string SLOTS_TYPE = "slots_type";
    public const string PROP_TYPE = "prop_type";
    public const string PROP_NUM = "prop_num";
    public const string FIRST_TICKETS_CONSUME = "first_tickets_consume";
    public const string FIRST_TICKETS_PURCHASED = "first_tickets_purchased";
    public const string GAME_FIRSTOPEN = "game_firstopen";
    public const string STAGE_FIRSTOPEN = "stage_firstopen";
    public const string STAGE_FIRSTPASS_ALL = "stage_firstpass_all";
    public const string PLAYCOUNT = "playcount";
    public const string GAMEFREE = "gamefree";
    public const string MOREGAMETIP = "moregametip";
	#endregion "KV pair key list"

    /// <summary>
    /// Maps a key of any type to a delegate added by AddAnwser; Ask casts the entry back to the
    /// Func type it expects. Hashtable keys compare with Equals, so a boxed int 3 and a boxed long
    /// 3 are different keys.
    /// </summary>
    protected Hashtable anwserFuncs = new Hashtable();
    /// <summary>
    /// Maps a System.Type to the Dictionary&lt;string, T&gt; holding in-memory values of that type,
    /// created on demand by GetDict&lt;T&gt;. The same key string may sit in several of these
    /// dictionaries at once, one per type.
    /// </summary>
    protected Hashtable kvDictTable = new Hashtable();
    /// <summary>
    /// Maps a key string to one list of typed listeners. Because the table is keyed only by the
    /// string, a key carries a single typed list, whose T is whichever type GetListeners&lt;T&gt;
    /// last created it for.
    /// </summary>
    protected Hashtable kvListeners = new Hashtable();
    /// <summary>
    /// Per-key listeners that receive the old and new values boxed as object, so they fire for
    /// writes of any T on that key.
    /// </summary>
    protected Dictionary<string, List<Action<string, object, object, object[]>>> objListeners = new Dictionary<string, List<Action<string, object, object, object[]>>>();
    /// <summary>
    /// Per-key listeners that receive only the key and the messages array; they run last on every
    /// write.
    /// </summary>
    protected Dictionary<string, List<Action<string, object[]>>> keyListeners = new Dictionary<string, List<Action<string, object[]>>>();
    /// <summary>
    /// Per-key cache for GetMethodName. Entries are never removed, so the type first resolved for a
    /// key stays even if the key is later written with another type.
    /// </summary>
    protected Dictionary<string, string> methodNameDict = new Dictionary<string, string>();
    /// <summary>
    /// Per-key cache for GetMethodInfo, with the same never-cleared rule as methodNameDict.
    /// </summary>
    protected Dictionary<string, MethodInfo> methodInfoDict = new Dictionary<string, MethodInfo>();
    /// <summary>
    /// Per-key cache of reader delegates for GetValue; the delegate is cached, but the value is
    /// read fresh on every call.
    /// </summary>
    protected Dictionary<string, Func<string, IComparable>> methodDict = new Dictionary<string, Func<string, IComparable>>();


    /// <summary>
    /// Field initializers run before this body, so the listener tables already exist when SetKvPref
    /// notifies here. Each block writes only when PlayerPrefs lacks the key, so values saved in an
    /// earlier run are kept. Every write also leaves empty listener lists for its key, and the
    /// typed list takes the type of that write.
    /// </summary>
    public GameContext()
    {
        if (!ContainsKvPref(TICKETS))
        {
            // Example: on a first launch tickets is absent and is stored as 300. On a later launch
            // HasKey is true, so a spent balance such as 120 stays 120.
            SetKvPref<int>(TICKETS, 300);
        }
        if (!ContainsKvPref(LOCKEDGAME))
        {
            // The seed must equal the getter's fallback (255 here too). The getter's default is
            // only used when the key is absent at read time, which after this constructor means it
            // was deleted since.
            SetKvPref<int>(LOCKEDGAME, 255);
        }
        if (!ContainsKvPref(DAYLIY_REWARD))
        {
            SetKvPref<int>(DAYLIY_REWARD, 0);
        }
        if (!ContainsKvPref(FROZENTIME))
        {
            SetKvPref<int>(FROZENTIME, 3);
        }
        if (!ContainsKvPref(BM_BOUQUET))
        {
            SetKvPref<int>(BM_BOUQUET, 3);
        }
        if (!ContainsKvPref(BM_HIGHEST_SCORE))
        {
            SetKvPref<int>(BM_HIGHEST_SCORE, 0);
        }
        if (!ContainsKvPref(BM_ADDUP_SCORE))
        {
            SetKvPref<int>(BM_ADDUP_SCORE, 0);
        }
        if (!ContainsKvPref(CD_BULLET))
        {
            SetKvPref<int>(CD_BULLET, 3);
        }
        if (!ContainsKvPref(CD_HIGHEST_SCORE))
        {
            SetKvPref<int>(CD_HIGHEST_SCORE, 0);
        }
        if (!ContainsKvPref(CD_ADDUP_SCORE))
        {
            SetKvPref<int>(CD_ADDUP_SCORE, 0);
        }
        if (!ContainsKvPref(BD_1DART))
        {
            SetKvPref<int>(BD_1DART, 3);
        }
        if (!ContainsKvPref(BD_4DART))
        {
            SetKvPref<int>(BD_4DART, 3);
        }
        if (!ContainsKvPref(BD_HIGHEST_SCORE))
        {
            SetKvPref<int>(BD_HIGHEST_SCORE, 0);
        }
        if (!ContainsKvPref(BD_ADDUP_SCORE))
        {
            SetKvPref<int>(BD_ADDUP_SCORE, 0);
        }
        if (!ContainsKvPref(GN_2SCORE))
        {
            SetKvPref<int>(GN_2SCORE, 3);
        }
        if (!ContainsKvPref(GN_HIGHEST_SCORE))
        {
            SetKvPref<int>(GN_HIGHEST_SCORE, 0);
        }
        if (!ContainsKvPref(GN_ADDUP_SCORE))
        {
            SetKvPref<int>(GN_ADDUP_SCORE, 0);
        }
        if (!ContainsKvPref(FL_GOLDFINGER))
        {
            SetKvPref<int>(FL_GOLDFINGER, 3);
        }
        if (!ContainsKvPref(FL_HIGHEST_SCORE))
        {
            SetKvPref<int>(FL_HIGHEST_SCORE, 0);
        }
        if (!ContainsKvPref(FL_SHIPS))
        {
            SetKvPref<int>(FL_SHIPS, 0);
        }
        if (!ContainsKvPref(TM_PAWTICKET))
        {
            SetKvPref<int>(TM_PAWTICKET, 3);
        }
        if (!ContainsKvPref(TM_GODHAND))
        {
            SetKvPref<int>(TM_GODHAND, 3);
        }
        if (!ContainsKvPref(TM_HIGHEST_LEVEL))
        {
            SetKvPref<int>(TM_HIGHEST_LEVEL, 0);
        }
        if (!ContainsKvPref(TM_ADDUP_CAT))
        {
            SetKvPref<int>(TM_ADDUP_CAT, 0);
        }
        if (!ContainsKvPref(TM_ADDUP_BEAR))
        {
            SetKvPref<int>(TM_ADDUP_BEAR, 0);
        }
        if (!ContainsKvPref(TM_ADDUP_PIG))
        {
            SetKvPref<int>(TM_ADDUP_PIG, 0);
        }
        if (!ContainsKvPref(TM_ADDUP_HAMMER))
        {
            SetKvPref<int>(TM_ADDUP_HAMMER, 0);
        }
        if (!ContainsKvPref(TM_ADDUP_BIRD))
        {
            SetKvPref<int>(TM_ADDUP_BIRD, 0);
        }
        if (!ContainsKvPref(TM_ADDUP_SUGER01))
        {
            SetKvPref<int>(TM_ADDUP_SUGER01, 0);
        }
        if (!ContainsKvPref(TM_ADDUP_SUGER02))
        {
            SetKvPref<int>(TM_ADDUP_SUGER02, 0);
        }
        if (!ContainsKvPref(TM_ADDUP_HAT))
        {
            SetKvPref<int>(TM_ADDUP_HAT, 0);
        }
        if (!ContainsKvPref(CP_GAMETIME))
        {
            // String keys use the four-letter text "null" as their unset marker instead of a C#
            // null, which SetKvPref could not store because it calls ToString on the value.
            SetKvPref<string>(CP_GAMETIME, "null");
        }
        if (!ContainsKvPref(CP_USERCOIN))
        {
            SetKvPref<int>(CP_USERCOIN, 40);
        }
        if (!ContainsKvPref(CP_USEREXP))
        {
            SetKvPref<int>(CP_USEREXP, 0);
        }
        if (!ContainsKvPref(CP_USERLEVEL))
        {
            SetKvPref<int>(CP_USERLEVEL, 0);
        }
        if (!ContainsKvPref(CP_WALL))
        {
            SetKvPref<int>(CP_WALL, 3);
        }
        if (!ContainsKvPref(CP_1COIN))
        {
            SetKvPref<int>(CP_1COIN, 3);
        }
        if (!ContainsKvPref(CP_COINATTACK))
        {
            SetKvPref<int>(CP_COINATTACK, 0);
        }
        if (!ContainsKvPref(CP_SPECIALCOIN))
        {
            SetKvPref<int>(CP_SPECIALCOIN, 0);
        }
        if (!ContainsKvPref(SB_1BALL))
        {
            SetKvPref<int>(SB_1BALL, 3);
        }
        if (!ContainsKvPref(SB_3SCORE))
        {
            SetKvPref<int>(SB_3SCORE, 3);
        }
        if (!ContainsKvPref(SB_HIGHEST_SCORE))
        {
            SetKvPref<int>(SB_HIGHEST_SCORE, 0);
        }
        if (!ContainsKvPref(SB_ADDUP_SCORE))
        {
            SetKvPref<int>(SB_ADDUP_SCORE, 0);
        }
        if (!ContainsKvPref(AUDIO_MUSIC))
        {
            // SetKvPref writes bools as int 1 or 0, so this entry is stored as the int 1.
            SetKvPref<bool>(AUDIO_MUSIC, true);
        }
        if (!ContainsKvPref(AUDIO_SOUND))
        {
            SetKvPref<bool>(AUDIO_SOUND, true);
        }
        if (!ContainsKvPref(GAME_PUSH))
        {
            SetKvPref<int>(GAME_PUSH, 1);
        }
        if (!ContainsKvPref(RELIVE_TUTORIAL))
        {
            SetKvPref<bool>(RELIVE_TUTORIAL, false);
        }
        if (!ContainsKvPref(GAME_TUTORIAL))
        {
            SetKvPref<bool>(GAME_TUTORIAL, false);
        }
        if (!ContainsKvPref(SLOT_TUTORIAL))
        {
            SetKvPref<bool>(SLOT_TUTORIAL, false);
        }
        if (!ContainsKvPref(SHOWRATEWIN))
        {
            SetKvPref<bool>(SHOWRATEWIN, true);
        }
        if (!ContainsKvPref(SLOT))
        {
            SetKvPref<string>(SLOT, "null");
        }
        if (!ContainsKvPref(GAME_UNLOCK))
        {
            SetKvPref<string>(GAME_UNLOCK, "null");
        }
        if (!ContainsKvPref(DAYLIY_DATE))
        {
            SetKvPref<string>(DAYLIY_DATE, "null");
        }
        if (!ContainsKvPref(GAMELATESTDATE))
        {
            SetKvPref<string>(GAMELATESTDATE, "null");
        }
        if (!ContainsKvPref(ADFREE))
        {
            SetKvPref<bool>(ADFREE, false);
        }
        if (!ContainsKvPref(LOGINCOUNT))
        {
            SetKvPref<int>(LOGINCOUNT, 0);
        }
        if (!ContainsKvPref(OUT_TICKET_TYPE))
        {
            // "0.0" is stored as text. These keys are strings, so GetKvPref<string> is the reader
            // that matches them, not GetKvPref<float>.
            SetKvPref<string>(OUT_TICKET_TYPE, "0.0");
        }
        if (!ContainsKvPref(COUNT))
        {
            SetKvPref<int>(COUNT, 0);
        }
        if (!ContainsKvPref(CONSUME_TICKET_TYPE))
        {
            SetKvPref<string>(CONSUME_TICKET_TYPE, "0.0");
        }
        if (!ContainsKvPref(PURCHASE_TICKET_TYPE))
        {
            SetKvPref<string>(PURCHASE_TICKET_TYPE, "0.0");
        }
        if (!ContainsKvPref(DOLLARS_TYPE))
        {
            SetKvPref<string>(DOLLARS_TYPE, "0.0");
        }
        if (!ContainsKvPref(OPEN_TICKETSHOP_TYPE))
        {
            SetKvPref<string>(OPEN_TICKETSHOP_TYPE, "0.0");
        }
        if (!ContainsKvPref(GAME_TYPE))
        {
            SetKvPref<string>(GAME_TYPE, "0.0");
        }
        if (!ContainsKvPref(LEVEL_ID))
        {
            SetKvPref<int>(LEVEL_ID, 0);
        }
        if (!ContainsKvPref(GAMETUTORIAL_TYPE))
        {
            SetKvPref<string>(GAMETUTORIAL_TYPE, "0.0");
        }
        if (!ContainsKvPref(SLOTSTUTORIAL_TYPE))
        {
            SetKvPref<string>(SLOTSTUTORIAL_TYPE, "0.0");
        }
        if (!ContainsKvPref(DAILY_DAY))
        {
            SetKvPref<int>(DAILY_DAY, 0);
        }
        if (!ContainsKvPref(SLOTS_TYPE))
        {
            SetKvPref<string>(SLOTS_TYPE, "0.0");
        }
        if (!ContainsKvPref(PROP_TYPE))
        {
            SetKvPref<string>(PROP_TYPE, "0.0");
        }
        if (!ContainsKvPref(PROP_NUM))
        {
            SetKvPref<int>(PROP_NUM, 0);
        }
        if (!ContainsKvPref(FIRST_TICKETS_CONSUME))
        {
            SetKvPref<bool>(FIRST_TICKETS_CONSUME, false);
        }
        if (!ContainsKvPref(FIRST_TICKETS_PURCHASED))
        {
            SetKvPref<bool>(FIRST_TICKETS_PURCHASED, false);
        }
        if (!ContainsKvPref(GAME_FIRSTOPEN))
        {
            SetKvPref<int>(GAME_FIRSTOPEN, 0);
        }
        if (!ContainsKvPref(STAGE_FIRSTOPEN))
        {
            SetKvPref<bool>(STAGE_FIRSTOPEN, false);
        }
        if (!ContainsKvPref(STAGE_FIRSTPASS_ALL))
        {
            SetKvPref<int>(STAGE_FIRSTPASS_ALL, 0);
        }
        if (!ContainsKvPref(PLAYCOUNT))
        {
            SetKvPref<int>(PLAYCOUNT, 0);
        }
        if (!ContainsKvPref(GAMEFREE))
        {
            SetKvPref<bool>(GAMEFREE, false);
        }
        if (!ContainsKvPref(MOREGAMETIP))
        {
            SetKvPref<bool>(MOREGAMETIP, true);
        }
    }

    /// <summary>
    /// Every property below reads with the same fallback the constructor seeds and writes through
    /// SetKvPref with no messages, so listeners get an empty array. A compound assignment such as
    /// tickets -= 10 reads once and writes once, giving listeners one notification with old 300 and
    /// new 290.
    /// </summary>
    public int tickets
    {
        get
        {
            return GetKvPref<int>(TICKETS, 300);
        }
        set
        {
            SetKvPref<int>(TICKETS , value);
        }
    }

    public int lockedgame
    {
        get
        {
            return GetKvPref<int>(LOCKEDGAME, 255);
        }
        set
        {
            SetKvPref<int>(LOCKEDGAME , value);
        }
    }

    public int dayliy_reward
    {
        get
        {
            return GetKvPref<int>(DAYLIY_REWARD, 0);
        }
        set
        {
            SetKvPref<int>(DAYLIY_REWARD , value);
        }
    }

    public int frozentime
    {
        get
        {
            return GetKvPref<int>(FROZENTIME, 3);
        }
        set
        {
            SetKvPref<int>(FROZENTIME , value);
        }
    }

    public int bm_bouquet
    {
        get
        {
            return GetKvPref<int>(BM_BOUQUET, 3);
        }
        set
        {
            SetKvPref<int>(BM_BOUQUET , value);
        }
    }

    public int bm_highest_score
    {
        get
        {
            return GetKvPref<int>(BM_HIGHEST_SCORE, 0);
        }
        set
        {
            SetKvPref<int>(BM_HIGHEST_SCORE , value);
        }
    }

    public int bm_addup_score
    {
        get
        {
            return GetKvPref<int>(BM_ADDUP_SCORE, 0);
        }
        set
        {
            SetKvPref<int>(BM_ADDUP_SCORE , value);
        }
    }

    public int cd_bullet
    {
        get
        {
            return GetKvPref<int>(CD_BULLET, 3);
        }
        set
        {
            SetKvPref<int>(CD_BULLET , value);
        }
    }

    public int cd_highest_score
    {
        get
        {
            return GetKvPref<int>(CD_HIGHEST_SCORE, 0);
        }
        set
        {
            SetKvPref<int>(CD_HIGHEST_SCORE , value);
        }
    }

    public int cd_addup_score
    {
        get
        {
            return GetKvPref<int>(CD_ADDUP_SCORE, 0);
        }
        set
        {
            SetKvPref<int>(CD_ADDUP_SCORE , value);
        }
    }

    public int bd_1dart
    {
        get
        {
            return GetKvPref<int>(BD_1DART, 3);
        }
        set
        {
            SetKvPref<int>(BD_1DART , value);
        }
    }

    public int bd_4dart
    {
        get
        {
            return GetKvPref<int>(BD_4DART, 3);
        }
        set
        {
            SetKvPref<int>(BD_4DART , value);
        }
    }

    public int bd_highest_score
    {
        get
        {
            return GetKvPref<int>(BD_HIGHEST_SCORE, 0);
        }
        set
        {
            SetKvPref<int>(BD_HIGHEST_SCORE , value);
        }
    }

    public int bd_addup_score
    {
        get
        {
            return GetKvPref<int>(BD_ADDUP_SCORE, 0);
        }
        set
        {
            SetKvPref<int>(BD_ADDUP_SCORE , value);
        }
    }

    public int gn_2score
    {
        get
        {
            return GetKvPref<int>(GN_2SCORE, 3);
        }
        set
        {
            SetKvPref<int>(GN_2SCORE , value);
        }
    }

    public int gn_highest_score
    {
        get
        {
            return GetKvPref<int>(GN_HIGHEST_SCORE, 0);
        }
        set
        {
            SetKvPref<int>(GN_HIGHEST_SCORE , value);
        }
    }

    public int gn_addup_score
    {
        get
        {
            return GetKvPref<int>(GN_ADDUP_SCORE, 0);
        }
        set
        {
            SetKvPref<int>(GN_ADDUP_SCORE , value);
        }
    }

    public int fl_goldfinger
    {
        get
        {
            return GetKvPref<int>(FL_GOLDFINGER, 3);
        }
        set
        {
            SetKvPref<int>(FL_GOLDFINGER , value);
        }
    }

    public int fl_highest_score
    {
        get
        {
            return GetKvPref<int>(FL_HIGHEST_SCORE, 0);
        }
        set
        {
            SetKvPref<int>(FL_HIGHEST_SCORE , value);
        }
    }

    public int fl_ships
    {
        get
        {
            return GetKvPref<int>(FL_SHIPS, 0);
        }
        set
        {
            SetKvPref<int>(FL_SHIPS , value);
        }
    }

    public int tm_pawticket
    {
        get
        {
            return GetKvPref<int>(TM_PAWTICKET, 3);
        }
        set
        {
            SetKvPref<int>(TM_PAWTICKET , value);
        }
    }

    public int tm_godhand
    {
        get
        {
            return GetKvPref<int>(TM_GODHAND, 3);
        }
        set
        {
            SetKvPref<int>(TM_GODHAND , value);
        }
    }

    public int tm_highest_level
    {
        get
        {
            return GetKvPref<int>(TM_HIGHEST_LEVEL, 0);
        }
        set
        {
            SetKvPref<int>(TM_HIGHEST_LEVEL , value);
        }
    }

    public int tm_addup_cat
    {
        get
        {
            return GetKvPref<int>(TM_ADDUP_CAT, 0);
        }
        set
        {
            SetKvPref<int>(TM_ADDUP_CAT , value);
        }
    }

    public int tm_addup_bear
    {
        get
        {
            return GetKvPref<int>(TM_ADDUP_BEAR, 0);
        }
        set
        {
            SetKvPref<int>(TM_ADDUP_BEAR , value);
        }
    }

    public int tm_addup_pig
    {
        get
        {
            return GetKvPref<int>(TM_ADDUP_PIG, 0);
        }
        set
        {
            SetKvPref<int>(TM_ADDUP_PIG , value);
        }
    }

    public int tm_addup_hammer
    {
        get
        {
            return GetKvPref<int>(TM_ADDUP_HAMMER, 0);
        }
        set
        {
            SetKvPref<int>(TM_ADDUP_HAMMER , value);
        }
    }

    public int tm_addup_bird
    {
        get
        {
            return GetKvPref<int>(TM_ADDUP_BIRD, 0);
        }
        set
        {
            SetKvPref<int>(TM_ADDUP_BIRD , value);
        }
    }

    public int tm_addup_suger01
    {
        get
        {
            return GetKvPref<int>(TM_ADDUP_SUGER01, 0);
        }
        set
        {
            SetKvPref<int>(TM_ADDUP_SUGER01 , value);
        }
    }

    public int tm_addup_suger02
    {
        get
        {
            return GetKvPref<int>(TM_ADDUP_SUGER02, 0);
        }
        set
        {
            SetKvPref<int>(TM_ADDUP_SUGER02 , value);
        }
    }

    public int tm_addup_hat
    {
        get
        {
            return GetKvPref<int>(TM_ADDUP_HAT, 0);
        }
        set
        {
            SetKvPref<int>(TM_ADDUP_HAT , value);
        }
    }

    /// <summary>
    /// String properties fall back to the text "null", matching the constructor's seed.
    /// </summary>
    public string cp_gametime
    {
        get
        {
            return GetKvPref<string>(CP_GAMETIME, "null");
        }
        set
        {
            SetKvPref<string>(CP_GAMETIME , value);
        }
    }

    public int cp_usercoin
    {
        get
        {
            return GetKvPref<int>(CP_USERCOIN, 40);
        }
        set
        {
            SetKvPref<int>(CP_USERCOIN , value);
        }
    }

    public int cp_userexp
    {
        get
        {
            return GetKvPref<int>(CP_USEREXP, 0);
        }
        set
        {
            SetKvPref<int>(CP_USEREXP , value);
        }
    }

    public int cp_userlevel
    {
        get
        {
            return GetKvPref<int>(CP_USERLEVEL, 0);
        }
        set
        {
            SetKvPref<int>(CP_USERLEVEL , value);
        }
    }

    public int cp_wall
    {
        get
        {
            return GetKvPref<int>(CP_WALL, 3);
        }
        set
        {
            SetKvPref<int>(CP_WALL , value);
        }
    }

    public int cp_1coin
    {
        get
        {
            return GetKvPref<int>(CP_1COIN, 3);
        }
        set
        {
            SetKvPref<int>(CP_1COIN , value);
        }
    }

    public int cp_coinattack
    {
        get
        {
            return GetKvPref<int>(CP_COINATTACK, 0);
        }
        set
        {
            SetKvPref<int>(CP_COINATTACK , value);
        }
    }

    public int cp_specialcoin
    {
        get
        {
            return GetKvPref<int>(CP_SPECIALCOIN, 0);
        }
        set
        {
            SetKvPref<int>(CP_SPECIALCOIN , value);
        }
    }

    public int sb_1ball
    {
        get
        {
            return GetKvPref<int>(SB_1BALL, 3);
        }
        set
        {
            SetKvPref<int>(SB_1BALL , value);
        }
    }

    public int sb_3score
    {
        get
        {
            return GetKvPref<int>(SB_3SCORE, 3);
        }
        set
        {
            SetKvPref<int>(SB_3SCORE , value);
        }
    }

    public int sb_highest_score
    {
        get
        {
            return GetKvPref<int>(SB_HIGHEST_SCORE, 0);
        }
        set
        {
            SetKvPref<int>(SB_HIGHEST_SCORE , value);
        }
    }

    public int sb_addup_score
    {
        get
        {
            return GetKvPref<int>(SB_ADDUP_SCORE, 0);
        }
        set
        {
            SetKvPref<int>(SB_ADDUP_SCORE , value);
        }
    }

    /// <summary>
    /// Stored as int 1 or 0. This getter uses the two-argument GetKvPref, which converts the stored
    /// int with Convert.ChangeType, so any nonzero int reads true, and a missing key reads true
    /// because the default true is passed as 1.
    /// </summary>
    public bool audio_music
    {
        get
        {
            return GetKvPref<bool>(AUDIO_MUSIC, true);
        }
        set
        {
            SetKvPref<bool>(AUDIO_MUSIC , value);
        }
    }

    public bool audio_sound
    {
        get
        {
            return GetKvPref<bool>(AUDIO_SOUND, true);
        }
        set
        {
            SetKvPref<bool>(AUDIO_SOUND , value);
        }
    }

    /// <summary>
    /// Unlike the on/off audio keys above, this one is stored and read as an int, with 1 as its
    /// default.
    /// </summary>
    public int game_push
    {
        get
        {
            return GetKvPref<int>(GAME_PUSH, 1);
        }
        set
        {
            SetKvPref<int>(GAME_PUSH , value);
        }
    }

    public bool relive_tutorial
    {
        get
        {
            return GetKvPref<bool>(RELIVE_TUTORIAL, false);
        }
        set
        {
            SetKvPref<bool>(RELIVE_TUTORIAL , value);
        }
    }

    public bool game_tutorial
    {
        get
        {
            return GetKvPref<bool>(GAME_TUTORIAL, false);
        }
        set
        {
            SetKvPref<bool>(GAME_TUTORIAL , value);
        }
    }

    public bool slot_tutorial
    {
        get
        {
            return GetKvPref<bool>(SLOT_TUTORIAL, false);
        }
        set
        {
            SetKvPref<bool>(SLOT_TUTORIAL , value);
        }
    }

    public bool showratewin
    {
        get
        {
            return GetKvPref<bool>(SHOWRATEWIN, true);
        }
        set
        {
            SetKvPref<bool>(SHOWRATEWIN , value);
        }
    }

    public string slot
    {
        get
        {
            return GetKvPref<string>(SLOT, "null");
        }
        set
        {
            SetKvPref<string>(SLOT , value);
        }
    }

    public string game_unlock
    {
        get
        {
            return GetKvPref<string>(GAME_UNLOCK, "null");
        }
        set
        {
            SetKvPref<string>(GAME_UNLOCK , value);
        }
    }

    public string dayliy_date
    {
        get
        {
            return GetKvPref<string>(DAYLIY_DATE, "null");
        }
        set
        {
            SetKvPref<string>(DAYLIY_DATE , value);
        }
    }

    public string gamelatestdate
    {
        get
        {
            return GetKvPref<string>(GAMELATESTDATE, "null");
        }
        set
        {
            SetKvPref<string>(GAMELATESTDATE , value);
        }
    }

    public bool adfree
    {
        get
        {
            return GetKvPref<bool>(ADFREE, false);
        }
        set
        {
            SetKvPref<bool>(ADFREE , value);
        }
    }

    public int logincount
    {
        get
        {
            return GetKvPref<int>(LOGINCOUNT, 0);
        }
        set
        {
            SetKvPref<int>(LOGINCOUNT , value);
        }
    }

    public string out_ticket_type
    {
        get
        {
            return GetKvPref<string>(OUT_TICKET_TYPE, "0.0");
        }
        set
        {
            SetKvPref<string>(OUT_TICKET_TYPE , value);
        }
    }

    public int count
    {
        get
        {
            return GetKvPref<int>(COUNT, 0);
        }
        set
        {
            SetKvPref<int>(COUNT , value);
        }
    }

    public string consume_ticket_type
    {
        get
        {
            return GetKvPref<string>(CONSUME_TICKET_TYPE, "0.0");
        }
        set
        {
            SetKvPref<string>(CONSUME_TICKET_TYPE , value);
        }
    }

    public string purchase_ticket_type
    {
        get
        {
            return GetKvPref<string>(PURCHASE_TICKET_TYPE, "0.0");
        }
        set
        {
            SetKvPref<string>(PURCHASE_TICKET_TYPE , value);
        }
    }

    public string dollars_type
    {
        get
        {
            return GetKvPref<string>(DOLLARS_TYPE, "0.0");
        }
        set
        {
            SetKvPref<string>(DOLLARS_TYPE , value);
        }
    }

    public string open_ticketshop_type
    {
        get
        {
            return GetKvPref<string>(OPEN_TICKETSHOP_TYPE, "0.0");
        }
        set
        {
            SetKvPref<string>(OPEN_TICKETSHOP_TYPE , value);
        }
    }

    public string game_type
    {
        get
        {
            return GetKvPref<string>(GAME_TYPE, "0.0");
        }
        set
        {
            SetKvPref<string>(GAME_TYPE , value);
        }
    }

    public int level_id
    {
        get
        {
            return GetKvPref<int>(LEVEL_ID, 0);
        }
        set
        {
            SetKvPref<int>(LEVEL_ID , value);
        }
    }

    public string gametutorial_type
    {
        get
        {
            return GetKvPref<string>(GAMETUTORIAL_TYPE, "0.0");
        }
        set
        {
            SetKvPref<string>(GAMETUTORIAL_TYPE , value);
        }
    }

    public string slotstutorial_type
    {
        get
        {
            return GetKvPref<string>(SLOTSTUTORIAL_TYPE, "0.0");
        }
        set
        {
            SetKvPref<string>(SLOTSTUTORIAL_TYPE , value);
        }
    }

    public int daily_day
    {
        get
        {
            return GetKvPref<int>(DAILY_DAY, 0);
        }
        set
        {
            SetKvPref<int>(DAILY_DAY , value);
        }
    }

    public string slots_type
    {
        get
        {
            return GetKvPref<string>(SLOTS_TYPE, "0.0");
        }
        set
        {
            SetKvPref<string>(SLOTS_TYPE , value);
        }
    }

    public string prop_type
    {
        get
        {
            return GetKvPref<string>(PROP_TYPE, "0.0");
        }
        set
        {
            SetKvPref<string>(PROP_TYPE , value);
        }
    }

    public int prop_num
    {
        get
        {
            return GetKvPref<int>(PROP_NUM, 0);
        }
        set
        {
            SetKvPref<int>(PROP_NUM , value);
        }
    }

    public bool first_tickets_consume
    {
        get
        {
            return GetKvPref<bool>(FIRST_TICKETS_CONSUME, false);
        }
        set
        {
            SetKvPref<bool>(FIRST_TICKETS_CONSUME , value);
        }
    }

    public bool first_tickets_purchased
    {
        get
        {
            return GetKvPref<bool>(FIRST_TICKETS_PURCHASED, false);
        }
        set
        {
            SetKvPref<bool>(FIRST_TICKETS_PURCHASED , value);
        }
    }

    public int game_firstopen
    {
        get
        {
            return GetKvPref<int>(GAME_FIRSTOPEN, 0);
        }
        set
        {
            SetKvPref<int>(GAME_FIRSTOPEN , value);
        }
    }

    public bool stage_firstopen
    {
        get
        {
            return GetKvPref<bool>(STAGE_FIRSTOPEN, false);
        }
        set
        {
            SetKvPref<bool>(STAGE_FIRSTOPEN , value);
        }
    }

    public int stage_firstpass_all
    {
        get
        {
            return GetKvPref<int>(STAGE_FIRSTPASS_ALL, 0);
        }
        set
        {
            SetKvPref<int>(STAGE_FIRSTPASS_ALL , value);
        }
    }

    public int playcount
    {
        get
        {
            return GetKvPref<int>(PLAYCOUNT, 0);
        }
        set
        {
            SetKvPref<int>(PLAYCOUNT , value);
        }
    }

    public bool gamefree
    {
        get
        {
            return GetKvPref<bool>(GAMEFREE, false);
        }
        set
        {
            SetKvPref<bool>(GAMEFREE , value);
        }
    }

    public bool moregametip
    {
        get
        {
            return GetKvPref<bool>(MOREGAMETIP, true);
        }
        set
        {
            SetKvPref<bool>(MOREGAMETIP , value);
        }
    }


    
    /// <summary>
    ///    Get(or setup new) TKey,TValue dictionary relate to type:TValue
    /// </summary>
	public Dictionary<string, T> GetDict<T>()
	{
		// The dictionary for T is created on first request and reused afterwards, so every GetKv
		// and SetKv call for the same T shares one instance.
		Dictionary<string, T> dict = null;
		if(kvDictTable.ContainsKey(typeof(T)))
		{
			// For entries this class makes, the cast always matches, because the else branch
			// stores exactly a Dictionary<string, T> under typeof(T).
			dict = (Dictionary<string, T>)kvDictTable[typeof(T)];
		}
		else
		{
			dict = new Dictionary<string, T>();
			// Add cannot hit a duplicate here because the ContainsKey check above has just found
			// the type absent.
			kvDictTable.Add(typeof(T), dict);
		}
		return dict;
	}

	/// <summary>
	///    Get(or setup new) TKey,TValue dictionary relate to type:TValue
	/// </summary>
	public Dictionary<string, T> GetDict<T>(T t)
	{
		// The argument only lets the compiler infer T and its value is ignored; passing 5 returns
		// the int dictionary.
		return GetDict<T>();
	}
	
    /// <summary>
    ///    Get TKey,TValue dictionary relate to type, or null when none exists
    /// </summary>
	public IDictionary GetDict(Type type)
	{
		// Unlike the generic overloads, this never creates a dictionary; it returns null for a
		// type never requested through GetDict<T>.
		if(kvDictTable.ContainsKey(type))
		{
			return (IDictionary)kvDictTable[type];
		} 
		return null;
	}
	
    /// <summary>
    ///    Query key is exists in sepcified type:TValue dictionary
    /// </summary>
	public bool ContainsKey<T>(string key)
	{
		// Goes through GetDict<T>, so just asking leaves an empty dictionary for T in kvDictTable.
		Dictionary<string, T> dict = GetDict<T>();
		return dict.ContainsKey(key);
	}

    /// <summary>
    /// query kv key associacted methodInfos
    /// </summary>
    public MethodInfo GetMethodInfo(string key)
    {
        // Resolution order: a public property named exactly key, then the per-key cache, then the
        // memory dictionaries in the order int, float, bool, string, and finally PlayerPrefs
        // probes. The first match wins, so a key present in both the int and string dictionaries
        // resolves to GetKv<int>.
        MethodInfo methodInfo = null;
        PropertyInfo propInfo = null;
        Type t = this.GetType();
        // GetProperty is case-sensitive and sees only public members. Key "tickets" matches the
        // tickets property, but "lockedGame" does not match lockedgame and falls through to the
        // later checks. This step runs before the cache and its result is not cached.
        propInfo = t.GetProperty(key);
        if (propInfo != null)
        {
            // The property getter takes no arguments, while the GetKv and GetKvPref methods
            // returned below take the key string, so whoever invokes the result must supply
            // parameters to match.
            methodInfo = propInfo.GetGetMethod();
            return methodInfo;
        }
        else if(methodInfoDict.TryGetValue(key, out methodInfo))
            return methodInfo;
        else if (ContainsKey<int>(key))
        {
            // GetMethod with a single string parameter type finds the generic definition
            // GetKv<T>(string), and MakeGenericMethod closes it over the type whose dictionary
            // held the key.
            var MI = GetType().GetMethod("GetKv",new Type[] { typeof(string) });
            methodInfo = MI.MakeGenericMethod(typeof(int));
            // From here on the cache answers for this key, even if the key is later written into
            // another type's dictionary or into PlayerPrefs.
            methodInfoDict[key] = methodInfo;
            return methodInfo;
        }
        else if (ContainsKey<float>(key))
        {
            var MI = GetType().GetMethod("GetKv",new Type[] { typeof(string) });
            methodInfo = MI.MakeGenericMethod(typeof(float));
            methodInfoDict[key] = methodInfo;
            return methodInfo;
        }
        else if (ContainsKey<bool>(key))
        {
            var MI = GetType().GetMethod("GetKv",new Type[] { typeof(string) });
            methodInfo = MI.MakeGenericMethod(typeof(bool));
            methodInfoDict[key] = methodInfo;
            return methodInfo;
        }
        else if (ContainsKey<string>(key))
        {
            var MI = GetType().GetMethod("GetKv",new Type[] { typeof(string) });
            methodInfo = MI.MakeGenericMethod(typeof(string));
            methodInfoDict[key] = methodInfo;
            return methodInfo;
        }
        else
        {
            // No memory dictionary holds the key, so PlayerPrefs is probed with -1234 as the
            // default; any other result means an int is stored. Bools are saved with SetInt as 1
            // or 0, so a stored bool key also resolves to int here.
            int defaultInt = -1234;
            int intValue = GetKvPref<int>(key, defaultInt);
            if (intValue != defaultInt)
            {
                // Resolves to the one-argument GetKvPref<T>(string), so later reads through it use
                // PlayerPrefs' own defaults rather than the sentinel.
                var MI = GetType().GetMethod("GetKvPref",new Type[] { typeof(string) });
                methodInfo = MI.MakeGenericMethod(typeof(int));
                methodInfoDict[key] = methodInfo;
                return methodInfo;
            }
            else
            {
                float defaultFloat = -1234.5677f;
                float floatValue = GetKvPref<float>(key, defaultFloat);
                // Float is chosen only when the read exceeds the sentinel by more than 0.1. A
                // stored 2.5 gives 2.5 - (-1234.5677) ≈ 1237 and qualifies, while a missing key
                // returns the sentinel itself and the difference is 0.
                if (floatValue - defaultFloat > 0.1f)
                {
                    var MI = GetType().GetMethod("GetKvPref",new Type[] { typeof(string) });
                    methodInfo = MI.MakeGenericMethod(typeof(float));
                    methodInfoDict[key] = methodInfo;
                    return methodInfo;
                }
                else
                {
                    // A missing key returns this default text unchanged, so any other result means
                    // a string is stored under the key.
                    string defaultString = "justTestKey";
                    string stringValue = GetKvPref<string>(key, defaultString);
                    if (stringValue != defaultString)
                    {
                        var MI = GetType().GetMethod("GetKvPref",new Type[] { typeof(string) });
                        methodInfo = MI.MakeGenericMethod(typeof(string));
                        methodInfoDict[key] = methodInfo;
                        return methodInfo;
                    }
                    else
                    {
                        // Reached when no probe found a stored value, so a key found nowhere is
                        // cached as GetKvPref<bool>. A later int write under that key still gets
                        // this bool reader from the cache.
                        var MI = GetType().GetMethod("GetKvPref",new Type[] { typeof(string) });
                        methodInfo = MI.MakeGenericMethod(typeof(bool));
                        methodInfoDict[key] = methodInfo;
                        return methodInfo;
                    }

                }

            }
        }
    }

    /// <summary>
    ///    get kv key associacted generic template function's name
    /// </summary>
    public string GetMethodName(string key)
    {
        // Follows the same order and sentinel probes as GetMethodInfo, without the property
        // lookup, and returns a readable name such as "GetKv<int>" instead of a MethodInfo.
        // Nothing in this class invokes by these names.
        string methodName = string.Empty;
        if (methodNameDict.TryGetValue(key, out methodName))
            return methodName;
        else if (ContainsKey<int>(key))
        {
            // Example: after SetKv<int>("x", 5), GetMethodName("x") yields "GetKv<int>" and stores
            // it in methodNameDict for later calls.
            methodName = "GetKv<int>";
            methodNameDict[key] = methodName;
            return methodName;
        }
        else if (ContainsKey<float>(key))
        {
            methodName = "GetKv<float>";
            methodNameDict[key] = methodName;
            return methodName;
        }
        else if (ContainsKey<bool>(key))
        {
            methodName = "GetKv<bool>";
            methodNameDict[key] = methodName;
            return methodName;
        }
        else if (ContainsKey<string>(key))
        {
            methodName = "GetKv<string>";
            methodNameDict[key] = methodName;
            return methodName;
        }
        else
        {
            // Each probe reads PlayerPrefs, so an uncached key that exists only on disk costs up
            // to three reads before a name is chosen.
            int defaultInt = -1234;
            int intValue = GetKvPref<int>(key, defaultInt);
            if (intValue != defaultInt)
            {
                methodName = "GetKvPref<int>";
                methodNameDict[key] = methodName;
                return methodName;
            }
            else
            {
                float defaultFloat = -1234.5677f;
                float floatValue = GetKvPref<float>(key, defaultFloat);
                if (floatValue - defaultFloat > 0.1f)
                {
                    methodName = "GetKvPref<float>";
                    methodNameDict[key] = methodName;
                    return methodName;
                }
                else
                {
                    string defaultString = "justTestKey";
                    string stringValue = GetKvPref<string>(key, defaultString);
                    if (stringValue != defaultString)
                    {
                        methodName = "GetKvPref<string>";
                        methodNameDict[key] = methodName;
                        return methodName;
                    }
                    else
                    {
                        // The fallback for a key found nowhere is cached like any other result.
                        methodName = "GetKvPref<bool>";
                        methodNameDict[key] = methodName;
                        return methodName;
                    }

                }

            }
        }
    }

    /// <summary>
    /// Returns the current value boxed as IComparable, which int, float, bool and string all
    /// implement. Callers comparing two results must still check that both have the same runtime
    /// type before CompareTo.
    /// </summary>
    public IComparable GetValue(string key)
    {
        Func<string, IComparable> methodFunc = null;
        if (methodDict.TryGetValue(key, out methodFunc))
        {
            return methodFunc(key);
        }
        else if (ContainsKey<int>(key))
        {
            // Calls GetKv<int>, which returns the stored entry because ContainsKey just confirmed
            // it exists; the int is boxed on return.
            methodFunc = k => GetKv<int>(k);
            methodDict[key] = methodFunc;
            return methodFunc(key);
        }
        else if (ContainsKey<float>(key))
        {
            methodFunc = k => GetKv<float>(k);
            methodDict[key] = methodFunc;
            return methodFunc(key);
        }
        else if (ContainsKey<bool>(key))
        {
            methodFunc = k => GetKv<bool>(k);
            methodDict[key] = methodFunc;
            return methodFunc(key);
        }
        else if (ContainsKey<string>(key))
        {
            methodFunc = k => GetKv<string>(k);
            methodDict[key] = methodFunc;
            return methodFunc(key);
        }
        else
        {
            // The probes read PlayerPrefs, and the chosen reader then reads again, so an uncached
            // disk-only key makes up to four reads.
            int defaultInt = -1234;
            int intValue = GetKvPref<int>(key, defaultInt);
            if (intValue != defaultInt)
            {
                // The reader uses the one-argument GetKvPref, so after the key's disk entry is
                // deleted it returns 0 rather than the sentinel.
                methodFunc = k => GetKvPref<int>(k);
                methodDict[key] = methodFunc;
                return methodFunc(key);
            }
            else
            {
                float defaultFloat = -1234.5677f;
                float floatValue = GetKvPref<float>(key, defaultFloat);
                if (floatValue - defaultFloat > 0.1f)
                {
                    methodFunc = k => GetKvPref<float>(k);
                    methodDict[key] = methodFunc;
                    return methodFunc(key);
                }
                else
                {
                    string defaultString = "justTestKey";
                    string stringValue = GetKvPref<string>(key, defaultString);
                    if (stringValue != defaultString)
                    {
                        methodFunc = k => GetKvPref<string>(k);
                        methodDict[key] = methodFunc;
                        return methodFunc(key);
                    }
                    else
                    {
                        // For a key stored nowhere this returns false, because the one-argument
                        // GetKvPref<bool> compares GetInt's default 0 with 1.
                        methodFunc = k => GetKvPref<bool>(k);
                        methodDict[key] = methodFunc;
                        return methodFunc(key);
                    }

                }

            }
        }
    }
    
	/// <summary>
	///    Save(write) specified generic type:TValue's kv pair to memory (not include dist)
	///    all trigger KV pair modify event and dist modify event on current type:TValue.
	///    will auto trigger message.
	/// </summary>
	public void SetKv<T>(string key, T value, params object[] messages)
	{
        // oldValue stays default(T) for a new key, so listeners on a first SetKv<int> see old 0
        // and cannot tell a new key from one that held 0.
        T oldValue = default(T);
		// Only the dictionary for T is touched; the same key under another type or in PlayerPrefs
		// is left as it is.
		Dictionary<string, T> dict = GetDict<T>();
		if(dict.ContainsKey(key))
		{
			oldValue = dict[key];
		}
		// Stored before any listener runs, so a listener that calls GetKv<T>(key) already sees the
		// new value.
		dict[key] = value;
		
		//trigger kv listener
		List<Action<string, T, T, object[]>> memList = GetListeners<T>(key);
		// Listeners run from last to first. A listener can unregister itself during the call
		// without shifting entries not yet visited, and one registered during the loop is appended
		// past the current index, so it is not called this time.
		for(int i = memList.Count - 1; i >= 0; i--)
		{
			memList[i](key, oldValue, value, messages);
		}

        //trigger kv untype listener
        List<Action<string, object, object, object[]>> objMemList = GetObjListeners(key);
        // These tables are the same ones SetKvPref notifies, so a listener on a key hears both
        // memory and PlayerPrefs writes; only the messages the caller passes can tell them apart.
        for (int i = objMemList.Count - 1; i >= 0; i--)
        {
            // The values are boxed here, so for a new key untyped listeners receive default(T)
            // boxed, such as 0 for int or null for string.
            objMemList[i](key, oldValue, value, messages);
        }

        // Key listeners run after both value-carrying lists and receive no values, only the key
        // and messages.
        List<Action<string, object[]>> keymemlist = GetKeyListeners(key);
        for (int i = keymemlist.Count - 1; i >= 0; i--)
        {
            // An exception from a key listener is logged and the remaining key listeners still
            // run. Typed and untyped listeners have no such guard, and an exception there stops
            // the notification.
            try
            {
                keymemlist[i](key, messages);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

	}
	
	/// <summary>
	///    Changed(edit) specified generic type:TValue's kv pair to memory (not include dist)
	///    all trigger KV pair modify event and dist modify event on current type:TValue.
	///    will auto trigger message.
	/// </summary>
	public void SetKv<T>(string key, Func<T, T> editFunc, params object[] messages)
	{
		// GetKv<T> inserts default(T) when the key is absent, so the edit starts from 0, false or
		// null. Example: SetKv<int>("x", v => v + 5) on a new key stores 0, then 5, and listeners
		// see old 0 and new 5.
		T value = GetKv<T>(key);
		// If editFunc throws, nothing beyond the default inserted by GetKv has been written and no
		// listener has run.
		T newValue = editFunc(value);
		SetKv<T>(key, newValue, messages);
	}
	
	/// <summary>
	///    Get(read) specified generic type:TValue's kv pair from memory (not include dist)
	/// </summary>
	public T GetKv<T>(string key)
	{
	    // Reading an absent key writes default(T) into the dictionary, so afterwards
	    // ContainsKey<T> is true and GetValue or GetMethodInfo resolve that key to type T.
	    return  GetKv<T>(key, default(T));
	}
	
	/// <summary>
	///    Get(read) specified generic type:TValue's kv pair from memory,if kv pair is not exits,
	///    auto setup key kv pair with default value.(not include dist)
	/// </summary>
	public T GetKv<T>(string key, T defValue)
	{
		// The first default given wins and is stored without notifying anyone: GetKv<int>("x", 7)
		// followed by GetKv<int>("x", 9) returns 7 both times.
		T value = defValue;
		Dictionary<string, T> dict = GetDict<T>();
		if(dict.ContainsKey(key))
		{
			value = dict[key];
		}
		else
		{
			dict[key] = value;
		}
		
		return value;
	}
    
    /// <summary>
    ///    query whether kv key exists in android ios... phones's disk database
    ///    use unity3d's PlayerPrefs as underlying implement.
    /// </summary>
    public bool ContainsKvPref(string key)
    {
        // Reports presence only, not the stored type; a bool and an int key look the same here.
        return PlayerPrefs.HasKey(key);
    }
    
    /// <summary>
    ///    set kv pair(type:int,float,string,bool) to android ios... phones's disk database
    ///    use unity3d's PlayerPrefs as underlying implement.
    ///    we use this class generic programming to wrap unity3d's some overload function
    /// </summary>
    public void SetKvPref<T>(string key, T value, params object[] messages)
    {
        // The old value comes from the one-argument GetKvPref, so for a missing key listeners get
        // PlayerPrefs' own default: 0, 0f, empty string or false.
        T oldValue = GetKvPref<T>(key);
        // The PlayerPrefs setter is chosen from T's TypeCode. For a T outside string, int, float
        // and bool no case matches and nothing is written, but the listeners below still run.
        TypeCode valueTypeCode = Type.GetTypeCode(typeof(T));
        switch (valueTypeCode)
        {
            case TypeCode.String:
                // Calling ToString on a null string value throws NullReferenceException before
                // anything is written or any listener runs.
                PlayerPrefs.SetString(key, value.ToString());
                break;
            case TypeCode.Int32:
                // Convert.ChangeType only bridges the generic T to int; in this case T is already
                // int.
                PlayerPrefs.SetInt(key, (int)Convert.ChangeType(value, typeof(int)));
                break;
            case TypeCode.Single:
                PlayerPrefs.SetFloat(key, (float)Convert.ChangeType(value, typeof(float)));
                break;
            case TypeCode.Boolean:
                // Bools are stored as int 1 or 0, which is why an int probe later reads a bool key
                // back as an int.
                PlayerPrefs.SetInt(key, (bool)Convert.ChangeType(value, typeof(bool)) ? 1 : 0);
                break;
        }

        //trigger kv pref listener
        List<Action<string, T, T, object[]>> memList = GetListeners<T>(key);
        // Same reverse order and shared tables as SetKv, but none of the three loops here catches
        // exceptions, so a throwing key listener also stops the ones still to run.
        for (int i = memList.Count - 1; i >= 0; i--)
        {
            memList[i](key, oldValue, value, messages);
        }

        //trigger kv pref untype listener
        List<Action<string, object, object, object[]>> objMemList = GetObjListeners(key);
        for (int i = objMemList.Count - 1; i >= 0; i--)
        {
            objMemList[i](key, oldValue, value, messages);
        }

        // Notifications go only to listeners on this exact key; no loop here reaches listeners
        // registered under other keys.
        List<Action<string, object[]>> keyMemlist = GetKeyListeners(key);
        for (int i = keyMemlist.Count - 1; i >= 0; i--)
        {
            keyMemlist[i](key, messages);
        }
    }

    /// <summary>
    ///    change kv pair(type:int,float,string,bool) to android ios... phones's disk database
    ///    use unity3d's PlayerPrefs as underlying implement.
    ///    we use this class generic programming to wrap unity3d's some overload function
    /// </summary>
    public void SetKvPref<T>(string key, Func<T, T> editFunc)
    {
        // Takes no messages, so listeners receive an empty array. Example: SetKvPref<int>(TICKETS,
        // t => t - 10) with 300 stored writes 290, and because SetKvPref reads the old value again
        // itself, listeners see old 300.
        T oldValue = GetKvPref<T>(key);
        T newValue = editFunc(oldValue);
        // If editFunc throws, nothing is written and no listener runs.
        SetKvPref<T>(key, newValue);

    }
    
    /// <summary>
    ///    get kv pair(type:int,float,string,bool) from android ios... phones's disk database
    ///    use unity3d's PlayerPrefs as underlying implement.
    ///    we use this class generic programming to wrap unity3d's some overload function
    /// </summary>
	public T GetKvPref<T>(string key)
	{
        // A missing key yields PlayerPrefs' built-in default: 0, 0f or an empty string, where
        // default(T) for string would be null. A T outside the four handled types returns
        // default(T).
        T value = default(T);
        TypeCode valueTypeCode = Type.GetTypeCode(typeof(T));
        switch (valueTypeCode)
        {
            case TypeCode.String:
                // ChangeType from string to string returns the same text, so this case only
                // satisfies the generic cast.
                value = (T)Convert.ChangeType(PlayerPrefs.GetString(key), typeof(T));
                break;
            case TypeCode.Int32:
                value = (T)Convert.ChangeType(PlayerPrefs.GetInt(key), typeof(T));
                break;
            case TypeCode.Single:
                value = (T)Convert.ChangeType(PlayerPrefs.GetFloat(key), typeof(T));
                break;
            case TypeCode.Boolean:
                // Only a stored 1 reads true. A stored 2 reads false here, while the two-argument
                // overload below reads it as true.
                value = (T)Convert.ChangeType(PlayerPrefs.GetInt(key) == 1, typeof(T));
                break;
        }
        
	    return value;
	} 
	
    /// <summary>
    ///    get kv pair(type:int,float,string,bool) from android ios... phones's disk database,when specified kv key is 
    ///    not exist, return default value.
    ///    use unity3d's PlayerPrefs as underlying implement.
    ///    we use this class generic programming to wrap unity3d's some overload function
    /// </summary>
    public T GetKvPref<T>(string key, T defValue)
	{
        // defValue is passed into the PlayerPrefs call, which applies it when the key is absent.
        // For a T outside the four handled types, defValue is ignored and default(T) is returned.
        T value = default(T);
        TypeCode valueTypeCode = Type.GetTypeCode(typeof(T));
        switch (valueTypeCode)
        {
            case TypeCode.String:
                // defValue.ToString() is evaluated even when the key exists, so a null default
                // throws NullReferenceException.
                value = (T)Convert.ChangeType(PlayerPrefs.GetString(key, defValue.ToString()), typeof(T));
                break;
            case TypeCode.Int32:
                value = (T)Convert.ChangeType(PlayerPrefs.GetInt(key, (int)Convert.ChangeType(defValue, typeof(int))), typeof(T));
                break;
            case TypeCode.Single:
                value = (T)Convert.ChangeType(PlayerPrefs.GetFloat(key, (float)Convert.ChangeType(defValue, typeof(float))), typeof(T));
                break;
            case TypeCode.Boolean:
                // The default is encoded as 1 or 0, and the int read back is converted with
                // Convert.ChangeType, which maps any nonzero int to true.
                value = (T)Convert.ChangeType(PlayerPrefs.GetInt(key,(bool)Convert.ChangeType(defValue, typeof(bool))?1:0), typeof(T));
                break;
        }

	    return value;
	}


	
    /// <summary>
    ///    register(implement listen interface with generic type function parameters.)KVListener
    ///    function will trigger,whenever database in this kv pair or relative dist updated(SetKV be called).
    /// </summary>
    public void RegisterKvListener<T>(string key, Action<string, T, T, object[]> listener)
	{
		// Uses the typed list shared with SetKv and SetKvPref. If that list was created for
		// another T, GetListeners first replaces it with an empty list of this T.
		List<Action<string, T, T, object[]>> memList = GetListeners<T>(key);
		// Contains uses delegate equality, meaning the same target and method, so registering the
		// same method of the same object twice adds it once; a lambda written in another place is
		// a different method and counts separately.
		if(!memList.Contains(listener)) memList.Add(listener);
	}
	
    /// <summary>
    ///   unregister kv listener
    /// </summary>
	public void UnregisterKvListener<T>(string key, Action<string, T, T, object[]> listener)
	{
		List<Action<string, T, T, object[]>> memList = GetListeners<T>(key);
		// Removal needs an equal delegate, so an anonymous listener can only be removed if the
		// caller kept the delegate it registered.
		if(memList.Contains(listener)) memList.Remove(listener);
	}
	
    /// <summary>
    ///   return all kv listener (type specified listeners)
    /// </summary>
	public List<Action<string, T, T, object[]>> GetListeners<T>(string key)
	{
		// Creates the list on first request, so even the notification inside SetKv or SetKvPref
		// leaves an empty list for the key in kvListeners.
		List<Action<string, T, T, object[]>> memList = null;
		if(kvListeners.ContainsKey(key))
		{
			// The as cast gives null when the stored list was made for another T, for example an
			// int listener list requested with T as bool.
			memList = kvListeners[key] as List<Action<string, T, T, object[]>>;
		}
		else
		{
            memList = new List<Action<string, T, T, object[]>>();
            kvListeners[key] = memList;
        }
        
        // A new empty list for this T then takes the key's slot, and the list for the earlier T is
        // no longer held by kvListeners.
        if (memList == null)
        {
            memList = new List<Action<string, T, T, object[]>>();
            kvListeners[key] = memList;
		}
		return memList;
	}
    
    /// <summary>
    ///    register ObjListener (all type listeners)
    /// </summary>
    public void RegisterObjListener(string key, Action<string, object, object, object[]> listener)
    {
        List<Action<string, object, object, object[]>> memList = GetObjListeners(key);
        if (!memList.Contains(listener)) memList.Add(listener);
    }

    
    /// <summary>
    ///    unregister objlistener
    /// </summary>
    public void UnregisterObjListener(string key, Action<string, object, object, object[]> listener)
    {
        List<Action<string, object, object, object[]>> memList = GetObjListeners(key);
        if (memList.Contains(listener)) memList.Remove(listener);
    }

    /// <summary>
    ///    get obj's listeners(all type listeners same key kv)
    /// </summary>
    public List<Action<string, object, object, object[]>> GetObjListeners(string key)
    {
        // Same on-demand creation as GetListeners, but no cast is needed because every entry has
        // the object signature.
        List<Action<string, object, object, object[]>> memList = null;
        if (objListeners.ContainsKey(key))
        {
            memList = objListeners[key];
        }
        else
        {
            memList = new List<Action<string, object, object, object[]>>();
            objListeners[key] = memList;
        }

        // A null entry under the key is replaced with a new empty list, so callers always get a
        // list they can iterate.
        if (memList == null)
        {
            memList = new List<Action<string, object, object, object[]>>();
            objListeners[key] = memList;
        }
        return memList;
    }
    
    /// <summary>
    ///    register keyListener (same key kv listeners)
    /// </summary>
    public void RegisterKeyListener(string key, Action<string, object[]> listener)
    {
        var memList = GetKeyListeners(key);
        if (!memList.Contains(listener)) memList.Add(listener);
    }
    
    /// <summary>
    ///   unregister key listener
    /// </summary>
    public void UnregisterKeyListener(string key, Action<string, object[]> listener)
    {
        var memList = GetKeyListeners(key);
        if (memList.Contains(listener)) memList.Remove(listener);
    }
    
    /// <summary>
    ///   return all key listeners (key kv, no matter type)
    /// </summary>
    public List<Action<string, object[]>> GetKeyListeners(string key)
    {
        // Creates the list on first request; every write to the key, in memory or in PlayerPrefs,
        // calls this.
        List<Action<string, object[]>> memList = null;
        if (keyListeners.ContainsKey(key))
        {
            memList = keyListeners[key];
        }
        else
        {
            memList = new List<Action<string, object[]>>();
            keyListeners[key] = memList;
        }
        return memList;
    }

    /// <summary>
    /// Only the first delegate for a key is kept. A second AddAnwser with the same key is ignored
    /// until RemoveAnwser clears it.
    /// </summary>
    public void AddAnwser<TKey, TInput, TResult>(TKey key, Func<TInput, TResult> anwserFunc)
    {
        if (!anwserFuncs.ContainsKey(key))
            anwserFuncs[key] = anwserFunc;
    }

    /// <summary>
    /// Forwards with TKey fixed to int, so the key is boxed as an int; an answer stored with a long
    /// key 3 is not found by Ask with int key 3.
    /// </summary>
    public void AddAnwser<TInput, TResult>(int key, Func<TInput, TResult> anwserFunc)
    {
        AddAnwser<int, TInput, TResult>(key, anwserFunc);
    }

    /// <summary>
    /// Same first-wins rule for parameterless answers. Input and parameterless answers share one
    /// table, so a key holds only one of the two kinds.
    /// </summary>
    public void AddAnwser<TKey, TResult>(TKey key, Func<TResult> anwserFunc)
    {
        if (!anwserFuncs.ContainsKey(key))
            anwserFuncs[key] = anwserFunc;
    }

    public void AddAnwser<TResult>(int key, Func<TResult> anwserFunc)
    {
        AddAnwser<int, TResult>(key, anwserFunc);
    }

    /// <summary>
    /// After removal the key can take a new delegate through AddAnwser.
    /// </summary>
    public void RemoveAnwser<TKey>(TKey key)
    {
        // Hashtable.Remove does nothing for a key that is absent.
        anwserFuncs.Remove(key);
    }

    public void RemoveAnwser(int key)
    {
        RemoveAnwser<int>(key);
    }

    /// <summary>
    /// Finds the delegate stored for key and calls it with input, returning whatever it returns.
    /// </summary>
    public TResult Ask<TKey, TInput, TResult>(TKey key, TInput input)
    {
        TResult result = default(TResult);
        // The Hashtable indexer returns null for a missing key, so an unknown key yields
        // default(TResult), such as 0 or null, instead of throwing.
        if (anwserFuncs[key] != null)
        {
            // If the stored delegate has another signature, the as cast gives null and the call
            // throws NullReferenceException. Example: a Func<string, int> added under 7 answers
            // Ask<string, int>(7, "a"), but Ask<int>(7) casts it to Func<int>, gets null and
            // throws.
            var func = anwserFuncs[key] as Func<TInput, TResult>;
            result = func(input);
        }
        return result;
    }

    /// <summary>
    /// Key fixed to int, matching the int overloads of AddAnwser.
    /// </summary>
    public TResult Ask<TInput, TResult>(int key, TInput input)
    {
        return Ask<int, TInput, TResult>(key, input);
    }

    /// <summary>
    /// Parameterless counterpart of the Ask above, with the same outcomes for a missing key or a
    /// delegate of the wrong signature.
    /// </summary>
    public TResult Ask<TKey, TResult>(TKey key)
    {
        TResult result = default(TResult);
        if (anwserFuncs[key] != null)
        {
            var func = anwserFuncs[key] as Func<TResult>;
            result = func();
        }
        return result;
    }

    /// <summary>
    /// Forwards with the key boxed as int, so it finds only answers added with an int key.
    /// </summary>
    public TResult Ask<TResult>(int key)
    {
        return Ask<int, TResult>(key);
    }
}
