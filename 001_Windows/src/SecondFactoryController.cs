/*
 * A MonoBehaviour with no fields or behaviour: its Start and Update bodies are empty.
 */
using ZalsaZa.DataManager;
using UnityEngine;
using UnityEngine.Events;

public class SecondFactoryController : MonoBehaviour
{

    #region Property

    #endregion

    #region  Field
    #endregion



    #region Build in Methods
    void Start()
    {
    }

    void Update()
    {

    }


    #endregion
}
