// The host example: plays the part of the engine's scene files. It registers one builder per scene
// name the code loads, the prefabs the code loads by path, starts the boot scene and hands typed
// commands to the player loop.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
    /// <summary>The two boot scenes: "Boot" (ScrSceneManager) and "Loading" (ScrLoadingManager with loadMain).</summary>
    public const string BootScene = "Boot";
    public const string LoadingScene = "Loading";

    /// <summary>
    /// Registers every scene (the two boot scenes, Story, MainMenu and the dig scene) and the
    /// prefab the code loads through Resources.Load.
    /// </summary>
    public static void RegisterScenes()
    {
        SceneManager.RegisterScene(BootScene, BootScenes.BuildBoot);
        SceneManager.RegisterScene(LoadingScene, BootScenes.BuildLoading);
        SceneManager.RegisterScene("Story", StoryScene.Build);
        SceneManager.RegisterScene(Helper.Data.mainMenuNameScene, () => { MainMenuScene.Build(); SceneExtras.Notification(); });
        SceneManager.RegisterScene(Helper.Data.hafarieNameScene, () => { DigScene.Build(); SceneExtras.ColorVolumes(); });
        Resources.RegisterPrefab(BootScenes.LoadingManagerPrefab, () =>
        {
            GameObject prefab = BootScenes.LoadingManager(false);
            prefab.SetActive(true);
            return prefab;
        });
    }

    /// <summary>dotnet run --project example/Host [-- Loading]: starts the named boot scene (default Boot).</summary>
    public static void Main(string[] args)
    {
        string boot = args.Length > 0 ? args[0] : BootScene;
        RegisterScenes();
        SceneManager.LoadScene(boot);
        EngineLoop.RunConsole(Console.In, Console.Out);
    }
}
