/*
 * Runs an action after a delay in unscaled (real) time, so it fires even while timeScale is 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ScrTimerManager : MonoBehaviour
{
    public static ScrTimerManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void AddTimeUnScaleTime(float _time, UnityAction _action)
    {
        StartCoroutine(addTimeUnScaleTime(_time, _action));
    }

    IEnumerator addTimeUnScaleTime(float _time, UnityAction _action)
    {
        yield return new WaitForSecondsRealtime(_time);
        if (_action != null)
            _action();
    }
}
