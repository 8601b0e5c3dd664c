/*
 * A MonoBehaviour with no fields or behaviour; MapManager holds three of them, and Start and
 * Update are empty.
 */
using ZalsaZa.DataManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class UpgradeController : MonoBehaviour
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
