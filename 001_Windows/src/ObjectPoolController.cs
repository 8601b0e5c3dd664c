/*
 * A pool of objects kept as children of this transform: EmpetyObj hands out an inactive child, or a
 * new copy of prefab when every child is in use.
 */
using UnityEngine;

public class ObjectPoolController : MonoBehaviour
{
    public GameObject prefab;

    public GameObject EmpetyObj
    {
        get
        {
            for (int i = 0; i < transform.childCount; i++)
                if (!transform.GetChild(i).gameObject.activeSelf)
                    return transform.GetChild(i).gameObject;
            return Instantiate(prefab, transform);
        }
    }
}
