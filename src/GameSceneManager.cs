/*
 * Loads each scene of the game by name behind a transition mask. Every public Enter method hands
 * its matching coroutine to MaskTransfer.singleton.OnShow. That coroutine starts
 * Application.LoadLevelAsync and yields until the load completes. Scene names are literal strings
 * and must match scenes in the build settings. Several differ from their method names:
 * EnterClickDuckGame loads ShootGallery and EnterSkeeBallGame loads RollerBall.
 */
using UnityEngine;
using System.Collections;

public class GameSceneManager : TUSingleton<GameSceneManager>
{
    public override void Awake()
    {
        base.Awake();
    }

    public void EnterMainScene()
    {
        // Only the method is passed here; MaskTransfer decides when the coroutine runs.
        MaskTransfer.singleton.OnShow(EnterMainSceneAsync);
    }

    public void EnterSelectGame()
    {
        MaskTransfer.singleton.OnShow(EnterSelectGameAsync);
    }

    public void EnterSlot()
    {
        MaskTransfer.singleton.OnShow(EnterSlotAsync);
    }

    public void EnterBasketballMachineGame()
    {
        MaskTransfer.singleton.OnShow(EnterBasketballMachineGameAsync);
    }

    public void EnterClickDuckGame()
    {
        MaskTransfer.singleton.OnShow(EnterClickDuckGameAsync);
    }

    public void EnterDartBalloonGame()
    {
        MaskTransfer.singleton.OnShow(EnterDartBalloonGameAsync);
    }

    public void EnterFrogLeapGame()
    {
        MaskTransfer.singleton.OnShow(EnterFrogLeapGameAsync);
    }

    public void EnterGoingNutGame()
    {
        MaskTransfer.singleton.OnShow(EnterGoingNutGameAsync);
    }

    public void EnterFishBottleGame()
    {
        MaskTransfer.singleton.OnShow(EnterFishBottleGameAsync);
    }

    public void EnterToyMachineGame()
    {
        MaskTransfer.singleton.OnShow(EnterToyMachineGameAsync);
    }

    public void EnterCoinPusherGame()
    {
        MaskTransfer.singleton.OnShow(EnterCoinPusherGameAsync);
    }

    public void EnterSkeeBallGame()
    {
        MaskTransfer.singleton.OnShow(EnterSkeeBallGameAsync);
    }

    IEnumerator EnterMainSceneAsync()
    {//主场景
        // LoadLevelAsync replaces the current scene rather than adding to it, and yielding the
        // operation resumes this coroutine once loading has finished.
        AsyncOperation async = Application.LoadLevelAsync("MainScene");
        yield return async;
    }

    IEnumerator EnterSelectGameAsync()
    {//选择游戏
        AsyncOperation async = Application.LoadLevelAsync("SelectGame");
        yield return async;
    }

    IEnumerator EnterSlotAsync()
    {//老虎机随机游戏
        AsyncOperation async = Application.LoadLevelAsync("Slot");
        yield return async;
    }

    IEnumerator EnterBasketballMachineGameAsync()
    {//篮球机游戏
        AsyncOperation async = Application.LoadLevelAsync("Basketball");
        yield return async;
    }

    IEnumerator EnterClickDuckGameAsync()
    {//打鸭射击游戏
        AsyncOperation async = Application.LoadLevelAsync("ShootGallery");
        yield return async;
    }

    IEnumerator EnterDartBalloonGameAsync()
    {//飞镖气球游戏
        AsyncOperation async = Application.LoadLevelAsync("BalloonDarts");
        yield return async;
    }

    IEnumerator EnterFrogLeapGameAsync()
    {//进青蛙游戏
        AsyncOperation async = Application.LoadLevelAsync("FrogLeap");
        yield return async;
    }

    IEnumerator EnterGoingNutGameAsync()
    {//打地鼠游戏
        AsyncOperation async = Application.LoadLevelAsync("GoingNuts");
        yield return async;
    }

    IEnumerator EnterFishBottleGameAsync()
    {//抓鸭游戏
        AsyncOperation async = Application.LoadLevelAsync("FishBottle");
        yield return async;
    }

    IEnumerator EnterToyMachineGameAsync()
    {//娃娃机游戏
        // The toy machine is the DollCatcher scene, matching GameType.Doll_Catcher in
        // GameBaseData.
        AsyncOperation async = Application.LoadLevelAsync("DollCatcher");
        yield return async;
    }

    IEnumerator EnterCoinPusherGameAsync()
    {//推币机游戏
        AsyncOperation async = Application.LoadLevelAsync("CoinPusher");
        yield return async;
    }

    IEnumerator EnterSkeeBallGameAsync()
    {//保龄球游戏
        // The skee ball game loads the RollerBall scene, matching GameType.Roller_Ball.
        AsyncOperation async = Application.LoadLevelAsync("RollerBall");
        yield return async;
    }
}
