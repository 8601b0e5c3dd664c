/*
 * A building's 2D trigger: tells its owner when a collider (the walking character) comes in and
 * goes out.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerCode : MonoBehaviour
{
    private UnityAction enter, exit;

    public void Init(UnityAction _enter, UnityAction _exit)
    {
        enter = _enter;
        exit = _exit;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (enter != null)
            enter();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (exit != null)
            exit();
    }
}
