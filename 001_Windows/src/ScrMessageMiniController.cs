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
                if (_instance == null)
                    _instance = new GameObject("ScrMessageMiniController").AddComponent<ScrMessageMiniController>();
            }
            return _instance;
        }
    }

    public GameObject panel;
    public Text message_txt;
    public Button action_btn;
    public Text action_txt;
    public float showTime = 3;
    private Coroutine hide;

    void Awake()
    {
        _instance = this;
    }

    public void ShowMessage(string _text, string _buttonText = "", UnityAction _action = null)
    {
        Debug.Log("Message: " + _text + (string.IsNullOrEmpty(_buttonText) ? "" : " [" + _buttonText + "]"));
        if (panel == null)
            return;
        if (message_txt != null)
            message_txt.text = Fa.faConvert(_text);
        if (action_btn != null)
        {
            action_btn.gameObject.SetActive(!string.IsNullOrEmpty(_buttonText));
            if (action_txt != null)
                action_txt.text = Fa.faConvert(_buttonText);
            action_btn.onClick.RemoveAllListeners();
            action_btn.onClick.AddListener(() =>
            {
                // Closed first, so a message the action shows stays open.
                Close();
                if (_action != null)
                    _action();
            });
        }
        panel.SetActive(true);
        if (hide != null)
            StopCoroutine(hide);
        hide = StartCoroutine(hideAfter());
    }

    IEnumerator hideAfter()
    {
        yield return new WaitForSecondsRealtime(showTime);
        hide = null;
        Close();
    }

    public void Close()
    {
        if (hide != null)
        {
            StopCoroutine(hide);
            hide = null;
        }
        if (panel != null)
            panel.SetActive(false);
    }
}
