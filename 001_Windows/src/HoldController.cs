/*
 * Turns a UI element into a hold-to-repeat button. A press runs the action at once, and while the
 * pointer is held, Update repeats it every 0.1 seconds of unscaled time, so it keeps repeating
 * when the time scale is zero. Awake adds an EventTrigger whose pointer-down and pointer-up
 * entries start and stop the repeat. Only one action is stored, and AddEvent replaces it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HoldController : MonoBehaviour
{
    public Image img;
    public Color activeColor;
    public Color disableColor;

    private EventTrigger _event;
    private bool click = false;
    public UnityEngine.Events.UnityAction action;
    private float nowTime = 0;
    private float timeDelay = 0.1f;

    void Awake()
    {
        Init();
    }

    void Update()
    {
        if (click)
        {
            // The repeat fires once the countdown drops below zero, then the countdown restarts.
            if (nowTime < 0)
            {
                nowTime = timeDelay;
                action();
            }
            nowTime -= Time.unscaledDeltaTime;
        }
    }

    public void Init()
    {
        _event = gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry entryClick = new EventTrigger.Entry();
        entryClick.eventID = EventTriggerType.PointerDown;
        entryClick.callback.AddListener((eventData) => { OnMouseDownHold(); });
        _event.triggers.Add(entryClick);


        EventTrigger.Entry entryExit = new EventTrigger.Entry();
        entryExit.eventID = EventTriggerType.PointerUp;
        entryExit.callback.AddListener((eventData) => { OnMouseUpHold(); });
        _event.triggers.Add(entryExit);
    }

    private void OnMouseDownHold()
    {
        action();
        click = true;
        // Resetting the countdown makes the first repeat come a full delay after the press.
        nowTime = timeDelay;
    }

    private void OnMouseUpHold()
    {
        click = false;
    }

    public void AddEvent(UnityEngine.Events.UnityAction _newEvent)
    {
        action = _newEvent;
    }

    public void SetActive(bool _type)
    {
        // Only the image tint changes here.
        img.color = _type ? activeColor : disableColor;
    }
}
