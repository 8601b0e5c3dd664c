using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class UpgradePageStoreRomeController : MonoBehaviour 
{

	void Start () 
	{
		
	}

	void Update () 
	{
		
	}


}
