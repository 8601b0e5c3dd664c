/*
 * Shakes the camera (target) for a while, by an offset that is taken
 * away again each frame, so the camera's own movement goes on and it ends where it would be.
 */
using UnityEngine;

public class QuakeManager : MonoBehaviour
{
    private static QuakeManager _instance;
    public static QuakeManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<QuakeManager>();
            }
            return _instance;
        }
    }

    public Transform target;
    public float power = 0.15f;
    private float timeLeft;
    private Vector3 offset;

    void Awake()
    {
        _instance = this;
    }

    public void SetQuake(float _time)
    {
        timeLeft = _time;
    }

    void LateUpdate()
    {
        target.localPosition -= offset;
        offset = Vector3.zero;
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            offset = new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0);
            target.localPosition += offset;
        }
    }
}
