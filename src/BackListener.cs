using UnityEngine;

public class BackListener : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		AndroidBackButton();
	}

	/// <summary>
	/// Escape is the Android back key. Only the Ok action quits, so closing the popup keeps the
	/// game running.
	/// </summary>
	void AndroidBackButton () {
		if (Input.GetKeyUp(KeyCode.Escape) && Application.platform == RuntimePlatform.Android) {
			MNPopup popup = new MNPopup("Quit Game", "Do you want to quit current game");
			popup.AddAction("Ok", () => {
				Application.Quit();
			});
			popup.Show();
		}
	}
}
