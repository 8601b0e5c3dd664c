/*
 * Persists across scene loads, picks the startup scene (Story once, then the main menu) and loads
 * later scenes asynchronously via ChangeScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScrSceneManager : MonoBehaviour
{
    public static ScrSceneManager instance;

	void Awake () 
    {
        instance = this;

        DontDestroyOnLoad(gameObject);

        // Any saved value other than 1 sends the player to Story, then the flag is set so it shows
        // once.
        if (ZalsaZa.DataManager.DataManager.GetInt("ShowStory") != 1)
        {
            SceneManager.LoadScene("Story");
            ZalsaZa.DataManager.DataManager.SetInt("ShowStory", 1);
        }
        else
        {
            SceneManager.LoadScene(Helper.Data.mainMenuNameScene);
        }
	}
    

    public void ChangeScene(string _name)
    {
        StartCoroutine(changeScene(_name));
    }

    IEnumerator changeScene(string _name)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(_name);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
