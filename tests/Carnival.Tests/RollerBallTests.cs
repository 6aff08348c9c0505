/*
 * Drives the RollerBall mini-game end to end. StartGame enters the scene through GameScene,
 * registers the ball and special prefabs, builds the holes, gutter, slot reels and HUD, then
 * clicks start. Roll clears every hole of specials, optionally places one, swipes the waiting ball
 * away and sends OnTriggerEnter straight to a hole or the gutter; when asked, it seeds Random
 * through Draw so the slot round draws a chosen value. The tests check ball, bonus, score and
 * ticket counts after each roll, prop clicks, slot rounds and the success and failed dialogs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class RollerBallTests : GameScene
    {
        /// <summary>
        /// Order matters: Roll and the per-hole test walk these names in turn, and each is also the
        /// name of a child under "Holes". The doubled scores expected later put the base values at
        /// 10, 20, 30, 40, 50, 100 and 100.
        /// </summary>
        static readonly string[] Holes = { "10", "20", "30", "40", "50", "100_left", "100_right" };
        RollerballGameMain gm;
        GameRollerballUI ui;
        Transform holes;
        GameObject gutter;

        /// <summary>The RollerBall scene and its prefabs; the start button starts level 0.</summary>
        void StartGame()
        {
            // EnterGame loads the scene, then the lines below add what that scene's code looks up.
            EnterGame(GameType.Roller_Ball, () => GameSceneManager.singleton.EnterSkeeBallGame());
            foreach (string special in new[] { "Bonus", "Ticket", "Question" }) Prefab("Rollerball/" + special);
            // The ball prefab carries a Rigidbody, a SphereCollider and a "Fire" child.
            GameObject ball = Prefab("Rollerball/Ball");
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<SphereCollider>();
            Node("Fire", ball.transform);

            Node("BallSpawn").transform.position = new Vector3(0, 0, -10);
            IllumeBulb bulbs = Add<IllumeBulb>("Bulbs");
            Add<MeshRenderer>("Light_01a", Node("Light_01", Node("1", bulbs.transform).transform).transform);
            RollerballCollectionScoreManager manager = Add<RollerballCollectionScoreManager>("Holes");
            holes = manager.transform;
            // One RollerballCollectionScore per hole, in Holes order, children of "Holes"; their
            // transforms form manager.scores.
            manager.scores = Holes.Select(h => Add<RollerballCollectionScore>(h, holes).transform).ToList();
            gutter = Add<RollerballCollection>("Gutter").gameObject;

            gm = Add<RollerballGameMain>("GameMain");
            gm.slotCameraTsf = Node("SlotCamera").transform;
            gm.slotsTsf = Node("Slots").transform;
            // Three reel renderers C0 to C2 under "Slots".
            for (int i = 0; i < 3; i++) Add<MeshRenderer>("C" + i, gm.slotsTsf);

            ui = Hud<GameRollerballUI>();
            Transform t = ui.transform;
            // The ball-count label is nested under a "Balls" sprite.
            ui.ballNumLabel = Add<UILabel>("Num", Add<UISprite>("Balls", t).transform);
            ui.bonusNumLabel = Add<UILabel>("Bonus", t);
            ui.reward = Node("Reward", t).transform;
            Add<UISprite>("Bg", ui.reward);
            Add<UILabel>("Label", Add<UISprite>("Ticket", ui.reward).transform);
            Add<UISprite>("Ball", ui.reward);
            ui.specialHoleEffect = Add<UISprite>("Special", t);
            ui.cumulativeSpecialHoleEffect = Add<UISprite>("OnFire", t);
            ui.startWin = Node("StartWin", t).transform;
            Add<UILabel>("Name", Node("Title", Node("Window", ui.startWin).transform).transform);
            ui.startBtn = Add<UIButton>("Start", ui.startWin);
            // Ten frames let the HUD's Start run before the start button is clicked.
            Frames(10);
            Click(ui.startBtn);
            Frames(2);
        }

        /// <summary>
        /// The last kinematic Rigidbody under "Balls", or null; the tests treat the kinematic ball
        /// as the one waiting to be rolled.
        /// </summary>
        static Rigidbody Waiting { get { return GameObject.Find("Balls").GetComponentsInChildren<Rigidbody>().LastOrDefault(b => b.isKinematic); } }

        void Swipe(float up)
        {
            // Only positive up values roll the ball; the main test shows a swipe of -400 leaving
            // it kinematic.
            gm.gameObject.SendMessage("OnSwipe", new SwipeGesture { Move = new Vector2(0, up), ElapsedTime = 0.2f });
        }

        /// <summary>Rolls the waiting ball into the hole (null: the gutter) with only the given special
        /// on the holes; a slot draw (see Draw) sets what the slot round then draws.</summary>
        Rigidbody Roll(string hole, GameObject special = null, int slotDraw = -1)
        {
            // Removes whatever specials sit on every hole, so only the special given here can
            // affect the roll.
            foreach (string h in Holes) Utils.DestroyChild(holes.Find(h));
            if (special) PoolManager.singleton.CreateEx(special).transform.parent = holes.Find(hole);
            // Taken before the swipe, since once rolled Waiting answers the next ball.
            Rigidbody ball = Waiting;
            Swipe(400);
            Frames(30);
            (hole == null ? gutter : holes.Find(hole).gameObject).SendMessage("OnTriggerEnter", ball.collider);
            // Seeded after the trigger, so the next Random.Range(0, 100) answers slotDraw.
            if (slotDraw >= 0) Draw.Next(100, slotDraw);
            Frames(5);
            return ball;
        }

        void SlotRound()
        {
            // First up to 3 s for the slot round to begin, then up to 10 s for it to end with play
            // allowed again.
            RunUntil(() => gm.isSlot, 3);
            RunUntil(() => !gm.isSlot && Data.canPlay, 10);
        }

        [Fact]
        public void RollerBallRollsScoresPaysSpecialsAndTheSlotUsesPropsAndEndsWhenTheBallsRunOut()
        {
            StartGame();
            // Level 0 starts with 9 balls, bonus 1, target 100 and a reward of 20 tickets.
            Assert.Equal(new[] { 9, 9, 1, 100, 20 }, new[] { gm.ballCount, gm.usedBallCount, gm.bonusCount, Data.targetScore, Data.rewardTicket });
            // Counts pooled clones on the holes: two or three specials are placed at start.
            Assert.InRange(holes.GetComponentsInChildren<Transform>().Count(s => s.name.EndsWith("(Clone)")), 2, 3);

            Rigidbody ball = Waiting;
            Swipe(-400);
            Assert.True(ball.isKinematic);
            Assert.Same(ball, Roll("30"));
            Assert.True(!ball.isKinematic && ball.velocity.z < 0 && Waiting && Waiting != ball);
            // Hole 30 at bonus 1 scores 30; balls fall from 9 to 8; highest and total scores both
            // read 30.
            Assert.Equal(new[] { 30, 8, 8, 30, 30 }, new[] { Data.score, gm.ballCount, gm.usedBallCount, Context.sb_highest_score, Context.sb_addup_score });

            Roll("20", gm.BonusPre);
            Roll("10", gm.TicketPre);
            // The bonus special lifts bonus to 2 on the same roll, so 20 counts twice, as does the
            // 10 after it: 30 + 40 + 20 = 90.
            Assert.Equal(new[] { 30 + 2 * 20 + 2 * 10, 2, 320 }, new[] { Data.score, gm.bonusCount, Context.tickets });
            Roll(null);
            // A gutter roll scores nothing but still spends a ball: four rolls take 9 down to 5.
            Assert.Equal(new[] { 90, 5, 5 }, new[] { Data.score, gm.ballCount, gm.usedBallCount });
            Assert.Equal(new[] { "X5", "X2" }, new[] { ui.ballNumLabel.text, ui.bonusNumLabel.text });

            Click(ui.prop1Btn);
            Click(ui.prop2Btn);
            // prop1 raises balls from 5 to 8 and prop2 bonus from 2 to 3.
            Assert.Equal(new[] { 8, 8, 3, 2, 2 }, new[] { gm.ballCount, gm.usedBallCount, gm.bonusCount, Context.sb_1ball, Context.sb_3score });
            // The labels show the new counts only a frame later.
            Frames(1);
            Assert.Equal(new[] { "X8", "X3" }, new[] { ui.ballNumLabel.text, ui.bonusNumLabel.text });

            Roll("40", gm.SlotPre, 10); // the slot draws three tickets
            // Hole 40 at bonus 3 adds 120: 90 + 120 = 210; the ball count stays 8 until the slot
            // round ends.
            Assert.Equal(new[] { 210, 8 }, new[] { Data.score, gm.ballCount });
            SlotRound();
            // The drawn triple pays 20 tickets, 320 to 340, and the round's ball is then spent, 8
            // to 7.
            Assert.Equal(new[] { 340, 7, 2 }, new[] { Context.tickets, gm.ballCount, (int)Time.timeScale }); // back to the game's double speed

            // Seven gutter rolls spend the remaining balls; 210 beats the target of 100, so
            // success pays 20 more tickets, 340 to 360.
            for (int i = 0; i < 7; i++) Roll(null);
            RunUntil(() => Shown<SuccessfulUI>(), 5);
            Assert.Equal(new[] { 360, 210, 210 }, new[] { Context.tickets, Context.sb_highest_score, Context.sb_addup_score });

            Click(TUSingleton<SuccessfulUI>.singleton.nextLevelBtn);
            Frames(50);
            // Level 1 expects a target written as 150 + 210, the level-0 score, with balls and
            // bonus back at 9 and 1.
            Assert.Equal(new[] { 1, 150 + 210, 9, 1 }, new[] { Data.gameLevel, Data.targetScore, gm.ballCount, gm.bonusCount });
            // Nine scoreless rolls end level 1 in the failed dialog, which pays no tickets.
            for (int i = 0; i < 9; i++) Roll(null);
            RunUntil(() => Shown<FailedUI>(), 5);
            Assert.Equal(360, Context.tickets);
            AssertNoErrors();
        }

        [Fact]
        public void EachHoleScoresItsValueTimesTheBonusAndOnlyBallsScore()
        {
            StartGame();
            // prop2 raises bonus to 2, so each hole scores double its base value.
            Click(ui.prop2Btn);
            List<int> scores = new List<int>();
            foreach (string h in Holes)
            {
                int before = Data.score;
                Roll(h);
                scores.Add(Data.score - before);
            }
            Assert.Equal(new[] { 20, 40, 60, 80, 100, 200, 200 }, scores);
            // A trigger from a non-ball collider leaves the total at 700, the sum of the seven
            // doubled values.
            holes.Find("50").gameObject.SendMessage("OnTriggerEnter", gutter.AddComponent<BoxCollider>());
            Assert.Equal(700, Data.score);
            AssertNoErrors();
        }

        [Fact]
        public void TheSlotRoundPaysItsTripleAndAMixedDrawPaysNothing()
        {
            StartGame();
            // slot draw (0-99) -> bonus, tickets and balls the round adds (the round's ball is spent after it)
            int[][] rounds = { new[] { 50, 1, 0, -1 }, new[] { 10, 0, 20, -1 }, new[] { 30, 0, 0, 0 }, new[] { 0, 1, 0, 0 }, new[] { 80, 0, 0, -1 } };
            foreach (int[] r in rounds)
            {
                Roll("10", gm.SlotPre, r[0]);
                // Snapshots taken after the roll, so the assertion checks only what the slot round
                // changed.
                int bonus = gm.bonusCount, tickets = Context.tickets, balls = gm.ballCount;
                SlotRound();
                Assert.Equal(new[] { r[1], r[2], r[3] }, new[] { gm.bonusCount - bonus, Context.tickets - tickets, gm.ballCount - balls });
            }
            AssertNoErrors();
        }
    }

    static class Draw
    {
        /// <summary>Seeds Random so that its next Range(0, max) answers value.</summary>
        public static void Next(int max, int value)
        {
            // Tries seeds from 0 upward; value must lie in 0 to max - 1, as Range's upper bound is
            // exclusive, or no seed ever matches and the loop never ends.
            for (int seed = 0; ; seed++)
            {
                Random.seed = seed;
                if (Random.Range(0, max) != value) continue;
                // Reseeds because the check itself used up the matching draw, so the next Range
                // call repeats it.
                Random.seed = seed;
                return;
            }
        }
    }
}
