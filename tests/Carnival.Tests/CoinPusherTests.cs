/*
 * Drives the coin pusher through a hand-built scene. StartGame gives the prefabs physics parts,
 * wires CoinPusherGameMain and its HUD, and runs ten frames so the game's start-up can act. The
 * other helpers stand in for input and physics by sending the messages the game listens for:
 * OnTap, OnTriggerEnter and OnCollisionEnter. ComeBack restarts the process with a stored coin
 * count and last-play time, which drives the offline-coin dialog. The tests cover the first
 * layout, dropping coins, pay by coin type, levels, props, saving and restoring the table on
 * leaving, and the CollectionContainer's own save file.
 */
using System;
using System.Linq;
using jalriNor.Excel;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class CoinPusherTests : GameScene
    {
        CoinPusherGameMain gm;
        GameCoinPusherUI ui;

        /// <summary>The CoinPusher scene and its prefabs; GameMain's Start lays out the coins or
        /// offers the offline coins.</summary>
        void StartGame()
        {
            EnterGame(GameType.Coin_Pusher, () => GameSceneManager.singleton.EnterCoinPusherGame());
            // The prefabs get the bodies and colliders the game's coins and toys need before any
            // are created from them.
            foreach (string name in new[] { "Coin", "Coin_big", "Coin_casino2", "Coin_casino3", "Coin_casino4", "Coin_diamond", "Coin_question", "Bear", "Cat", "Pig" })
            {
                GameObject coin = Prefab("CoinPusher/" + name);
                coin.AddComponent<Rigidbody>();
                coin.AddComponent<MeshCollider>();
                coin.AddComponent<BoxCollider>();
            }
            Node("NormalCoinSpawnPosition").transform.position = new Vector3(0, 3, 4);
            Transform init = Node("InitPos").transform;
            // The receiver is evaluated before the right side, so each position uses a child count
            // that already includes the node just made. This spaces the five nodes one unit apart
            // along x.
            foreach (string pos in new[] { "QuestionPos", "DiamondPos", "Casino3Pos", "Casino4Pos", "ToyPos" })
                Node(pos, init).transform.position = new Vector3(init.childCount - 3, 0.06f, 1);

            GameObject main = Node("GameMain");
            // The object is kept inactive while CoinPusherGameMain is added and its transforms are
            // set, then reactivated. This way the component's Awake and Start see the wired fields
            // rather than nulls.
            main.SetActiveRecursively(false);
            gm = main.AddComponent<CoinPusherGameMain>();
            gm.pusher = Node("Pusher").transform;
            gm.pusher.gameObject.layer = LayerMask.NameToLayer("Pusher");
            gm.warnning = Node("Warnning").transform;
            gm.wall = Node("Wall").transform;
            gm.floorBox = Node("Floor").transform;
            gm.lightGo = Node("Light");
            main.SetActiveRecursively(true);
            Add<CoinPusherCollectionScore>("Collector");

            ui = Hud<GameCoinPusherUI>();
            Transform t = ui.transform;
            ui.continueCoinParent = Node("ContinueCoins", t).transform;
            for (int i = 0; i < 6; i++) Add<UISprite>("Coin" + i, ui.continueCoinParent);
            ui.userCoinLabel = Add<UILabel>("UserCoin", t);
            ui.userCoinRecoverTimeLabel = Add<UILabel>("RecoverTime", t);
            ui.level = Add<UILabel>("UserLevel", t);
            ui.levelProgressBar = Add<UISprite>("LevelBar", t);
            ui.right_effect = Add<UISprite>("Right", t);
            ui.left_effect = Add<UISprite>("Left", t);
            ui.doll_effect = Add<UISprite>("Doll", t);
            ui.levelUp_effect = Add<UISprite>("LevelUp", t);
            ui.offlineDialog = Node("Offline", t);
            // The offline dialog and the no-coin window start hidden. The tests read their active
            // flags to see whether the game opened them.
            ui.offlineDialog.SetActiveRecursively(false);
            ui.titleLabel = Add<UILabel>("Title", ui.offlineDialog.transform);
            ui.title1Label = Add<UILabel>("Title1", ui.offlineDialog.transform);
            ui.continueBtn = Add<UIButton>("Continue", ui.offlineDialog.transform);
            ui.noCoin = Node("NoCoin", t).transform;
            Transform window = Node("Windows", ui.noCoin).transform;
            Add<UILabel>("Title1", window);
            ui.noCoinDescribe = Add<UILabel>("Describe", window);
            ui.noCoinBuyBtn = Add<UIButton>("Buy", window);
            Add<UILabel>("Label", ui.noCoinBuyBtn.transform);
            ui.noCoincloseBtn = Add<UIButton>("Close", window);
            ui.noCoin.gameObject.SetActiveRecursively(false);
            // These frames let the game's start-up run. On a first visit it lays out the table; on
            // a later one it opens the offline dialog instead.
            Frames(10);
        }

        static Transform Coins { get { return GameObject.Find("Coins").transform; } }
        static int Count(string parent) { return GameObject.Find(parent).transform.childCount; }

        void Tap()
        {
            // The gesture selects the pusher, which the tests use to ask for a coin drop.
            gm.gameObject.SendMessage("OnTap", new TapGesture { Position = new Vector2(360, 640), Selection = gm.pusher.gameObject });
        }

        /// <summary>Sends the coin into the collector, as the physics would.</summary>
        void Collect(GameObject coin)
        {
            GameObject.Find("Collector").SendMessage("OnTriggerEnter", coin.collider);
        }

        static GameObject Special(CoinType type)
        {
            return GameObject.Find("SpecialCoins").GetComponentsInChildren<CoinPusherCoinAttribute>().First(c => c.type == type).gameObject;
        }

        /// <summary>A coin of the given prefab and type on the table, as the game makes them.</summary>
        static GameObject Coin(string prefab, CoinType type)
        {
            // The coin is made through the pool like the game's own coins, with only the type set
            // on a fresh attribute, so Collect pays it by that type.
            GameObject go = PoolManager.singleton.CreateEx((GameObject)Resources.Load("CoinPusher/" + prefab, typeof(GameObject)));
            go.AddComponent<CoinPusherCoinAttribute>().type = type;
            return go;
        }

        /// <summary>A visit after one that ended minutesAgo with the given coins.</summary>
        void ComeBack(int coins, double minutesAgo)
        {
            NewProcess();
            Context.cp_usercoin = coins;
            // The last play time is stored as UTC ticks in a string. Setting it minutesAgo back
            // gives the game that gap to turn into offline coins.
            Context.cp_gametime = DateTime.UtcNow.AddMinutes(-minutesAgo).Ticks.ToString();
            StartGame();
        }

        /// <summary>A CollectionContainer holding count coins, with its spawner.</summary>
        static Transform Container(int count)
        {
            Transform box = Node("Collection").transform;
            for (int i = 0; i < count; i++)
                Add<Rigidbody>("Coin" + i, box).transform.position = new Vector3(i, 0, 0);
            Rigidbody spawner = Add<Rigidbody>("Spawner");
            // The spawner is kinematic here; the restore test expects its clones to come out
            // non-kinematic.
            spawner.isKinematic = true;
            box.gameObject.AddComponent<CollectionContainer>().CoinSpawner = spawner.transform;
            return box;
        }

        [Fact]
        public void FirstVisitLaysOutTheInitialCoinsAndALaterVisitOffersTheOfflineCoins()
        {
            StartGame();
            // First visit: 34 plain coins, 4 special coins, no big coin and 1 toy. The player
            // starts at 40 coins, level 0 and no experience.
            Assert.Equal(new[] { 34, 4, 0, 1 }, new[] { Count("Coins"), Count("SpecialCoins"), Count("BigCoins"), Count("Toys") });
            Assert.True(Data.canPlay && !ui.offlineDialog.active);
            Assert.Equal(new[] { 40, 0, 0 }, new[] { gm.userCoinCount, gm.userLevel, gm.userExp });
            AssertNoErrors();

            // Ten coins and 46 minutes away. The dialog reports 5 gained, and the stored count is
            // already 15 before Continue, while the table stays empty and play stays blocked.
            ComeBack(10, 46);
            Assert.True(ui.offlineDialog.active && !Data.canPlay && Count("Coins") == 0);
            Assert.Equal("While you were offline you gained [00FF00]5[-] Coins", ui.title1Label.text);
            Assert.Equal(15, Context.cp_usercoin);
            Click(ui.continueBtn);
            Frames(2);
            Assert.True(Data.canPlay && !ui.offlineDialog.active);
            // After Continue the usual 34 coins are laid out and the HUD shows the offline total.
            Assert.Equal(new[] { 34, 15 }, new[] { Count("Coins"), gm.userCoinCount });
            Assert.Equal("15", ui.userCoinLabel.text);
            AssertNoErrors();
        }

        [Fact]
        public void ATapOnThePusherDropsACoinAndWithNoneLeftOpensTheNoCoinWindow()
        {
            Context.cp_usercoin = 1;
            // One coin and no extra-coin props, so the second tap has nothing to spend.
            Context.cp_1coin = 0;
            StartGame();
            Tap();
            // The first tap spends the last coin and adds one to the 34 on the table. The stored
            // count follows at once.
            Assert.Equal(new[] { 0, 0, 35 }, new[] { gm.userCoinCount, Context.cp_usercoin, Count("Coins") });
            Frames(2);
            Assert.False(ui.noCoin.gameObject.active);
            Tap();
            Frames(2);
            // The second tap drops nothing and opens the no-coin window, which offers to buy and
            // counts down to the next regenerated coin.
            Assert.True(ui.noCoin.gameObject.active);
            Assert.Equal(35, Count("Coins"));
            Assert.Equal("BUY", ui.noCoinBuyBtn.transform.Find("Label").GetComponent<UILabel>().text);
            Assert.StartsWith("Next Coin In:", ui.noCoinDescribe.text);
            Click(ui.noCoincloseBtn);
            Assert.False(ui.noCoin.gameObject.active);
            AssertNoErrors();
        }

        [Fact]
        public void CollectedCoinsPayByTypeFallenCoinsGoTheLevelRisesAndCoinsRegenerate()
        {
            StartGame();
            GameObject side = Add<CoinPusherCollection>("Side").gameObject;
            // Each row holds an object to collect and the coins and experience it should pay. A
            // plain coin pays 1 and 1, casino2 2 and 2, casino4 4 and 4, a big coin 5 and 5, and
            // the Pig toy 5 coins but 10 experience.
            var pays = new (GameObject coin, int coins, int exp)[] {
                (Coins.GetChild(0).gameObject, 1, 1), (Coin("Coin_big", CoinType.big), 5, 5), (Coin("Coin_casino2", CoinType.casino2), 2, 2),
                (Coin("Coin_casino4", CoinType.casino4), 4, 4), (Coin("Pig", CoinType.toy), 5, 10) };
            foreach (var p in pays)
            {
                int coins = gm.userCoinCount, exp = gm.userExp;
                Collect(p.coin);
                Assert.Equal(new[] { coins + p.coins, exp + p.exp }, new[] { gm.userCoinCount, gm.userExp });
                Assert.False(p.coin.active);
            }
            // Trace from 40 coins: 40+1+5+2+4+5 gives the stored 57. Experience adds up to
            // 1+5+2+4+10 = 22, and the level stays 0 until the next frame. That frame shows level
            // 1 with 2 experience left and tickets at 310, and saves both values.
            Assert.Equal(2, Context.cp_specialcoin);
            Assert.Equal(57, Context.cp_usercoin);
            Assert.Equal(0, gm.userLevel);
            Frames(1);
            Assert.Equal(new[] { 1, 2, 310 }, new[] { gm.userLevel, gm.userExp, Context.tickets });
            Assert.Equal(new[] { 1, 2 }, new[] { Context.cp_userlevel, Context.cp_userexp });
            Frames(1);
            // The label shows the level plus one, so level 1 reads Lv:2.
            Assert.Equal("Lv:2", ui.level.text);

            int before = Count("Coins") + Count("BigCoins");
            // The diamond and question coins together take experience from 2 to 8 and the special
            // count to 4. Within 200 frames one big coin and four to six more plain coins are
            // expected on the table.
            Collect(Special(CoinType.diamond));
            Collect(Special(CoinType.question));
            Assert.Equal(new[] { 8, 4 }, new[] { gm.userExp, Context.cp_specialcoin });
            Frames(200);
            Assert.Equal(1, Count("BigCoins"));
            Assert.InRange(Count("Coins"), before + 4, before + 6);

            GameObject fallen = Coins.GetChild(0).gameObject;
            int count = Count("Coins"), money = gm.userCoinCount;
            // A coin that hits the side collector leaves the table and is deactivated, without
            // paying anything.
            side.SendMessage("OnCollisionEnter", new Collision(fallen));
            Assert.Equal(new[] { count - 1, money }, new[] { Count("Coins"), gm.userCoinCount });
            Assert.False(fallen.active);

            // UserCoinNum takes a change, so this sets the count to 59. Regeneration then has up
            // to 32 seconds to reach 60. Another 30 seconds show it stops there, and the log is
            // expected to record an ad request.
            gm.UserCoinNum(59 - gm.userCoinCount);
            RunUntil(() => gm.userCoinCount == 60, 32);
            PlayerLoop.Run(30);
            Assert.Equal(60, gm.userCoinCount);
            Assert.Contains("[host] showAds", PlayerLoop.Log);
            AssertNoErrors();
        }

        [Fact]
        public void ExtraCoinsAddTwentyTheWallRisesForTenSecondsAndWithoutPropsTheyAreBought()
        {
            StartGame();
            Click(ui.prop1Btn);
            // One extra-coin prop adds 20 to the starting 40, both live and stored, and leaves 2
            // in stock.
            Assert.Equal(new[] { 60, 60, 2 }, new[] { gm.userCoinCount, Context.cp_usercoin, Context.cp_1coin });
            float down = gm.wall.localPosition.y;
            Click(ui.prop2Btn);
            // The wall prop raises the wall 4.4 units within 60 frames. It is still up 8.5 seconds
            // later and down after 2 more, so it holds for about ten seconds.
            Frames(60);
            Assert.Equal(2, Context.cp_wall);
            Assert.Equal(down + 4.4f, gm.wall.localPosition.y, 3);
            PlayerLoop.Run(8.5f);
            Assert.Equal(down + 4.4f, gm.wall.localPosition.y, 3);
            PlayerLoop.Run(2);
            Assert.Equal(down, gm.wall.localPosition.y, 3);

            Context.cp_wall = 0;
            // With no wall props in stock, a click buys one: the stock becomes 1 and tickets read
            // 100.
            Click(ui.prop2Btn);
            Assert.Equal(new[] { 1, 100 }, new[] { Context.cp_wall, Context.tickets });
            Context.cp_1coin = 0;
            Click(ui.prop1Btn);
            Frames(15);
            // With no extra-coin props, the click opens the shop and pauses the game at time scale
            // 0. Props, tickets and coins stay as they were.
            Assert.True(Shown<ShopUI>() && Time.timeScale == 0);
            Assert.Equal(new[] { 0, 100, 60 }, new[] { Context.cp_1coin, Context.tickets, gm.userCoinCount });
            AssertNoErrors();
        }

        [Fact]
        public void LeavingSavesTheCoinsOnTheTableAndTheNextVisitLaysThemOut()
        {
            StartGame();
            // One coin is moved to a known spot so its saved row can be recognised after quitting
            // through the pause menu.
            Coins.GetChild(0).position = new Vector3(1, 2, 3);
            Click(ui.pauseBtn);
            Frames(15);
            Click(TUSingleton<PauseUI>.singleton.quitBtn);
            RunUntil(() => PlayerLoop.LoadedScene == "SelectGame");
            var saved = GameMain.ins.model.SelectAll<CoinPusherSave>();
            // The 39 rows are the 34 plain coins, 4 special coins and 1 toy of the first layout.
            // Their ids run from 0 in table order, and positions are stored as comma-joined x,y,z.
            Assert.Equal(39, saved.Count);
            Assert.Equal(new[] { "Coin", "1,2,3" }, new[] { saved[0].name, saved[0].position });
            Assert.Equal(Enumerable.Range(0, 39), saved.Select(r => r.id));

            NewProcess();
            StartGame();
            Application.Quit(); // closed on the offline dialog, before the table is laid out
            NewProcess();
            // Quitting on the offline dialog left the earlier save in place. Continue lays out
            // that saved table, moved coin included.
            StartGame();
            Assert.True(ui.offlineDialog.active);
            Click(ui.continueBtn);
            Frames(2);
            Assert.Equal(new[] { 34, 4, 1 }, new[] { Count("Coins"), Count("SpecialCoins"), Count("Toys") });
            Assert.Contains(Coins.GetComponentsInChildren<CoinPusherCoinAttribute>(), c => c.transform.position == new Vector3(1, 2, 3));
            Collect(GameObject.Find("Toys").transform.GetChild(0).gameObject);
            Collect(Special(CoinType.casino3));
            // A container of three bodies, the third moved and given an upward velocity, whose
            // state the quit below is expected to write to its own file.
            Transform box = Container(3);
            box.GetChild(2).position = new Vector3(4, 5, 6);
            box.GetChild(2).rigidbody.velocity = Vector3.up;
            Application.Quit();
            saved = GameMain.ins.model.SelectAll<CoinPusherSave>();
            // After the toy and the casino3 coin are collected, 37 rows remain: the 34 plain coins
            // and the 3 special coins left.
            Assert.Equal(Enumerable.Range(0, 37), saved.Select(r => r.id));
            Assert.Equal(new[] { 34, 3 }, new[] { saved.Count(r => r.name == "Coin"), saved.Count(r => r.name.StartsWith("Coin_")) });
            AssertNoErrors();

            NewProcess();
            // After the restart, a container holding one body holds three within a frame, as many
            // as were saved. The first two sit at their saved x of 0 and 1. The third is a
            // non-kinematic clone of the spawner carrying the saved position and velocity.
            box = Container(1);
            Frames(1);
            Assert.Equal(3, box.childCount);
            Transform spawned = box.GetChild(2);
            Assert.Equal(new[] { 0f, 1f }, new[] { box.GetChild(0).position.x, box.GetChild(1).position.x });
            Assert.Equal(new[] { new Vector3(4, 5, 6), Vector3.up }, new[] { spawned.position, spawned.rigidbody.velocity });
            Assert.True(spawned.name == "Spawner(Clone)" && !spawned.rigidbody.isKinematic);
            AssertNoErrors();
        }

        [Fact]
        public void ASaveFileTooShortOrWithABadCountIsNotRestored()
        {
            string file = System.IO.Path.Combine(Application.persistentDataPath, "lastgame.gd");
            // The first file is two bytes long; the second holds a count of 2 followed by 44 zero
            // bytes. In both cases the fresh two-body container is expected to stay as built, at x
            // 0 and 1.
            foreach (byte[] bytes in new[] { new byte[] { 1, 0 }, BitConverter.GetBytes(2).Concat(new byte[44]).ToArray() })
            {
                System.IO.File.WriteAllBytes(file, bytes);
                Transform box = Container(2);
                Frames(2);
                Assert.Equal(new[] { 2f, 0f, 1f }, new[] { box.childCount, box.GetChild(0).position.x, box.GetChild(1).position.x });
                // The container is destroyed so the next pass builds a fresh one under the same
                // name.
                UnityEngine.Object.Destroy(box.gameObject);
            }
            AssertNoErrors();
        }

        [Fact]
        public void OfflineCoinsFillUpToTheLimitAndNoneComeAtTheLimit()
        {
            // Thirty coins and 20000 seconds away. The gain is limited to 30, which brings the
            // count to 60.
            ComeBack(30, 20000 / 60.0);
            Assert.Equal("While you were offline you gained [00FF00]30[-] Coins", ui.title1Label.text);
            Assert.Equal(60, Context.cp_usercoin);
            // Starting at 40 after ten hours, the dialog shows the limit message. The count stays
            // 40 in storage and after Continue.
            ComeBack(40, 600);
            Assert.Equal("You already have more coins than the Coin Regeneration Limit!", ui.title1Label.text);
            Assert.Equal(40, Context.cp_usercoin);
            Click(ui.continueBtn);
            Frames(2);
            Assert.Equal(40, gm.userCoinCount);
            AssertNoErrors();
        }

        [Fact]
        public void TheLevelRisesWhenTheExperienceReachesTheLevelsRowPaysItsTicketsAndStartsTheNextRow()
        {
            Context.cp_userlevel = 1;
            Context.cp_userexp = 49;
            // Level 1 with 49 experience: one plain coin brings it to 50. That is expected to
            // raise the level to 2, reset experience to 0 and pay 15 tickets, reaching 315.
            StartGame();
            Assert.Equal(new[] { 1, 49 }, new[] { gm.userLevel, gm.userExp });
            Collect(Coins.GetChild(0).gameObject);
            Frames(2);
            Assert.Equal(new[] { 2, 0, 2, 315 }, new[] { gm.userLevel, gm.userExp, Context.cp_userlevel, Context.tickets });
            Assert.Equal("Lv:3", ui.level.text);
            // A big coin then adds 5 experience, shown as a fill of 0.05 on the level bar.
            Collect(Coin("Coin_big", CoinType.big));
            Frames(2);
            Assert.Equal(new[] { 2, 5 }, new[] { gm.userLevel, gm.userExp });
            Assert.Equal(0.05f, ui.levelProgressBar.fillAmount, 3);
            AssertNoErrors();
        }
    }
}
