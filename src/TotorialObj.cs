/*
 * When SkipButtonClick runs, logs the click and loads the scene named MainScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TotorialObj : MonoBehaviour {

    public Vector3 currentPos;
    public bool isCreated;

    void Start () {
	}
	
	void Update () {
		
	}

    public void SkipButtonClick()
    {
        Debug.Log("skip button click");
        // The default single mode replaces all currently loaded scenes.
        SceneManager.LoadScene("MainScene");
        
    }
}
