// The start: does what the Unity player does when the app opens. It creates the objects that the
// game's first scene holds, with the game's own classes, then runs the player loop for the seconds
// given (or until the game quits), printing the log.
using System;
using System.Globalization;
using UnityEngine;

public static class FirstScene
{
    /// <summary>Creates the first scene's objects: GameMain with what its Awake and Start find, and
    /// the UnityHandler that the host app's callbacks reach. The kept object is not named "GameMain":
    /// each game scene holds its own "GameMain" and finds it by that name.</summary>
    public static void Load()
    {
        GameObject main = new GameObject("Main");
        main.AddComponent<GameMain>();
        main.AddComponent<GameBaseData>();
        main.AddComponent<GameSceneManager>();
        main.AddComponent<ResourcesManager>();
        main.AddComponent<PoolManager>();
        new GameObject("UnityHandler").AddComponent<UnityHandler>();
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        PlayerLoop.NewWorld();
        FirstScene.Load();
        PlayerLoop.Run(seconds);
        return PlayerLoop.Errors.Count == 0 ? 0 : 1;
    }
}
