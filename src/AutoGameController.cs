/*
 * Runs a self-playing jump demo using DOTween. WentFromShop plays a short intro on the food props
 * and this object, spawns the first cube, jumps onto it and starts JumpContinue. Each pass of
 * JumpContinue calls creatbox to drop the next cube, squashes the player and the current cube for
 * one second, then jumps to the next cube with a flip. creatbox cycles the previous, current and
 * next cube fields and moves quad by the same offset as each new cube. nextPos and nextTag, set in
 * creatbox, choose where and how the next jump lands.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;


public class AutoGameController : MonoBehaviour {

	public GameObject[] cubes;
	private GameObject[] destroyCubes;
	public GameObject quad;
	public Image finger;
	public float Force;
	public float DropForce;
	public ParticleSystem prepare_particle;
	public ParticleSystem cokeOut;
	public Text tapToPlay;
	public Text tutorial;
	public Button playButton;
	public Button facebookButton;
	public Button shopButton;
    public Transform hotdog;
    public Transform frites;
    public Transform shrimp;
	public float waitTime;
	private Vector3 cube_pos;

	private AudioSource ad;
	private GameController gameController;
	private GameObject currentCube;
	private GameObject nextCube;
	private GameObject previousCube;
	private Vector3 currentCubeScale;
	private Vector3 nextPos;
	private Vector3 currentPos;
	/// <summary>
	/// 0 means the next cube is ahead along +z; 1 means it is off to the -x side.
	/// </summary>
	private int nextTag;
	/// <summary>
	/// Number of creatbox calls so far; zero marks the first call, which keeps the cube made by
	/// creatOriginBox as current.
	/// </summary>
	private int count;
	private bool play;
	private bool tutorialCompelete;
	private int tutorialNum;
	private bool startMouseListener;
	// Use this for initialization
	void Start () {
		// Only checks that the key exists, not its stored value.
		tutorialCompelete = PlayerPrefs.HasKey ("tutorialCompelete");
		Debug.Log ("tutorialCompelete" + tutorialCompelete);
		finger.enabled = false;
        shrimp.DOScale(new Vector3(15, 25,20), 0.25f).SetLoops(-1, LoopType.Yoyo);
        StartCoroutine(WentFromShop());
	}

    // Update is called once per frame
    void Update () {
        // While play is true (the one-second charge), the particle is moved 0.5 above the player
        // and Play is called again every frame.
        if (play)
        {
            prepare_particle.transform.position = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
            prepare_particle.Play();
        }
    }

	/// <summary>
	/// Picks a random prefab and records its scale so the squash in JumpContinue can restore it.
	/// </summary>
	void creatOriginBox(Vector3 pos){
		currentCube = Instantiate(cubes[UnityEngine.Random.Range(0, cubes.Length)], pos, Quaternion.identity);
		currentCubeScale = currentCube.transform.localScale;
	}
	void OnCollisionEnter (Collision col) {
		print("onCollision");
	}

	void UpdateCamera () {
	}



	IEnumerator MouseListener(){
		yield return new WaitForSeconds (1);
		startMouseListener = true;
	}

    IEnumerator WentFromShop()
    {
        yield return new WaitForEndOfFrame();
        hotdog.DOJump(new Vector3(-5.6f, 2.4f, -1.8f), 2, 4, 1);
        hotdog.DOMoveY(1, 0.5f).SetDelay(1);
        hotdog.DORotate(new Vector3(0, 0, -180), 0.5f).SetDelay(1);

        frites.DOJump(new Vector3(-5.2f, 1.5f, 2.5f), 2, 4, 1.5f);
        frites.DORotate(new Vector3(90, 0, 0), 0.3f).SetDelay(1.5f);

        transform.DOJump(new Vector3(0, 0, 0), 2, 4, 2);
        yield return new WaitForSeconds(2);
        transform.DOJump(new Vector3(0, 0, 0), 3, 1, 1);
        yield return new WaitForSeconds(0.2f);
        cokeOut.transform.position = transform.position;
        cokeOut.Play();
        transform.DOPunchRotation(new Vector3(10, 0, 0), 1, 10, 1);
        yield return new WaitForSeconds(1);
        transform.DOJump(new Vector3(0, 0, 8), 3, 3, 1);
        // nextPos must be set before JumpContinue, whose creatbox call uses it as the base for the
        // next cube.
        nextPos = new Vector3(0, 1.5f, 13);
        creatOriginBox(nextPos);
        yield return new WaitForSeconds(1);
        transform.DOJump(new Vector3(0, nextPos.y + 1.5f, 13), 6, 1, 0.4f);
        yield return new WaitForSeconds(0.4f);
        StartCoroutine(JumpContinue());
    }

	/// <summary>
	/// Starts a fresh copy of itself at the end, so the loop keeps running until the GameObject is
	/// deactivated or destroyed.
	/// </summary>
	IEnumerator JumpContinue () {
		creatbox (nextPos);
		yield return new WaitForSeconds (waitTime);
		play = true;

		finger.enabled = true;

		finger.transform.DOMove (new Vector3 (finger.transform.position.x - 10, finger.transform.position.y + 10, finger.transform.position.z), 1);
		finger.transform.DOScale (0.8f, 1);
		transform.DOScale (new Vector3 (1.3f, 0.6f, 1.3f), 1);
		transform.DOMoveY (2, 1);
		// The current cube is pressed down during the charge; the bounce below returns it to
		// currentPos and currentCubeScale.
		currentCube.transform.DOMoveY (1, 1);
		currentCube.transform.DOScaleY (1, 1);

		yield return new WaitForSeconds (1);
		play = false;

		finger.transform.DOMove (new Vector3 (finger.transform.position.x + 10, finger.transform.position.y - 10, finger.transform.position.z), 0.1f);
		finger.transform.DOScale (1, 0.1f);

		prepare_particle.Stop ();
		transform.DOScale (new Vector3(1,1,1), 0.4f);
		currentCube.transform.DOScale (currentCubeScale, 0.4f).SetEase (Ease.OutBounce, 10);
		currentCube.transform.DOMove (currentPos, 0.4f).SetEase (Ease.OutBounce, 10);

		// Lands 1.5 above the new cube's resting point; the 0.4 s jump matches the 0.4 s flip.
		transform.DOJump(new Vector3(nextPos.x, nextPos.y + 1.5f, nextPos.z), 6, 1, 0.4f);
		// A z-axis jump flips around x, while a jump toward -x flips around z.
		if (nextTag == 0) {
			transform.DORotate (new Vector3 (360, 0, 0), 0.4f, RotateMode.FastBeyond360);
		} else {
			transform.DORotate (new Vector3 (0, 0, 360), 0.4f, RotateMode.FastBeyond360);
		}
		StartCoroutine (JumpContinue ());
	}
	void creatbox(Vector3 trans){
		// Drops the oldest cube and shifts the other two back, so at most three cubes are tracked.
		if(count != 0){
			Destroy (previousCube);
			previousCube = currentCube;
			currentCube = nextCube;
			currentCube.name = "currentCube";
			currentCubeScale = currentCube.transform.localScale;
		}

		// Tutorial jumps always go along +z: 10 units the first time, then 14. nextTag keeps its
		// default 0 here, so the flip axis still matches.
		if(!tutorialCompelete){
			if(tutorialNum == 0){
				cube_pos = new Vector3(0, 8, 10);
				quad.transform.Translate(Vector3.up*cube_pos.z);
				tutorialNum++;
			}else{
				cube_pos = new Vector3(0, 8, 14);
                quad.transform.Translate(Vector3.up * cube_pos.z);
                tutorialNum++;
			}
		}else{
			// Random.Range(0, 2) on ints gives 0 or 1, and Range(7, 15) gives 7 to 14.
			nextTag = UnityEngine.Random.Range(0, 2);
			if (nextTag == 0) {
				cube_pos = new Vector3 (0, 8, UnityEngine.Random.Range (7, 15));
				quad.transform.Translate (Vector3.up * cube_pos.z);
			} else if (nextTag == 1) {
				cube_pos = new Vector3 (UnityEngine.Random.Range (-7, -15), 8, 0);
				quad.transform.Translate(Vector3.left * Mathf.Abs(cube_pos.x));
			}
		}

		// Spawns 8 units above the target and slides down. For example, trans (0,1.5,13) plus
		// offset (0,8,10) spawns at (0,9.5,23) and lands at (0,1.5,23).
		nextCube = Instantiate(cubes[UnityEngine.Random.Range (0, cubes.Length)], trans+cube_pos , Quaternion.identity);
		nextCube.name = "nextCube";
		currentPos = trans;
		nextPos = trans + cube_pos;

		nextCube.transform.DOMove (new Vector3(nextPos.x, nextPos.y - 8, nextPos.z), 0.2f);
		// Makes nextPos the landing spot rather than the spawn point.
		nextPos.y = nextPos.y - 8;
		// The delay starts the shake only after the 0.2 s drop ends.
		nextCube.transform.DOShakeScale (0.2f, new Vector3 (0.5f, 0, 0.5f), 10, 90, true).SetDelay(0.2f);

		count++;
	}
}
