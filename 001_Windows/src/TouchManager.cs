/*
 * Static click dispatcher for the whole scene. SetClick arms a click. On left mouse or touch
 * release, Update passes the world input position to every subscriber if a click was armed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TouchManager : MonoBehaviour
{
    public static bool Click;
    private static UnityAction<Vector2> clickAction;

    public static bool ActionDone;

    void Update()
    {

        if (Input.GetMouseButtonUp(0))
        {
            if (Click && clickAction != null)
            {
                clickAction((Vector2)InputManager.Instance.InputWorldPostion);
            }
            // Both flags are cleared on every release, even when no click was armed, so each tap
            // starts fresh.
            Click = false;
            ActionDone = false;

        }
    }

    public static void AddEventClick(UnityAction<Vector2> _newEvent)
    {
        // Delegate.Combine appends the handler, and Delegate.Remove removes its last matching
        // occurrence.
        clickAction = (UnityAction<Vector2>)System.Delegate.Combine(clickAction, _newEvent);
    }

    public static void RemoveEventClick(UnityAction<Vector2> _Event)
    {
        clickAction = (UnityAction<Vector2>)System.Delegate.Remove(clickAction, _Event);

    }

    public void SetClick()
    {
        Click = true;
    }

}
