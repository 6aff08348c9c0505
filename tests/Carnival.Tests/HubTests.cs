/*
 * Covers the hub scene (GameMainScene) and what it reaches: server-time handling, the daily reward
 * streak, the limited-time offer, shop purchases, settings, the back key and exit dialog, taps and
 * camera drag, achievements, and boolean listeners on Context. Hub builds, by path, the object
 * tree the scene and its windows reference. At creates missing children, and Window builds windows
 * that start inactive. Each fact sets Context values, runs frames or calls the host callbacks on
 * UnityHandler, and then asserts on Context, on window activity and on the host calls recorded in
 * PlayerLoop.Log. Times are passed as strings: Millis for stored dates and Seconds for the
 * server-time answer.
 */
using System;
using System.Collections.Generic;
using jalriNor.Excel;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class HubTests : World
    {
        GameMainScene hub;

        /// <summary>The child at path under root (made when missing), holding a T.</summary>
        static T At<T>(Transform root, string path) where T : Component
        {
            // Walks the path one segment at a time, finding each child or creating it, then
            // returns the existing T or adds one. Calling it twice with the same path therefore
            // yields the same object, which is how ButtonAt(main, "Achievement") here and
            // MainButton("Achievement") later meet.
            Transform t = root;
            foreach (string part in path.Split('/'))
                t = t.Find(part) ?? Node(part, t).transform;
            return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
        }

        /// <summary>A window that the scene holds closed: its parts, then T on it (awakes on opening).</summary>
        static T Window<T>(string name, Transform parent, Action<Transform> parts) where T : Component
        {
            // The parts are built while the window is active, then the whole tree is switched off,
            // and T is added last so that it wakes only when the scene opens the window.
            GameObject go = Node(name, parent);
            parts(go.transform);
            go.SetActiveRecursively(false);
            return go.AddComponent<T>();
        }

        static UIButton Toggle(Transform list, string name)
        {
            // A toggle is a button with its own sprite, whose name tests read for the on or off
            // background, and an Icon_forbit child sprite that is enabled when the option is off.
            UIButton b = At<UIButton>(list, name);
            b.gameObject.AddComponent<UISprite>();
            At<UISprite>(b.transform, "Icon_forbit");
            return b;
        }

        static UIButton ButtonAt(Transform t, string path) { return At<UIButton>(t, path); }

        /// <summary>
        /// Whole seconds since Utils.dtBase, the format the server-time callback takes.
        /// </summary>
        static string Seconds(DateTime utc) { return ((long)(utc - Utils.dtBase).TotalSeconds).ToString(); }

        /// <summary>
        /// Milliseconds from Utils.DateTimeToMillis, the format stored in Context.dayliy_date.
        /// </summary>
        static string Millis(DateTime utc) { return Utils.DateTimeToMillis(utc).ToString(); }

        /// <summary>
        /// Throws if the path is missing, so it only suits parts that Hub built.
        /// </summary>
        static bool Active(Transform root, string path) { return root.Find(path).gameObject.active; }

        /// <summary>Boots, then builds the hub scene (GameMainScene) as it holds its objects.</summary>
        GameMainScene Hub(bool boot = true)
        {
            // Hub(false) rebuilds the scene after a scene load without booting a second time.
            if (boot) Boot();
            // Both tutorial flags are set true before the hub runs.
            Context.game_tutorial = Context.slot_tutorial = true;
            Prefab("Audio/SoundObject").AddComponent<AudioSource>();
            // The game-list row prefab that the achievements window fills with one row per game,
            // with the title sprites, name label and tag it reads.
            Transform item = Prefab("UI/GameItemUI").transform;
            item.gameObject.AddComponent<UISprite>().height = 100;
            item.gameObject.AddComponent<UIButton>();
            item.gameObject.AddComponent<UIDragScrollView>();
            foreach (string p in new[] { "Title_left", "Title_right" }) At<UISprite>(item, p);
            At<UILabel>(item, "Name");
            Node("Tag", item);
            // The achievement row prefab, with the progress, number and description labels, Ok and
            // icon sprites and GetBtn that the achievements test reads.
            Transform row = Prefab("UI/AchievementItemUI").transform;
            row.gameObject.AddComponent<UISprite>().height = 80;
            row.gameObject.AddComponent<UIDragScrollView>();
            foreach (string p in new[] { "Progress", "Num", "Describe" }) At<UILabel>(row, p);
            foreach (string p in new[] { "Ok", "Icon", "Icon/IconBg" }) At<UISprite>(row, p);
            At<UIButton>(row, "GetBtn");
            // The pop-up tip prefab; its describe label and sprite are what the achievements test
            // checks on the spawned clone.
            Transform tipPrefab = Prefab("UI/AchievementTipUI").transform;
            AchievementTipUI tip = tipPrefab.gameObject.AddComponent<AchievementTipUI>();
            tip.describe = At<UILabel>(tipPrefab, "Describe");
            tip.sprite = At<UISprite>(tipPrefab, "Icon");

            Add<GameAchievement>("GameAchievement");
            Add<FlyManager>("FlyManager");
            Transform root = Add<UIRoot>("UI Root").transform;
            Transform main = Node("GameMainUI", root).transform;
            // The Achievement button has a Tip child that the scene is expected to show once an
            // achievement's reward can be claimed.
            Node("Tip", ButtonAt(main, "Achievement").transform);
            ButtonAt(main, "DaliyReward");
            // The offer button carries the Time label that shows the countdown.
            At<UILabel>(ButtonAt(main, "LimitedTimeOffer").transform, "Time");
            Transform setting = ButtonAt(main, "Setting").transform;
            // The producer dialog starts empty and closed; its Close and Bg buttons are added
            // afterward under the inactive object.
            GameProducerDialogUI producer = Window<GameProducerDialogUI>("ProducerDialog", root, w => { });
            producer.close = ButtonAt(producer.transform, "Close");
            producer.closeBg = ButtonAt(producer.transform, "Bg");
            // The settings pop list starts hidden; clicking Setting shows it and clicking again
            // hides it.
            GameObject popList = Node("PopList", setting);
            popList.SetActiveRecursively(false);
            GameSetting gs = setting.gameObject.AddComponent<GameSetting>();
            gs.soundBtn = Toggle(popList.transform, "Sound");
            gs.musicBtn = Toggle(popList.transform, "Music");
            gs.gamePushBtn = Toggle(popList.transform, "Push");
            gs.gameProducerBtn = ButtonAt(popList.transform, "Producer");
            gs.gameProducerDialog = producer.transform;
            gs.setIconBg = At<UISprite>(setting, "Bg");
            gs.popList = popList;

            // Seven reward buttons, one for each day, each with Ticket and Ok sprites and Day and
            // Num labels, plus a Back button.
            DaliyRewardUI daily = Window<DaliyRewardUI>("DaliyRewardUI", root, w =>
            {
                for (int d = 1; d <= 7; d++)
                {
                    Transform b = ButtonAt(w, "Rewards/Reward" + d).transform;
                    b.gameObject.AddComponent<UISprite>();
                    foreach (string p in new[] { "Ticket", "Ok" }) At<UISprite>(b, p);
                    foreach (string p in new[] { "Day", "Num" }) At<UILabel>(b, p);
                }
                ButtonAt(w, "Back");
            });
            daily.rewards = daily.transform.Find("Rewards");
            daily.backBtn = daily.transform.Find("Back").GetComponent<UIButton>();

            AchievementUI ach = Window<AchievementUI>("AchievementUI", root, w =>
            {
                // The Games container that the achievements window fills with rows.
                At<UIWidget>(w, "Games").height = 400;
                At<UIScrollView>(w, "ScrollView");
                ButtonAt(w, "Back");
            });
            ach.gamesParent = ach.transform.Find("Games");
            ach.gameScrollView = ach.transform.Find("ScrollView").GetComponent<UIScrollView>();
            ach.backBtn = ach.transform.Find("Back").GetComponent<UIButton>();
            // The achievements window and the main UI share the same Tip object on the Achievement
            // button.
            ach.achievementTip = main.Find("Achievement/Tip").gameObject;

            LimitedTimeOfferUI offer = Window<LimitedTimeOfferUI>("LimitedTimeOfferUI", root, w =>
            {
                // Two goods slots, each a sprite with a Num label, which the offer fills as Goods0
                // and Goods1.
                for (int g = 0; g < 2; g++) At<UILabel>(At<UISprite>(w, "Goods/Goods" + g).transform, "Num");
                At<UILabel>(ButtonAt(w, "Buy").transform, "Label");
                At<UISprite>(w, "Buy");
            });
            offer.leftTime = At<UILabel>(offer.transform, "LeftTime");
            offer.describe = At<UILabel>(offer.transform, "Describe");
            offer.goodParent = offer.transform.Find("Goods");
            offer.closeBtn = ButtonAt(offer.transform, "Close");
            offer.buyBtn = offer.transform.Find("Buy").GetComponent<UIButton>();
            offer.iconBg = Node("IconBg", offer.transform).transform;

            // The exit dialog gets its title, bottom and Yes, No and MoreGame buttons, and is
            // switched off only after every reference to them is set.
            GameObject exit = Node("ExitUI", root);
            GameObject cam3d = Node("Cam3d");
            Node("Sportmain_gameSelect", cam3d.transform);
            Node("Sportmain_slots", cam3d.transform);
            hub = Add<GameMainScene>("GameMainScene");
            hub.gameMainUI = main.gameObject;
            hub.daliyUI = daily.gameObject;
            hub.achievementUI = ach.gameObject;
            hub.limitedTimeOfferUI = offer.gameObject;
            hub.exitUI = exit;
            hub.exitTitle = At<UIWidget>(exit.transform, "Title").transform;
            hub.exitBottom = At<UIWidget>(exit.transform, "Bottom").transform;
            hub.exitYesBtn = ButtonAt(exit.transform, "Yes");
            hub.exitNoBtn = ButtonAt(exit.transform, "No");
            hub.exitMoreGameBtn = ButtonAt(exit.transform, "MoreGame");
            exit.SetActiveRecursively(false);
            // The main camera that a drag turns.
            hub.camMain = Add<Camera>("Main Camera").transform;
            hub.cam3d = cam3d.transform;
            hub.sky = Node("Sky").transform;
            hub.hideGo = Node("Heavy");
            hub.lightGo = Node("Light");
            hub.finger = Add<UIWidget>("Finger", root).transform;
            hub.gameSelectTsf = Node("GameSelect").transform;
            hub.slotTsf = Node("Slot").transform;
            // Named MoreGame and Slot so that Tap can find them with GameObject.Find; each holds
            // the tip object that the scene shows or hides.
            hub.moreGameTipGo = Node("Tip", Node("MoreGame").transform);
            hub.slotTipGo = Node("Tip", hub.slotTsf);
            return hub;
        }

        Transform MainUI { get { return hub.gameMainUI.transform; } }

        UIButton MainButton(string name) { return MainUI.Find(name).GetComponent<UIButton>(); }

        static void Back()
        {
            // One Escape press followed by one frame, so the scene reads the key before the next
            // assertion.
            PlayerLoop.PressKey(KeyCode.Escape);
            Frames(1);
        }

        static void Tap(GameMainScene hub, string name)
        {
            // Sends OnTap with the first active object of that name as the selection, the same
            // route a real tap on a 3D object takes.
            hub.gameObject.SendMessage("OnTap", new TapGesture { Selection = GameObject.Find(name) });
        }

        [Fact]
        public void ShowingTheHubStartsMusicWiresButtonsShowsTipsAndAsksForServerTime()
        {
            Hub();
            // A score of 100 meets the first basketball achievement ("Score 100 in one Basketball
            // game"), which the Achievement tip check below depends on.
            Context.bm_highest_score = 100;
            Frames(1);

            Assert.True(MusicController.singleton.audio.isPlaying);
            Assert.Equal(MusicType.m_ingame, MusicController.singleton.curMusic);
            Assert.True(hub.gameMainUI.active);
            Assert.True(Active(MainUI, "Achievement/Tip"));
            Assert.True(hub.slotTipGo.active);
            Assert.True(hub.moreGameTipGo.active);
            // No server time has come back yet, so the daily reward button stays hidden.
            Assert.False(Active(MainUI, "DaliyReward"));
            // Showing the hub asks the host for ads and for the server time; both requests appear
            // in PlayerLoop.Log.
            Assert.Contains("[host] showAds", PlayerLoop.Log);
            Assert.False(GameBaseData.singleton.isFirstMainScene);
            Assert.Contains("[host] getTime", PlayerLoop.Log);
            Assert.True(GameBaseData.singleton.canDragCamera);

            // Opening the achievements window switches off the 3D camera root within 15 frames.
            Click(MainButton("Achievement"));
            Assert.True(hub.achievementUI.active);
            Frames(15);
            Assert.False(hub.cam3d.gameObject.active);
            AssertNoErrors();
        }

        [Fact]
        public void ServerTimeStoresDatesResetsAWeekOldStreakAndShowsDailyAndOffer()
        {
            Hub();
            // Eight plays, a last daily date eight days back, reward bits 3 and a login count of 3
            // set up an expired streak and an open offer.
            Context.playcount = 8;
            Context.dayliy_date = Millis(DateTime.UtcNow.AddDays(-8));
            Context.dayliy_reward = 3;
            Context.logincount = 3;
            Frames(2);

            // The server answer is logged. gamelatestdate becomes now, and dayliy_date is reset to
            // now within 60000 ms.
            Assert.Contains(PlayerLoop.Log, l => l.StartsWith("serverTime  now = "));
            Assert.InRange((DateTime.Parse(Context.gamelatestdate) - DateTime.UtcNow).TotalMinutes, -1, 1);
            Assert.InRange(Utils.DateTimeToMillis(DateTime.UtcNow) - double.Parse(Context.dayliy_date), 0, 60000);
            // A streak older than a week starts over: the reward bits go to 0 and the login count
            // to 1.
            Assert.Equal(0, Context.dayliy_reward);
            Assert.Equal(1, Context.logincount);
            Assert.True(Active(MainUI, "DaliyReward"));
            Assert.True(Active(MainUI, "LimitedTimeOffer"));
            Assert.True(hub.daliyUI.active);
            Assert.True(hub.limitedTimeOfferUI.active);
            Assert.False(GameBaseData.singleton.isFirstShowLimitOffer);
            UILabel countdown = MainUI.Find("LimitedTimeOffer/Time").GetComponent<UILabel>();
            // The offer counts down from 48:00:00, and after 1.5 seconds of play it shows
            // 47:59:59.
            Assert.Equal("48:00:00", countdown.text);
            PlayerLoop.Run(1.5f);
            Assert.Equal("47:59:59", countdown.text);

            // A second server answer leaves a closed offer window closed, since
            // isFirstShowLimitOffer is already false.
            hub.limitedTimeOfferUI.SetActiveRecursively(false);
            UnityHandler.singlton.GetServerTime(Seconds(DateTime.UtcNow));
            Assert.False(hub.limitedTimeOfferUI.active);
            AssertNoErrors();
        }

        [Fact]
        public void ClaimingADailyRewardSetsItsBitAddsItsRewardAndClosesWhenNothingIsLeft()
        {
            Hub();
            // Each bit of logincount marks a login day and each bit of dayliy_reward a claimed
            // day. Two days and an hour after the start, the day-3 bit is added: 3 becomes 7.
            Context.dayliy_date = Millis(DateTime.UtcNow.AddDays(-2).AddHours(-1));
            Context.dayliy_reward = 1;
            Context.logincount = 3;
            Frames(2);
            Assert.True(hub.daliyUI.active);
            Assert.Equal(7, Context.logincount);
            Transform rewards = hub.daliyUI.transform.Find("Rewards");
            UIButton day2 = rewards.Find("Reward2").GetComponent<UIButton>();

            // Claiming day 2 sets its bit, 1 | 2 = 3, adds 30 tickets (300 to 330), shows its Ok
            // sprite and disables the button; a second click pays nothing.
            Click(day2);
            Assert.Equal(3, Context.dayliy_reward);
            Assert.Equal(330, Context.tickets);
            Assert.True(rewards.Find("Reward2/Ok").GetComponent<UISprite>().enabled);
            Assert.False(day2.isEnabled);
            Click(day2);
            Assert.Equal(330, Context.tickets);
            Frames(15);
            Assert.True(hub.daliyUI.active);

            // Claiming day 3 makes the bits 7 and pays 40 tickets (370). Days 4 to 7 are not
            // logged and stay disabled, and with nothing left to claim the window closes and
            // camera drag comes back.
            Click(rewards.Find("Reward3").GetComponent<UIButton>());
            Assert.Equal(7, Context.dayliy_reward);
            Assert.Equal(370, Context.tickets);
            for (int d = 4; d <= 7; d++)
            {
                Assert.False(rewards.Find("Reward" + d).GetComponent<UIButton>().isEnabled);
                Assert.False(rewards.Find("Reward" + d + "/Ok").GetComponent<UISprite>().enabled);
            }
            Assert.Equal("X100", rewards.Find("Reward7/Num").GetComponent<UILabel>().text);
            Frames(15);
            Assert.False(hub.daliyUI.active);
            Assert.True(GameBaseData.singleton.canDragCamera);
            AssertNoErrors();
        }

        [Fact]
        public void TheOfferFillsFromItsRowsAndOnlyAPaidPurchaseCreditsItsGoods()
        {
            Hub();
            Context.playcount = 8;
            Frames(3);
            LimitedTimeOfferUI offer = hub.limitedTimeOfferUI.GetComponent<LimitedTimeOfferUI>();
            Assert.True(hub.limitedTimeOfferUI.active);
            // Every offer text and good comes from the offer's data rows: 2000 tickets as Goods0,
            // five freezes as Goods1, and a price of $ 4.99.
            Assert.Equal("All games unlocked, 2000 tickets and 5 freezes!", offer.describe.text);
            Assert.Equal("$ 4.99", offer.buyBtn.GetComponentInChildren<UILabel>().text);
            Transform goods = offer.goodParent;
            Assert.Equal("Tickets", goods.Find("Goods0").GetComponent<UISprite>().spriteName);
            Assert.Equal("X2000", goods.Find("Goods0/Num").GetComponent<UILabel>().text);
            Assert.Equal("prop_freeze", goods.Find("Goods1").GetComponent<UISprite>().spriteName);
            Assert.Equal("X5", goods.Find("Goods1/Num").GetComponent<UILabel>().text);
            Assert.StartsWith("47:59:", offer.leftTime.text);
            // While the offer is open the camera cannot be dragged.
            Assert.False(GameBaseData.singleton.canDragCamera);

            // Buying only asks the host to buy product 6; nothing is credited until the host
            // reports success.
            Click(offer.buyBtn);
            Frames(5);
            Assert.Contains("[host] purchase 6", PlayerLoop.Log);
            Assert.Equal(300, Context.tickets);
            Assert.False(Context.gamefree);

            // Success for product 6 adds 2000 tickets (300 to 2300), leaves frozenTime at 8, sets
            // gamefree and closes the offer window.
            UnityHandler.singlton.PurchaseSuccess("6");
            Assert.Equal(2300, Context.tickets);
            Assert.Equal(8, Context.GetKvPref<int>("frozenTime"));
            Assert.True(Context.gamefree);
            Assert.False(hub.limitedTimeOfferUI.active);
            AssertNoErrors();
        }

        [Fact]
        public void TheShopListsItsPacksAndAPaidPackAddsTicketsAndRunsTheRetry()
        {
            Boot();
            Prefab("Audio/SoundObject").AddComponent<AudioSource>();
            ShopPrefab();
            // The shop title is expected to take its color from ColorHelper.
            Add<ColorHelper>("ColorHelper").titleColor = Color.red;
            GameObject shop = PoolManager.singleton.CreateEx(TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/ShopUI"));
            shop.SetActiveRecursively(false);
            int retried = 0, closed = 0;
            ShopUI ui = TUSingleton<ShopUI>.singleton;
            ui.buySuccessfulCallback = () => retried++;
            ui.closeCallback = () => closed++;
            ui.Open();
            Frames(1);

            Assert.True(shop.active);
            Assert.Equal(" 300", ui.ticketTsf.GetComponentInChildren<UILabel>().text);
            Assert.Equal(Color.red, ui.title.color);
            // The third pack is priced $9.99 and holds 700 tickets, with the Tickets_3 icon.
            Transform pack = ui.goodsTsf.GetChild(2);
            Assert.Equal("$9.99", pack.Find("BuyBtn/Price").GetComponent<UILabel>().text);
            Assert.Equal("700", pack.Find("Num").GetComponent<UILabel>().text);
            Assert.Equal("Tickets_3", pack.Find("Icon/Sprite").GetComponent<UISprite>().spriteName);

            Click(pack.Find("BuyBtn").GetComponent<UIButton>());
            Frames(5);
            Assert.Contains("[host] purchase 2", PlayerLoop.Log);
            Assert.Equal(300, Context.tickets);
            Assert.Equal(0, retried);

            // Success for pack 2 adds 700 tickets (300 to 1000), refreshes the ticket label and
            // runs the buy callback once; a later success for pack 0 does not run it again.
            UnityHandler.singlton.PurchaseSuccess("2");
            Assert.Equal(1000, Context.tickets);
            Assert.Equal(" 1000", ui.ticketTsf.GetComponentInChildren<UILabel>().text);
            Assert.Equal(1, retried);
            UnityHandler.singlton.PurchaseSuccess("0");
            Assert.Equal(1, retried);

            // Close runs the close callback once and hides the shop.
            Click(ui.closeBtn);
            Assert.Equal(1, closed);
            Assert.False(shop.active);
            AssertNoErrors();
        }

        [Fact]
        public void SettingsFlipSoundMusicAndPushAndTheProducerDialogOpensAndCloses()
        {
            Hub();
            Frames(1);
            GameSetting gs = MainUI.Find("Setting").GetComponent<GameSetting>();
            // Opening settings shows the pop list, turns the setting background red and stops
            // camera drag.
            Click(MainButton("Setting"));
            Frames(10);
            Assert.True(gs.popList.active);
            Assert.Equal("Background_red", gs.setIconBg.spriteName);
            Assert.False(GameBaseData.singleton.canDragCamera);

            // Sound off enables its Icon_forbit and turns the button black. Music off stops the
            // music and music on restarts it with a blue button. Push off sets game_push to 0.
            Click(gs.soundBtn);
            Assert.False(Context.audio_sound);
            Assert.True(gs.soundBtn.transform.Find("Icon_forbit").GetComponent<UISprite>().enabled);
            Assert.Equal("Background_black", gs.soundBtn.GetComponent<UISprite>().spriteName);
            Click(gs.musicBtn);
            Assert.False(Context.audio_music);
            Assert.False(MusicController.singleton.audio.isPlaying);
            Click(gs.musicBtn);
            Assert.True(Context.audio_music);
            Assert.True(MusicController.singleton.audio.isPlaying);
            Assert.Equal("Background_blue", gs.musicBtn.GetComponent<UISprite>().spriteName);
            Click(gs.gamePushBtn);
            Assert.Equal(0, Context.game_push);
            Assert.True(gs.gamePushBtn.transform.Find("Icon_forbit").GetComponent<UISprite>().enabled);

            // The producer dialog opens from the pop list, and its Close button hides it again
            // within 15 frames.
            Click(gs.gameProducerBtn);
            Frames(1);
            Assert.True(gs.gameProducerDialog.gameObject.active);
            Click(gs.gameProducerDialog.GetComponent<GameProducerDialogUI>().close);
            Frames(15);
            Assert.False(gs.gameProducerDialog.gameObject.active);

            // Closing settings brings back the blue background and camera drag.
            Click(MainButton("Setting"));
            Frames(10);
            Assert.False(gs.popList.active);
            Assert.Equal("Background_blue", gs.setIconBg.spriteName);
            Assert.True(GameBaseData.singleton.canDragCamera);
            AssertNoErrors();
        }

        [Fact]
        public void BackKeyClosesAWindowElseOpensTheExitDialog()
        {
            Hub();
            Frames(1);
            // With a window open, Back closes that window and does not open the exit dialog.
            Click(MainButton("Achievement"));
            Back();
            Assert.False(hub.achievementUI.active);
            Assert.False(hub.exitUI.active);

            // With no network, Back opens the exit dialog without asking for exit ads.
            // Mid-animation the title is below 0 and the bottom above 0.
            PlayerLoop.NetworkOk = false;
            Back();
            Frames(30);
            Assert.True(hub.exitUI.active);
            Assert.False(GameBaseData.singleton.canDragCamera);
            Assert.DoesNotContain("[host] showExitAds", PlayerLoop.Log);
            Assert.True(hub.exitTitle.localPosition.y < 0 && hub.exitBottom.localPosition.y > 0);
            // Back or No closes the exit dialog, and its title returns to y 0 after 30 frames.
            Back();
            Frames(30);
            Assert.False(hub.exitUI.active);
            Assert.True(GameBaseData.singleton.canDragCamera);
            Assert.Equal(0f, hub.exitTitle.localPosition.y, 3);
            Back();
            Frames(30);
            Click(hub.exitNoBtn);
            Frames(30);
            Assert.Equal(0f, hub.exitTitle.localPosition.y, 3);

            // With network, opening the exit dialog asks for exit ads, and the host's
            // onFullScreenClosed closes the dialog.
            PlayerLoop.NetworkOk = true;
            Back();
            Assert.True(hub.exitUI.active);
            Assert.Contains("[host] showExitAds", PlayerLoop.Log);
            UnityHandler.singlton.Handle("onFullScreenClosed");
            Assert.False(hub.exitUI.active);
            Back();
            Back();
            Frames(30);
            Assert.Equal(0f, hub.exitTitle.localPosition.y, 3);

            // MoreGame asks the host for more games, No hides the exit ads, and Yes quits.
            Back();
            Assert.True(hub.exitUI.active);
            Click(hub.exitMoreGameBtn);
            Assert.Contains("[host] moreGames", PlayerLoop.Log);
            Click(hub.exitNoBtn);
            Assert.False(hub.exitUI.active);
            Assert.Contains("[host] hideExitAds", PlayerLoop.Log);
            Assert.True(GameBaseData.singleton.canDragCamera);
            Back();
            Assert.True(hub.exitUI.active);
            Click(hub.exitYesBtn);
            Assert.True(PlayerLoop.HasQuit);
            AssertNoErrors();
        }

        [Fact]
        public void TapsGoToTheSelectScreenSlotAndMoreGamesAndDragTurnsTheCamera()
        {
            Hub();
            Frames(1);
            // Tapping MoreGame opens more games and turns its tip off for good through
            // Context.moregametip.
            Tap(hub, "MoreGame");
            Assert.Contains("[host] moreGames", PlayerLoop.Log);
            Assert.False(Context.moregametip);
            Assert.False(hub.moreGameTipGo.active);

            FingerGestures.FingerList finger = new FingerGestures.FingerList(new FingerGestures.Finger { Index = 0 });
            Action<ContinuousGesturePhase, float> drag = (phase, x) =>
                hub.gameObject.SendMessage("OnDrag", new DragGesture { Fingers = finger, Phase = phase, TotalMove = new Vector2(x, 0) });
            drag(ContinuousGesturePhase.Started, 0);
            // Forty large drags to one side end with the yaw held between 2.9 and 3.001 degrees,
            // so the turn is clamped near 3.
            for (int i = 0; i < 40; i++) drag(ContinuousGesturePhase.Updated, -1000);
            float yaw = hub.camMain.eulerAngles.y;
            Assert.InRange(yaw, 2.9f, 3.001f);
            drag(ContinuousGesturePhase.Ended, 0);
            // With canDragCamera false, a drag leaves the yaw unchanged.
            GameBaseData.singleton.canDragCamera = false;
            drag(ContinuousGesturePhase.Started, 0);
            drag(ContinuousGesturePhase.Updated, 1000);
            Assert.Equal(yaw, hub.camMain.eulerAngles.y);

            // Tapping Slot loads the Slot scene within two seconds, and Hub(false) then rebuilds
            // the hub so that GameSelect can be tapped.
            Tap(hub, "Slot");
            PlayerLoop.Run(2f);
            Assert.Equal("Slot", PlayerLoop.LoadedScene);
            Hub(false);
            Frames(1);
            Tap(hub, "GameSelect");
            PlayerLoop.Run(2f);
            Assert.Equal("SelectGame", PlayerLoop.LoadedScene);
            AssertNoErrors();
        }

        [Fact]
        public void AchievementsListEveryGameAndGetCreditsTheRewardAndPlayCompletesThem()
        {
            Hub();
            Context.bm_highest_score = 100;
            Frames(1);
            Click(MainButton("Achievement"));
            Transform games = hub.achievementUI.GetComponent<AchievementUI>().gamesParent;
            // The list holds one row per game, eight in all; the first is Basketball, and its tag
            // shows a reward waiting.
            Assert.Equal(8, games.childCount);
            Assert.Equal("Basketball", games.GetChild(0).GetComponentInChildren<UILabel>().text);
            Assert.True(games.GetChild(0).Find("Tag").gameObject.active);

            // Clicking a game inserts its two achievements after the eight game rows: one ready to
            // claim and one at 0 of 1000.
            Click(games.GetChild(0).GetComponent<UIButton>());
            Assert.Equal(10, games.childCount);
            Transform get = games.GetChild(8), progress = games.GetChild(9);
            Assert.True(get.Find("GetBtn").gameObject.active);
            Assert.Equal("Score 100 in one Basketball game", get.Find("Describe").GetComponent<UILabel>().text);
            Assert.Equal("X50", get.Find("Num").GetComponent<UILabel>().text);
            Assert.False(progress.Find("GetBtn").gameObject.active);
            Assert.Equal("[3cfe00]0[-]/1000", progress.Find("Progress").GetComponent<UILabel>().text);

            // Get pays 50 tickets (300 to 350), shows Ok, clears the game's tag and records
            // reward_receive.
            Click(get.Find("GetBtn").GetComponent<UIButton>());
            Assert.Equal(350, Context.tickets);
            Assert.True(get.Find("Ok").gameObject.active);
            Assert.False(games.GetChild(0).Find("Tag").gameObject.active);
            Assert.True(GameMain.ins.model.SelectAll<AchievementInfo>()[0].reward_receive);

            // While checks are running, the second achievement completes exactly when the summed
            // basketball score reaches 1000 and not at 999.
            GameAchievement.singleton.AchievementCheckStart(GameAchievement.singleton.bm_achievement_list);
            Context.bm_addup_score = 999;
            Assert.False(GameMain.ins.model.SelectAll<AchievementInfo>()[1].complete);
            Context.bm_addup_score = 1000;
            Assert.True(GameMain.ins.model.SelectAll<AchievementInfo>()[1].complete);
            // Completion spawns a tip with the achievement's name and sprite, and it is hidden
            // within 2.5 seconds.
            GameObject tip = GameObject.Find("AchievementTipUI(Clone)");
            Assert.Equal("Hoop Master", tip.GetComponent<AchievementTipUI>().describe.text);
            Assert.Equal("achievement_bm", tip.GetComponent<AchievementTipUI>().sprite.spriteName);
            PlayerLoop.Run(2.5f);
            Assert.False(tip.active);
            GameAchievement.singleton.AchievementCheckEnd(GameAchievement.singleton.bm_achievement_list);
            AssertNoErrors();
        }

        [Fact]
        public void SevenDaysResetTheStreakAndTheWeekdayCountsDaysSinceItsStart()
        {
            Hub();
            Frames(1);
            // Six days and 23 hours in, with six bits in logincount (63), the seventh bit is added
            // (127) and GetWeekDays reports 6.
            Context.dayliy_date = Millis(DateTime.UtcNow.AddDays(-6).AddHours(-23));
            Context.dayliy_reward = 5;
            Context.logincount = 63;
            UnityHandler.singlton.GetServerTime(Seconds(DateTime.UtcNow));
            Assert.Equal(6, GameBaseData.singleton.GetWeekDays());
            Assert.Equal(5, Context.dayliy_reward);
            Assert.Equal(127, Context.logincount);

            // Seven days and a minute after the start, the week is over and the streak starts
            // again at reward 0 and login 1.
            Context.dayliy_date = Millis(DateTime.UtcNow.AddDays(-7).AddMinutes(-1));
            UnityHandler.singlton.GetServerTime(Seconds(DateTime.UtcNow));
            Assert.Equal(0, GameBaseData.singleton.GetWeekDays());
            Assert.Equal(0, Context.dayliy_reward);
            Assert.Equal(1, Context.logincount);

            // Three days and an hour in, with only the first two days logged (3), the streak also
            // starts over.
            Context.dayliy_date = Millis(DateTime.UtcNow.AddDays(-3).AddHours(-1));
            Context.dayliy_reward = 1;
            Context.logincount = 3;
            UnityHandler.singlton.GetServerTime(Seconds(DateTime.UtcNow));
            Assert.Equal(0, GameBaseData.singleton.GetWeekDays());
            Assert.Equal(0, Context.dayliy_reward);
            Assert.Equal(1, Context.logincount);
            AssertNoErrors();
        }

        [Fact]
        public void TheOfferShowsWithin48HoursUnboughtAfterEightPlays()
        {
            Hub();
            Frames(1);
            GameObject button = MainUI.Find("LimitedTimeOffer").gameObject;
            // Sets the last server date, the play count and whether the offer was bought, then
            // reruns the show check and reports whether the offer button is shown.
            Func<double, int, bool, bool> shown = (hoursAgo, plays, bought) =>
            {
                Context.gamelatestdate = DateTime.UtcNow.AddHours(-hoursAgo).ToString();
                Context.playcount = plays;
                Context.gamefree = bought;
                GameBaseData.singleton.gameServerTime = DateTime.UtcNow.ToString();
                hub.ShowDaliyAndLimitOfferUI();
                return button.active;
            };
            // The offer needs a last date under 48 hours old, at least 8 plays and no purchase:
            // 47.9 hours shows it, 48.1 hours does not.
            Assert.True(shown(47.9, 8, false));
            Assert.False(shown(48.1, 8, false));
            Assert.False(shown(1, 7, false));
            Assert.False(shown(1, 8, true));
            // A stored date of "null" hides both the offer and the daily reward button.
            Context.gamelatestdate = "null";
            hub.ShowDaliyAndLimitOfferUI();
            Assert.False(button.active);
            Assert.False(MainUI.Find("DaliyReward").gameObject.active);
            AssertNoErrors();
        }

        [Fact]
        public void PurchaseSuccessPaysAPackOrTheOfferWithNoWindowOpen()
        {
            Boot();
            // Purchases are paid with no shop or offer open: pack 0 adds 100, pack 4 adds 4500,
            // and the offer adds 2000 and sets gamefree.
            UnityHandler.singlton.PurchaseSuccess("0");
            Assert.Equal(400, Context.tickets);
            UnityHandler.singlton.PurchaseSuccess("4");
            Assert.Equal(4900, Context.tickets);
            UnityHandler.singlton.PurchaseSuccess("6");
            Assert.Equal(6900, Context.tickets);
            Assert.Equal(8, Context.GetKvPref<int>("frozenTime"));
            Assert.True(Context.gamefree);
            AssertNoErrors();
        }

        [Fact]
        public void ABoolExpressionCallsBackOnlyWhenAWriteMeetsItUntilItStopsListening()
        {
            // Parses a comparison of a Context key against a number; the listener hears the key
            // name only when a write makes the comparison true.
            GameContextBoolExpression e = GameContextBoolExpression.Get("BM_highest_score>=100");
            List<string> heard = new List<string>();
            e.StartListening((key, messages) => heard.Add(key));
            Context.bm_highest_score = 99;
            Assert.Empty(heard);
            Assert.False(e.IsTrue());
            Context.bm_highest_score = 100;
            Assert.Equal(new[] { "BM_highest_score" }, heard);
            // After StopListening, a write that meets the condition is no longer heard.
            e.StopListening(null);
            Context.bm_highest_score = 200;
            Assert.Single(heard);
        }
    }
}
