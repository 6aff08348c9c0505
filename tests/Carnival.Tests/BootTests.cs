/*
 * Checks start-up and persistence. Loading the first scene is expected to reach MainScene under a
 * mask that clears after a second, create the database file and a single GameMain, and fill prop
 * data for each game type. Values written through Context are expected to outlive NewProcess. The
 * model's Update, InsertOrUpdate and DeleteAll calls are expected to change rows while SelectAll
 * keeps them in file order. Each test runs against the simulated player loop and ends with
 * AssertNoErrors where it checks the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using jalriNor.Excel;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class BootTests : World
    {
        [Fact]
        public void BootCreatesTheDatabaseAndLoadsMainSceneUnderTheMask()
        {
            FirstScene.Load();
            while (PlayerLoop.LoadedScene == null) PlayerLoop.Frame();
            Assert.Equal("MainScene", PlayerLoop.LoadedScene);
            Assert.True(MaskTransfer.singleton.gameObject.active);
            PlayerLoop.Run(1f);
            Assert.False(MaskTransfer.singleton.gameObject.active);

            Assert.True(File.Exists(Path.Combine(DataPath, "Carnival.db")));
            List<Prop> props = GameMain.ins.model.SelectAll<Prop>();
            Assert.Equal(16, props.Count);
            Assert.Equal("Basketball-1", props[0].id);
            Assert.Equal(300, Context.tickets);
            Assert.Equal(8, Flurry.propStr.Count);
            Assert.Equal(Environment.MachineName, GameBaseData.singleton.mobileModelId);
            Assert.Contains("uuid = " + Environment.MachineName, PlayerLoop.Log);
            Assert.True(GameMain.ins);
            // Each of the 8 GameType values is switched to in turn, so every game's two prop rows
            // are checked for a price and a count.
            for (int g = 0; g < 8; g++)
            {
                GameBaseData.singleton.ChangeGame((GameType)g);
                Assert.True(GameBaseData.singleton.GetPropNum(PropType.Prop1).unit_price > 0);
                Assert.True(GameBaseData.singleton.GetPropNum(PropType.Prop2).num > 0);
            }

            GameMain first = GameMain.ins;
            // A second GameMain added after boot is expected to be destroyed within one frame,
            // while GameMain.ins still points at the first.
            GameObject second = new GameObject("GameMain");
            second.AddComponent<GameMain>();
            PlayerLoop.Frame();
            Assert.False(second);
            Assert.Same(first, GameMain.ins);
            AssertNoErrors();
        }

        [Fact]
        public void PrefsWrittenThroughGameContextSurviveARestart()
        {
            Context.tickets = 123;
            Context.dayliy_date = "42";

            NewProcess();

            Assert.Equal(123, Context.tickets);
            Assert.Equal("42", Context.dayliy_date);
        }

        [Fact]
        public void OrmWritesChangeTheRowsSelectAllReturnsInFileOrder()
        {
            GameMain.Model model = new GameMain.Model();
            // Row 3 is changed and written back. SelectAll is expected to keep file order, so
            // index 3 still holds the same id, now with the new price.
            Prop prop = model.SelectAll<Prop>()[3];
            prop.price = 999;
            model.Update(prop);
            List<Prop> props = model.SelectAll<Prop>();
            Assert.Equal(999, props[3].price);
            Assert.Equal("Shoot Gallery-2", props[3].id);

            model.InsertOrUpdate(new CoinPusherSave { id = 1, name = "a", position = "0_0_0" });
            model.InsertOrUpdate(new CoinPusherSave { id = 2, name = "b", position = "1_0_0" });
            // Reusing id 1 replaces that row in place rather than adding one, so the names read c
            // then b.
            model.InsertOrUpdate(new CoinPusherSave { id = 1, name = "c", position = "2_0_0" });
            Assert.Equal(new[] { "c", "b" }, model.SelectAll<CoinPusherSave>().Select(s => s.name));

            model.DeleteAll<CoinPusherSave>();
            Assert.Empty(model.SelectAll<CoinPusherSave>());
        }
    }
}
