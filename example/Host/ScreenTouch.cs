// Plays the engine's input module for a full-screen touch panel: a mouse press anywhere on the
// screen (the tap and swipe commands) reaches this object's pointer handlers (its EventTrigger)
// as a finger on the panel would: pointer down, then pointer up and click. A press goes elsewhere
// (nowhere here) while one of covers, the pages lying over the panel, is open.
using UnityEngine;
using UnityEngine.EventSystems;

public class ScreenTouch : MonoBehaviour
{
    public GameObject[] covers = new GameObject[0];
    PointerEventData pointer;

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !Covered())
        {
            pointer = new PointerEventData(EventSystem.current);
            pointer.button = PointerEventData.InputButton.Left;
            pointer.position = Input.mousePosition;
            pointer.pressPosition = pointer.position;
            pointer.pointerPress = gameObject;
            foreach (IPointerDownHandler h in GetComponents<IPointerDownHandler>())
                h.OnPointerDown(pointer);
        }
        if (Input.GetMouseButtonUp(0) && pointer != null)
        {
            PointerEventData e = pointer;
            pointer = null;
            e.position = Input.mousePosition;
            foreach (IPointerUpHandler h in GetComponents<IPointerUpHandler>())
                h.OnPointerUp(e);
            e.clickCount = 1;
            foreach (IPointerClickHandler h in GetComponents<IPointerClickHandler>())
                h.OnPointerClick(e);
        }
    }

    bool Covered()
    {
        foreach (GameObject cover in covers)
        {
            if (cover != null && cover.activeInHierarchy) return true;
        }
        return false;
    }
}
