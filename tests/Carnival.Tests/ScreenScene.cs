using System;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    /// <summary>
    /// What the hub's screens share: the pooled sound and shop/dialog prefabs, the scene's UI root with
    /// its cameras and ColorHelper, and entering a scene the way the hub's buttons do (under the mask).
    /// </summary>
    public abstract class ScreenScene : World
    {
        /// <summary>Registers the prefabs the screens load, then boots to MainScene.</summary>
        protected static void BootWithPrefabs()
        {
            Prefab("Audio/SoundObject").AddComponent<AudioSource>();

            ShopPrefab();

            GameObject dialog = Prefab("UI/DialogUI");
            DialogUI d = dialog.AddComponent<DialogUI>();
            d.leftBtn = Button("Left", dialog.transform);
            d.rightBtn = Button("Right", dialog.transform);
            d.leftIocn = Add<UISprite>("LeftIcon", dialog.transform);
            d.rightIocn = Add<UISprite>("RightIcon", dialog.transform);
            d.leftPorpPrice = Add<UILabel>("LeftPrice", dialog.transform);
            d.rightPorpPrice = Add<UILabel>("RightPrice", dialog.transform);
            d.closeBtn = Button("Close", dialog.transform);
            d.nameLabel = Add<UILabel>("Name", dialog.transform);
            d.desLabel = Add<UILabel>("Des", dialog.transform);

            Prefab("Arrow").AddComponent<MeshRenderer>();
            Boot();
        }

        /// <summary>Enters a scene through GameSceneManager and waits until its mask is gone; then
        /// builds that scene's UI root (with the NGUI camera) and ColorHelper.</summary>
        protected static Transform Enter(Action enter, string scene)
        {
            enter();
            for (int i = 0; i < 200 && PlayerLoop.LoadedScene != scene; i++) PlayerLoop.Frame();
            PlayerLoop.Run(1f);
            Assert.False(MaskTransfer.singleton.gameObject.active);
            Transform root = Add<UIRoot>("UI Root").transform;
            Add<Camera>("Camera", root).gameObject.AddComponent<UICamera>();
            Add<ColorHelper>("ColorHelper");
            return root;
        }

        protected static bool Shown(Component c) { return c.gameObject.active; }

        protected static bool ShopOpen { get { return TUSingleton<ShopUI>.singleton && TUSingleton<ShopUI>.singleton.gameObject.active; } }
    }
}
