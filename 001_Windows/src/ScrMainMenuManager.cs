/*
 * MonoBehaviour with an empty Awake; it stores nothing and does nothing.
 */
using ZalsaZa.DataManager;
using UnityEngine;

public class ScrMainMenuManager : MonoBehaviour
{
    void Awake()
    {

    }

}
