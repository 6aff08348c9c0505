/*
 * Drives the claw machine. StartGame builds the scene, wires DollCatcherGameMain and its HUD,
 * seeds the random generator and presses start, so the toy layout repeats from run to run. Helpers
 * imitate touch by sending OnFingerDown, OnFingerUp and OnDrag to the game. They stand in for
 * physics by sending OnTriggerEnter to the paw check and the chute. The tests cover a full level,
 * wins by one toy type or by any toys, props, losing when the claws run out, restarts, and a
 * low-resolution layout.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class DollCatcherTests : GameScene
    {
        DollCatcherGameMain gm;
        GameDollCatcherUI ui;
        GameObject chute, paw;

        /// <summary>The DollCatcher scene and its prefabs; the start button starts the level.</summary>
        void StartGame(int level = 0, int toys = 15)
        {
            EnterGame(GameType.Doll_Catcher, () => GameSceneManager.singleton.EnterToyMachineGame());
            int toyLayer = LayerMask.NameToLayer("Toy");
            foreach (string name in new[] { "Bear", "Cat", "Pig", "Bird", "Hat", "Hammer", "Suger01", "Suger02" })
            {
                GameObject toy = Prefab("DollCatcher/" + name);
                toy.layer = toyLayer;
                // Every toy gets an empty Delete child. Toy and the prop test tell toys carrying a
                // pickup from plain ones by whether it has children.
                Node("Delete", toy.transform);
                toy.AddComponent<MeshRenderer>();
                toy.AddComponent<Rigidbody>();
                toy.AddComponent<BoxCollider>();
            }
            Transform spawns = Node("ToySpawns").transform;
            for (int i = 0; i < 4; i++) Node("Spawn" + i, spawns).transform.position = new Vector3(i - 2, 1, 0);

            GameObject main = Node("GameMain");
            // The object is kept inactive while the component is added and its fields are set, so
            // it only starts once they are wired.
            main.SetActiveRecursively(false);
            gm = main.AddComponent<DollCatcherGameMain>();
            gm.joystickTsf = Node("Joystick").transform;
            gm.startBtnTsf = Node("StartButton").transform;
            gm.detectorTsf = Node("Detector").transform;
            gm.platformTsf = Node("Platform").transform;
            gm.pawsTsf = Node("Paws", gm.platformTsf).transform;
            gm.pawsTsf.localRotation = Quaternion.Euler(-90, 0, 0);
            for (int i = 0; i < 3; i++) Add<Rigidbody>("Paw" + i, gm.pawsTsf);
            gm.toyCheckBox = Node("ToyCheckBox", gm.pawsTsf).transform;
            paw = Add<DollCatcherPawCheck>("PawCheck", gm.pawsTsf).gameObject;
            gm.platformTsf.position = new Vector3(0, 5, 0);
            gm.panelTsf = Node("Panel").transform;
            Add<MeshRenderer>("Panel0", gm.panelTsf);
            gm.hideGO = Node("Low");
            gm.lightGo = Node("Light");
            gm.panelHideMat = new Material();
            gm.panelShowMat = new Material();
            main.SetActiveRecursively(true);
            chute = Add<DollCatcherCollection>("ToyCollection").gameObject;

            ui = Hud<GameDollCatcherUI>();
            Transform t = ui.transform;
            ui.toys = Node("ToyIcons", t).transform;
            for (int i = 0; i < 3; i++)
            {
                UISprite icon = Add<UISprite>("Icon", Node("Toy" + i, ui.toys).transform);
                // Icons start with an empty sprite name; the test later reads the name the game
                // assigns for the target toy.
                icon.spriteName = "";
                Add<UILabel>("Label", icon.transform);
            }
            ui.pawTicketNumLabel = Add<UILabel>("PawTickets", t);
            ui.getDoll = Add<UISprite>("GetDoll", t).transform;
            ui.startPlayWin = StartWindow(t, out ui.startPlayBtn);
            Frames(10);
            Data.gameLevel = level;
            // Seeding before the start click fixes the layout and targets for a given level.
            Random.seed = 0;
            Click(ui.startPlayBtn);
            // Waits up to three seconds for control to be given and for the expected number of
            // toys, 15 unless the caller says otherwise.
            RunUntil(() => gm.canCtr && Toys.Length == toys, 3);
            Frames(2);
        }

        static DollCatcherToyAtrribute[] Toys { get { return GameObject.Find("Toys").GetComponentsInChildren<DollCatcherToyAtrribute>(); } }

        static DollCatcherToyAtrribute Toy(ToyType type)
        {
            // Only toys with an empty Delete node are picked, so a catch counts the toy alone and
            // not a pickup riding on it.
            return Toys.First(d => d.type == type && d.transform.Find("Delete").childCount == 0);
        }

        /// <summary>Presses and releases the claw's button.</summary>
        void Drop()
        {
            // Down then up on the start button makes one press of the claw button.
            gm.gameObject.SendMessage("OnFingerDown", new FingerDownEvent { Selection = gm.startBtnTsf.gameObject });
            gm.gameObject.SendMessage("OnFingerUp", new FingerUpEvent { Selection = gm.startBtnTsf.gameObject });
        }

        void Drag(ContinuousGesturePhase phase, float x = 0, float y = 0)
        {
            // TotalMove is measured from the start of the drag. StartSelection on the joystick
            // marks the drag as steering the claw.
            gm.gameObject.SendMessage("OnDrag", new DragGesture { Phase = phase, StartSelection = gm.joystickTsf.gameObject,
                TotalMove = new Vector2(x, y), Fingers = new FingerGestures.FingerList(new FingerGestures.Finger()) });
        }

        void Catch(DollCatcherToyAtrribute toy)
        {
            chute.SendMessage("OnTriggerEnter", toy.collider);
        }

        string Slot(int i)
        {
            return ui.toys.GetChild(i).Find("Icon/Label").GetComponent<UILabel>().text;
        }

        [Fact]
        public void TheClawMovesDropsGrabsAndTheCaughtToysWinTheLevelOrTheClawsRunOut()
        {
            StartGame();
            Random.seed = 2; // the claw keeps the toy through its shake
            // Level 0 gives 5 claws, a 20-ticket reward and one target of two bears, shown as 0/2
            // and X5.
            Assert.Equal(new[] { 5, 5, 20 }, new[] { gm.pawTickets, gm.usePawTickets, Data.rewardTicket });
            Assert.Equal(ToyType.bear, gm.targetDolls.Single().type);
            Assert.Equal("0/2", Slot(0));
            Assert.Equal("Doll_bear_pic", ui.toys.GetChild(0).Find("Icon").GetComponent<UISprite>().spriteName);
            Assert.Equal("X5", ui.pawTicketNumLabel.text);

            Vector3 start = gm.platformTsf.position;
            Drag(ContinuousGesturePhase.Started);
            for (int i = 0; i < 20; i++)
            {
                Drag(ContinuousGesturePhase.Updated, 100, 0);
                Frames(1);
            }
            Drag(ContinuousGesturePhase.Ended);
            // Twenty frames of a 100-unit drag to the right move the platform more than one unit
            // toward negative x.
            Assert.True(gm.platformTsf.position.x < start.x - 1);

            Drop();
            Frames(50);
            Assert.True(!gm.canCtr && gm.platformTsf.position.y < start.y - 1);
            DollCatcherToyAtrribute bear = Toy(ToyType.bear);
            // The paw check's trigger stands in for the claw closing on the bear. Sixty frames
            // later the bear hangs under toyCheckBox.
            paw.SendMessage("OnTriggerEnter", bear.collider);
            Frames(60);
            Assert.Same(gm.toyCheckBox, bear.transform.parent);
            RunUntil(() => gm.canCtr, 10);
            Assert.False(bear.rigidbody.isKinematic);
            // Once control returns, the bear is dynamic again. usePawTickets has fallen to 4 for
            // the drop, but pawTickets only falls to 4 once the bear lands in the chute.
            Assert.Equal(new[] { 5, 4 }, new[] { gm.pawTickets, gm.usePawTickets });
            Catch(bear);
            Frames(2);
            Assert.Equal(new[] { 4, 1 }, new[] { gm.pawTickets, Context.tm_addup_bear });
            Assert.Equal("1/2", Slot(0));
            Assert.False(bear.gameObject.active);

            Catch(Toy(ToyType.bear));
            Frames(2);
            // The second bear meets the two needed. The level is won and play stops, 20 tickets
            // are paid (320), the level and highest level become 1, and the bear tally is 2.
            Assert.True(Shown<SuccessfulUI>() && !Data.canPlay);
            Assert.Equal(320, Context.tickets);
            Assert.Equal(new[] { 1, 1, 2 }, new[] { Data.gameLevel, Context.tm_highest_level, Context.tm_addup_bear });

            Click(TUSingleton<SuccessfulUI>.singleton.nextLevelBtn);
            RunUntil(() => gm.canCtr && Toys.Length == 15, 3);
            // Level 1 has 6 claws, a 30-ticket reward and ToyType.all as its target.
            Assert.Equal(new[] { 6, 30 }, new[] { gm.pawTickets, Data.rewardTicket });
            Assert.Equal(ToyType.all, gm.targetDolls.Single().type);
            Click(ui.prop1Btn);
            Click(ui.prop2Btn);
            Frames(2);
            // The two props add 3 to both claw counts and 3 toys to the machine, each leaving 2 in
            // its stock.
            Assert.Equal(new[] { 9, 9, 18 }, new[] { gm.pawTickets, gm.usePawTickets, Toys.Length });
            Assert.Equal(new[] { 2, 2 }, new[] { Context.tm_pawticket, Context.tm_godhand });
            // Catching a toy that carries a pickup is expected to take tickets to 350.
            Catch(Toys.First(d => d.transform.Find("Delete").childCount > 0));
            Assert.Equal(350, Context.tickets);

            // Both counts are set to one so the next drop is the last.
            gm.pawTickets = gm.usePawTickets = 1;
            Frames(100); // the last claw's checks are over, so only this drop's check gives back control
            Drop();
            RunUntil(() => Shown<FailedUI>(), 12);
            Assert.Equal(new[] { 0, 0 }, new[] { gm.pawTickets, gm.usePawTickets });
            Frames(100);
            Click(TUSingleton<FailedUI>.singleton.restartBtn);
            RunUntil(() => gm.canCtr && Data.canPlay && !Shown<FailedUI>(), 3);
            // Restarting from the fail screen goes back to level 0 with 5 claws.
            Assert.Equal(new[] { 0, 5 }, new[] { Data.gameLevel, gm.pawTickets });
            Click(ui.pauseBtn);
            Frames(15);
            Click(TUSingleton<PauseUI>.singleton.restartBtn);
            Drop(); // while the claw goes back to its start, before control returns
            // A drop made during the pause-menu restart is ignored, so both counts stay at 5.
            Assert.Equal(new[] { 5, 5 }, new[] { gm.pawTickets, gm.usePawTickets });
            RunUntil(() => gm.canCtr, 3);
            AssertNoErrors();
        }

        [Fact]
        public void ALowEndDeviceLaysOutEveryToyOfALevelWithFewerThanFifteen()
        {
            // A 480x800 screen. StartGame then waits for exactly 10 toys at level 2, so every toy
            // of that level must be laid out.
            Screen.SetResolution(480, 800, true);
            StartGame(2, 10);
            AssertNoErrors();
        }

        [Fact]
        public void ALevelIsWonByItsToyTypeCaughtEnoughTimesOrByAnyToysForAll()
        {
            StartGame();
            Catch(Toy(ToyType.cat));
            Catch(Toy(ToyType.pig));
            Catch(Toy(ToyType.bear));
            Frames(2);
            // A cat, a pig and one bear leave the target at 1/2 and the level running.
            Assert.True(Data.canPlay && !Shown<SuccessfulUI>());
            Assert.Equal("1/2", Slot(0));
            Catch(Toy(ToyType.bear));
            Frames(2);
            Assert.True(Shown<SuccessfulUI>() && !Data.canPlay);
            Assert.Equal(new[] { 1, 320 }, new[] { Data.gameLevel, Context.tickets });

            Click(TUSingleton<SuccessfulUI>.singleton.nextLevelBtn);
            RunUntil(() => gm.canCtr && Toys.Length == 15, 3);
            // Level 1 takes any toy. Two hats do not win, but a third toy of another type does.
            // That pays the 30-ticket reward (350) and raises the highest level to 2.
            Catch(Toy(ToyType.hat));
            Catch(Toy(ToyType.hat));
            Frames(2);
            Assert.True(Data.canPlay && !Shown<SuccessfulUI>());
            Catch(Toy(ToyType.suger02));
            Frames(2);
            Assert.True(Shown<SuccessfulUI>() && !Data.canPlay);
            Assert.Equal(new[] { 2, 350, 2 }, new[] { Data.gameLevel, Context.tickets, Context.tm_highest_level });
            AssertNoErrors();
        }
    }
}
