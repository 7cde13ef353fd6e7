using UnityEngine;

public class CameraController : MonoBehaviour {
	public Transform player;
	private Vector3 offset;
	private Vector3 yvalue = new Vector3(0,2.6f,0);
	// Use this for initialization
	void Start () {
		// The offset is taken once, so the camera's starting placement sets the framing.
		offset = player.position - transform.position;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (Macros.GetInstance().replaceCamera) {
			// Eases toward the player at Time.deltaTime * 5 per frame, raised 2.6. It only moves
			// while replaceCamera is true.
			transform.position = Vector3.Lerp (transform.position, player.position - offset + yvalue, Time.deltaTime * 5);
		}
	}
}
