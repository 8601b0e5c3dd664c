/*
 * The pointer's place in the world, as GameManager computes it.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    private static InputManager _instance;
    public static InputManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Finds the instance by a scene search when it is asked for before Awake has run.
                _instance = FindObjectOfType<InputManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public Vector3 InputWorldPostion
    {
        get
        {
            // Input.mousePosition has z 0, so the point lies at the camera's own depth. A 2D view
            // uses only x and y.
            return Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
}
