/*
 * Removes this object once it falls low and trails the position stored in GameController by more
 * than 20 units along z or x.
 */
using UnityEngine;

public class DestroyByOutCamera : MonoBehaviour {
	private GameController gameController;
	// Use this for initialization
	void Start () {
		// Finds the controller by tag once; if none is found, only a log line records it.
		GameObject gameControllerObject = GameObject.FindWithTag("GameController");
		if(gameControllerObject!=null){
			gameController = gameControllerObject.GetComponent<GameController> ();
		}
		if(gameController == null) {
			Debug.Log("can not find gamecontroller script");
		}
	}
	void OnBecameVisible () {
	}
	void OnBecameInvisible () {
	}
	// Update is called once per frame
	void Update () {

		Debug.Log ("destroy " + transform.position + " " + gameController.currentPos);

		if(this.gameObject != null){
			// For example, currentPos.z 35 and an object at z 10, y 0 give 25 > 20, so it is
			// destroyed.
			if (transform.position.z > 1) {
				if (transform.position.y < 1) {
					if ((gameController.currentPos.z - transform.position.z) > 20) {
						Destroy (this.gameObject);
					}
				}
			}
		}
		if(this.gameObject != null){
			if (transform.position.x < -6) {
				if (transform.position.y < 1) {
					// Compares magnitudes because the path heads toward negative x.
					if ((Mathf.Abs(gameController.currentPos.x) - Mathf.Abs(transform.position.x)) > 20) {
						Destroy (this.gameObject);
					}
				}
			}
		}

	}
	void FixedUpdate () {
		
	}
}
