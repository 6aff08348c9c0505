/*
 * Runs the Basketball game in a scene built by hand, throws balls by sending swipe messages, and
 * scores or lands them by sending trigger and collision messages to the hoop and floor. Each test
 * calls StartGame first, which fills the gm, ui, hoop and floor fields the helpers use. Waiting
 * reads the ball parked under BallInit. Score chains a swipe, a hoop trigger and a floor landing.
 * The tests check score, props, the freeze timer, level switching with its moving hoops and
 * targets, and what restarts reset.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class BasketballTests : GameScene
    {
        BasketballGameMain gm;
        GameBasketballUI ui;
        /// <summary>
        /// This is the scoring check a ball is sent into. HoopScores counts only checks that are
        /// not entrances.
        /// </summary>
        BasketballCheck hoop;
        BasketballFloorCheck floor;

        /// <summary>The Basketball scene and its prefabs; the HUD's Start starts level 0.</summary>
        void StartGame()
        {
            EnterGame(GameType.Basketball, () => GameSceneManager.singleton.EnterBasketballMachineGame());
            GameObject ball = Prefab("Basketball/Basketball");
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<SphereCollider>();
            ball.AddComponent<MeshRenderer>();
            GameObject piece = Prefab("Basketball/Ballshake");
            Add<ParticleSystem>("Fire", piece.transform);
            piece.AddComponent<Rigidbody>();
            piece.AddComponent<CapsuleCollider>();

            Add<BasketballFrameOrbit>("FrameOrbit");
            Transform frame = Node("Frame", Node("Frames").transform).transform;
            Transform board = Add<BasketballFrameCheck>("Ball_Backboard", frame).transform;
            Transform check = Node("Check", board).transform;
            Add<BasketballCheck>("BoxTop", check);
            hoop = Add<BasketballCheck>("BoxBottom", check);
            hoop.isEntrance = false;
            Transform digits = Node("Count8", Node("Ball_Backboard_b", frame).transform).transform;
            for (int i = 1; i <= 7; i++) Node("Count_0" + i, digits);
            // The frame starts at 0,3,8. On level 1 the frame circles around a point one unit to
            // its left.
            frame.localPosition = new Vector3(0, 3, 8);

            gm = Add<BasketballGameMain>("GameMain");
            gm.frame_tsf = frame;
            gm.frame_board_tsf = board;
            gm.ballInit_trs = Node("BallInit").transform;
            gm.target_tsf = Node("Target").transform;
            floor = Add<BasketballFloorCheck>("Floor");
            ui = Hud<GameBasketballUI>();
            ui.lastBallSprite = Add<UISprite>("LastBall", ui.transform);
            Frames(10);
        }

        /// <summary>
        /// This is null when no ball waits under BallInit.
        /// </summary>
        Rigidbody Waiting { get { return gm.ballInit_trs.childCount > 0 ? gm.ballInit_trs.GetChild(0).rigidbody : null; } }

        void Swipe(float up = 400)
        {
            // The default is an upward swipe of 400 over 0.2 seconds. A negative value swipes
            // downward.
            gm.gameObject.SendMessage("OnSwipe", new SwipeGesture { Move = new Vector2(0, up), ElapsedTime = 0.2f });
        }

        /// <summary>Throws the waiting ball into the hoop; it lands, and the next ball waits.</summary>
        Rigidbody Score()
        {
            Rigidbody ball = Waiting;
            Swipe();
            Frames(10);
            hoop.gameObject.SendMessage("OnTriggerEnter", ball.collider);
            floor.gameObject.SendMessage("OnCollisionEnter", new Collision(ball.gameObject));
            // Twenty frames after the landing give the next ball time to wait.
            Frames(20);
            return ball;
        }

        [Fact]
        public void BasketballThrowsScoresFreezesAndWinsWithTheBonusBall()
        {
            StartGame();
            // These are the level 0 settings: 30 seconds, a target of 10, a reward of 20 tickets
            // and 2 points per basket.
            Assert.Equal(new object[] { 30f, 10, 20, 2 }, new object[] { Data.gameTime, Data.targetScore, Data.rewardTicket, hoop.curScore });
            Assert.True(hoop.gameObject.active);

            Rigidbody ball = Waiting;
            Swipe(-400);
            // A downward swipe does not throw. The ball stays kinematic until an upward swipe
            // sends it up and forward.
            Assert.True(ball.isKinematic);
            Swipe();
            Assert.True(!ball.isKinematic && ball.useGravity && ball.velocity.y > 0 && ball.velocity.z > 0);
            Frames(30);
            // Thirty frames after the throw a new ball waits, while the thrown ball can still
            // enter the hoop and score.
            Assert.NotSame(ball, Waiting);
            hoop.gameObject.SendMessage("OnTriggerEnter", ball.collider);
            Assert.Equal(2, Data.score);
            Assert.Equal(new[] { 2, 2 }, new[] { Context.bm_highest_score, Context.bm_addup_score });

            Click(ui.prop1Btn);
            Assert.Equal(2, Context.bm_bouquet);
            Score();
            // After the first prop each basket counts 4: 2 + 4 = 6.
            Assert.Equal(6, Data.score);

            Click(ui.prop2Btn);
            Assert.Equal(2, Context.frozentime);
            float time = Data.gameTime;
            Frames(450);
            // The second prop stops the clock for at least 450 frames. It restarts within 2 more,
            // and the basket still counts 4: 6 + 4 = 10.
            Assert.Equal(time, Data.gameTime);
            RunUntil(() => Data.gameTime < time, 2);
            Score();
            Assert.Equal(10, Data.score);

            RunUntil(() => Data.gameTime <= 0, 30);
            Frames(2);
            // With the score at the target when time ends, the level reward is paid: 300 + 20 =
            // 320.
            Assert.Equal(320, Context.tickets);
            RunUntil(() => Waiting && Waiting.GetComponent<BasketballAttribute>().isBounusBall, 5);
            Score();
            // The bonus ball then offered counts 10 points: 10 + 10 = 20.
            Assert.Equal(20, Data.score);
            RunUntil(() => Shown<SuccessfulUI>(), 5);
            Assert.Equal(new[] { 20, 20 }, new[] { Context.bm_highest_score, Context.bm_addup_score });
            AssertNoErrors();
        }
    
        static int[] HoopScores()
        {
            return GameObject.Find("Frames").GetComponentsInChildren<BasketballCheck>().Where(c => !c.isEntrance).Select(c => c.curScore).ToArray();
        }

        [Fact]
        public void NextLevelWrapsTheTargetAddsTheCarriedScoreAndShortOfItTheLevelFails()
        {
            StartGame();
            Data.score = 7;
            SuccessfulUI win = TUSingleton<SuccessfulUI>.singleton;
            Click(win.nextLevelBtn);
            Frames(50);
            // The carried score of 7 is added to the target. Level 1's target is 22, so 15 + 7.
            // After wrapping, level 0's target is 10 + 7 = 17.
            Assert.Equal(new[] { 1, 22 }, new[] { Data.gameLevel, Data.targetScore });
            // Level 1 has two hoops worth 1 and 3. Level 0 has one hoop worth 2.
            Assert.Equal(new[] { 1, 3 }, HoopScores());
            Transform digit = gm.frame_tsf.Find("Ball_Backboard_b/Count8");
            // The count digits shift to x −0.67 on level 1 and return to 0 on level 0.
            Assert.Equal(-0.67f, digit.localPosition.x, 3);
            Frames(400); // both hoops circle round their own places
            Assert.InRange(Vector3.Distance(gm.frame_tsf.localPosition, new Vector3(-1, 3, 8)), 1.9f, 2.01f);
            Click(win.nextLevelBtn);
            Frames(50);
            Assert.Equal(new[] { 0, 17 }, new[] { Data.gameLevel, Data.targetScore });
            Assert.Equal(new[] { 2 }, HoopScores());
            Assert.Equal(0f, digit.localPosition.x, 3);
            Assert.Equal(30f, Data.gameTime);

            RunUntil(() => Shown<FailedUI>(), 32);
            Assert.False(Data.canPlay);
            // Falling short of the target ends the level in failure, and no tickets are paid.
            Assert.Equal(300, Context.tickets);

            Click(TUSingleton<FailedUI>.singleton.restartBtn);
            Frames(50);
            Data.score = Data.targetScore;
            RunUntil(() => gm.hasGetResult, 32);
            Click(ui.pauseBtn); // during the last-ball banner of the won level
            Frames(15);
            Click(TUSingleton<PauseUI>.singleton.restartBtn);
            Frames(200);
            // Restarting during the won level's last-ball banner must clear both the last-ball
            // state and the bonus ball.
            Assert.False(gm.isLastBall || Waiting.GetComponent<BasketballAttribute>().isBounusBall);

            Click(ui.prop2Btn); // a freeze left by a restart does not end the next one
            Frames(250);
            Click(ui.pauseBtn);
            Frames(15);
            Click(TUSingleton<PauseUI>.singleton.restartBtn);
            Frames(100);
            Click(ui.prop2Btn);
            Frames(200);
            Assert.True(Data.isShowfrozenTime);

            Rigidbody landed = Waiting; // a ball that lands just before a restart scores when reused
            Swipe();
            Frames(30);
            floor.gameObject.SendMessage("OnCollisionEnter", new Collision(landed.gameObject));
            Click(ui.pauseBtn);
            Frames(15);
            Click(TUSingleton<PauseUI>.singleton.restartBtn);
            Frames(200);
            Assert.Same(landed, Waiting);
            Score();
            // The reused ball scores the normal 2 points for level 0.
            Assert.Equal(2, Data.score);
            AssertNoErrors();
        }
    }
}
