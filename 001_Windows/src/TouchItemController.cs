/*
 * Makes an object with a 2D box collider clickable through TouchManager. ChekClick is registered
 * while the object is enabled. On release, the first subscriber whose box contains the tap point
 * claims ActionDone and runs eventClick.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(BoxCollider2D))]
public class TouchItemController : MonoBehaviour
{
    public Animator[] aniClicker;
    public UnityAction eventClick;
    private BoxCollider2D box2D;

    [Header("Sound")]
    public bool playSound;
    public ScrSoundController.NameClip nameClip;

    void Awake()
    {
        box2D = GetComponent<BoxCollider2D>();
    }

    void OnEnable()
    {
        TouchManager.AddEventClick(ChekClick);
    }
    void OnDisable()
    {
        TouchManager.RemoveEventClick(ChekClick);

    }

    private void ChekClick(Vector2 _touchPos)
    {
		if(box2D.OverlapPoint(_touchPos) && !TouchManager.ActionDone)
		{
			// ActionDone is set before the callback, so other overlapping items notified on the
			// same release ignore it.
			TouchManager.ActionDone = true;
			if(eventClick != null)
			   eventClick();			
		}
    }






    /// <summary>
    /// Sets the named bool on every animator in aniClicker.
    /// </summary>
    public void SetTrueBool(string _name)
    {
        for (int a = aniClicker.Length - 1; a > -1; a--)
        {
            aniClicker[a].SetBool(_name, true);
        }
    }

    public void SetFalseBool(string _name)
    {
        for (int a = aniClicker.Length - 1; a > -1; a--)
        {
            aniClicker[a].SetBool(_name, false);
        }
    }


    /// <summary>
    /// Replaces any earlier handler instead of adding to it.
    /// </summary>
    public void AddEvent(UnityAction _event)
    {
        eventClick = _event;
    }
}
