/*
 * Declares a MonoBehaviour holding an empty serializable nested Item class.
 */
using System;
using UnityEngine;

public class HiddenObjectManager : MonoBehaviour
{ 
   
    [Serializable]
    public class Item
    {
        
    }
}
