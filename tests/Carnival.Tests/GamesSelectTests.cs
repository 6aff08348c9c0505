using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class GamesSelectTests : ScreenScene
    {
        GamesSelectUI ui;

        DialogUI Dialog { get { return TUSingleton<DialogUI>.singleton; } }

        /// <summary>Enters SelectGame from the hub and builds its screen as the scene holds it: every
        /// game open for 20 tickets a play, 600 to enter while locked, 24 h to unlock; the how-to
        /// window (title, props, introduction, back and start buttons) hidden.</summary>
        void OpenSelect()
        {
            Transform root = Enter(() => TUSingleton<GameSceneManager>.singleton.EnterSelectGame(), "SelectGame");
            ui = Add<GamesSelectUI>("GamesSelectUI", root);
            ui.finger = Add<UISprite>("Finger", Node("Tutorial", ui.transform).transform).transform;
            ui.games = Node("Games", ui.transform).transform;
            // Index i of gameLockInfo is game (GameType)i, which Pick and States rely on. Every
            // entry starts open at state 1, and the screen rewrites states and prices on start-up,
            // as the tests show.
            ui.gameLockInfo = new GamesSelectUI.GameLockInfo[8];
            for (int i = 0; i < 8; i++)
            {
                UIButton b = Button(((GameType)i).ToString(), ui.games);
                Add<UISprite>("Select", b.transform);
                ui.gameLockInfo[i] = new GamesSelectUI.GameLockInfo { index = i, type = (GameType)i, btn = b, ticket = 600, unit_ticket = 20, lockedTime = 24, unlockTimeState = 1 };
            }
            Transform how = Add<UISprite>("HowToShow", ui.transform).transform;
            ui.howToShow = how;
            ui.title3 = Add<UISprite>("Title3", how);
            ui.title4 = Add<UISprite>("Title4", how);
            ui.title_text1 = Add<UILabel>("Text1", how);
            ui.title_text2 = Add<UILabel>("Text2", how);
            ui.gameIntroduce = Add<UILabel>("Introduce", how);
            ui.backBtn = Button("Back", how);
            ui.startBtn = Button("Start", how);
            Node("Label", ui.startBtn.transform);
            Add<UILabel>("Num", Node("Ticket", ui.startBtn.transform).transform);
            ui.propLeftBtn = Button("PropLeft", how);
            Add<UILabel>("Label", Node("Num", ui.propLeftBtn.transform).transform);
            ui.propRightBtn = Button("PropRight", how);
            Add<UILabel>("Label", Node("Num", ui.propRightBtn.transform).transform);
            // The how-to window starts hidden with all its children, so a pick is what shows it.
            how.gameObject.SetActiveRecursively(false);
            ui.returnBtn = Button("Return", ui.transform);
            ui.ticketAddBtn = Button("TicketAdd", ui.transform);
            ui.ticketTsf = Add<UILabel>("Tickets", ui.transform);
            Frames(3);
        }

        void Pick(GameType game)
        {
            Click(ui.gameLockInfo[(int)game].btn);
            PlayerLoop.Run(2f);
        }

        /// <summary>
        /// The owned count a prop button shows, read from its Num/Label child.
        /// </summary>
        string PropCount(UIButton prop) { return prop.transform.Find("Num/Label").GetComponent<UILabel>().text; }

        /// <summary>
        /// Each game's unlockTimeState in index order. In these tests it is 1 exactly where the
        /// game's bit in lockedgame is set.
        /// </summary>
        int[] States { get { return ui.gameLockInfo.Select(g => g.unlockTimeState).ToArray(); } }

        static void TutorialsDone() { Context.game_tutorial = true; Context.slot_tutorial = true; }

        [Fact]
        public void OpeningClearsGameDataPlaysMusicSetsUnlockStatesAndFreesEntryAfterTheOffer()
        {
            BootWithPrefabs();
            TutorialsDone();
            Context.gamefree = true;
            // gamefree makes every per-play price 0. lockedgame 127 sets bits 0 to 6, so games 0
            // to 6 are at 1 and the last one takes state 2.
            Context.lockedgame = 127;
            GameBaseData.singleton.score = 50;

            OpenSelect();

            Assert.Equal(0, GameBaseData.singleton.score);
            Assert.Equal(MusicType.m_ingame, UnityTUSingleton<MusicController>.singleton.curMusic);
            Assert.True(UnityTUSingleton<MusicController>.singleton.audio.isPlaying);
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1, 2 }, States);
            Assert.All(ui.gameLockInfo, g => Assert.Equal(0, g.unit_ticket));
            // 300 is the boot count of tickets; the label follows Context.tickets within the next
            // frames, as 1234 shows.
            Assert.Equal(" 300", ui.ticketTsf.text);
            Context.tickets = 1234;
            Frames(6);
            Assert.Equal(" 1234", ui.ticketTsf.text);
            Assert.Equal(-30 - 40, ui.ticketTsf.leftAnchor.absolute);
            AssertNoErrors();
        }

        [Fact]
        public void PickingAGameOpensItsHowToWindowAndSwitchesTheGame()
        {
            BootWithPrefabs();
            // With bd_1dart at 0 the left prop label reads 0, while the right one shows 3 without
            // any pref set here.
            Context.bd_1dart = 0;
            OpenSelect();

            Pick(GameType.Balloon_Darts);

            Assert.True(Shown(ui.howToShow));
            Assert.True(Shown(ui.startBtn));
            Assert.Equal(GameType.Balloon_Darts, GameBaseData.singleton.curGame);
            Assert.Equal("Throw darts to burst the balloons.", ui.gameIntroduce.text);
            Assert.Equal("prop_extradarts", ui.propLeftBtn.GetComponent<UISprite>().spriteName);
            Assert.Equal("prop_burstdart", ui.propRightBtn.GetComponent<UISprite>().spriteName);
            Assert.Equal("0", PropCount(ui.propLeftBtn));
            Assert.Equal("3", PropCount(ui.propRightBtn));
            Assert.True(Shown(ui.gameLockInfo[(int)GameType.Balloon_Darts].btn.transform.Find("Select")));
            Assert.False(Shown(ui.gameLockInfo[(int)GameType.Basketball].btn.transform.Find("Select")));
            Assert.Equal("X20", ui.startBtn.transform.Find("Ticket/Num").GetComponent<UILabel>().text);
            AssertNoErrors();
        }

        [Fact]
        public void BuyingAPropTakesItsPriceAndRaisesThePrefOrOpensTheShop()
        {
            BootWithPrefabs();
            OpenSelect();
            Pick(GameType.Basketball);

            // Basketball's left prop costs 150: 300 - 150 leaves 150 tickets, and bm_bouquet ends
            // at 4.
            Click(ui.propLeftBtn);
            Assert.True(Shown(Dialog));
            Assert.Equal("Color ball", Dialog.nameLabel.text);
            Click(Dialog.leftBtn);
            Assert.Equal(150, Context.tickets);
            Assert.Equal(4, Context.bm_bouquet);
            Assert.False(Shown(Dialog));

            // With 100 tickets, below that price, the same purchase opens the shop and changes
            // neither tickets nor bm_bouquet.
            Context.tickets = 100;
            Click(ui.propLeftBtn);
            Click(Dialog.leftBtn);
            Frames(2);
            Assert.True(ShopOpen);
            Assert.Equal(100, Context.tickets);
            Assert.Equal(4, Context.bm_bouquet);
            AssertNoErrors();
        }

        [Fact]
        public void StartingTakesTheEntryPriceEndsTheTutorialAndLoadsTheGameOrOpensTheShop()
        {
            BootWithPrefabs();
            OpenSelect();
            Pick(GameType.Basketball);
            Click(ui.startBtn);
            // Starting Basketball costs its 20 a play: 300 - 20 = 280. The first start also counts
            // one play and sets game_tutorial.
            Assert.Equal(280, Context.tickets);
            Assert.Equal(1, Context.playcount);
            Assert.True(Context.game_tutorial);
            Assert.True(MaskTransfer.singleton.gameObject.active);
            Frames(40);
            Assert.Equal("Basketball", PlayerLoop.LoadedScene);

            // After the tutorial the last game is locked: the first start costs its 600 entry.
            Context.slot_tutorial = true;
            // 127 leaves bit 7 clear, so Roller_Ball, at index 7, is the locked game and shows its
            // 600 entry instead of 20.
            Context.lockedgame = 127;
            OpenSelect();
            Pick(GameType.Basketball);
            Pick(GameType.Roller_Ball);
            Assert.Equal("X600", ui.startBtn.transform.Find("Ticket/Num").GetComponent<UILabel>().text);
            Click(ui.startBtn);
            Frames(40);
            // 280 is below 600, so starting opens the shop, keeps the tickets and stays in
            // SelectGame.
            Assert.True(ShopOpen);
            Assert.Equal(280, Context.tickets);
            Assert.Equal("SelectGame", PlayerLoop.LoadedScene);

            Context.tickets = 1000;
            Click(ui.startBtn);
            Frames(40);
            // With 1000 tickets the entry takes 600, leaving 400. It sets bit 7 (127 + 128 = 255)
            // and does not count as a play, so playcount stays 1. The scene loads under the name
            // RollerBall.
            Assert.Equal(400, Context.tickets);
            Assert.Equal(1, Context.playcount);
            Assert.Equal("RollerBall", PlayerLoop.LoadedScene);
            Assert.Equal(255, Context.lockedgame);

            OpenSelect();
            Pick(GameType.Roller_Ball);
            Click(ui.startBtn);
            // Now open, Roller_Ball costs its 20 a play: 400 - 20 = 380, and playcount reaches 2.
            Assert.Equal(new[] { 380, 2 }, new[] { Context.tickets, Context.playcount });
            AssertNoErrors();
        }

        [Fact]
        public void ReturnAndTheBackKeyLeaveForMainSceneAfterClosingTheTopLayer()
        {
            BootWithPrefabs();
            OpenSelect();
            Click(ui.ticketAddBtn);
            Frames(2);
            Assert.True(ShopOpen);
            // Each Escape closes only the topmost layer: first the shop, then the prop dialog,
            // then the how-to window. Only with nothing open does it leave for MainScene.
            PlayerLoop.PressKey(KeyCode.Escape);
            Frames(1);
            Assert.False(ShopOpen);

            Click(ui.propLeftBtn);
            Assert.True(Shown(Dialog));
            PlayerLoop.PressKey(KeyCode.Escape);
            Frames(1);
            Assert.False(Shown(Dialog));

            Pick(GameType.Going_Nuts);
            PlayerLoop.PressKey(KeyCode.Escape);
            Frames(1);
            Assert.False(Shown(ui.howToShow));
            Assert.Equal("SelectGame", PlayerLoop.LoadedScene);

            PlayerLoop.PressKey(KeyCode.Escape);
            Frames(40);
            Assert.Equal("MainScene", PlayerLoop.LoadedScene);

            OpenSelect();
            Click(ui.returnBtn);
            Frames(40);
            Assert.Equal("MainScene", PlayerLoop.LoadedScene);
            AssertNoErrors();
        }

        [Fact]
        public void UnlockStatesForLockedTimedAndUnlockedGames()
        {
            BootWithPrefabs();
            TutorialsDone();
            // 31 sets bits 0 to 4: games 0 to 4 are open, game 5 is on the timer (state 2), and
            // games 6 and 7 are at 0.
            Context.lockedgame = 31;
            OpenSelect();
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 2, 0, 0 }, States);
            // Opening stores the unlock time in game_unlock as milliseconds, lockedTime (24 h)
            // ahead. due is taken after opening, so the stored value must fall within the minute
            // before it.
            double due = Utils.DateTimeToMillis(DateTime.UtcNow.AddHours(24));
            Assert.InRange(double.Parse(Context.game_unlock), due - 60000, due);

            // A deadline one hour past unlocks game 5 on the next open (31 + 32 = 63) and writes a
            // fresh deadline near 24 h ahead, hence the range on both sides of due.
            Context.game_unlock = Utils.DateTimeToMillis(DateTime.UtcNow.AddHours(-1)).ToString();
            OpenSelect();
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 0, 0 }, States);
            Assert.Equal(63, Context.lockedgame);
            Assert.InRange(double.Parse(Context.game_unlock), due - 60000, due + 60000);
            AssertNoErrors();
        }

        [Fact]
        public void PropPriceForOneAndForTenAtEightyPercent()
        {
            BootWithPrefabs();
            Context.tickets = 2000;
            OpenSelect();
            Pick(GameType.Basketball);

            Click(ui.propRightBtn);
            // One of Basketball's right prop costs 200, and ten cost 1600, that is 10 × 200 at 80
            // percent.
            Assert.Equal("X200", Dialog.leftPorpPrice.text);
            Assert.Equal("X1600", Dialog.rightPorpPrice.text);
            Click(Dialog.leftBtn);
            Assert.Equal(1800, Context.tickets);
            Click(ui.propRightBtn);
            Click(Dialog.rightBtn);
            // One bought leaves 2000 - 200 = 1800; then ten leave 1800 - 1600 = 200.
            Assert.Equal(200, Context.tickets);
            // Both purchases, 1 and then 10, go to frozentime, which ends at 14.
            Assert.Equal(14, Context.frozentime);
            AssertNoErrors();
        }
    }
}
