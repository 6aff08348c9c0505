using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Carnival.Tests
{
    /// <summary>
    /// Each test starts a fresh world on a fresh persistentDataPath, with the game's statics as a new
    /// process has them, and can boot the first scene the way the start does.
    /// </summary>
    public abstract class World : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "carnival-tests", Guid.NewGuid().ToString("N"));

        protected World()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            NewProcess();
        }

        /// <summary>As if the player started again over the same data folder.</summary>
        protected static void NewProcess()
        {
            // .NET runs a type initializer once per process and TypeInitializer.Invoke skips it
            // after that, so each is called again as a new process would run it.
            foreach (Type t in typeof(GameMain).Assembly.GetTypes())
            {
                if (t.TypeInitializer == null || t.ContainsGenericParameters) continue;
                DynamicMethod m = new DynamicMethod("cctor", null, null, t, true);
                ILGenerator il = m.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                m.Invoke(null, null);
            }
            foreach (Type t in new[] { typeof(GameContext), typeof(FlurryLogger) })
                typeof(jalriNor.Cs.Singleton<>).MakeGenericType(t).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            PlayerLoop.NewWorld();
        }

        protected static GameContext Context { get { return jalriNor.Cs.Singleton<GameContext>.Instance; } }

        /// <summary>Boots the first scene and runs until its mask has loaded MainScene.</summary>
        protected static void Boot()
        {
            FirstScene.Load();
            for (int i = 0; i < 200 && PlayerLoop.LoadedScene != "MainScene"; i++) PlayerLoop.Frame();
            PlayerLoop.Frame();
        }

        /// <summary>A new scene object, under parent when given (an asset's child is part of the asset).</summary>
        protected static GameObject Node(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            return go;
        }

        /// <summary>A new object holding a new T, under parent when given.</summary>
        protected static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Node(name, parent).AddComponent<T>();
        }

        /// <summary>A prefab that Resources.Load finds at path; build its children under it with
        /// Node/Add, adding components after parenting (an asset gets no messages).</summary>
        protected static GameObject Prefab(string path)
        {
            GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            PlayerLoop.RegisterAsset(path, go);
            return go;
        }

        /// <summary>A button as NGUI builds one: a UIButton on a UISprite.</summary>
        protected static UIButton Button(string name, Transform parent)
        {
            UIButton b = Add<UIButton>(name, parent);
            b.gameObject.AddComponent<UISprite>();
            return b;
        }

        /// <summary>The ticket shop prefab the screens load: a pack for each of the five Shop rows,
        /// the ticket label and the close button.</summary>
        protected static void ShopPrefab()
        {
            Transform shop = Prefab("UI/ShopUI").transform;
            ShopUI ui = shop.gameObject.AddComponent<ShopUI>();
            ui.title = Add<UILabel>("Title", shop);
            ui.window = Node("Window", shop).transform;
            ui.goodsTsf = Node("Goods", shop).transform;
            for (int i = 0; i < 5; i++)
            {
                Transform pack = Node("Pack" + i, ui.goodsTsf).transform;
                Add<UILabel>("Price", Button("BuyBtn", pack).transform);
                Add<UILabel>("Num", pack);
                Add<UISprite>("Sprite", Node("Icon", pack).transform);
            }
            ui.ticketTsf = Add<UISprite>("Ticket", shop).transform;
            Add<UILabel>("Label", ui.ticketTsf);
            ui.closeBtn = Button("Close", shop);
        }

        /// <summary>Clicks a button the way NGUI does: runs its onClick list.</summary>
        protected static void Click(UIButton button)
        {
            EventDelegate.Execute(button.onClick);
        }

        protected static void Frames(int count)
        {
            for (int i = 0; i < count; i++) PlayerLoop.Frame();
        }

        /// <summary>Fails on any error or exception the game logged.</summary>
        protected static void AssertNoErrors()
        {
            Assert.True(PlayerLoop.Errors.Count == 0, string.Join("\n", PlayerLoop.Errors));
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
