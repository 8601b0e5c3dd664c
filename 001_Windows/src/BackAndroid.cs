/*
 * A singleton that persists across scene loads and watches for Escape or Space releases. A release
 * within delayTouch seconds of the previous one runs the InitTwoBack callback; otherwise it fires
 * the animator's Show trigger.
 */
using System;
using UnityEngine;

public class BackAndroid : MonoBehaviour {
	public static BackAndroid Instance;
	float lastClick;
	public float delayTouch = 0.5f;
	bool click = false;
	public Animator animator;
	
	Action funcTwoBack;
	public void InitTwoBack(Action _eventCall = null)
	{
		funcTwoBack = _eventCall;
	}
	
	void Awake () {
		Instance = this;

	}

	void Start () {
		DontDestroyOnLoad(this.gameObject);
	}

	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Space)) {
			if (Time.time - lastClick < delayTouch) {
				if (funcTwoBack!=null)
				{
					funcTwoBack();
				}
				print("Exit");
				// Returning here skips the lastClick update, so further quick presses still count
				// as repeats.
				return;
			}
			else {
				if (animator != null) {
					animator.SetTrigger("Show");
				}
			}
	
			lastClick = Time.time;
	
		}
	}
}
