/*
 * Runs one play session of a hold-to-jump cube game. Start either rebuilds a continued run from
 * cubes kept alive across scenes, or clears old cubes and spawns the player, the start cube and
 * the first target. While canTouch is set, Update calls Jump: holding the mouse squashes the
 * current cube and the player, and releasing launches a DOTween jump whose length grows with hold
 * time. OnCollisionEnter scores landings and calls creatbox to shift the previous, current and
 * next cubes and spawn a new target; hitting the plane runs captureCamera, then postHighScore,
 * then showGameOverScene. Direction (nextTag), score, camera offset and follow flag are shared
 * through the Macros singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;

public class PlayerController : MonoBehaviour {

	/// <summary>
	/// Prefab pool for normal cubes; creatbox draws from the first third, the first half or all of
	/// it as the score rises, and creatOriginBox always uses the first third.
	/// </summary>
	public GameObject[] cubes;
	public GameObject[] players;
	public GameObject quad;
	/// <summary>
	/// Unlockable cubes; index i counts as owned when PlayerPrefs holds the key (i+6)+"cube", so
	/// index 0 maps to "6cube".
	/// </summary>
	public GameObject[] cubesShop;
	public GameObject coinObj;
	public ParticleSystem player_particle;//player perfab
	public ParticleSystem prepare_particle;//perpare for jump

	public ParticleSystem goal_particle;//hit the goal

	public ParticleSystem resume_particle;//resume game
	private Rigidbody myrigidbody;
	public Transform playerGravity;

	private int score;
	private int combo;

	public Text scoretxt;
    public Text comboScore;
	public Text catchUp;
	public Text coinText;
	public RawImage friendPicture;
	public RawImage coinImage;
    public AudioClip audio_jump;
	public AudioClip audio_down;
	public AudioClip audio_combo;
	public AudioClip audio_dead;
	public AudioClip audio_jump1;
    public AudioClip audio_jump2;
	public AudioClip audio_coin;
    private AudioSource audioSource;
    private GameController gameController;

	/// <summary>
	/// Height of the start cube's position, and the rest height that selects the faster squash rate
	/// in Jump.
	/// </summary>
	public float cubeScaleY = 1.5f;

	public GameObject Rain;
	public GameObject Snow;
	public GameObject Flower;

	private float xSize;
	private float ySize;
	private float zSize;

	/// <summary>
	/// Digit count of the coin total, used by setCoin to slide the coin icon left as the number
	/// grows.
	/// </summary>
	private int coinTextLength;

	//record my first time arriving here
	private int startIndex;

	//waitting for add critical score
	public int waitForAddScore;

	/// <summary>
	/// Average frames per second since startup; Jump divides it by 50 so squash steps per frame
	/// stay about the same at different frame rates.
	/// </summary>
	private float currentFrame;
	/// <summary>
	/// Zero means no press has been recorded for the current jump; it is reset to zero after each
	/// release.
	/// </summary>
	private float startTime;
	/// <summary>
	/// Offset from the landed cube to the spawn point of the next cube, including 8 units of height
	/// for the drop-in.
	/// </summary>
	private Vector3 cube_pos;
	private Vector3 nextPos;
	private Vector3 currentPos;

	/// <summary>
	/// currentPos at which the last special bonus was paid, so the same cube does not start the
	/// bonus twice.
	/// </summary>
	private Vector3 addScoreOnPos;

	/// <summary>
	/// Extra camera shift along the jump direction: 5 units after creatbox, 3 units when a run is
	/// continued.
	/// </summary>
	private Vector3 yvalue;

	/// <summary>
	/// Rest scale of the current cube, restored after the hold squash ends.
	/// </summary>
	private Vector3 currentCubeScale;

	/// <summary>
	/// Fixed offset between the weather effects and the main camera, so active effects follow the
	/// camera.
	/// </summary>
	private Vector3 weatherEffectOffset;

	private List<int> shopCubeIndex = new List<int>();

	/// <summary>
	/// Jump input is read only while this is true; turnTouch sets it, while a release or a death
	/// clears it.
	/// </summary>
	private bool canTouch;
	/// <summary>
	/// Guards the charge sounds so each plays or stops once per press.
	/// </summary>
	private bool isPlayOver;

	//record whether I have show my friend catch up me
	private bool isShownFriend;

	//record whther ispreover
	private bool ispreover;
	/// <summary>
	/// Makes the death branch of OnCollisionEnter run once.
	/// </summary>
	private bool isScreenShot;

	private GameObject previousCube;
	private GameObject currentCube;
	private GameObject nextCube;

	private GameObject coin;

	//facebook scoress array
	private List<object> scores = new List<object>();

	public Camera capCamera;
	public Camera mainCamera;
	
	/// <summary>
	/// Cube count at which a guaranteed coin appears; Random.Range with ints excludes the top, so
	/// it is 2 to 9.
	/// </summary>
	private int addCoinNum;

	//当前方块累积数目
	private int currentCubeNum;

    void Awake () {
        // Caps the frame rate, which also bounds currentFrame and so the per-frame squash steps.
        Application.targetFrameRate = 60;
    }

	// Use this for initialization
	void Start () {

		Macros.GetInstance ().currentScene = "PlayScene";
		Macros.GetInstance ().playMode = "normal";

        // The leaderboard is taken only when Facebook is initialized, the user is logged in and
        // scores have loaded.
        if (FB.IsInitialized && FB.IsLoggedIn && GameStateManager.Scores != null) {
			scores = GameStateManager.Scores;
			// Starting at the entry count makes every entry eligible to be passed.
			startIndex = scores.Count;
		}
		
		xSize = GetComponent<MeshFilter>().mesh.bounds.size.x * transform.localScale.x;
		ySize = GetComponent<MeshFilter>().mesh.bounds.size.y * transform.localScale.y;
		zSize = GetComponent<MeshFilter>().mesh.bounds.size.z * transform.localScale.z;
		audioSource = GetComponent<AudioSource> ();
		myrigidbody = GetComponent<Rigidbody> ();
		GameObject gameControllerObject = GameObject.FindWithTag ("GameController");
		if (gameControllerObject != null) {
			gameController = gameControllerObject.GetComponent<GameController>();
		}
		if (gameController == null) {
			Debug.Log ("can not find gamecontroller script");
		}
		
		Debug.Log ("cubesShop length " + shopCubeIndex.Count);

		// Collects the indices of owned shop cubes; an empty list makes creatbox use only the
		// normal pool.
		for (int i = 0; i < cubesShop.Length; i++) {
			if (PlayerPrefs.HasKey ((i+6).ToString () + "cube")) {
				shopCubeIndex.Add (i);
			}
		}
        
		friendPicture.enabled = false;
		isShownFriend = false;
		isPlayOver = false;
		Macros.GetInstance ().replaceCamera = false;
		//coin
		setCoin (0);

		// Continue branch: the cubes were kept by showGameOverScene through DontDestroyOnLoad and
		// are found again by the names creatbox gave them.
		if (Macros.GetInstance ().continuer) {
			combo = 0;
			Debug.Log ("score " + Macros.GetInstance().score);
			score = Macros.GetInstance ().score;
			SetScore ();
			currentCube = GameObject.Find ("currentCube");
			nextCube   = GameObject.Find ("nextCube");
			currentCubeScale = currentCube.transform.localScale;
			currentPos = currentCube.transform.position;
			nextPos = nextCube.transform.position;
			// The player model is the prefab at the saved "currentPlayer" index, parented to this
			// object so it moves and squashes with it.
			GameObject clone = Instantiate (players [PlayerPrefs.GetInt ("currentPlayer")], new Vector3 (-5f, 5.5f, 0), new Quaternion (-0.7f, 0.0f, 0.0f, 0.7f));
			clone.transform.SetParent (transform);
			resume_particle.transform.position = new Vector3 (currentPos.x, 3f, currentPos.z);
			resume_particle.Play ();
			transform.position = new Vector3 (currentPos.x, 3.5f, currentPos.z);
			// The quad goes back to where showGameOverScene saved it.
			quad.transform.position = Macros.GetInstance ().lastQuadPos;
			if (Macros.GetInstance().nextTag == 0) {
				yvalue = new Vector3 (0f, 0f, 3f);
			} else {
				yvalue = new Vector3 (-3f, 0f, 0f);
			}

			weatherEffectOffset = Rain.transform.position - mainCamera.transform.position;
			// Both cameras jump straight to the follow target instead of lerping.
			mainCamera.transform.position = currentPos - Macros.GetInstance ().cameraOffset + yvalue;
			capCamera.transform.position = currentPos - Macros.GetInstance ().cameraOffset + yvalue;
			// Returning here skips the fresh-run setup below.
			return;
		} else {
			combo = 0;
			score = 0;

			addCoinNum = Random.Range (2, 10);
			currentCubeNum = 0;

			// Removes cubes left in the scene, including any kept alive from an earlier run.
			GameObject[] cubes = GameObject.FindGameObjectsWithTag ("box");
			foreach (GameObject cube in cubes) {
				Destroy (cube);
			}

			GameObject[] cubes2 = GameObject.FindGameObjectsWithTag ("boxS");
			foreach (GameObject cube in cubes2) {
				Destroy (cube);
			}

            //create player1
            Debug.Log ("current player " + PlayerPrefs.GetInt ("currentPlayer") + " " + transform.position + " " + transform.rotation);
			GameObject clone = Instantiate (players [PlayerPrefs.GetInt ("currentPlayer")], new Vector3 (-5f, 5.5f, 0), new Quaternion (-0.7f, 0.0f, 0.0f, 0.7f));
			clone.transform.SetParent (transform);
			resume_particle.transform.position = new Vector3 (-5f, 3f, 0);
			resume_particle.Play ();
			//creat the cube which is in the edge of screen.
			creatOriginBox (new Vector3 (-5f, cubeScaleY, 0));
			creatbox (new Vector3 (-5f, cubeScaleY, 0));
			//creat offset between camera and next cube 
			Macros.GetInstance().cameraOffset = new Vector3 (-5f, cubeScaleY, 0) - mainCamera.transform.position;
			weatherEffectOffset = Rain.transform.position - mainCamera.transform.position;

			SetScore ();
		}
	}

	//Android only!!!!!
	private void AndroidBackButton(){
		// Shows a quit dialog on the Android back key; its Ok action closes the app.
		if (Input.GetKeyUp(KeyCode.Escape) && Application.platform == RuntimePlatform.Android)
		{
			MNPopup p = new MNPopup ("Quit Game", "Do you want to quit current game");
			p.AddAction ("Ok", () => { 
				Application.Quit();
			});

			p.Show ();
		}
	}
	
	// Update is called once per frame
	void Update () {

		// Frame count over elapsed time, for example 600 frames in 10 s gives 60, so Jump's time
		// factor is 1.2.
		currentFrame = Time.frameCount / Time.time;

		//creat new cube when player jump to such cube!
		if (canTouch) {
			//translation player jump to next cube!
			Jump (nextPos);

		}else{
			// Without input the charge particles are stopped every frame.
			prepare_particle.Stop();
		}

		if (Macros.GetInstance ().replaceCamera) {
			//camera translation from current cube to next cube
			mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, currentPos - Macros.GetInstance().cameraOffset + yvalue, Time.deltaTime * 3); 
			capCamera.transform.position = Vector3.Lerp(capCamera.transform.position, currentPos - Macros.GetInstance().cameraOffset + yvalue, Time.deltaTime * 3); 
			if (Rain.activeSelf) {
				Rain.transform.position = mainCamera.transform.position + weatherEffectOffset;
			}
			if (Snow.activeSelf) {
				Snow.transform.position = mainCamera.transform.position + weatherEffectOffset;
			}
			if (Flower.activeSelf) {
				Flower.transform.position = mainCamera.transform.position + weatherEffectOffset;
			}
		}
		AndroidBackButton ();
	}
		
	private void FixedUpdate()
	{
		
	}

	//the detail for palyer jump and hold time record
	void Jump(Vector3 pos){
		Debug.Log ("Jump");
		if (Input.GetMouseButtonDown(0)) {
			if(startTime == 0){
				startTime = Time.time;
			}
		}
		if(Input.GetMouseButton(0)){
			myrigidbody.constraints = RigidbodyConstraints.FreezeRotation;

			// Also records a press that began before canTouch was set, since GetMouseButtonDown
			// only fires on the press frame.
			if(startTime == 0){
				startTime = Time.time;
			}

			prepare_particle.transform.position = new Vector3 (transform.position.x, transform.position.y + 0.5f, transform.position.z);
			prepare_particle.Play();

			float time = currentFrame / 50;

			// After 2 s of holding, audio_jump2 replays whenever the source is idle, and the first
			// time it is found busy it is stopped once; in the first 0.1 s audio_jump1 plays once.
			if((Time.time - startTime) > 2){
				if(!audioSource.isPlaying){
					audioSource.PlayOneShot(audio_jump2);
				}else{
					if(!isPlayOver){
						audioSource.Stop();
						isPlayOver = true;
					}
				}
			}else{
				if ((Time.time - startTime) < 0.1){
					if(!isPlayOver){
						audioSource.PlayOneShot(audio_jump1);
						isPlayOver = true;
					}
				}
			}
            
            //right sticks cube down
            if (currentCubeScale.y == cubeScaleY) {
                if (currentCube.transform.localScale.y <= currentCubeScale.y * 0.7f) {
                    currentCube.transform.localScale = new Vector3(currentCubeScale.x, currentCubeScale.y * 0.7f, currentCubeScale.z);
                } else {
                    currentCube.transform.position += new Vector3(0, -0.02f, 0) / 2 / time;
                    currentCube.transform.localScale += new Vector3(0, -0.02f, 0) / 2 / time;
                }
            } else {
                if (currentCube.transform.localScale.y <= currentCubeScale.y * 0.7f) {
                    currentCube.transform.localScale = new Vector3(currentCubeScale.x, currentCubeScale.y * 0.7f, currentCubeScale.z);
                } else {
                    currentCube.transform.position += new Vector3(0, -0.02f, 0) / 3 / time;
                    currentCube.transform.localScale += new Vector3(0, -0.02f, 0) / 3 / time;
                }
            }
            
            //player stick down
            if (transform.localScale.y <= 0.5 || (transform.localScale.x >= 1.3 || transform.localScale.z >= 1.3)) {
                transform.localScale = new Vector3(1.3f, 0.5f, 1.3f);
            } else {
                transform.position += new Vector3(0, -0.025f, 0)/1.5f/time;
                transform.localScale += new Vector3(0.005f,-0.01f,0.005f)/1.0f/time;
            }
		}
		if(Input.GetMouseButtonUp(0)){
			isPlayOver = false;
			audioSource.Stop();
			prepare_particle.Stop();
			audioSource.PlayOneShot(audio_jump);

			//calculate the time that player stickdown on cube
			float holdTime = (Time.time - startTime);

			//max holdTime reset 4
			if (holdTime > 4) {
				holdTime = 4;
			} 
			if(holdTime > 1.5){
				Macros.GetInstance().replaceCamera = false;
			}

			// Very short holds, and releases with no recorded press, jump a fixed 0.12 s worth of
			// distance.
			if (holdTime < 0.15) {
				holdTime = 0.12f;
			}

			if (startTime == 0) {
				holdTime = 0.12f;
			}

			//let player jump to next cube based on the hold time  
			float jumpTime = 0.5f;
			// nextTag 0 means the next cube lies along +z; each second of hold adds 20 units, so a
			// 0.5 s hold from z = 0 aims at z = 10.
			if (Macros.GetInstance().nextTag == 0) {
				//calculate the distance based on hold time
				float distance_z = transform.position.z + (holdTime * 20);
				float nextCubeZSize = nextCube.transform.localScale.z;
				float nextCubeYSize = nextCube.transform.localScale.y;
				float currentCubeZSize = currentCube.transform.localScale.z;
				float playerSize = transform.localScale.z;

				//jump to next cube
				transform.DOJump (new Vector3(nextCube.transform.position.x, nextCube.transform.position.y + nextCubeYSize, distance_z), 9, 1, jumpTime, false).SetEase (Ease.InOutSine, 50, 20);
				//calculate player jump to which position 
				if (distance_z >= nextPos.z + nextCubeZSize && distance_z < nextPos.z + nextCubeZSize + playerSize) {
					Debug.Log ("in the top edge of next cube");
					ispreover = true;
					transform.DOMove (new Vector3 (nextCube.transform.position.x, 0.5f, distance_z), 0.5f).SetDelay (jumpTime);
					transform.DORotate (new Vector3 (90, 0, 0), 0.5f, RotateMode.Fast).SetDelay (jumpTime);
				} else if (distance_z >= nextPos.z + nextCubeZSize + playerSize) {
					Debug.Log ("out of the top edge of next cube");
					ispreover = true;
					transform.DOMove (new Vector3 (nextCube.transform.position.x, 0.5f, distance_z), 0.5f).SetDelay (jumpTime);
				} else if (distance_z <= nextPos.z - nextCubeZSize && distance_z > nextPos.z - nextCubeZSize - playerSize) {
					Debug.Log ("in the bottom edge of next cube");
					ispreover = true;
					transform.DOMove (new Vector3 (nextCube.transform.position.x, 0.5f, distance_z), 0.5f).SetDelay (jumpTime);
					transform.DORotate (new Vector3 (-90, 0, 0), 0.5f, RotateMode.Fast).SetDelay (jumpTime);
				} else if (distance_z <= nextPos.z - nextCubeZSize - playerSize && distance_z >= currentCube.transform.position.z + currentCubeZSize + playerSize) {
					Debug.Log ("out of the botton edge of next cube and out of the top edge of current cube");
					ispreover = true;
					transform.DOMove (new Vector3 (nextCube.transform.position.x, 0.5f, distance_z), 0.5f).SetDelay (jumpTime);
				} else if (distance_z > currentCube.transform.position.z + currentCubeZSize && distance_z < currentCube.transform.position.z + currentCubeZSize + playerSize) {
					Debug.Log ("in the top edge of current cube");
					ispreover = true;
					transform.DOMove (new Vector3 (nextCube.transform.position.x, 0.5f, distance_z), 0.5f).SetDelay (jumpTime);
					transform.DORotate (new Vector3 (90, 0, 0), 0.5f, RotateMode.Fast).SetDelay (jumpTime);
				}
			} else {
				//calculate the distance based on hold time
				float distance_x = transform.position.x - (holdTime * 20);
				float nextCubeXSize = nextCube.transform.localScale.x;
				float nextCubeYSize = nextCube.transform.localScale.y;
				float currentCubeXSize = currentCube.transform.localScale.x;
				float playerSize = transform.localScale.x;

				//jump to next cube
				transform.DOJump (new Vector3(distance_x, nextCube.transform.position.y + nextCubeYSize, nextCube.transform.position.z), 9, 1, jumpTime, false).SetEase (Ease.InOutSine, 50, 20);
				//calculate player jump to which position
				if (Mathf.Abs(distance_x) >= Mathf.Abs(nextPos.x) + nextCubeXSize && Mathf.Abs(distance_x) < Mathf.Abs(nextPos.x) + nextCubeXSize + playerSize) {
					Debug.Log ("in the top edge of next cube");
					ispreover = true;
					transform.DOMove (new Vector3 (distance_x, 0.5f, nextCube.transform.position.z), 0.5f).SetDelay (jumpTime);
					transform.DORotate (new Vector3 (0, 0, 90), 0.5f, RotateMode.Fast).SetDelay (jumpTime);
				} else if (Mathf.Abs(distance_x) >= Mathf.Abs(nextPos.x) + nextCubeXSize + playerSize) {
					Debug.Log ("out of the top edge of next cube");
					ispreover = true;
					transform.DOMove (new Vector3 (distance_x, 0.5f, nextCube.transform.position.z), 0.5f).SetDelay (jumpTime);
				} else if (Mathf.Abs(distance_x) <= Mathf.Abs(nextPos.x) - nextCubeXSize && Mathf.Abs(distance_x) > Mathf.Abs(nextPos.x) - nextCubeXSize - playerSize) {
					Debug.Log ("in the bottom edge of next cube");
					ispreover = true;
					transform.DOMove (new Vector3 (distance_x, 0.5f, nextCube.transform.position.z), 0.5f).SetDelay (jumpTime);
					transform.DORotate (new Vector3 (0, 0, -90), 0.5f, RotateMode.Fast).SetDelay (jumpTime);
				} else if (Mathf.Abs(distance_x) <= Mathf.Abs(nextPos.x) - nextCubeXSize - playerSize && Mathf.Abs(distance_x) >= Mathf.Abs(currentCube.transform.position.x) + currentCubeXSize + playerSize) {
					Debug.Log ("out of the botton edge of next cube and out of the top edge of current cube");
					ispreover = true;
					transform.DOMove (new Vector3 (distance_x, 0.5f, nextCube.transform.position.z), 0.5f).SetDelay (jumpTime);
				} else if (Mathf.Abs(distance_x) >= Mathf.Abs(currentCube.transform.position.x) + currentCubeXSize && Mathf.Abs(distance_x) < Mathf.Abs(currentCube.transform.position.x) + currentCubeXSize + playerSize) {
					Debug.Log ("in the top edge of current cube");
					ispreover = true;
					transform.DOMove (new Vector3 (distance_x, 0.5f, nextCube.transform.position.z), 0.5f).SetDelay (jumpTime);
					transform.DORotate (new Vector3 (0, 0, 90), 0.5f, RotateMode.Fast).SetDelay (jumpTime);
				}
            }
            //player falled on cubes
            transform.DOScale (new Vector3 (0.85f,1.3f,0.85f), 0.05f).SetEase (Ease.InOutSine, 10);
			transform.DOScale (new Vector3 (1,0.9f,1), 0.05f).SetDelay(0.1f).SetEase (Ease.InOutSine, 10);
			transform.DOScale (new Vector3 (1,1,1), 0.05f).SetDelay(0.15f).SetEase (Ease.InOutSine, 10);
			transform.DOScale (new Vector3 (1,0.9f,1), 0.05f).SetDelay(0.35f).SetEase (Ease.InOutSine, 10);
			transform.DOScale (new Vector3 (1,1,1), 0.1f).SetDelay(0.5f).SetEase (Ease.InOutSine, 10);

			//player rotate one circle
			if (Macros.GetInstance().nextTag == 0) {
				// Adds one full flip about the axis across the jump direction.
				transform.DORotate (new Vector3 (360, 0, 0), 0.38f, RotateMode.WorldAxisAdd).SetDelay (0.12f);
			} else {
				transform.DORotate (new Vector3 (0, 0, 360), 0.38f, RotateMode.WorldAxisAdd).SetDelay (0.12f);
			}
			//box divert press
			currentCube.transform.DOScale (currentCubeScale, 0.5f).SetEase (Ease.OutBounce, 10);
			currentCube.transform.DOMove (currentPos, 0.5f).SetEase (Ease.OutBounce, 10);

			//jump above finish , reset the value and start a new circle jump!
			startTime = 0;
			gameController.isCreated = false;
			canTouch = false;
		}
	}

	//collider detection
	void OnCollisionEnter(Collision col){
		Debug.Log ("oncollosion");
		// The string form matches the StartCoroutine("addSpecialScore") call, so any new contact
		// cancels a pending bonus.
		StopCoroutine ("addSpecialScore");
		ContactPoint contact = col.contacts[0];
		//when player collide with panle , game over!
		if (col.transform.tag == "plane" && !isScreenShot) {
			isScreenShot = true;
			canTouch = false;

			myrigidbody.useGravity = true;
			audioSource.Stop();
			audioSource.PlayOneShot(audio_dead);
			//capture screenshot
			StartCoroutine(captureCamera(capCamera, new Rect(0, 0, Screen.width, Screen.height)));
			return;
		}
		// Landing back on the current cube gives input back, unless ispreover was set.
		if (col.transform.name == currentCube.name) {
			turnTouch ();
        }
		
		if (col.transform.tag == "box" || col.transform.tag == "boxS") {
			// Only a cube other than current or previous counts as a new landing; creatbox keeps
			// those names up to date.
			if (col.transform.name != currentCube.name && col.transform.name != "previousCube") {
				audioSource.PlayOneShot (audio_down);
				player_particle.transform.position = new Vector3 (contact.point.x, contact.point.y + 0.2f, contact.point.z);
				player_particle.Play ();
				//record the current position which indicate the chance of step in the same position.
				gameController.currentPos = transform.position;
				
				//让rigidbody的VElocity 变为0
				myrigidbody.velocity = Vector3.zero;
				myrigidbody.angularVelocity = Vector3.zero;
				Debug.Log("ispreover "+ ispreover);
				isShownFriend = false;
				if (Macros.GetInstance ().nextTag == 0) {
					// Landing within 0.5 of the target centre extends the combo and adds 2 ×
					// combo, so three in a row add 2, 4 and 6; otherwise the combo resets and 1
					// point is added.
					if (Mathf.Abs (transform.position.z - nextPos.z) < 0.5) {
						goal_particle.transform.position = transform.position;
						goal_particle.Play ();
						audioSource.PlayOneShot (audio_combo);
						combo++;
						score += 2 * combo;
					} else {
						combo = 0;
						score++;
					}
					// Each landing reports at most one friend: the first entry below startIndex
					// with a lower score; startIndex then drops to that index, so later entries
					// fail the check. The player's own entry is skipped without changing
					// startIndex.
					if (GameStateManager.ScoresReady && scores.Count > 0) {
						for (int i = 0; i < scores.Count; i++) {
							if (i < startIndex && score > GraphUtil.GetScoreFromEntry (scores [i])) {
								Dictionary<string, object> entry = (Dictionary<string, object>)scores [i];
								Dictionary<string, object> user = (Dictionary<string, object>)entry ["user"];
								if (string.Equals ((string)user ["id"], AccessToken.CurrentAccessToken.UserId)) {
									continue;
								}
								Texture userImage;
								if (GameStateManager.FriendImages.TryGetValue ((string)user ["id"], out userImage)) {
									friendPicture.texture = userImage;
								}
								showFriendsPicture ();
								startIndex = i;
							}
						}
					}
					// SetScore runs before creatbox because creatbox reads score to decide the
					// cube shift and the prefab pool size.
					SetScore ();
					creatbox (col.transform.position);
				} else {
					// Along x, the distance to the target is taken between absolute values, since
					// positions there are negative.
					if (Mathf.Abs (Mathf.Abs (transform.position.x) - Mathf.Abs (nextPos.x)) < 0.5) {
						goal_particle.transform.position = transform.position;
						goal_particle.Play ();
						audioSource.PlayOneShot (audio_combo);
						combo++;
						score += 2 * combo;
					} else {
						combo = 0;
						score++;
					}
					if (GameStateManager.ScoresReady && scores.Count > 0) {
						for (int i = 0; i < scores.Count; i++) {
							if (i < startIndex && score > GraphUtil.GetScoreFromEntry (scores [i])) {
								Dictionary<string, object> entry = (Dictionary<string, object>)scores [i];
								Dictionary<string, object> user = (Dictionary<string, object>)entry ["user"];
								string userId = (string)user ["id"];
								if (string.Equals (userId, AccessToken.CurrentAccessToken.UserId)) {
									continue;
								}
								Texture userImage;
								if (GameStateManager.FriendImages.TryGetValue (userId, out userImage)) {
									friendPicture.texture = userImage;
								}
								showFriendsPicture ();
								startIndex = i;
							}
						}
					}

					SetScore ();
					creatbox (col.transform.position);
				}

				// creatbox has just set currentPos to this cube's position, so a special cube that
				// has already paid its bonus does not start it again.
				if (col.transform.tag == "boxS" && currentPos != addScoreOnPos) {
					StartCoroutine("addSpecialScore");
				}
			}
		}
	}

	void OnTriggerEnter(Collider other) {
		Debug.Log ("on trigger enter");
		// Picking up a coin adds one to the saved total and animates it away.
		if (other.gameObject.CompareTag("coin"))
		{
			setCoin (1);
			audioSource.PlayOneShot (audio_coin);
			StartCoroutine(destroyCoin(other.gameObject));
		}
	}

	IEnumerator destroyCoin(GameObject coin){
		// Kills the spawn tweens before flying the coin up 10 units and spinning it; the icon
		// pulses, and the coin is destroyed after 0.3 s.
		coin.transform.DOKill ();
		coin.transform.DOMove (new Vector3 (coin.transform.position.x, coin.transform.position.y + 10, coin.transform.position.z), 0.3f);
		coin.transform.DORotate(new Vector3(0,360,0), 0.1f, RotateMode.FastBeyond360).SetLoops(-1).SetDelay(0.15f).SetEase(Ease.Linear);

		Vector3 pos = coinImage.transform.position;
		coinImage.transform.DOScale (1.1f,0.1f).SetDelay (0.1f);
		coinImage.transform.DOScale (1f,0.1f).SetDelay (0.2f);
		yield return new WaitForSeconds (0.3f);
		Destroy (coin);
	}

	//create the origin cube which is on the edge of screen
	private void creatOriginBox(Vector3 pos){
		// The start cube comes from the first third of the pool, the same easy range creatbox uses
		// up to 50 points.
		currentCube = Instantiate(cubes[Random.Range(0 ,cubes.Length/3)], pos,Quaternion.identity);
		currentCube.name = "currentCube";
		Debug.Log("scale"+currentCube.transform.localScale);
		currentCubeScale = currentCube.transform.localScale;

		Vector3 playerPos = new Vector3(-5f, 3.7f, 0);
		if (transform.position != playerPos) {
			transform.position = playerPos;
		}
	}

	//create box
	private void creatbox(Vector3 trans){
		// Each call shifts previous, current and next along one step, picks a new direction,
		// spawns the next cube and may spawn a coin.
		Debug.Log ("create box " + score);
		currentCubeNum++;

		// With score 0, on the first call of a fresh run, there is nothing to shift yet.
		if (score != 0) {
			//reset previousCube is currentCube
			previousCube = currentCube;
			previousCube.name = "previousCube";
			//reset currentCube is mothered cube
			currentCube = nextCube;
			currentCube.name = "currentCube";
			//reset currentCubeScale is mothered cube scale
			currentCubeScale = currentCube.transform.localScale;

		}

		//it_s a hint is the column is added
		Macros.GetInstance ().nextTag = Random.Range (0, 2);

		//add last time distance
		if (Macros.GetInstance().nextTag == 0) {
			yvalue = new Vector3 (0f, 0f, 5f);
		} else {
			yvalue = new Vector3 (-5f, 0f, 0f);
		}

		//creat a new cube
		if (Macros.GetInstance().nextTag == 0) {
			// The forward gap is 7 to 14 units along z, and the quad moves by the same amount.
			cube_pos = new Vector3 (0, 8, Random.Range (7, 15));
			quad.transform.Translate (Vector3.up * cube_pos.z);
		} else {
			cube_pos = new Vector3 (Random.Range (-7, -15), 8, 0);
			quad.transform.Translate (Vector3.left * Mathf.Abs(cube_pos.x));
		}

		// When shop cubes are owned, values 0 and 1 out of 0–9 give a 20% chance of a shop cube.
		if (shopCubeIndex.Count != 0) {
			int value = Random.Range (0, 10);
			if (value < 2) {
				int shopIndex = shopCubeIndex [Random.Range (0, shopCubeIndex.Count)];
				nextCube = Instantiate (cubesShop [shopIndex], trans + cube_pos, Quaternion.identity);
			} else {
                //serial random creat
                int seeds = 0;
                // Pool size by score: 0–50 uses the first third, 51–100 the first half, above that
                // everything; with 12 prefabs that is 4, 6 or 12.
                if (score >= 0 && score <= 50) {
                    seeds = cubes.Length / 3;
                } else if (score > 50 && score <= 100) {
                    seeds = cubes.Length / 2;
                } else {
                    seeds = cubes.Length;
                }
				nextCube = Instantiate (cubes [Random.Range (0, seeds)], trans + cube_pos, Quaternion.identity);
			}
		} else {
			int seeds = 0;
			if (score >= 0 && score <= 50) {
				seeds = cubes.Length / 3;
			} else if (score > 50 && score <= 100) {
				seeds = cubes.Length / 2;
			} else {
				seeds = cubes.Length;
			}
			nextCube = Instantiate (cubes [Random.Range (0, seeds)], trans + cube_pos, Quaternion.identity);
		}

		nextCube.name = "nextCube";

		//recording the postion next is current.
		currentPos = trans;
		//make known the next cube pos
		nextPos = trans + cube_pos;

		// A coin appears with a 5% chance (0–4 of 0–99), or on the cube whose count equals
		// addCoinNum; it starts 8 units high and slides down 8 to float one unit above the cube
		// top.
		int _value = Random.Range (0, 100);
		float value_y = nextCube.transform.localScale.y;

		//creat coin when game is ubegined
		if (_value < 5) {
			coin = Instantiate (coinObj, new Vector3 (nextPos.x, nextPos.y + value_y + 1, nextPos.z), Quaternion.identity);
			coin.transform.DOMove (new Vector3 (nextPos.x, nextPos.y + value_y + 1 - 8f, nextPos.z), 0.1f);
			coin.transform.DORotate(new Vector3(0,360,0), 3, RotateMode.FastBeyond360).SetLoops(-1).SetDelay(0.1f).SetEase(Ease.Linear);
		}else{
			Debug.Log ("coin "+ currentCubeNum + " " + addCoinNum);
			if(currentCubeNum == addCoinNum ){
				coin = Instantiate (coinObj, new Vector3 (nextPos.x, nextPos.y + value_y + 1, nextPos.z), Quaternion.identity);
				coin.transform.DOMove (new Vector3 (nextPos.x, nextPos.y + value_y + 1 - 8f, nextPos.z), 0.1f);
				coin.transform.DORotate(new Vector3(0,360,0), 3, RotateMode.FastBeyond360).SetLoops(-1).SetDelay(0.1f).SetEase(Ease.Linear);
			}
		}

		//creat cube
		nextCube.transform.DOMove(new Vector3 (nextPos.x, nextPos.y - 8f, nextPos.z), 0.1f);
		// Input is re-enabled only after the drop and shake finish.
		nextCube.transform.DOShakeScale(0.2f, new Vector3 (0.5f, 0, 0.5f), 10, 90, true).SetDelay(0.1f).OnComplete(()=>turnTouch());

		Macros.GetInstance ().replaceCamera = true;
	}

	void turnTouch(){
		// Once a jump has missed, this stops input from ever coming back.
		if (!ispreover) {
			canTouch = true;
		}
	}

	//set score 
	private void SetScore(){
		// The popup repeats the last increment, +1 or +2 × combo; it is skipped at score 0 and
		// when a friend picture was shown for this landing, and it flashes fully visible before
		// fading over 1 s.
		if (score != 0 && !isShownFriend) {
			if (combo == 0) {
				comboScore.text = "+" + 1.ToString ();
			} else {
				comboScore.text = "+" + (2 * combo).ToString ();
			}
			comboScore.CrossFadeAlpha (1f, 0.0f, true);
            comboScore.CrossFadeAlpha(0f, 1f, true); 
		}
		scoretxt.text = score.ToString();

		// The Macros copy is what a continued run and the game-over screen read back.
		Macros.GetInstance ().score = score;
	}

	private void setCoin(int num){
		int value = PlayerPrefs.GetInt ("currentCoin");
		if (num == 0) {
			coinTextLength = value.ToString ().Length;
			// Shifts the icon 20 units per digit, scaled by Screen.width / 480 with integer
			// division; for example 3 digits at width 960 give 120.
			coinImage.transform.position = new Vector3 (coinImage.transform.position.x - coinTextLength * 20 * (Screen.width / 480), coinImage.transform.position.y, coinImage.transform.position.z);
		} else {
			coinTextLength = value.ToString ().Length;
			value = value + num;
			// The icon moves further only when the digit count grows, for example when 99 becomes
			// 100.
			if(value.ToString().Length > coinTextLength){
				coinImage.transform.position = new Vector3 (coinImage.transform.position.x - (value.ToString ().Length - coinTextLength) * 20 * (Screen.width / 480), coinImage.transform.position.y, coinImage.transform.position.z);
			}
		}
		coinText.text = value.ToString ();
		Debug.Log("coin length "+value.ToString().Length +"  "+ coinImage.transform.position.x);
		PlayerPrefs.SetInt ("currentCoin", value);
	}

	private IEnumerator addSpecialScore(){
		// Waits waitForAddScore seconds; leaving the cube by any new collision stops this through
		// StopCoroutine.
		yield return new WaitForSeconds (waitForAddScore);
		score = score + 20;
		comboScore.text = "+" + 20.ToString ();
		addScoreOnPos = currentPos;
		comboScore.CrossFadeAlpha (1f, 0.0f, true);
		comboScore.CrossFadeAlpha (0f, 1f, true);
		scoretxt.text = score.ToString();
		Macros.GetInstance ().score = score;

	}

	private void showFriendsPicture(){

		// Marks the landing so SetScore skips its popup, then flashes the friend's picture and a
		// "pass" label, fading both over 1 s.
		isShownFriend = true;
		friendPicture.enabled = true;
		friendPicture.CrossFadeAlpha (1f, 0.0f, true);
		friendPicture.CrossFadeAlpha (0f, 1f, true);

		catchUp.text = "pass";
		catchUp.CrossFadeAlpha (1f, 0.0f, true);
		catchUp.CrossFadeAlpha (0f, 1f, true);
	}

	private IEnumerator captureCamera(Camera camera, Rect rect)
	{
		// Waits a further 2 s so the fall shows, renders capCamera into a render texture, copies
		// it into a Texture2D and stores it in Macros before the score is posted.
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds (2);
		RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 24);
		camera.targetTexture = rt;
		camera.Render();
		yield return new WaitForEndOfFrame();
		RenderTexture.active = rt;
		Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		screenShot.ReadPixels(rect, 0, 0);
		screenShot.Apply();
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);
		yield return new WaitForEndOfFrame();
		Macros.GetInstance ().screenShot = screenShot;

		int current = Macros.GetInstance ().score;
		int best = PlayerPrefs.GetInt("Best");
		Debug.Log ("current " + current + "best "+best);
		postHighScore ();
		
	}


	private void postHighScore ()
	{
		// A new best is posted to Facebook only when logged in with publish permission, and the
		// scene then changes from onPostComplete; otherwise the scene changes at once. Best is
		// saved either way.
		int current = Macros.GetInstance ().score;
		int best  = PlayerPrefs.GetInt ("Best");
		if (current > best) {
			best = current;
			if (FB.IsInitialized) {
				if (FB.IsLoggedIn && FBLogin.HavePublishActions) {
					FBShare.PostScore (best, onPostComplete);
				} else {
					showGameOverScene ();
				}
			} else {
				showGameOverScene ();
			}
		} else {
			showGameOverScene ();
		}

		PlayerPrefs.SetInt ("Best", best);

	}

	public void showGameOverScene(){
		//record game over times
		Macros.GetInstance().gameOverTimes++;
		// Saves the quad position and keeps every cube alive across the scene load so a continued
		// run can find them.
		Macros.GetInstance().lastQuadPos = quad.transform.position;

		//record all cubes in gameover scene
		GameObject[] cubes = GameObject.FindGameObjectsWithTag ("box"); 
		foreach (GameObject cube in cubes) {
			DontDestroyOnLoad (cube);
		}

		GameObject[] cubes2 = GameObject.FindGameObjectsWithTag ("boxS"); 
		foreach (GameObject cube in cubes2) {
			DontDestroyOnLoad (cube);
		}

		SceneManager.LoadScene("GameOverScene");
	}

    public void onPostComplete()
    {
        // Moves on once the post has answered, whether or not it succeeded.
        showGameOverScene();
        
    }

	/// <summary>
	/// These toggles only show or hide the effects; Update moves the active ones with the camera.
	/// </summary>
	public void playRainEffect(){
		Rain.SetActive (true);
	}

	public void stopRainEffect(){
		Rain.SetActive (false);
	}

	public void playSnowEffect(){
		Snow.SetActive (true);
	}

	public void stopSnowEffect(){
		Snow.SetActive (false);
	}

	public void playFlowerEffect(){
		Flower.SetActive (true);
	}

	public void stopFlowerEffect(){
		Flower.SetActive (false);
	}
}
