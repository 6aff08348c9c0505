/*
 * Drives the Going Nuts minigame through the scene helpers of GameScene. StartGame builds the
 * objects that the game main and HUD reference, then clicks start. Nut, Catch and Move then find
 * falling fruit, send them into the basket trigger, and drag the camera. Catch and Move return
 * deltas (points scored, distance the basket moved), so each fact can assert one step at a time.
 * The helpers share gm, ui and box, so StartGame must run first in every fact. The first fact
 * plays through whole rounds, and the second checks how a set of three, four or five of a kind
 * scores.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class GoingNutsTests : GameScene
    {
        GoingNutsGameMain gm;
        GameGoingNutsUI ui;
        /// <summary>
        /// The basket's trigger collider, made in StartGame; Catch passes it to each fruit's
        /// OnTriggerEnter as if the fruit had fallen into the basket.
        /// </summary>
        Collider box;

        /// <summary>The GoingNuts scene and its prefabs; the start button starts level 0.</summary>
        void StartGame()
        {
            EnterGame(GameType.Going_Nuts, () => GameSceneManager.singleton.EnterGoingNutGame());
            // The cloud prefab is given a MeshRenderer because the cloud check later reads the
            // main texture offset of its material.
            Add<GoingNutsCloudMove>("Cloud", Prefab("GoingNuts/Cloud").transform).gameObject.AddComponent<MeshRenderer>();
            // Registers twelve fruit prefabs, apple_1 through berry_3, one for each kind and
            // count, plus one for each special type; Fruit adds the Rigidbody and SphereCollider
            // each one needs.
            foreach (string nut in new[] { "apple", "lemon", "banana", "berry" })
                for (int n = 1; n <= 3; n++) Fruit(nut + "_" + n);
            foreach (NutType special in new[] { NutType.bomb, NutType.badFruit, NutType.questionBox, NutType.papaya })
                Fruit(special.ToString());

            // The basket hangs under the main camera, so a sideways drag that turns the camera
            // also carries the basket; Move measures exactly that.
            Transform basket = Node("Basket", Camera.main.transform).transform;
            basket.localPosition = new Vector3(0, -2, 6);
            Node("Effects", basket);
            // The trigger box sits under the basket, so its world position is the one Move
            // compares before and after a drag.
            box = Add<BoxCollider>("Box", basket);
            box.isTrigger = true;

            gm = Add<GoingNutsGameMain>("GameMain");
            gm.curFruit = new FruitData();
            gm.treeTsf = Node("Tree").transform;
            gm.treeTsf.position = new Vector3(0, 0, 10);
            gm.cloudParent = Node("Clouds").transform;
            gm.spawnPos = Node("Spawn").transform;
            // Twelve spawn points in a 4 by 3 grid at height 25, named "i_j".
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 3; j++) Node(i + "_" + j, gm.spawnPos).transform.position = new Vector3(i, 25, j);

            ui = Hud<GameGoingNutsUI>();
            ui.curFruit = Node("CurFruit", ui.transform).transform;
            // Five icons make up the row of caught fruit; the set test reads Icon0's sprite to see
            // which fruit leads the row.
            for (int i = 0; i < 5; i++) Add<UISprite>("Icon" + i, ui.curFruit);
            ui.blood = Node("Blood", ui.transform).transform;
            // Three heart icons, one for each of the three starting hearts; losing one turns Icon2
            // to its shadow sprite.
            for (int i = 0; i < 3; i++) Add<UISprite>("Icon" + i, ui.blood);
            ui.tip = Add<UISprite>("Tip", ui.transform).transform;
            ui.warn = Add<UISprite>("Warn", ui.transform);
            ui.startPlayWin = StartWindow(ui.transform, out ui.startPlayBtn);
            Frames(10);
            Click(ui.startPlayBtn);
            Frames(2);
        }

        static void Fruit(string name)
        {
            GameObject f = Prefab("GoingNuts/Fruit/" + name);
            f.AddComponent<Rigidbody>();
            f.AddComponent<SphereCollider>();
        }

        /// <summary>
        /// Finds every nut attribute under the object named "Fruits", so each read is a fresh list
        /// of fruit now in play; it throws if no active object of that name exists.
        /// </summary>
        static GoingNutsNutAttribute[] Falling { get { return GameObject.Find("Fruits").GetComponentsInChildren<GoingNutsNutAttribute>(); } }

        /// <summary>A falling fruit of the type (and count, when given), waiting for the trees to drop one.</summary>
        static GoingNutsNutAttribute Nut(NutType type, int num = 0)
        {
            // A num of 0 matches any count of the type.
            Func<GoingNutsNutAttribute, bool> match = n => n.type == type && (num == 0 || n.num == num);
            // Waits, up to RunUntil's limit of 60, until the trees drop a matching fruit, and runs
            // one more frame before picking it.
            RunUntil(() => Falling.Any(match), 60);
            Frames(1);
            return Falling.First(match);
        }

        /// <summary>Lands the fruit in the basket; returns the points scored.</summary>
        int Catch(GoingNutsNutAttribute nut)
        {
            // Snapshots the score so the return value is only this catch's points, e.g. 100 for
            // the apple that completes the set of three.
            int score = Data.score;
            // Delivers the basket's collider as the trigger contact; the fruit must then be
            // deactivated, and one frame later the score has been updated.
            nut.gameObject.SendMessage("OnTriggerEnter", box);
            Assert.False(nut.gameObject.active);
            Frames(1);
            return Data.score - score;
        }

        int Catch(NutType type, int num = 0) { return Catch(Nut(type, num)); }

        void Drag(ContinuousGesturePhase phase, float x = 0)
        {
            // Sends a one-finger DragGesture with a horizontal-only TotalMove to the game main,
            // the same path a real sideways swipe takes.
            gm.gameObject.SendMessage("OnDrag", new DragGesture { Phase = phase, TotalMove = new Vector2(x, 0),
                Fingers = new FingerGestures.FingerList(new FingerGestures.Finger()) });
        }

        /// <summary>Drags sideways; returns how far the camera, and the basket on it, moved.</summary>
        float Move()
        {
            Vector3 at = box.transform.position;
            // A full Started, Updated by 300, Ended sequence; the distance comes back 0 while the
            // basket is stunned by a bad fruit.
            Drag(ContinuousGesturePhase.Started);
            Drag(ContinuousGesturePhase.Updated, 300);
            Drag(ContinuousGesturePhase.Ended);
            return Vector3.Distance(at, box.transform.position);
        }

        [Fact]
        public void GoingNutsMovesTheBasketCatchesSetsSpecialsCloudsPropsAndEnds()
        {
            StartGame();
            // Level 0 starts with 60 seconds, 3 hearts, a target of 300 points and a reward of 20
            // tickets.
            Assert.Equal(new object[] { 60f, 3, 300, 20 }, new object[] { Data.gameTime, gm.curBlood, Data.targetScore, Data.rewardTicket });
            // Level 0 drops only apples, lemons and bananas, so the berry prefabs go unused here.
            Assert.Equal(new[] { NutType.apple, NutType.lemon, NutType.banana }, gm.nowLevelNuts);
            Assert.All(ui.blood.GetComponentsInChildren<UISprite>(), s => Assert.Equal("Nuts_heart2", s.spriteName));
            Assert.True(Move() > 0.01f);

            // The first cloud appears when the clock reads exactly 40, 20 seconds into the round,
            // and its texture then scrolls.
            RunUntil(() => gm.cloudParent.childCount > 0, 30);
            Assert.Equal(40f, Data.gameTime);
            Frames(10);
            Assert.True(gm.cloudParent.GetComponentInChildren<MeshRenderer>().material.mainTextureOffset.x > 0);

            // A lone apple scores nothing and becomes the current fruit; the next apple completes
            // a set of three for 100 and clears it.
            Assert.Equal(0, Catch(NutType.apple, 1));
            Assert.Equal(new object[] { NutType.apple, 1 }, new object[] { gm.curFruit.m_type, gm.curFruit.m_num });
            Assert.Equal(100, Catch(NutType.apple, 2));
            Assert.Equal(NutType.none, gm.curFruit.m_type);
            // A lemon becomes current, then a banana breaks the set: no points, current goes to
            // none, and hearts drop from 3 to 2, dimming the third heart icon.
            Assert.Equal(0, Catch(NutType.lemon, 1));
            Assert.Equal(0, Catch(NutType.banana));
            Assert.Equal(new object[] { NutType.none, 2 }, new object[] { gm.curFruit.m_type, gm.curBlood });
            Assert.Equal("Nuts_heart2shadow", ui.blood.Find("Icon2").GetComponent<UISprite>().spriteName);

            // A bomb costs a heart without points; prop 1 then brings hearts back to 2, and
            // Context.gn_2score reads 2.
            Assert.Equal(0, Catch(NutType.bomb));
            Assert.Equal(1, gm.curBlood);
            Click(ui.prop1Btn);
            Assert.Equal(new[] { 2, 2 }, new[] { gm.curBlood, Context.gn_2score });

            // A bad fruit stops the basket from moving; after 160 frames dragging works again.
            Catch(NutType.badFruit);
            Assert.Equal(0f, Move());
            Frames(160);
            Assert.True(Move() > 0.01f);

            // The question box becomes a single fruit of one of the level's kinds, count 1.
            Assert.Equal(0, Catch(NutType.questionBox));
            Assert.Contains(gm.curFruit.m_type, gm.nowLevelNuts);
            Assert.Equal(1, gm.curFruit.m_num);
            GoingNutsNutAttribute papaya = Nut(NutType.papaya);
            string set = gm.curFruit.m_type.ToString();
            // With none of its type falling, the papaya forces the set to three.
            foreach (GoingNutsNutAttribute n in Falling.Where(n => n.type == gm.curFruit.m_type)) PoolManager.singleton.DestroyEx(n.gameObject);
            // The papaya's points follow the count of its type still falling: under 2 gives 100,
            // else 100 plus 50 each beyond 2, so 4 falling gives 200.
            int falling = gm.CountFallingFruit(gm.curFruit.m_type);
            // After the set's own fruit have been destroyed the count here is normally 0, so the
            // papaya scores 100.
            Assert.Equal(falling < 2 ? 100 : 100 + (falling - 2) * 50, Catch(papaya));
            Frames(60); // the set forced to three pulses and its row clears
            Assert.DoesNotContain(ui.curFruit.GetComponentsInChildren<UISprite>(), s => s.spriteName == set);

            // Prop 2 freezes the clock: Context.frozentime reads 2, and gameTime is unchanged
            // after 450 frames.
            Click(ui.prop2Btn);
            Assert.Equal(2, Context.frozentime);
            float time = Data.gameTime;
            Frames(450);
            Assert.Equal(time, Data.gameTime);

            while (Data.score < Data.targetScore) Catch(NutType.banana, 3);
            int score = Data.score;
            // Winning adds the 20-ticket reward to the 300 tickets held, making 320, and the
            // round's score becomes both the highest and the summed score.
            RunUntil(() => Shown<SuccessfulUI>(), 60);
            Assert.Equal(320, Context.tickets);
            Assert.Equal(new[] { score, score }, new[] { Context.gn_highest_score, Context.gn_addup_score });

            // Level 1 keeps the score, so its target is 500 plus that score, and hearts are back
            // to 3.
            Click(TUSingleton<SuccessfulUI>.singleton.nextLevelBtn);
            Frames(30);
            Assert.Equal(new[] { 1, 500 + score, 3 }, new[] { Data.gameLevel, Data.targetScore, gm.curBlood });
            // With nothing caught, level 1 fails when its clock runs out, and no tickets are paid.
            RunUntil(() => Shown<FailedUI>(), 62);
            Assert.Equal(320, Context.tickets);

            // Restart goes back to level 0 with score 0; three bombs then fail the round while
            // time is still left.
            Click(TUSingleton<FailedUI>.singleton.restartBtn);
            Frames(30);
            Assert.Equal(new[] { 0, 0, 3 }, new[] { Data.gameLevel, Data.score, gm.curBlood });
            for (int i = 0; i < 3; i++) Catch(NutType.bomb);
            Frames(5);
            Assert.True(Shown<FailedUI>() && Data.gameTime > 0);

            // A freeze used and then abandoned through pause and restart must not stop the new
            // round's clock, which has run more than a second after 120 frames.
            Click(TUSingleton<FailedUI>.singleton.restartBtn);
            Frames(30);
            Click(ui.prop2Btn);
            Click(ui.pauseBtn);
            Frames(15);
            Click(TUSingleton<PauseUI>.singleton.restartBtn);
            Frames(120); // the freeze used in the round left behind does not hold the new round's clock
            Assert.True(Data.gameTime < Data.gameTimeMax - 1);
            AssertNoErrors();
        }

        /// <summary>Catches apples of these counts in turn; returns the last catch's points and the tip shown.</summary>
        object[] Set(params int[] nums)
        {
            // Keeps only the last catch's points, so each call reports what the final fruit of a
            // set earned.
            int points = 0;
            foreach (int n in nums) points = Catch(NutType.apple, n);
            return new object[] { points, ui.tip.GetComponent<UISprite>().spriteName, gm.curFruit.m_type };
        }

        [Fact]
        public void ASetOfThreeFourOrFiveOfAKindScoresAHundredAndFiftyAFruitMore()
        {
            StartGame();
            // Three apples (1+2) score 100 with the good tip, four (2+2) score 150, and five (2+3)
            // score 200; each set clears the current fruit.
            Assert.Equal(new object[] { 100, "Nuts_good", NutType.none }, Set(1, 2));
            Assert.Equal(new object[] { 150, "Nuts_excellent", NutType.none }, Set(2, 2));
            Assert.Equal(new object[] { 200, "prefact", NutType.none }, Set(2, 3));
            // The three sets add up to 100 + 150 + 200 = 450 in both the score and the summed
            // score, and no heart was lost.
            Assert.Equal(new[] { 450, 450, 3 }, new[] { Data.score, Context.gn_addup_score, gm.curBlood });

            // A lone apple caught while the last set still pulses is kept; apples 2 and lemon 1
            // then follow, and after the set clears the lemon leads the row at Icon0.
            Catch(NutType.apple, 1); // a fruit caught while the set still pulses stays in the row
            GoingNutsNutAttribute two = Nut(NutType.apple, 2), lemon = Nut(NutType.lemon, 1);
            Catch(two);
            Catch(lemon);
            Frames(120);
            Assert.Equal("lemon", ui.curFruit.Find("Icon0").GetComponent<UISprite>().spriteName);
            AssertNoErrors();
        }
    }
}
