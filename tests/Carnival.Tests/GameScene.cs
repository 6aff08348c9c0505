/*
 * Builds the shared world that every mini-game test starts from. EnterGame boots, picks the game
 * in GameBaseData, runs the given scene-entry call and pumps frames until PlayerLoop reports
 * another scene. It then adds the cameras, UI Root, manager components and every prefab the
 * in-game code loads, including the pause, success, failed, shop and rate dialogs. Hud and
 * StartWindow parent a game's HUD under the UiRoot that EnterGame stored, so a test calls
 * EnterGame before either. RunUntil and Shown let tests wait on game state and check which dialog
 * singleton is active.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    /// <summary>
    /// What every mini-game scene holds besides its own GameMain: cameras and UI Root, the in-game
    /// managers, the dialog prefabs GameBaseUI loads and a HUD wired as GameBaseUI reads it.
    /// </summary>
    public abstract class GameScene : World
    {
        /// <summary>
        /// Static, so it holds whatever the most recent EnterGame set; Hud parents every HUD under
        /// it.
        /// </summary>
        protected static Transform UiRoot;

        /// <summary>
        /// Reads the singleton at each access, so it follows whichever GameBaseData instance is
        /// current at that moment.
        /// </summary>
        protected static GameBaseData Data { get { return GameBaseData.singleton; } }

        /// <summary>Boots, picks the game as the select screen does, loads its scene with enter
        /// (a GameSceneManager entry) and builds the shared in-game pieces.</summary>
        protected static void EnterGame(GameType game, Action enter)
        {
            Boot();
            GameBaseData.singleton.ChangeGame(game);
            // The scene name is captured before enter runs; the loop below has no frame cap and
            // returns only once that name changes.
            string from = PlayerLoop.LoadedScene;
            enter();
            while (PlayerLoop.LoadedScene == from) PlayerLoop.Frame();
            // One more frame lets the new scene run before the shared pieces are added to it.
            PlayerLoop.Frame();

            Add<Camera>("Main Camera");
            UiRoot = Add<UIRoot>("UI Root").transform;
            Add<Camera>("Camera", UiRoot).gameObject.AddComponent<UICamera>();
            GameObject managers = Node("Managers");
            // All five managers are components on the one "Managers" node, added by type.
            foreach (Type t in new[] { typeof(GamePrefabLoad), typeof(StarFlyManager), typeof(FlyManager), typeof(GameAchievement), typeof(ColorHelper) })
                managers.AddComponent(t);
            GameEffectManager effects = managers.AddComponent<GameEffectManager>();
            // Every public field of type GameObject gets a prefab registered as "Effects/" plus
            // the field's name, so a field named Hit would get "Effects/Hit" without listing it
            // here.
            foreach (FieldInfo f in typeof(GameEffectManager).GetFields())
                if (f.FieldType == typeof(GameObject)) f.SetValue(effects, Prefab("Effects/" + f.Name));

            Prefab("Audio/SoundObject").AddComponent<AudioSource>();
            // The star prefab gets a child "Icon" sprite, wired as the StarFlyUI icon.
            GameObject star = Prefab("UI/StarFlyUI");
            UISprite icon = Add<UISprite>("Icon", star.transform);
            star.AddComponent<StarFlyUI>().icon = icon;
            DialogPrefabs();
        }

        /// <summary>
        /// Puts a T on a new child called name and gives it a child UILabel named "Label"; the T,
        /// not the label, is returned.
        /// </summary>
        static T Labelled<T>(string name, Transform parent) where T : Component
        {
            T w = Add<T>(name, parent);
            Add<UILabel>("Label", w.transform);
            return w;
        }

        /// <summary>
        /// Registers each dialog prefab with its child tree and wires the fields its component
        /// reads; p and w are reused from one dialog to the next.
        /// </summary>
        static void DialogPrefabs()
        {
            Transform p = Prefab("UI/PauseUI").transform, w = Node("Window", p).transform;
            PauseUI pause = p.gameObject.AddComponent<PauseUI>();
            pause.window = w;
            pause.continueBtn = Button("Continue", w);
            pause.restartBtn = Button("Restart", w);
            pause.quitBtn = Button("Quit", w);
            pause.titleLabel = Add<UILabel>("Title", w);

            p = Prefab("UI/SuccessfulUI").transform;
            SuccessfulUI win = p.gameObject.AddComponent<SuccessfulUI>();
            win.windowSprite = Add<UISprite>("Window", p);
            w = win.windowSprite.transform;
            win.titleSprite = Labelled<UISprite>("Title", w);
            win.titleShineStar = Node("Stars", w).transform;
            // Three children, Star0 to Star2, each with "Shine" and "Star" children.
            for (int i = 0; i < 3; i++)
            {
                Transform s = Node("Star" + i, win.titleShineStar).transform;
                Node("Shine", s);
                Node("Star", s);
            }
            win.highestScorelabel = Add<UILabel>("Highest", w);
            win.reward = Node("Reward", w).transform;
            Add<UISprite>("Left", win.reward);
            Add<UISprite>("Right", win.reward);
            Add<UILabel>("Title", win.reward);
            Labelled<UISprite>("Ticket", win.reward);
            win.nextLevelBtn = Button("Next", w);

            p = Prefab("UI/FailedUI").transform;
            FailedUI fail = p.gameObject.AddComponent<FailedUI>();
            fail.windowSprite = Add<UISprite>("Window", p);
            w = fail.windowSprite.transform;
            fail.titleSprite = Labelled<UISprite>("Title", w);
            fail.failedIconSprite = Add<UISprite>("Icon", w);
            fail.playOnDescribeLabel = Add<UILabel>("Describe", w);
            fail.playOnBtn = Button("PlayOn", w);
            // The price label is a child of the play-on button, not of the window.
            fail.playOnticketLabel = Add<UILabel>("Price", fail.playOnBtn.transform);
            fail.restartBtn = Button("Restart", w);
            fail.quitBtn = Button("Quit", w);
            fail.ticketSprite = Labelled<UISprite>("Ticket", w);
            // The finger and the free play-on button sit together under one "Tutorial" widget.
            Transform tutorial = Add<UIWidget>("Tutorial", w).transform;
            fail.fingerSprite = Add<UISprite>("Finger", tutorial);
            fail.playOnTutorialBtn = Button("PlayOnFree", tutorial);

            ShopPrefab();

            p = Prefab("UI/RateUI").transform;
            RateUI rate = p.gameObject.AddComponent<RateUI>();
            rate.rateBtn = Button("Rate", p);
            rate.rateCloseBtn = Button("Close", p);
        }

        /// <summary>The game's HUD under UI Root, every GameBaseUI part wired; Start runs next frame.</summary>
        protected static T Hud<T>() where T : GameBaseUI
        {
            T ui = Add<T>("GameUI", UiRoot);
            Transform t = ui.transform;
            ui.scoreLabel = Add<UILabel>("Score", t);
            ui.targetScoreLabel = Add<UILabel>("Target", t);
            ui.timeLabel = Add<UILabel>("Time", t);
            ui.timeProgressBar = Add<UISprite>("TimeBar", t);
            ui.timeProgressBar.spriteName = "Timeline_green";
            ui.timeFrame = Add<UISprite>("TimeFrame", t);
            ui.pauseBtn = Button("Pause", t);
            ui.prop1Btn = PropButton("Prop1", t);
            ui.prop2Btn = PropButton("Prop2", t);
            // Two disabled fade tweens, "Main" and "Tip", sit under the frozen-effect node.
            ui.game = Node("Game", t);
            ui.frozenEffect = Node("Frozen", t).transform;
            Tween("Main", ui.frozenEffect);
            Tween("Tip", ui.frozenEffect);
            ui.ticket = Add<UISprite>("Ticket", t).transform;
            Add<UISprite>("Bg", ui.ticket);
            Add<UILabel>("Text", ui.ticket);
            ui.levelLabel = Add<UILabel>("Level", t);
            ui.finger = Add<UISprite>("Finger", t).transform;
            Add<UISprite>("Sprite", ui.finger);
            return ui;
        }

        /// <summary>A game's start window under its HUD: its title and start button.</summary>
        protected static Transform StartWindow(Transform hud, out UIButton start)
        {
            // Builds StartWin/Window/Title/Name and a "Start" button directly under StartWin,
            // handed back through start.
            Transform win = Node("StartWin", hud).transform;
            Add<UILabel>("Name", Node("Title", Node("Window", win).transform).transform);
            start = Add<UIButton>("Start", win);
            return win;
        }

        static UIButton PropButton(string name, Transform parent)
        {
            // A prop button holds a "Num" sprite with its own label, a "Label" label and an
            // "Aperture" tween sprite.
            UIButton b = Button(name, parent);
            Labelled<UISprite>("Num", b.transform);
            Add<UILabel>("Label", b.transform);
            Tween("Aperture", b.transform);
            return b;
        }

        static void Tween(string name, Transform parent)
        {
            // The TweenAlpha starts disabled, so as a behaviour it does not run until something
            // enables it.
            Add<UISprite>(name, parent).gameObject.AddComponent<TweenAlpha>().enabled = false;
        }

        /// <summary>Runs frames until the condition holds (at most the given seconds).</summary>
        protected static void RunUntil(Func<bool> done, float seconds = 10f)
        {
            // t grows by PlayerLoop.Step per frame; with a step of 0.5 and seconds = 3 at most 6
            // frames run, fewer if done turns true first.
            for (float t = 0; t < seconds && !done(); t += PlayerLoop.Step) PlayerLoop.Frame();
            // done is evaluated again, so the assertion sees the state after the last frame.
            Assert.True(done(), "condition not reached in " + seconds + " s");
        }

        /// <summary>
        /// True only when the singleton exists and its object is active.
        /// </summary>
        protected static bool Shown<T>() where T : TUSingleton<T>
        {
            return TUSingleton<T>.singleton && TUSingleton<T>.singleton.gameObject.active;
        }
    }
}
