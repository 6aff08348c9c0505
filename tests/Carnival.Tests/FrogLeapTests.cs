/*
 * Drives the frog-leap game. StartGame builds the scene and HUD and presses start for level 0.
 * Throw aims with a downward drag and releases the waiting projectile. Throw(kind) drops unwanted
 * kinds into the water until the wanted one waits. Hit clears a target's random pickups, adds
 * chosen ones, throws onto it and returns the score change. The tests cover aiming, flight, points
 * and pickups, the two props, the end of a level, and the spread of projectile and target kinds
 * against the table of points per hit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class FrogLeapTests : GameScene
    {
        FrogLeapGameMain gm;
        GameFrogLeapUI ui;
        GameObject water;

        /// <summary>The FrogLeap scene and its prefabs; the start button starts level 0.</summary>
        void StartGame()
        {
            EnterGame(GameType.Frog_Leap, () => GameSceneManager.singleton.EnterFrogLeapGame());
            foreach (string name in new[] { "Frog", "Duck", "Stone" })
            {
                GameObject m = Prefab("FrogLeap/" + name);
                m.AddComponent<Rigidbody>();
                m.AddComponent<SphereCollider>();
                // Stones get no Animation; frogs and ducks do.
                if (name != "Stone") m.AddComponent<Animation>();
            }
            foreach (string name in new[] { "Lotu_leaf", "Bird_nest", "Ship" })
            {
                GameObject l = Prefab("FrogLeap/" + name);
                // Each target gets Wave and Delete children. Pickups placed under Delete are what
                // a hit on that target collects.
                Node("Wave", l.transform);
                Node("Delete", l.transform);
                l.AddComponent<BoxCollider>();
                l.AddComponent<MeshRenderer>();
            }

            gm = Add<FrogLeapGameMain>("GameMain");
            gm.line = Add<LineRenderer>("Line");
            gm.plane_tsf = Node("Plane").transform;
            gm.plane_tsf.position = new Vector3(0, 2, -6);
            gm.missileInitTsf = Node("MissileInit").transform;
            gm.missileInitTsf.position = gm.plane_tsf.position;
            gm.target_tsf = Node("Target").transform;
            gm.water = Node("Water").transform;
            water = Add<FrogLeapWaterBox>("WaterBox").gameObject;
            // The water box is a trigger. Sending it OnTriggerEnter counts as a miss and brings
            // the next projectile.
            water.AddComponent<BoxCollider>().isTrigger = true;

            ui = Hud<GameFrogLeapUI>();
            ui.powerBar = Add<UISprite>("PowerBar", ui.transform);
            ui.goldHand = Add<UISprite>("GoldHand", ui.transform);
            ui.goldHand.gameObject.AddComponent<TweenAlpha>();
            ui.pauseTimeLabel = Add<UILabel>("PauseTime", ui.transform);
            ui.startPlayWin = StartWindow(ui.transform, out ui.startPlayBtn);
            Frames(10);
            Click(ui.startPlayBtn);
            Frames(20);
        }

        /// <summary>
        /// The waiting projectile is the plane's first child. Once thrown it is gone from there, so
        /// this reads null until the next one waits.
        /// </summary>
        GameObject Missile { get { return gm.plane_tsf.childCount > 0 ? gm.plane_tsf.GetChild(0).gameObject : null; } }

        static FrogLeapLoaderAttribute[] Loaders { get { return GameObject.Find("Loaders").GetComponentsInChildren<FrogLeapLoaderAttribute>(); } }

        void Drag(ContinuousGesturePhase phase, float x = 0, float y = 0)
        {
            gm.gameObject.SendMessage("OnDrag", new DragGesture { Phase = phase, TotalMove = new Vector2(x, y),
                Fingers = new FingerGestures.FingerList(new FingerGestures.Finger()) });
        }

        /// <summary>Aims and throws the waiting projectile; returns it in flight.</summary>
        GameObject Throw()
        {
            GameObject m = Missile;
            Drag(ContinuousGesturePhase.Started);
            // A straight downward drag of 60 is enough to throw; aim does not matter here.
            Drag(ContinuousGesturePhase.Updated, 0, -60);
            Drag(ContinuousGesturePhase.Ended);
            return m;
        }

        static MissileType Kind(GameObject m) { return m.GetComponent<FrogLeapMissileAttribute>().type; }

        /// <summary>Misses into the water until a projectile of the kind waits, then throws it.</summary>
        GameObject Throw(MissileType kind)
        {
            while (Kind(Missile) != kind) water.SendMessage("OnTriggerEnter", Throw().collider);
            // This is reached once the waiting projectile is the wanted kind. Each water miss
            // before it brought a new random one.
            return Throw();
        }

        /// <summary>The nth floating target of the type, waiting for the next waves when there is none.</summary>
        static FrogLeapLoaderAttribute Target(LoaderType type, int nth = 0)
        {
            // Waits up to 30 seconds for enough targets of the type, then one more frame before
            // picking the nth.
            RunUntil(() => Loaders.Count(l => l.type == type) > nth, 30);
            Frames(1);
            return Loaders.Where(l => l.type == type).ElementAt(nth);
        }

        /// <summary>Throws kind onto target carrying just the given pickups; returns the points scored.</summary>
        int Hit(MissileType kind, FrogLeapLoaderAttribute target, params CommonPrefabName[] pickups)
        {
            Transform delete = target.transform.Find("Delete");
            // The children are listed before any is removed. Projectiles already resting on the
            // target are kept so a second hit counts as one.
            foreach (Transform random in Enumerable.Range(0, delete.childCount).Select(delete.GetChild).ToList())
                if (!random.GetComponent<FrogLeapMissileAttribute>()) PoolManager.singleton.DestroyEx(random.gameObject);
            foreach (CommonPrefabName p in pickups)
                PoolManager.singleton.CreateEx(GamePrefabLoad.singleton.commonPrefabs[p].pre).transform.parent = delete;
            int score = Data.score;
            GameObject m = Throw(kind);
            Assert.Equal(kind, Kind(m));
            // The trigger message stands in for the projectile landing on the target.
            target.gameObject.SendMessage("OnTriggerEnter", m.collider);
            Frames(2);
            return Data.score - score;
        }

        [Fact]
        public void FrogLeapAimsThrowsScoresTakesPickupsUsesPropsAndEndsAtTheTarget()
        {
            StartGame();
            // Level 0: 60 seconds, 50 points to reach, a 20-ticket reward and a start speed of 2.
            Assert.Equal(new object[] { 60f, 50, 20, 2f }, new object[] { Data.gameTime, Data.targetScore, Data.rewardTicket, gm.startSpeed });
            FrogLeapLoaderAttribute[] wave = Loaders;
            Assert.Equal(3, wave.Length);
            Assert.All(wave, l => Assert.Equal(2f, l.speed));
            // Three targets at speed 2, spaced 4.5 apart from z = 6, moving in alternating
            // directions.
            Assert.Equal(new[] { 0f, 4.5f, 9f }, wave.Select(l => (float)System.Math.Round(l.transform.position.z - 6, 2)).ToArray());
            Assert.Equal(new[] { 1, -1, 1 }, wave.Select(l => Mathf.RoundToInt(l.transform.right.x)).ToArray());

            GameObject m = Missile;
            Quaternion rest = gm.plane_tsf.rotation;
            Drag(ContinuousGesturePhase.Started);
            Assert.True(gm.line.gameObject.active);
            // Dragging left and down turns the plane and sets power between 0.5 and 1. The bar
            // shows the power from the next frame.
            Drag(ContinuousGesturePhase.Updated, -200, -120);
            Assert.NotEqual(rest, gm.plane_tsf.rotation);
            Assert.InRange(gm.power, 0.5f, 1f);
            Frames(1);
            Assert.Equal(gm.power, ui.powerBar.fillAmount);
            Drag(ContinuousGesturePhase.Ended);
            Rigidbody rb = m.rigidbody;
            // The projectile leaves with gravity, flying forward and to the right, the opposite
            // side from the leftward drag, and the aim line hides.
            Assert.True(!rb.isKinematic && rb.useGravity && rb.velocity.z > 0 && rb.velocity.x > 0);
            Assert.Null(Missile);
            Assert.False(gm.line.gameObject.active);
            water.SendMessage("OnTriggerEnter", m.collider);
            Frames(2);
            Assert.True(Missile && Missile.rigidbody.isKinematic);

            FrogLeapLoaderAttribute ship = Target(LoaderType.Ship);
            // A frog on a ship scores nothing and the ship goes. A stone on the next ship scores
            // 15 and counts one ship.
            Assert.Equal(0, Hit(MissileType.Frog, ship));
            Assert.False(ship.gameObject.active);
            Assert.Equal(15, Hit(MissileType.Stone, Target(LoaderType.Ship)));
            Assert.Equal(1, Context.fl_ships);

            RunUntil(() => Data.gameTime < 55);
            FrogLeapLoaderAttribute leaf = Target(LoaderType.Lotu_leaf);
            float time = Data.gameTime;
            // A frog's 5 on a leaf is tripled to 15. The pickups also pay 20 tickets (320) and add
            // 4 to 5 seconds. The leaf then stops moving, the highest score becomes 30 and
            // startSpeed reads 0.
            Assert.Equal(15, Hit(MissileType.Frog, leaf, CommonPrefabName.AddTime, CommonPrefabName.Ticket, CommonPrefabName.BounsX3_good));
            Assert.Equal(320, Context.tickets);
            Assert.InRange(Data.gameTime, time + 4, time + 5);
            Vector3 at = leaf.transform.position;
            Frames(50);
            Assert.Equal(at, leaf.transform.position);
            Assert.Equal(new object[] { 30, 0f }, new object[] { Context.fl_highest_score, gm.startSpeed });

            FrogLeapLoaderAttribute nest = Target(LoaderType.Bird_nest);
            Click(ui.prop1Btn);
            Assert.Equal(2, Context.fl_goldfinger);
            // With the gold hand on, a duck on a nest scores 20, where the hit table below gives
            // 10.
            Assert.Equal(20, Hit(MissileType.Duck, nest));
            RunUntil(() => !gm.isShowGoldHand, 9);
            Click(ui.prop2Btn);
            Assert.Equal(2, Context.frozentime);
            time = Data.gameTime;
            Frames(450);
            // With time frozen, 450 frames pass and the clock does not move.
            Assert.Equal(time, Data.gameTime);

            RunUntil(() => Shown<SuccessfulUI>(), 60);
            // Reaching the target pays the 20-ticket reward (340) and records 50 as the highest
            // score.
            Assert.Equal(340, Context.tickets);
            Assert.Equal(50, Context.fl_highest_score);

            Click(TUSingleton<SuccessfulUI>.singleton.nextLevelBtn);
            Frames(30);
            // Level 1 asks for 130 points. Left alone, it runs out of time and fails without
            // paying tickets.
            Assert.Equal(new[] { 1, 130 }, new[] { Data.gameLevel, Data.targetScore });
            RunUntil(() => Shown<FailedUI>(), 62);
            Assert.Equal(340, Context.tickets);
            AssertNoErrors();
        }

        [Fact]
        public void ProjectileAndTargetRatiosAndTheHitTable()
        {
            StartGame();
            int[] kinds = new int[3], types = new int[3];
            // A thousand misses sample the projectile kinds, and 333 extra CreateLoaders calls
            // sample the target kinds.
            for (int i = 0; i < 1000; i++)
            {
                kinds[(int)Kind(Missile)]++;
                water.SendMessage("OnTriggerEnter", Missile.collider);
            }
            for (int i = 0; i < 333; i++) gm.gameObject.SendMessage("CreateLoaders");
            Frames(1);
            foreach (FrogLeapLoaderAttribute l in Loaders) types[(int)l.type]++;
            // Level 1 has "40_30" for both: 40 % frogs and leaves, 30 % ducks and nests, the rest stones and ships.
            foreach (int[] counts in new[] { kinds, types })
            {
                // Integer percentages, each allowed 8 points either side of 40, 30 and 30.
                Assert.InRange(counts[0] * 100 / counts.Sum(), 32, 48);
                Assert.InRange(counts[1] * 100 / counts.Sum(), 22, 38);
                Assert.InRange(counts[2] * 100 / counts.Sum(), 22, 38);
            }

            FrogLeapLoaderAttribute leaf = Target(LoaderType.Lotu_leaf), nest = Target(LoaderType.Bird_nest);
            // Each row holds the projectile, the target, the points and whether the target stays
            // with the projectile on it. A matching first hit on a leaf or nest scores 5 or 10 and
            // stays. A second matching hit scores 15 or 25 and the target goes. A stone on a ship
            // scores 15 at once. A mismatched kind scores 0 and removes the target.
            var table = new[] {
                (MissileType.Frog, leaf, 5, true), (MissileType.Duck, nest, 10, true), (MissileType.Stone, Target(LoaderType.Ship), 15, false),
                (MissileType.Frog, leaf, 15, false), (MissileType.Duck, nest, 25, false),
                (MissileType.Duck, Target(LoaderType.Lotu_leaf, 1), 0, false), (MissileType.Stone, Target(LoaderType.Bird_nest, 1), 0, false), (MissileType.Frog, Target(LoaderType.Ship, 1), 0, false) };
            foreach (var (kind, target, points, waits) in table)
            {
                Assert.Equal(points, Hit(kind, target));
                Assert.Equal(waits, target.gameObject.active);
                if (waits) Assert.NotNull(target.GetComponentInChildren<FrogLeapMissileAttribute>());
            }
            // 5 + 10 + 15 + 15 + 25 = 70 points, and one ship.
            Assert.Equal(new[] { 70, 1 }, new[] { Data.score, Context.fl_ships });
            // A multiplier taken on a leaf's second hit multiplies that hit's 15.
            leaf = Target(LoaderType.Lotu_leaf);
            Assert.Equal(5, Hit(MissileType.Frog, leaf));
            Assert.Equal(30, Hit(MissileType.Frog, leaf, CommonPrefabName.BounsX2_good));
            AssertNoErrors();
        }
    }
}
