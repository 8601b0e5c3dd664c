/*
 * The short message (toast): a panel with the text and, when a button text is given, a button that
 * closes the toast and runs the action. The toast hides itself after showTime seconds of real
 * time. Texts are shaped with Fa.faConvert; every message is also logged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ScrMessageMiniController : MonoBehaviour
{
    private static ScrMessageMiniController _instance;
    public static ScrMessageMiniController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ScrMessageMiniController>();
            }
            return _instance;
        }
    }

    public GameObject panel;
    public Text message_txt;
    public Button action_btn;
    public Text action_txt;
    public float showTime = 3;

    void Awake()
    {
        _instance = this;
    }

    public void ShowMessage(string _text, string _buttonText = "", UnityAction _action = null)
    {
        Debug.Log("Message: " + _text + (string.IsNullOrEmpty(_buttonText) ? "" : " [" + _buttonText + "]"));
        message_txt.text = Fa.faConvert(_text);
        action_btn.gameObject.SetActive(!string.IsNullOrEmpty(_buttonText));
        action_txt.text = Fa.faConvert(_buttonText);
        action_btn.onClick.RemoveAllListeners();
        action_btn.onClick.AddListener(() =>
        {
            // Closed first, so a message the action shows stays open.
            Close();
            if (_action != null)
                _action();
        });
        panel.SetActive(true);
        StopCoroutine("hideAfter");
        StartCoroutine("hideAfter");
    }

    IEnumerator hideAfter()
    {
        yield return new WaitForSecondsRealtime(showTime);
        panel.SetActive(false);
    }

    public void Close()
    {
        StopCoroutine("hideAfter");
        panel.SetActive(false);
    }
}
