/*
 * Tests single scene components on a bare World. ResolutionOpt changes the screen size only on a
 * large screen; GameProfilerManager switches its materials to the mobile shader on a tiny screen
 * and can rebuild its list from loaded materials. LogicGlobal maps number keys to scene loads,
 * DieTimer destroys its object after a delay, and InputManager reports press, move and release
 * with positions for both mouse and touch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Carnival.Tests
{
    public class SceneComponentsTests : World
    {
        [Fact]
        public void AWideScreenGetsTheScaledDesignResolutionAndATinyOneTheMobileShader()
        {
            Add<ResolutionOpt>("Resolution"); // on the 720x1280 phone: 480 wide, stretched to its aspect
            Frames(1);
            Assert.Equal(new[] { 481, 853 }, new[] { Screen.width, Screen.height });
            // At 480x800 ResolutionOpt leaves the size as it is.
            Screen.SetResolution(480, 800, true);
            Add<ResolutionOpt>("Resolution");
            Frames(1);
            Assert.Equal(new[] { 480, 800 }, new[] { Screen.width, Screen.height });

            GameObject prefab = Prefab("Profiler");
            GameProfilerManager profiler = prefab.AddComponent<GameProfilerManager>();
            profiler.matList = new[] { "Water", "Ground" }.Select(n => new Material { name = n, shader = Shader.Find("Diffuse") }).ToList();
            Object.Instantiate(prefab);
            // On the default screen instantiating keeps Diffuse; at 240x320 the same materials
            // switch to Mobile/Diffuse.
            Assert.Equal(new[] { "Diffuse", "Diffuse" }, profiler.matList.Select(m => m.shader.name));
            Screen.SetResolution(240, 320, true);
            Object.Instantiate(prefab);
            Assert.Equal(new[] { "Mobile/Diffuse", "Mobile/Diffuse" }, profiler.matList.Select(m => m.shader.name));
            // Water is registered as a material and Readme as a prefab in the same folder; after
            // ReadMaterials only the Water material is left in the list.
            PlayerLoop.RegisterAsset("Materials/RGB/Water", profiler.matList[0]);
            Prefab("Materials/RGB/Readme");
            Add<ResourcesManager>("Resources");
            prefab.SendMessage("ReadMaterials"); // the editor's Read Material
            Object.Instantiate(prefab);
            Assert.Equal(new[] { "Water" }, profiler.matList.Select(m => m.name));
            AssertNoErrors();
        }

        [Fact]
        public void TheSampleSceneKeysOneToFourLoadLevelsZeroToThree()
        {
            for (int i = 0; i < 4; i++)
            {
                // A fresh LogicGlobal each pass; key Alpha1 + i loads the scene named i, so key 1
                // loads "0".
                Add<LogicGlobal>("Global");
                PlayerLoop.PressKey(KeyCode.Alpha1 + i);
                Frames(1);
                Assert.Equal(i.ToString(), PlayerLoop.LoadedScene);
            }
            AssertNoErrors();
        }

        [Fact]
        public void DieTimerRemovesItsObjectAfterItsSeconds()
        {
            DieTimer timer = Add<DieTimer>("Effect");
            timer.SecondsToDie = 1;
            // One second of PlayerLoop steps falls between 45 and 55 frames: the object is still
            // there after 45 and gone after 55.
            Frames(45);
            Assert.True(timer.gameObject);
            Frames(10);
            // A destroyed Unity object tests as false.
            Assert.False(timer);
            AssertNoErrors();
        }

        [Fact]
        public void InputManagerReadsAPressAMoveAndAReleaseFromTheMouseAndFromATouch()
        {
            InputManager input = InputManager.singlton;
            // The same pointer press, move and release is checked for each input type.
            foreach (InputManagerType type in new[] { InputManagerType.PC, InputManagerType.Android })
            {
                PlayerLoop.Pointer(TouchPhase.Began, new Vector2(10, 20));
                Frames(1);
                // On the press only the PC type also reports a move.
                Assert.True(input.GetDown(type, 0) && input.GetMove(type, 0) == (type == InputManagerType.PC));
                Assert.Equal(new Vector3(10, 20, 0), input.GetPosition());
                PlayerLoop.Pointer(TouchPhase.Moved, new Vector2(30, 40));
                Frames(1);
                Assert.True(input.GetMove(type, 0) && !input.GetDown(type, 0) && !input.GetUp(type, 0));
                Assert.Equal(new Vector3(30, 40, 0), input.GetPosition());
                PlayerLoop.Pointer(TouchPhase.Ended, new Vector2(50, 60));
                Frames(1);
                Assert.True(input.GetUp(type, 0) && !input.GetMove(type, 0));
                Assert.Equal(new Vector3(50, 60, 0), input.GetPosition());
            }
        }
    }
}
