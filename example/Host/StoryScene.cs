// The "Story" scene: the story told letter by letter, then on to the main menu.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class StoryScene
{
    public const string StoryText =
        "پدربزرگ مهدیار سال‌ها در این کوه معدن می‌کند. حالا نوبت توست: کلنگ را بردار، به دل زمین برو، " +
        "گنج‌ها را پیدا کن و مراقب خارپشت‌ها باش.";

    /// <summary>
    /// "Canvas/Story": Text + ScrLableFaConvertor + ScrFillConvert (starts by itself; Finish goes
    /// on to MainMenu through ScrSceneManager.ChangeScene when the boot's ScrSceneManager is
    /// there, else SceneManager.LoadScene).
    /// </summary>
    public static void Build()
    {
        GameObject canvas = global::Build.Obj("Canvas");
        Text text = global::Build.Text("Story", canvas.transform, "");
        ScrLableFaConvertor convertor = text.gameObject.AddComponent<ScrLableFaConvertor>();
        convertor.lable = text;
        convertor.wordsNumInRow = 6;
        ScrFillConvert fill = text.gameObject.AddComponent<ScrFillConvert>();
        fill.FullTxt = StoryText;
        fill.TimeDelayFill = 0.05f;
        fill.SetStart = true;
        fill.Finish = new UnityEngine.Events.UnityEvent();
        fill.Finish.AddListener(GoToMainMenu);
        Placeholders.Fill(canvas);
        canvas.SetActive(true);
    }

    static void GoToMainMenu()
    {
        if (ScrSceneManager.instance != null)
        {
            ScrSceneManager.instance.ChangeScene(Helper.Data.mainMenuNameScene);
        }
        else
        {
            SceneManager.LoadScene(Helper.Data.mainMenuNameScene);
        }
    }
}
