/*
 * Start and Update are empty, so this component adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePageStoreRomeController : MonoBehaviour 
{

	void Start () 
	{
		
	}

	void Update () 
	{
		
	}


}
