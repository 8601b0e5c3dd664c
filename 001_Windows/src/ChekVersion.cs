/*
 * Checks a web endpoint for a newer build and shows an update panel if one exists. Chek skips the
 * request when the static flag is already set or the stored day matches today. Otherwise the
 * coroutine parses a JSON reply with a version string and a force flag, then compares that version
 * with the running one. A forced update shows one update button. Any other update shows update and
 * cancel buttons.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ChekVersion : MonoBehaviour
{
    public string gameName;
    /// <summary>
    /// Static, so it is shared by all instances and survives scene loads. It is set after the first
    /// error-free reply, and from then on Chek does nothing for the rest of the process.
    /// </summary>
    static bool ChekConnection;

    public GameObject panel;
    public Text message_txt;
    public GameObject twoButton;
    public Button update_btn;
    public Button cancel_btn;
    public GameObject oneButton;
    public Button updateSingle_btn;

    void Start()
    {
        Chek();
    }

    public void Chek()
    {
        if (!ChekConnection)
        {
            // Compares only the day of the month, so a check stored on the 5th also blocks checks
            // on the 5th of later months. The default of 0 never matches a real day (1–31), so a
            // first run always checks.
            if (ZalsaZa.DataManager.DataManager.GetInt("DayChekVersion",0)!=DateTime.Now.Day)
            {
                StartCoroutine(chekVersion());
            }
        }
    }

    IEnumerator chekVersion()
    {
        WWW www = new WWW("http://updates.example/api/ChekVersion/?GameName=" + gameName);
        yield return www;
        if (www.error == null)
        {
            if (www.text != null)
            {
                var detail = JsonConvert.DeserializeObject<Detail>(www.text);
                print(www.text);
                // System.Version compares each number in turn, so 1.10 is greater than 1.9. A
                // string it cannot parse throws here.
                if (new Version(detail.version) > new Version(Application.version))
                {
                    panel.SetActive(true);
                    if (detail.forceUpdate)
                    {
                        twoButton.SetActive(false);
                        oneButton.SetActive(true);
                        message_txt.text = " ﺪﯿﻨﮐ ﺩﻮﻠﻧﺍﺩ ﺍﺭ ﻪﻣﺎﻧﺮﺑ ﻪﺨﺴﻧ ﻦﯾﺮﺧﺁ ﺎﻔﻄﻟ";
                        // Listeners are cleared first so that repeated checks on the same buttons
                        // do not pile up duplicate handlers.
                        updateSingle_btn.onClick.RemoveAllListeners();
                        updateSingle_btn.onClick.AddListener(() =>
                        {
                            Chek();
                            Application.OpenURL("https://cafebazaar.ir/app/" + Application.identifier + "/?l=fa");
                        });
                    }
                    else
                    {
                        twoButton.SetActive(true);
                        oneButton.SetActive(false);
                        message_txt.text = "ﯽﻨﮐ ﺩﻮﻠﻧﺍﺩ ﻭﺭ ﻪﻣﺎﻧﺮﺑ ﻪﺨﺴﻧ ﻦﯾﺮﺧﺁ ﯽﻧﻮﺘﯿﻣ";
                        cancel_btn.onClick.RemoveAllListeners();
                        cancel_btn.onClick.AddListener(() =>
                        {
                            panel.SetActive(false);
                        });
                        update_btn.onClick.RemoveAllListeners();
                        update_btn.onClick.AddListener(() =>
                        {
                            Application.OpenURL("https://cafebazaar.ir/app/" + Application.identifier + "/?l=fa");
                        });
                    }
                    // The day is stored only when a newer version was found. A client that is up
                    // to date still queries on each new launch.
                    ZalsaZa.DataManager.DataManager.SetInt("DayChekVersion", DateTime.Now.Day);
                }
                ChekConnection = true;
            }
        }
        // Runs whether the request failed or succeeded.
        www.Dispose();
    }

    public class Detail
    {
        public string version;
        public bool forceUpdate;
    }
}
