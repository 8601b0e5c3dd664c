/*
 * One flying icon (a coin or an item): Init shows it with its icon at the start point, Update moves
 * it to the target in moveTime seconds; there it runs the arrive action and goes back to its pool
 * (deactivated).
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MoveMentController : MonoBehaviour
{
    public float moveTime = 0.5f;
    private Vector3 startPoint, targetPoint;
    private UnityAction arrive;
    private float t;

    public void Init(Vector3 _startPoint, Vector3 _targetPoint, UnityAction _arrive, Sprite _icon)
    {
        if (_icon != null)
        {
            if (GetComponent<Image>() != null)
                GetComponent<Image>().sprite = _icon;
            if (GetComponent<SpriteRenderer>() != null)
                GetComponent<SpriteRenderer>().sprite = _icon;
        }
        startPoint = _startPoint;
        targetPoint = _targetPoint;
        arrive = _arrive;
        t = 0;
        transform.position = startPoint;
        gameObject.SetActive(true);
    }

    void Update()
    {
        t += Time.deltaTime / moveTime;
        transform.position = Vector3.Lerp(startPoint, targetPoint, t);
        if (t >= 1)
        {
            gameObject.SetActive(false);
            if (arrive != null)
                arrive();
        }
    }
}
