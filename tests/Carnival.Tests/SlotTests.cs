/*
 * Tests the Slot screen by driving a simulated player loop. Each test boots with prefabs and sets
 * GameContext state: the tutorial flag, tickets, and the next free spin time in Context.slot as
 * UTC milliseconds in a string. It then builds the scene with OpenSlot, taps the spin button with
 * Spin and runs frames. Finally it checks the reward window, the free/spin faces, the countdown
 * label and the context values. Context is set before OpenSlot so that the screen starts from that
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalriNor.Excel;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class SlotTests : ScreenScene
    {
        /// <summary>
        /// Replaced on every OpenSlot call, so Spin and the prize getters only work after a scene
        /// has been built.
        /// </summary>
        SlotUI slot;

        /// <summary>Enters Slot from the hub and builds its scene: the bulbs, the fly manager, the
        /// ten-item wheel, the 3D spin button with its Free/Spin faces, the tutorial mask, the game UI
        /// with Back and the ticket button, and the hidden reward window.</summary>
        void OpenSlot()
        {
            // Objects given root hang under the transform that Enter returns, while the wheel,
            // button and bulbs are created with no parent.
            Transform root = Enter(() => TUSingleton<GameSceneManager>.singleton.EnterSlot(), "Slot");
            Add<FlyManager>("FlyManager");
            IllumeBulb bulbs = Add<IllumeBulb>("Bulbs");
            // All three bulbs share one red material, and the first test reads that color to tell
            // lit (white) bulbs from dimmed (red) ones.
            Material lamp = new Material { color = Color.red };
            for (int i = 1; i <= 3; i++)
                Add<MeshRenderer>("Light_01a", Node("Light_01", Node(i.ToString(), bulbs.transform).transform).transform).sharedMaterial = lamp;

            slot = Add<SlotUI>("SlotUI");
            slot.finger = Add<UISprite>("Finger", root).transform;
            slot.mask = Node("Mask", root);
            slot.gameUI = Node("GameUI", root);
            slot.lightGo = Node("Light");
            slot.backBtn = Button("Back", slot.gameUI.transform);
            slot.ticketAddBtn = Button("TicketAdd", slot.gameUI.transform);
            slot.ticketTsf = Add<UILabel>("Tickets", slot.gameUI.transform);
            slot.nextFreeTimeLabel = Add<UILabel>("NextFree", root);
            slot.spinSpend = Add<UISprite>("SpinSpend", root).transform;
            slot.slotBtn = Node("SlotBtn").transform;
            slot.free = Node("Free", slot.slotBtn);
            slot.spin = Node("Spin", slot.slotBtn);
            slot.arrowInitPos = Node("ArrowPos").transform;
            slot.slotPlane = Node("SlotPlane").transform;
            // Ten renderers under SlotPlane stand for the ten wheel items.
            for (int i = 0; i < 10; i++) Add<MeshRenderer>("Item" + i, slot.slotPlane);
            slot.trunTableMat = new Material();
            slot.slotBtnMat = new Material();
            slot.rewardWin = Node("RewardWin", root).transform;
            Add<UILabel>("Num", Add<UISprite>("Icon", slot.rewardWin).transform);
            Add<UISprite>("IconBg", slot.rewardWin);
            slot.okBtn = Button("Ok", slot.rewardWin);
            slot.closeBtn = Button("Close", slot.rewardWin);
            // Starts hidden so the tests can see it open when a prize lands.
            slot.rewardWin.gameObject.SetActiveRecursively(false);
            // Lets the components start and run their first updates before any assert.
            Frames(3);
        }

        void Spin()
        {
            // A tap is a finger-down followed by a finger-up on the spin button, and both messages
            // are sent.
            slot.gameObject.SendMessage("OnFingerDown", new FingerDownEvent { Selection = slot.slotBtn.gameObject });
            slot.gameObject.SendMessage("OnFingerUp", new FingerUpEvent { Selection = slot.slotBtn.gameObject });
        }

        UISprite PrizeIcon { get { return slot.rewardWin.Find("Icon").GetComponent<UISprite>(); } }
        string PrizeCount { get { return slot.rewardWin.Find("Icon/Num").GetComponent<UILabel>().text; } }

        /// <summary>
        /// Only true when the Free face shows and the Spin face is hidden.
        /// </summary>
        bool FreeShown { get { return slot.free.active && !slot.spin.active; } }

        /// <summary>
        /// Returns current UTC plus the given hours in milliseconds, so HoursAhead(6) is about now
        /// + 21,600,000. The tests allow 60,000 ms of slack because this runs after the game has
        /// stored its time.
        /// </summary>
        static double HoursAhead(double hours) { return Utils.DateTimeToMillis(DateTime.UtcNow.AddHours(hours)); }

        [Fact]
        public void TheFirstSpinIsTheTutorialsFreeSpinWithItsFixedPrizeThenTheCountdownShows()
        {
            BootWithPrefabs();
            OpenSlot();
            Assert.True(slot.mask.active);
            Assert.False(slot.gameUI.active);
            Assert.True(FreeShown);
            Assert.False(slot.nextFreeTimeLabel.enabled);

            Spin();
            Assert.InRange(double.Parse(Context.slot), HoursAhead(6) - 60000, HoursAhead(6));
            // The 300 tickets present after boot plus the tutorial's fixed 500 prize give 800.
            Assert.Equal(800, Context.tickets);
            Assert.True(Context.slot_tutorial);
            Assert.False(slot.mask.active);
            Assert.True(slot.gameUI.active);

            // Gives the wheel time to stop and the reward window time to open.
            PlayerLoop.Run(2.5f);
            Assert.True(slot.rewardWin.gameObject.active);
            Assert.Equal("Tickets", PrizeIcon.spriteName);
            Assert.Equal("x500", PrizeCount);
            Assert.Equal(" 800", slot.ticketTsf.text);
            Assert.False(FreeShown);
            Assert.True(slot.nextFreeTimeLabel.enabled);
            // Reads 05:59 rather than 06:00 because some seconds have passed since the six-hour
            // time was stored.
            Assert.StartsWith("Next Free Time 05:59:", slot.nextFreeTimeLabel.text);

            Click(slot.okBtn);
            PlayerLoop.Run(0.5f);
            Assert.False(slot.rewardWin.gameObject.active);
            PlayerLoop.Run(1.5f); // the chase has gone round and lit bulbs 1 and 2 again; 3 is dimmed
            Assert.Equal(new[] { Color.white, Color.white, Color.red },
                new[] { 1, 2, 3 }.Select(i => GameObject.Find("Bulbs/" + i + "/Light_01/Light_01a").renderer.sharedMaterial.color));
            Click(slot.backBtn);
            // Gives the back transition enough frames to load MainScene.
            Frames(40);
            Assert.Equal("MainScene", PlayerLoop.LoadedScene);
            AssertNoErrors();
        }

        [Fact]
        public void APaidSpinTakesAThousandTicketsAndCreditsTheWheelsPrizeElseTheShopOpens()
        {
            BootWithPrefabs();
            Context.slot_tutorial = true;
            string nextFree = HoursAhead(3).ToString();
            Context.slot = nextFree;
            OpenSlot();

            Spin();
            Frames(2);
            // The free spin is three hours off and 300 tickets are below the 1000 cost, so the
            // shop opens and nothing is charged.
            Assert.True(ShopOpen);
            Assert.Equal(300, Context.tickets);
            Assert.False(slot.rewardWin.gameObject.active);

            Context.tickets = 1500;
            List<SlotReward> rows = GameMain.ins.model.SelectAll<SlotReward>();
            // Each reward is "key-amount", for example "tickets-500", and this keeps each key
            // once.
            string[] keys = rows.Select(r => r.reward.Split('-')[0]).Distinct().ToArray();
            Dictionary<string, int> before = keys.ToDictionary(k => k, k => Context.GetKvPref<int>(k));
            Spin();
            PlayerLoop.Run(2.5f);

            // Single fails unless exactly one row has both the shown icon and the "x" count.
            SlotReward won = rows.Single(r => r.icon == PrizeIcon.spriteName && "x" + r.reward.Split('-')[1] == PrizeCount);
            string wonKey = won.reward.Split('-')[0];
            foreach (string k in keys)
                Assert.Equal(before[k] + (k == wonKey ? int.Parse(won.reward.Split('-')[1]) : 0) - (k == "tickets" ? 1000 : 0), Context.GetKvPref<int>(k));
            // A paid spin leaves the next free time alone.
            Assert.Equal(nextFree, Context.slot);
            AssertNoErrors();
        }

        [Fact]
        public void AFreeSpinIsDueWhenNeverSpunOrWhenItsTimeHasComeButNotBefore()
        {
            BootWithPrefabs();
            Context.slot_tutorial = true;
            OpenSlot();
            Assert.True(FreeShown);
            Assert.False(slot.nextFreeTimeLabel.enabled);
            // "null" marks a slot that has never been spun.
            Assert.Equal("null", Context.slot);

            Context.slot = HoursAhead(-1).ToString();
            OpenSlot();
            Assert.True(FreeShown);
            // Opening while a free spin is due already moves the next free time six hours ahead,
            // so the next OpenSlot shows the countdown.
            Assert.InRange(double.Parse(Context.slot), HoursAhead(6) - 60000, HoursAhead(6));

            OpenSlot();
            Assert.False(FreeShown);
            Assert.True(slot.nextFreeTimeLabel.enabled);
            Assert.StartsWith("Next Free Time 05:59:", slot.nextFreeTimeLabel.text);
            Context.slot = HoursAhead(0.5).ToString();
            OpenSlot();
            Assert.StartsWith("Next Free Time 00:29:", slot.nextFreeTimeLabel.text);

            Context.slot = HoursAhead(0).ToString(); // the countdown runs out on the screen
            Frames(1);
            Assert.True(FreeShown);
            Context.tickets = 1500;
            Spin();
            // Recorded after the free spin, so a second spin that was accepted would show up as a
            // 1000-ticket drop.
            int tickets = Context.tickets;
            Frames(5);
            Spin(); // a tap while the wheel turns does nothing
            Assert.Equal(tickets, Context.tickets);
            AssertNoErrors();
        }
    }
}
