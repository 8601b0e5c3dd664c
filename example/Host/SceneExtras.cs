// Parts the scene files held beside what MainMenuScene and DigScene build: the reward notification
// window of the main menu and the dig camera's colour volumes.
using IGP_UI.Windows;
using UnityEngine;
using UnityEngine.UI;

public static class SceneExtras
{
    /// <summary>
    /// "Canvas/Notification" (UIWindow_00_Notification): Value text, Type image, the Gold panel and
    /// the Diamond panel with its Crystal text. Its animation carries it up; above y 500 it removes itself.
    /// </summary>
    public static void Notification()
    {
        Transform canvas = EngineLoop.Find("Canvas").transform;
        UIWindow_00_Notification window = Build.Obj("Notification", canvas, typeof(RectTransform), typeof(UIWindow_00_Notification))
            .GetComponent<UIWindow_00_Notification>();
        window.rt_elements = (RectTransform)window.transform;
        window.UITxt_ValueAdd = Build.Text("Value", window.transform);
        window.UITxtImg_TypeReward = Build.Image("Type", window.transform);
        window.PanelGold_show = Build.Image("Gold", window.transform).gameObject;
        window.PanelDiamond_show = Build.Image("Diamond", window.transform).gameObject;
        window.UITxt_ValueAdd_Crystal = Build.Text("Crystal", window.PanelDiamond_show.transform);
    }

    /// <summary>
    /// The dig camera's AmplifyColorEffect with volumes on, its trigger proxy "ColorProxy" following
    /// the camera (as the effect's own proxy does when no other transform is given), and two volumes
    /// "ColorVolumes/Surface" (camera y -1..2) and "ColorVolumes/Deep" (camera y -5.5..-1.5).
    /// </summary>
    public static void ColorVolumes()
    {
        Camera camera = EngineLoop.Find("Main Camera").GetComponent<Camera>();
        AmplifyColorEffect effect = camera.gameObject.AddComponent<AmplifyColorEffect>();
        effect.UseVolumes = true;

        GameObject proxy = Build.Obj("ColorProxy", null, typeof(AmplifyColorTriggerProxy));
        proxy.transform.position = camera.transform.position;
        AmplifyColorTriggerProxy trigger = proxy.GetComponent<AmplifyColorTriggerProxy>();
        trigger.Reference = camera.transform;
        trigger.OwnerEffect = effect;

        GameObject volumes = Build.Obj("ColorVolumes");
        Volume("Surface", volumes.transform, new Vector3(1, 0.5f, -10), new Vector3(10, 3, 1));
        Volume("Deep", volumes.transform, new Vector3(1, -3.5f, -10), new Vector3(10, 4, 1));
        proxy.SetActive(true);
        volumes.SetActive(true);
    }

    static void Volume(string name, Transform parent, Vector3 position, Vector3 size)
    {
        AmplifyColorVolume volume = Build.Add<AmplifyColorVolume>(parent, name);
        volume.transform.position = position;
        BoxCollider box = volume.GetComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
    }
}
