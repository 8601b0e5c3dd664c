/*
 * The message window: a title, a text and a close button; the type picks the picture shown beside
 * them (typeSprites in the order of type). Callers hand in shaped text. Every message is logged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrMessageController : MonoBehaviour
{
    private static ScrMessageController _instance;
    public static ScrMessageController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ScrMessageController>();
            }
            return _instance;
        }
    }

    public enum type
    {
        Normal,
        Happy,
        Amazing,
        Nervous
    }

    public GameObject panel;
    public Text title_txt;
    public Text message_txt;
    public Button close_btn;
    public Image type_img;
    public Sprite[] typeSprites;

    void Awake()
    {
        _instance = this;
        close_btn.onClick.AddListener(Close);
    }

    public void ShowMessage(string _title, string _text, type _type)
    {
        Debug.Log("Message (" + _type + "): " + _title + ": " + _text);
        title_txt.text = _title;
        message_txt.text = _text;
        type_img.sprite = typeSprites[(int)_type];
        panel.SetActive(true);
    }

    public void Close()
    {
        panel.SetActive(false);
    }
}
