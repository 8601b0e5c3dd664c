using System;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class ScrLevelCreator : MonoBehaviour
{
#if UNITY_EDITOR

    [Serializable]
    public struct PoolStruct
    {
        public GameObject gameObject;
        public int priority;
        public Collider2D collider;
    }


    [SerializeField] private Collider2D check;
    [SerializeField] private List<PoolStruct> pools;
    [SerializeField] private int tries;
    [SerializeField] private LayerMask discardColiders;
    private List<int> priorities = new List<int>();

    private string mPrefabPath = "";
    private string mStringToEdit = "Not Saved";

    private void OnValidate()
    {
        if (transform.childCount > 0)
            return;

        for (int i = 0; i < pools.Count; i++)
            if (!priorities.Contains(pools[i].priority))
                priorities.Add(pools[i].priority);
        priorities.Sort();

        while (priorities.Count > 0)
        {
            for (int i = 0; i < pools.Count; i++)
                if (pools[i].priority == priorities[priorities.Count - 1])
                {
                    //pick higher priority 
                    PoolStruct prefab = pools[i];
                    Vector3 pos = transform.position;
                    int tries = 0;
                    while (tries < this.tries)
                    {
                        if (!Physics2D.OverlapCircle(pos, 1.5f, discardColiders))
                            break;

                        pos.x += UnityEngine.Random.Range(-1f, 2f);
                        pos.y += UnityEngine.Random.Range(-1f, 2f);
                        tries += 1;
                    }


                    if (tries >= this.tries)
                    {
                        Debug.Log("IGNORED SOMETHING OF PRIORITY: " + priorities[priorities.Count - 1]);
                        break;
                    }
                    else
                        Instantiate(prefab.gameObject, pos, Quaternion.identity, transform);
                }

            priorities.Remove(priorities[priorities.Count - 1]);
        }
    }
#endif
}
