using System.Linq;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class BalloonDartsTests : GameScene
    {
        BalloonDartsGameMain gm;
        GameBalloonDartsUI ui;
        static GameBaseData Data { get { return GameBaseData.singleton; } }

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
            gm.dartSpawn.position = new Vector3(0, -3, -2);
            gm.platformSpawn = Node("PlatformSpawn").transform;
            Node("Pos1", gm.platformSpawn).transform.position = new Vector3(-1.5f, 1, 6);
            Node("Pos2", gm.platformSpawn).transform.position = new Vector3(1.5f, 1, 6);
            gm.specialBalloonSpawn = Node("SpecialSpawn").transform;
            gm.target = Node("Target").transform;

            ui = Hud<GameBalloonDartsUI>();
            ui.dartCountLabel = Add<UILabel>("Darts", ui.transform);
            ui.startPlayWin = Node("StartWin", ui.transform).transform;
            Add<UILabel>("Name", Node("Title", Node("Window", ui.startPlayWin).transform).transform);
            ui.startPlayBtn = Add<UIButton>("Start", ui.startPlayWin);
            Frames(10);
            Click(ui.startPlayBtn);
            Frames(2);
        }

        static Transform Darts { get { return GameObject.Find("Darts").transform; } }

        static BalloonDartsBalloonAttribute Balloon(BalloonType type)
        {
            return GameObject.Find("Platforms").GetComponentsInChildren<BalloonDartsBalloonAttribute>()
                .First(b => b.type == type && b.transform.localScale == Vector3.one);
        }

        static void Drag(GameObject main, ContinuousGesturePhase phase, float x = 360, float y = 300)
        {
            main.SendMessage("OnDrag", new DragGesture { Phase = phase, Position = new Vector2(x, y),
                Fingers = new FingerGestures.FingerList(new FingerGestures.Finger()) });
        }

        /// <summary>Aims and throws the waiting dart; it pops hit (if any), then sticks in the
        /// board; returns once the next dart waits.</summary>
        GameObject Throw(BalloonDartsBalloonAttribute hit = null)
        {
            GameObject dart = Darts.GetChild(Darts.childCount - 1).gameObject;
            Drag(gm.gameObject, ContinuousGesturePhase.Started);
            Drag(gm.gameObject, ContinuousGesturePhase.Updated);
            Drag(gm.gameObject, ContinuousGesturePhase.Ended);
            Frames(12);
            if (hit) dart.SendMessage("OnTriggerEnter", hit.collider);
            dart.SendMessage("OnCollisionEnter", new Collision(Node("Duckboard_01")));
            Frames(20);
            return dart;
        }

        [Fact]
        public void BalloonDartsAimsThrowsScoresUsesPropsAndEndsAtTheTarget()
        {
            StartGame();
            Assert.Equal(new object[] { 30f, 10, 10, 20 }, new object[] { Data.gameTime, gm.dartCount, Data.targetScore, Data.rewardTicket });
            Assert.Equal(7, GameObject.Find("Platforms").GetComponentsInChildren<BalloonDartsBalloonAttribute>().Length);

            GameObject dart = Darts.GetChild(0).gameObject;
            Drag(gm.gameObject, ContinuousGesturePhase.Started);
            Assert.False(dart.active);
            Vector3 aim = gm.sight.transform.position;
            Drag(gm.gameObject, ContinuousGesturePhase.Updated, 500, 700);
            Assert.NotEqual(aim, gm.sight.transform.position);
            Drag(gm.gameObject, ContinuousGesturePhase.Ended);
            Frames(12);
            Assert.True(dart.active && !dart.rigidbody.isKinematic && dart.rigidbody.velocity.z > 0);
            Assert.False(Data.canPlay);

            Frames(300);
            BalloonDartsBalloonAttribute red = Balloon(BalloonType.red);
            foreach (CommonPrefabName reward in new[] { CommonPrefabName.AddTime, CommonPrefabName.Ticket, CommonPrefabName.BounsX3_good })
                PoolManager.singleton.CreateEx(GamePrefabLoad.singleton.commonPrefabs[reward].pre).transform.parent = red.transform.Find("Delete");
            float time = Data.gameTime;
            Throw(red);
            Assert.Equal(9, Data.score);
            Assert.Equal(310, Context.tickets);
            Assert.InRange(Data.gameTime, time + 4, time + 5);
            Assert.False(red.gameObject.active);
            Assert.Equal(9, gm.dartCount);
            Assert.Equal(new[] { 9, 9 }, new[] { Context.bd_highest_score, Context.bd_addup_score });

            Click(ui.prop1Btn);
            Assert.Equal(new[] { 12, 2 }, new[] { gm.dartCount, Context.bd_1dart });
            Click(ui.prop2Btn);
            Assert.Equal(2, Context.bd_4dart);
            Throw(Balloon(BalloonType.yellow));
            Assert.Equal(11, gm.dartCount);
            Assert.Equal(11, Data.score);

            RunUntil(() => Shown<SuccessfulUI>(), 40);
            Assert.Equal(330, Context.tickets);
            Assert.Equal(new[] { 11, 11 }, new[] { Context.bd_highest_score, Context.bd_addup_score });
            AssertNoErrors();
        }
    }
}
