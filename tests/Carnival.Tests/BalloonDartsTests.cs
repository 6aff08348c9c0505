/*
 * Runs the BalloonDarts game in a scene built by hand, drives it with fake drag gestures and
 * collision messages, and checks darts, score, tickets, time, props and dialogs. Each test calls
 * StartGame first. StartGame registers the prefabs with the child nodes and colliders the game
 * looks up, wires GameMain's spawn points and HUD, and presses start, filling the gm, ui and board
 * fields the other helpers use. Throw chains the three drag phases, an optional balloon trigger
 * and a board hit. WinLevel chains ten throws with the success dialog. Assertions read the game's
 * Data and Context values directly, so a test sees all earlier effects within it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class BalloonDartsTests : GameScene
    {
        BalloonDartsGameMain gm;
        GameBalloonDartsUI ui;
        /// <summary>
        /// This is the board every thrown dart is sent to collide with in Throw. A dart that hits
        /// only this board counts as a miss.
        /// </summary>
        GameObject board;

        /// <summary>The BalloonDarts scene and its prefabs; the start button starts level 0.</summary>
        void StartGame()
        {
            EnterGame(GameType.Balloon_Darts, () => GameSceneManager.singleton.EnterDartBalloonGame());
            GameObject dart = Prefab("BalloonDarts/Dart");
            dart.AddComponent<MeshRenderer>();
            dart.AddComponent<Rigidbody>();
            dart.AddComponent<BoxCollider>();
            foreach (string colour in new[] { "black", "yellow", "red", "green" })
            {
                // Each colour gets a child named Delete. The tests parent reward prefabs under a
                // balloon's Delete child so that popping that balloon yields them.
                GameObject b = Prefab("BalloonDarts/Balloon_" + colour);
                Node("Delete", b.transform);
                b.AddComponent<SphereCollider>();
            }
            GameObject circle = Prefab("BalloonDarts/Circle");
            Node("Center", circle.transform);
            Add<SphereCollider>("BullsEye", circle.transform);
            Prefab("Orbit/Orbit").AddComponent<ReadOrbitData>();
            Prefab("Terrain/Terrain").AddComponent<ReadTerrainData>();

            gm = Add<BalloonDartsGameMain>("GameMain");
            gm.sight = Node("Sight");
            gm.dartSpawn = Node("DartSpawn").transform;
            // The darts start below and behind the two platform positions at z 6. A released dart
            // must gain positive z velocity to travel toward them.
            gm.dartSpawn.position = new Vector3(0, -3, -2);
            gm.platformSpawn = Node("PlatformSpawn").transform;
            Node("Pos1", gm.platformSpawn).transform.position = new Vector3(-1.5f, 1, 6);
            Node("Pos2", gm.platformSpawn).transform.position = new Vector3(1.5f, 1, 6);
            gm.specialBalloonSpawn = Node("SpecialSpawn").transform;
            gm.target = Node("Target").transform;
            board = Node("Duckboard_01");

            ui = Hud<GameBalloonDartsUI>();
            ui.dartCountLabel = Add<UILabel>("Darts", ui.transform);
            ui.startPlayWin = StartWindow(ui.transform, out ui.startPlayBtn);
            // Ten frames let the scene start up before the start button is pressed. Two frames
            // after the click let level 0 begin.
            Frames(10);
            Click(ui.startPlayBtn);
            Frames(2);
        }

        /// <summary>
        /// The object is looked up by name on every call, and its children are taken as the darts.
        /// Throw treats the last child as the one waiting to be thrown.
        /// </summary>
        static Transform Darts { get { return GameObject.Find("Darts").transform; } }

        static BalloonDartsBalloonAttribute Balloon(BalloonType type)
        {
            // This picks the balloon of the given type with the largest x scale. First throws when
            // no balloon of that type remains, so a test must ask only for a colour still on the
            // platforms.
            return GameObject.Find("Platforms").GetComponentsInChildren<BalloonDartsBalloonAttribute>()
                .Where(b => b.type == type).OrderByDescending(b => b.transform.localScale.x).First();
        }

        static void Drag(GameObject main, ContinuousGesturePhase phase, float x = 360, float y = 300)
        {
            // Every drag carries a single finger. The default point 360,300 is the position the
            // throw helpers aim from.
            main.SendMessage("OnDrag", new DragGesture { Phase = phase, Position = new Vector2(x, y),
                Fingers = new FingerGestures.FingerList(new FingerGestures.Finger()) });
        }

        /// <summary>Aims and throws the waiting dart; it pops hit (if any), then hits the back
        /// board; returns once the next dart waits.</summary>
        void Throw(BalloonDartsBalloonAttribute hit = null)
        {
            GameObject dart = Darts.GetChild(Darts.childCount - 1).gameObject;
            Drag(gm.gameObject, ContinuousGesturePhase.Started);
            Drag(gm.gameObject, ContinuousGesturePhase.Updated);
            Drag(gm.gameObject, ContinuousGesturePhase.Ended);
            Frames(12);
            // With no balloon given, the trigger is skipped and the dart only reaches the board,
            // so the throw scores nothing but still uses a dart.
            if (hit) dart.SendMessage("OnTriggerEnter", hit.collider);
            dart.SendMessage("OnCollisionEnter", new Collision(board));
            Frames(20);
        }

        [Fact]
        public void BalloonDartsAimsThrowsScoresUsesPropsAndEndsAtTheTarget()
        {
            StartGame();
            // These are the level 0 settings: 30 seconds, 10 darts, a target of 10 points and a
            // reward of 20 tickets.
            Assert.Equal(new object[] { 30f, 10, 10, 20 }, new object[] { Data.gameTime, gm.dartCount, Data.targetScore, Data.rewardTicket });
            Assert.Equal(7, GameObject.Find("Platforms").GetComponentsInChildren<BalloonDartsBalloonAttribute>().Length);

            GameObject dart = Darts.GetChild(0).gameObject;
            Drag(gm.gameObject, ContinuousGesturePhase.Started);
            // Starting the drag hides the waiting dart. Moving the finger to 500,700 must then
            // move the sight away from where it began.
            Assert.False(dart.active);
            Vector3 aim = gm.sight.transform.position;
            Drag(gm.gameObject, ContinuousGesturePhase.Updated, 500, 700);
            Assert.NotEqual(aim, gm.sight.transform.position);
            Drag(gm.gameObject, ContinuousGesturePhase.Ended);
            Frames(12);
            // Twelve frames after the drag ends, the dart is shown again and flying forward under
            // physics. Play stays blocked while it is in the air.
            Assert.True(dart.active && !dart.rigidbody.isKinematic && dart.rigidbody.velocity.z > 0);
            Assert.False(Data.canPlay);

            Frames(300); // the clock runs down, so the time reward shows
            BalloonDartsBalloonAttribute red = Balloon(BalloonType.red);
            foreach (CommonPrefabName reward in new[] { CommonPrefabName.AddTime, CommonPrefabName.Ticket, CommonPrefabName.BounsX3_good })
                PoolManager.singleton.CreateEx(GamePrefabLoad.singleton.commonPrefabs[reward].pre).transform.parent = red.transform.Find("Delete");
            float time = Data.gameTime;
            Throw(red);
            // The triple bonus sets the score: a red is worth 3 points (five reds make 15 in
            // WinLevel), and 3 × 3 gives 9.
            Assert.Equal(9, Data.score);
            Assert.Equal(310, Context.tickets);
            // The extra time must land within 4 to 5 seconds above the value read before the
            // throw. The range allows for the clock running during the throw's frames.
            Assert.InRange(Data.gameTime, time + 4, time + 5);
            Assert.False(red.gameObject.active);
            Assert.Equal(9, gm.dartCount);
            Assert.Equal(new[] { 9, 9 }, new[] { Context.bd_highest_score, Context.bd_addup_score });

            Click(ui.prop1Btn);
            // The first prop adds three darts, taking the count from 9 to 12, and uses one from
            // the stored count, leaving 2.
            Assert.Equal(new[] { 12, 2 }, new[] { gm.dartCount, Context.bd_1dart });
            Click(ui.prop2Btn);
            Assert.Equal(2, Context.bd_4dart);
            Throw(Balloon(BalloonType.yellow));
            // With the second prop active, the next throw sends three extra darts that are not
            // true darts alongside the real one. Only the real dart is counted: 12 − 1 = 11. A
            // yellow adds 2 points: 9 + 2 = 11.
            Assert.Equal(3, Darts.GetComponentsInChildren<BalloonDartsDartAttribute>().Count(d => !d.isTureDart && !d.rigidbody.isKinematic));
            Assert.Equal(11, gm.dartCount);
            Assert.Equal(11, Data.score);

            RunUntil(() => Shown<SuccessfulUI>(), 40);
            // Winning pays the level reward: 310 + 20 = 330 tickets.
            Assert.Equal(330, Context.tickets);
            Assert.Equal(new[] { 11, 11 }, new[] { Context.bd_highest_score, Context.bd_addup_score });
            AssertNoErrors();
        }

        [Fact]
        public void TimeRunningOutWhileTheNextDartWaitsEndsThePlayOnceSoQuitLeavesAndABurstDartCanBeChosenMeanwhile()
        {
            StartGame();
            Drag(gm.gameObject, ContinuousGesturePhase.Started);
            // The first dart is thrown, then the clock is forced to zero while the next dart
            // waits. Picking the burst dart in that gap must still work, the failure must show,
            // and quitting must leave the game.
            Drag(gm.gameObject, ContinuousGesturePhase.Ended);
            Data.gameTime = 0;
            Click(ui.prop2Btn);
            Assert.True(gm.isShowBurstDart);
            RunUntil(() => Shown<FailedUI>());
            Frames(100);
            Click(TUSingleton<FailedUI>.singleton.quitBtn);
            RunUntil(() => PlayerLoop.LoadedScene == "SelectGame");
            AssertNoErrors();
        }

        /// <summary>Five reds (15 points) then five misses; the success dialog shows the best
        /// score and the tickets won, and the rate prompt when expected; Next starts the next level.</summary>
        void WinLevel(int best, int won, bool rate)
        {
            // Misses use up the rest of the ten darts, so the level ends after the fifth red.
            for (int i = 0; i < 10; i++) Throw(i < 5 ? Balloon(BalloonType.red) : null);
            RunUntil(() => Shown<SuccessfulUI>());
            Frames(100);
            SuccessfulUI win = TUSingleton<SuccessfulUI>.singleton;
            Assert.Equal("Highest Score: " + best, win.highestScorelabel.text);
            Assert.Equal("+" + won, win.reward.Find("Ticket/Label").GetComponent<UILabel>().text);
            Assert.Equal(rate, Shown<RateUI>());
            if (rate) Click(TUSingleton<RateUI>.singleton.rateCloseBtn);
            int level = Data.gameLevel;
            Click(win.nextLevelBtn);
            Frames(30);
            // The level index alternates between 0 and 1, since (level + 1) % 2 wraps 1 back to 0.
            // Each new level starts with 10 darts.
            Assert.Equal(new[] { (level + 1) % 2, 10 }, new[] { Data.gameLevel, gm.dartCount });
        }

        [Fact]
        public void InGameDialogsPauseSucceedRateBuyPropsPlayOnRestartAndQuit()
        {
            Context.game_tutorial = true;
            // With the play-on tutorial already marked as seen, the play-on later in this test
            // costs tickets. Only the first play-on, covered by the last test, is free.
            Context.relive_tutorial = true;
            StartGame();
            PauseUI pause = TUSingleton<PauseUI>.singleton;
            Click(ui.pauseBtn);
            Frames(15);
            Assert.True(Shown<PauseUI>() && Time.timeScale == 0);
            Click(pause.continueBtn);
            Frames(15);
            Assert.True(!Shown<PauseUI>() && Time.timeScale == 1);

            // The first win pays 20 tickets: 300 + 20 = 320.
            WinLevel(15, 20, false);
            Assert.Equal(320, Context.tickets);
            Context.bd_1dart = 0;
            Click(ui.prop1Btn);
            // With no stored single-dart prop, pressing prop1 buys one for 150 tickets, taking 320
            // to 170.
            Assert.Equal(new[] { 170, 1 }, new[] { Context.tickets, Context.bd_1dart });
            Context.bd_4dart = 0;
            Click(ui.prop2Btn);
            Frames(15);
            // With no stored burst prop, pressing prop2 opens the shop instead and pauses the
            // game. Closing the shop resumes play.
            Assert.True(Shown<ShopUI>() && Time.timeScale == 0 && Context.bd_4dart == 0);
            Click(TUSingleton<ShopUI>.singleton.closeBtn);
            Frames(15);
            Assert.True(!Shown<ShopUI>() && Time.timeScale == 1);

            FailedUI fail = TUSingleton<FailedUI>.singleton;
            for (int i = 0; i < 10; i++) Throw();
            RunUntil(() => Shown<FailedUI>());
            Frames(100);
            Assert.Equal("Get 10 seconds and 3 dart to play on", fail.playOnDescribeLabel.text);
            // With 170 tickets the play-on cannot be paid, so the shop opens over the failure
            // dialog.
            Click(fail.playOnBtn);
            Frames(15);
            Assert.True(Shown<ShopUI>() && Shown<FailedUI>());
            UnityHandler.singlton.PurchaseSuccess("0"); // too few for the play-on
            Frames(15);
            // This purchase adds 100 tickets, taking 170 to 270. That is still short, so both
            // dialogs stay open.
            Assert.True(Shown<ShopUI>() && Shown<FailedUI>() && Context.tickets == 270);
            Click(TUSingleton<ShopUI>.singleton.closeBtn);
            Context.tickets = 450;
            Click(fail.playOnBtn);
            Frames(15);
            // At 450 tickets the play-on costs 400, leaving 50. It resumes play with 3 darts.
            Assert.Equal(50, Context.tickets);
            Assert.True(!Shown<FailedUI>() && Data.canPlay && gm.dartCount == 3 && Time.timeScale == 1);
            Click(ui.prop2Btn);
            UnityHandler.singlton.PurchaseSuccess("2");
            Click(TUSingleton<ShopUI>.singleton.closeBtn);
            Frames(15);
            // The second purchase adds 700, taking 50 to 750. Buying from the shop leaves the 3
            // remaining darts unchanged.
            Assert.True(Context.tickets == 750 && gm.dartCount == 3);

            for (int i = 0; i < 3; i++) Throw();
            RunUntil(() => Shown<FailedUI>());
            Frames(100);
            Click(fail.restartBtn);
            Frames(20);
            // Restarting from the failure dialog goes back to level 0 with a zero score and 10
            // darts.
            Assert.True(!Shown<FailedUI>() && Data.canPlay && Data.gameLevel == 0 && Data.score == 0 && gm.dartCount == 10);

            WinLevel(15, 20, false);
            // The score carries across levels, so the second win's best is 15 + 15 = 30 and pays
            // 30 tickets. The rate prompt appears once, then its flag is cleared.
            WinLevel(30, 30, true);
            Assert.False(Context.showratewin);

            Throw(Balloon(BalloonType.red));
            // A red adds 3 to the 30 carried into the next level, giving 33.
            Assert.Equal(33, Data.score);
            PlayerLoop.PressKey(KeyCode.Escape);
            Frames(15);
            Assert.True(Shown<PauseUI>() && Time.timeScale == 0);
            Click(pause.restartBtn);
            Frames(20);
            // Restarting from pause drops the carried score and returns to level 0.
            Assert.True(!Shown<PauseUI>() && Time.timeScale == 1 && Data.score == 0 && Data.gameLevel == 0);
            Click(ui.pauseBtn);
            Frames(15);
            Click(pause.quitBtn);
            RunUntil(() => PlayerLoop.LoadedScene == "SelectGame");
            AssertNoErrors();
        }

        [Fact]
        public void PlayOnIsFreeTheFirstTimeAndTimeNeverExceedsTheLevelTime()
        {
            StartGame();
            for (int i = 0; i < 10; i++) Throw();
            RunUntil(() => Shown<FailedUI>());
            Frames(100);
            FailedUI fail = TUSingleton<FailedUI>.singleton;
            // Ten misses fail the level well before the clock ends. The finger hint marks the
            // first play-on as the free tutorial one.
            Assert.True(Data.gameTime > 20 && fail.fingerSprite.gameObject.active);
            Click(fail.playOnTutorialBtn);
            Frames(15);
            // The free play-on keeps the tickets at 300, marks the tutorial as seen, gives 3 darts
            // and resets the time to the full 30 seconds.
            Assert.True(Context.tickets == 300 && Context.relive_tutorial && gm.dartCount == 3);
            Assert.Equal(30f, Data.gameTime);

            BalloonDartsBalloonAttribute red = Balloon(BalloonType.red);
            PoolManager.singleton.CreateEx(GamePrefabLoad.singleton.commonPrefabs[CommonPrefabName.AddTime].pre).transform.parent = red.transform.Find("Delete");
            Throw(red);
            // Picking up extra time at the 30-second level time leaves the clock at most 30. It
            // drops only by the frames of the throw.
            Assert.InRange(Data.gameTime, 29f, 30f);

            Throw();
            Throw();
            RunUntil(() => Shown<FailedUI>());
            Frames(100);
            // The second failure no longer shows the finger hint, because the tutorial play-on has
            // been used.
            Assert.False(fail.fingerSprite.gameObject.active);
            Click(fail.quitBtn);
            RunUntil(() => PlayerLoop.LoadedScene == "SelectGame");
            AssertNoErrors();
        }
    }
}
