/*
 * Holds a shared position and a flag; DestroyByOutCamera reads currentPos.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
	public Vector3 currentPos;
	public bool isCreated;
}
