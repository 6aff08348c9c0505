/*
 * Drives the ShootGallery mini-game end to end. StartGame enters the scene through GameScene,
 * registers the duck, bottle and target prefabs, builds the gun, spawn points, water collider and
 * HUD, then clicks start. Tap sets the rewards an object carries by refilling its "Delete" child,
 * sends OnTap and returns the score change. The tests check per-tap scores, bullets, game time and
 * tickets through rewards, the special event, props, the success dialog and a failed level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class ShootGalleryTests : GameScene
    {
        ShootGalleryGameMain gm;
        GameShootGalleryUI ui;
        GameObject water;

        /// <summary>The ShootGallery scene and its prefabs; the start button starts level 0.</summary>
        void StartGame()
        {
            EnterGame(GameType.Shoot_Gallery, () => GameSceneManager.singleton.EnterClickDuckGame());
            // Each duck prefab gets a "Delete" child, where Tap puts the duck's rewards.
            foreach (string duck in new[] { "Duck_Y", "Duck_R", "Duck_B" }) Node("Delete", Prefab("ShootGallery/" + duck).transform);
            Prefab("ShootGallery/Bottle").AddComponent<Rigidbody>();
            // The target's "Center" child is tapped separately and scores on its own.
            Node("Center", Prefab("ShootGallery/Target").transform);

            gm = Add<ShootGalleryGameMain>("GameMain");
            gm.gun = Node("Gun").transform;
            Node("Smoke", gm.gun);
            gm.bottleSpawn = Node("BottleSpawn").transform;
            gm.bottleSpawn.position = new Vector3(8, -5, 15);
            gm.targetSpawn = Node("TargetSpawn").transform;
            gm.targetSpawn.position = new Vector3(15, 3, 25);
            gm.DuckSpawnPositions = Node("DuckSpawn").transform;
            // Three duck spawn points at x = -5, 0 and 5, all at z = 20.
            for (int i = 1; i <= 3; i++) Node("Sphere_" + i, gm.DuckSpawnPositions).transform.position = new Vector3(i * 5 - 10, 0, 20);
            // A wide collider behind the play area at z = 30; tapping it scores nothing but still
            // spends a bullet.
            water = Add<BoxCollider>("Water").gameObject;
            water.transform.position = new Vector3(0, 0, 30);
            water.transform.localScale = new Vector3(100, 100, 1);
            gm.water = water.transform;

            ui = Hud<GameShootGalleryUI>();
            ui.bulletCountLabel = Add<UILabel>("Bullets", ui.transform);
            ui.pauseTimeLabel = Add<UILabel>("PauseTime", ui.transform);
            ui.startPlayWin = StartWindow(ui.transform, out ui.startPlayBtn);
            Frames(10);
            Click(ui.startPlayBtn);
            Frames(2);
        }

        static ShootGalleryDuckAttribute[] Ducks { get { return GameObject.Find("Ducks").GetComponentsInChildren<ShootGalleryDuckAttribute>(); } }

        static GameObject Duck(DuckType type)
        {
            // Takes the last duck of that type; LINQ's Last throws if none is present.
            return Ducks.Last(d => d.type == type).gameObject;
        }

        /// <summary>Taps the object carrying just the given rewards; returns the score it made.</summary>
        int Tap(GameObject go, params CommonPrefabName[] rewards)
        {
            // Objects with no "Delete" child, such as the water, keep their children, and any
            // rewards given land at the scene root.
            Transform delete = go.transform.Find("Delete");
            if (delete) Utils.DestroyChild(delete);
            foreach (CommonPrefabName r in rewards)
                PoolManager.singleton.CreateEx(GamePrefabLoad.singleton.commonPrefabs[r].pre).transform.parent = delete;
            int score = Data.score;
            gm.gameObject.SendMessage("OnTap", new TapGesture { Selection = go });
            return Data.score - score;
        }

        [Fact]
        public void ShootGalleryShootsDucksBottlesAndTargetsUsesPropsAndEndsOnTimeOrBullets()
        {
            StartGame();
            // Level 0 starts with 20 bullets, 30 s, target 50 and a reward of 20 tickets.
            Assert.Equal(new object[] { 20, 30f, 50, 20 }, new object[] { gm.bulletCount, Data.gameTime, Data.targetScore, Data.rewardTicket });
            Assert.Equal(new[] { DuckType.Black, DuckType.Yellow, DuckType.Orange }, Ducks.Select(d => d.type));

            // Black scores +10, yellow -5, water 0; the three taps take bullets from 20 to 17.
            Assert.Equal(new[] { 10, -5, 0 }, new[] { Tap(Duck(DuckType.Black)), Tap(Duck(DuckType.Yellow)), Tap(water) });
            Frames(1);
            Assert.Equal(new object[] { 17, "X17" }, new object[] { gm.bulletCount, ui.bulletCountLabel.text });

            // Waits up to 9 s for a duck to come back so there is more than one.
            RunUntil(() => Ducks.Length > 1, 9);
            float time = Data.gameTime;
            // The x2 reward doubles the black duck's 10 to 20; AddTime adds 3 s and Ticket lifts
            // tickets to 320.
            Assert.Equal(20, Tap(Duck(DuckType.Black), CommonPrefabName.AddTime, CommonPrefabName.Ticket, CommonPrefabName.BounsX2_good));
            Assert.Equal(new object[] { time + 3, 320, 0f }, new object[] { Data.gameTime, Context.tickets, gm.startSpeed });
            // Seeds Random so the next Range(0, 3) answers 2.
            Draw.Next(3, 2); // the special event at 10 s brings a bottle and a target
            RunUntil(() => GameObject.Find("SpecialEvent").transform.childCount == 2, 3);
            GameObject target = GameObject.Find("SpecialEvent/Target(Clone)");
            Assert.Equal(new[] { 25, 20, 10 }, new[] { Tap(GameObject.Find("SpecialEvent/Bottle(Clone)")), Tap(target.transform.Find("Center").gameObject), Tap(target) });
            // Score 10 - 5 + 20 + 25 + 20 + 10 = 80, and six shots take bullets from 17 to 13
            // after the 566 tap.
            Assert.Equal(new[] { 80, 13, 80, 80 }, new[] { Data.score, gm.bulletCount, Context.cd_highest_score, Context.cd_addup_score });

            Click(ui.prop1Btn);
            Click(ui.prop2Btn);
            // prop1 adds 10 bullets, 13 to 23; prop2 freezes the clock, so 450 frames leave
            // gameTime unchanged.
            Assert.Equal(new[] { 23, 2, 2 }, new[] { gm.bulletCount, Context.cd_bullet, Context.frozentime });
            time = Data.gameTime;
            Frames(450);
            Assert.Equal(time, Data.gameTime);

            RunUntil(() => Shown<SuccessfulUI>(), 30);
            // 80 beats the target of 50, so success pays 20 tickets, 320 to 340.
            Assert.Equal(new[] { 340, 23 }, new[] { Context.tickets, gm.bulletCount });

            Click(TUSingleton<SuccessfulUI>.singleton.nextLevelBtn);
            Frames(50);
            // Level 1 expects a target written as 80 + 80, the level-0 score, with bullets and
            // time reset.
            Assert.Equal(new object[] { 1, 80 + 80, 20, 30f }, new object[] { Data.gameLevel, Data.targetScore, gm.bulletCount, Data.gameTime });
            // Twenty missed shots use every bullet, ending the level in the failed dialog, which
            // pays no tickets.
            for (int i = 0; i < 20; i++) Tap(water);
            RunUntil(() => Shown<FailedUI>(), 1);
            Assert.Equal(340, Context.tickets);
            AssertNoErrors();
        }

        [Fact]
        public void DuckScoresAreMultipliedByTheirReward()
        {
            StartGame();
            // black +10, yellow -5, orange -20; a black duck carries good multipliers, the others bad ones
            Assert.Equal(new[] { 10, -5, -20 }, new[] { Tap(Duck(DuckType.Black)), Tap(Duck(DuckType.Yellow)), Tap(Duck(DuckType.Orange)) });
            RunUntil(() => Ducks.Length == 3, 9);
            // The rewards multiply each base score: 10 × 4, -5 × 2 and -20 × 3.
            Assert.Equal(new[] { 40, -10, -60 }, new[] { Tap(Duck(DuckType.Black), CommonPrefabName.BounsX4_good),
                Tap(Duck(DuckType.Yellow), CommonPrefabName.BounsX2_bad), Tap(Duck(DuckType.Orange), CommonPrefabName.BounsX3_bad) });
            // 10 - 5 - 20 + 40 - 10 - 60 = -45; the highest score reads 25, the peak reached just
            // after the x4 tap.
            Assert.Equal(new[] { -45, 25, -45 }, new[] { Data.score, Context.cd_highest_score, Context.cd_addup_score });
            AssertNoErrors();
        }
    }
}
