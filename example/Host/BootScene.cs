// The boot scenes and the loading overlay kept across scenes, as the scene files and the
// "Prefab/LoadingManager" prefab would hold them.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class BootScenes
{
    public const string LoadingManagerPrefab = "Prefab/LoadingManager";

    /// <summary>
    /// "LoadingManager": ScrTimerManager, ScrLoadingManager (loadMain as given) and BackAndroid
    /// (its back button; the hint "LoadingManager/BackHint"), the overlay "LoadingManager/Overlay"
    /// whose Animator gets the Open/Close triggers. ScrLoadingManager and BackAndroid keep the
    /// object across scenes. An inactive root: activate it once the scene is wired.
    /// </summary>
    public static GameObject LoadingManager(bool loadMain)
    {
        GameObject root = Build.Obj("LoadingManager", null, typeof(ScrTimerManager));
        Animator overlay = Build.Add<Animator>(root, "Overlay");
        overlay.gameObject.AddComponent<Image>().sprite = Build.Sprite("Loading");
        Animator hint = Build.Add<Animator>(root, "BackHint");
        Build.Text("Text", hint.transform, Fa.faConvert("برای خروج دوباره بزنید"));

        BackAndroid back = root.AddComponent<BackAndroid>();
        back.delayTouch = 0.5f;
        back.animator = hint;

        ScrLoadingManager loading = root.AddComponent<ScrLoadingManager>();
        loading.loadMain = loadMain;
        loading.loadingAni = overlay;
        loading.backAndroid = back;
        loading.delayClose = 0.5f;
        loading.delayOpen = 0.5f;
        Placeholders.Fill(root);
        return root;
    }

    /// <summary>
    /// "Boot": the LoadingManager (loadMain off), "Metrix" (MetrixHandler) and "SceneManager"
    /// (ScrSceneManager), all kept across scenes; ScrSceneManager's Awake sends a first run to
    /// Story and later runs to MainMenu.
    /// </summary>
    public static void BuildBoot()
    {
        GameObject loading = LoadingManager(false);
        GameObject metrix = Build.Obj("Metrix", null, typeof(MetrixHandler));
        GameObject scene = Build.Obj("SceneManager", null, typeof(ScrSceneManager));
        loading.SetActive(true);
        metrix.SetActive(true);
        scene.SetActive(true);
    }

    /// <summary>
    /// "Loading": the LoadingManager with loadMain on (its Start sends a first run to Story and
    /// later runs to MainMenu, through a ScrTimerManager callback) and "Metrix" (MetrixHandler).
    /// </summary>
    public static void BuildLoading()
    {
        GameObject loading = LoadingManager(true);
        GameObject metrix = Build.Obj("Metrix", null, typeof(MetrixHandler));
        loading.SetActive(true);
        metrix.SetActive(true);
    }
}
