/*
 * A MonoBehaviour whose empty Start and Update methods do no work.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserShowLBController: MonoBehaviour
{
	private void Start () {
		
	}

	private void Update () {
		
	}
}
