/*
 * Splits a count into chunks and launches one pooled object per chunk from a start point to a
 * target point with the given icon, one launch every two end-of-frame waits. Each object's
 * MoveMentController.Init receives a callback that invokes the optional _event with that chunk's
 * amount, so the chunk amounts add up to the original count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AddItemManager : MonoBehaviour
{
    public ObjectPoolController items;

    public void Add(int _count, Vector3 _startPoint, Vector3 _targetPoint, Sprite _icon, UnityAction<int> _event = null)
    {
        StartCoroutine(addCoint(_count, _startPoint, _targetPoint, _icon, _event));
    }
    IEnumerator addCoint(int _count, Vector3 _startPoint, Vector3 _targetPoint, Sprite _icon, UnityAction<int> _event)
    {
        int step;
        // Larger counts use bigger chunks to limit how many objects are launched; for example,
        // 1200 falls in the 1000 to 9999 band, so step is 50 and 24 objects are launched.
        if (_count < 50)
            step = 1;
        else if (_count < 1000)
            step = 20;
        else if (_count < 10000)
            step = 50;
        else if (_count < 100000)
            step = 100;
        else
            step = 200;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        // A count of zero or less launches nothing.
        while(_count > 0)
        {
            if(_count >= step)
            {
                _count -= step;
                items.EmpetyObj.GetComponent<MoveMentController>().Init(_startPoint, _targetPoint, () => { if (_event != null) _event.Invoke(step); }, _icon);
            }
            else
            {
                // The remainder is copied into a local so the callback reports this final partial
                // chunk. For example, 130 with step 20 gives six 20s and then one 10.
                int rest = _count;
                items.EmpetyObj.GetComponent<MoveMentController>().Init(_startPoint, _targetPoint, () => { if (_event != null) _event.Invoke(rest); }, _icon);
                _count = 0;
            }
            yield return wait;
            yield return wait;
        }
    }
    
}
