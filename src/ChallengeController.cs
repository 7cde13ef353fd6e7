/*
 * Runs one round of a hold-and-release jumping game. Holding the mouse or touch squashes the
 * player and the box it stands on, and releasing tweens the player toward the next box along +Z or
 * -X. Landings then set combo, score and friend-passing popups, and spawn the next box. Start
 * either builds a fresh board or resumes from boxes and values kept in the Macros singleton, which
 * showGameOverScene stores before loading the next scene. Control runs Update → Jump while
 * canTouch is set, then OnCollisionEnter → creatbox, whose spawn tween re-enables touch through
 * turnTouch. Touching the object tagged "plane" ends the round through captureCamera and
 * postHighScore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ChallengeController : MonoBehaviour {

	public GameObject [] cubes; //the array of cubes need to be generated
	public GameObject quad; //the quad is to make the boxes moving
	/// <summary>
	/// Spawn height of the first boxes, and the rest height Jump checks to choose the faster squash
	/// rate for the current box.
	/// </summary>
	public float cubeScaleY = 1.5f;

	public ParticleSystem player_particle;
	public ParticleSystem prepare_particle;
	public ParticleSystem goal_particle;
	public ParticleSystem resume_particle;

	Rigidbody myrigidbody;
	float xSize;
	float ySize;
	float zSize;

	Vector3 cube_pos; // one cube's postion is this value plus the last cube position
	int score;
	/// <summary>
	/// Count of consecutive centre landings; each centre landing adds 2 * combo points, so a streak
	/// scores 2, 4, 6, and so on.
	/// </summary>
	int combo;
	/// <summary>
	/// Entries at or above this index in scores are not checked again. It starts at scores.Count
	/// and drops to the lowest index beaten in a landing's scan.
	/// </summary>
	int startIndex;

	public Text scoretxt; //score
	public Text comboScore; // combo score show on the interface 
	/// <summary>
	/// Seconds addSpecialScore waits before granting its +20 bonus.
	/// </summary>
	public int waitForAddScore;

	public Text catchUp;
	public RawImage friendPicture;

	/// <summary>
	/// Average frames per second since startup. Jump divides it by 50 so squash steps per frame
	/// shrink as the frame rate rises.
	/// </summary>
	float currentFrame;
	/// <summary>
	/// Time.time when the current press began; 0 means no press has been recorded, and each release
	/// resets it to 0.
	/// </summary>
	float startTime;

	//save position
	Vector3 nextPos;
	/// <summary>
	/// currentPos is the box just landed on. nextPos is the next box's spawn point, 8 units above
	/// where it settles, so only its x and z are used in landing tests.
	/// </summary>
	Vector3 currentPos;
	/// <summary>
	/// currentPos at which the last +20 bonus was granted, so the same box cannot start the bonus
	/// twice.
	/// </summary>
	Vector3 addScoreOnPos;

	//audio
	public AudioClip audio_jump;
	public AudioClip audio_down;
	public AudioClip audio_combo;
	public AudioClip audio_dead;
	public AudioClip audio_jump1;
	public AudioClip audio_jump2;
	AudioSource audioSource;
	/// <summary>
	/// Extra offset added to the camera target along the next jump direction: 5 units when set by
	/// creatbox, 3 when resuming.
	/// </summary>
	Vector3 yvalue;

	//control
	bool canTouch;
	/// <summary>
	/// Marks that this press's charging sound has been started or stopped once; cleared on release.
	/// </summary>
	bool isPlayOver;
	/// <summary>
	/// Set when a passed friend's picture is shown during a landing, so SetScore skips the combo
	/// popup for that landing.
	/// </summary>
	bool isShownFriend;
	/// <summary>
	/// Set when a release is computed to end on an edge or off the boxes; once set, turnTouch never
	/// re-enables input.
	/// </summary>
	bool ispreover;
	/// <summary>
	/// Keeps the game-over branch of OnCollisionEnter from running more than once.
	/// </summary>
	bool isScreenShot;
	/// <summary>
	/// Rest scale of the current box, restored by the bounce tween after each squash.
	/// </summary>
	Vector3 currentCubeScale;
	GameController gameController;

	//three boxes
	GameObject previousCube;
	GameObject currentCube;
	GameObject nextCube;

	//move camera
	bool isMoveCamera;

	//weather effect
	public GameObject Rain;
	public GameObject Snow;
	public GameObject Flower;
    /// <summary>
    /// Offset of the weather objects from the main camera, captured in Start and reapplied while
    /// the camera follows.
    /// </summary>
    Vector3 weatherEffectOffset;

    //start scene
    List<object> scores = new List<object>();

    public Camera capCamera;
    public Camera mainCamera;

    private void Awake()
    {
        Application.targetFrameRate = 60;
    }

    // Use this for initialization
    void Start()
    {
        Macros.GetInstance().currentScene = "ChallengeScene";
        Macros.GetInstance().playMode = "challenge";

        // Friend comparisons are enabled only when logged in and scores exist; startIndex = Count
        // makes every entry eligible.
        if (FB.IsInitialized && FB.IsLoggedIn && GameStateManager.Scores != null)
        {
            scores = GameStateManager.Scores;
            this.startIndex = scores.Count;
        }


        // World size of the player's mesh per axis: local bounds size times local scale.
        xSize = GetComponent<MeshFilter>().mesh.bounds.size.x * transform.localScale.x;
        ySize = GetComponent<MeshFilter>().mesh.bounds.size.y * transform.localScale.y;
        zSize = GetComponent<MeshFilter>().mesh.bounds.size.z * transform.localScale.z;

        audioSource = GetComponent<AudioSource>();

        myrigidbody = GetComponent<Rigidbody>();
        GameObject g = GameObject.FindWithTag("GameController");
        if (g != null)
        {
            gameController = g.GetComponent<GameController>();
        }

        if (gameController == null)
        {
            Debug.Log("can not find gamecontroller script");
        }

        friendPicture.enabled = false;
        isShownFriend = false;
        isPlayOver = false;

        Macros.GetInstance().replaceCamera = false;
        isMoveCamera = true;

        // Resume path: boxes kept alive by showGameOverScene are found again by the names creatbox
        // gave them.
        if (Macros.GetInstance().continuer == true)
        {
            combo = 0;

            Debug.Log("score " + Macros.GetInstance().score);

            score = Macros.GetInstance().score;

            SetScore();
            currentCube = GameObject.Find("currentCube");
            nextCube = GameObject.Find("nextCube");

            currentCubeScale = currentCube.transform.localScale;
            currentPos = currentCube.transform.position;
            nextPos = nextCube.transform.position;

            // The player and the resume effect are placed 3 units above the current box.
            resume_particle.transform.position = new Vector3(this.currentPos.x, 3f, this.currentPos.z);
            resume_particle.Play();

            transform.position = new Vector3(currentPos.x, 3f, currentPos.z);

            quad.transform.position = Macros.GetInstance().lastQuadPos;

            // nextTag 0 means the next box lies along +Z, otherwise along -X, matching creatbox.
            if (Macros.GetInstance().nextTag == 0)
            {
                yvalue = new Vector3(0f, 0f, 3);
            }
            else
            {
                yvalue = new Vector3(-3f, 0f, 0f);
            }

            weatherEffectOffset = Rain.transform.position - mainCamera.transform.position;
            // cameraOffset is the box position minus the camera position, so currentPos -
            // cameraOffset puts the camera at its original offset from the current box.
            this.mainCamera.transform.position = (currentPos - Macros.GetInstance().cameraOffset) + yvalue;
            this.capCamera.transform.position = (currentPos - Macros.GetInstance().cameraOffset) + yvalue;
        }
        else
        {
            combo = 0;
            score = 0;

            // A fresh start removes boxes that an earlier round left alive with DontDestroyOnLoad.
            GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("box");
            foreach (var o in gameObjects)
            {
                Destroy(o);
            }

            GameObject[] gameObjectsS = GameObject.FindGameObjectsWithTag("boxS");
            foreach (var o in gameObjectsS)
            {
                Destroy(o);
            }

            this.resume_particle.transform.position = new Vector3(-5f, 3f, 0f);
            this.resume_particle.Play();

            // score is 0 here, so creatbox keeps the origin box as current and only spawns the
            // next one.
            creatOriginBox(new Vector3(-5f, cubeScaleY, 0f));
            creatbox(new Vector3(-5f, cubeScaleY, 0f));
            Macros.GetInstance().cameraOffset = new Vector3(-5f, cubeScaleY, 0f) - mainCamera.transform.position;
            weatherEffectOffset = Rain.transform.position - mainCamera.transform.position;

            SetScore();
        }

    }

    // Update is called once per frame
    void Update () {
		currentFrame = Time.frameCount / Time.time;

		// Input is read only after the next box's spawn tween or a touch of the current box has
		// set canTouch.
		if (canTouch == true) 
		{
			Jump (nextPos);
		} 
		else 
		{
			prepare_particle.Stop ();
		}

		// replaceCamera is set by creatbox. Lerp with deltaTime * 3 moves about 5% of the
		// remaining distance each frame at 60 fps, so the camera eases toward the target.
		if (Macros.GetInstance().replaceCamera == true) 
		{
			mainCamera.transform.position = Vector3.Lerp (this.mainCamera.transform.position, 
				currentPos - Macros.GetInstance().cameraOffset + yvalue, Time.deltaTime * 3);

			this.capCamera.transform.position = Vector3.Lerp (this.capCamera.transform.position, 
				currentPos - Macros.GetInstance().cameraOffset + yvalue, Time.deltaTime * 3);
			
			if (Rain.activeSelf == true) 
			{	
				Rain.transform.position = mainCamera.transform.position + weatherEffectOffset;
			}

			if (Snow.activeSelf == true) 
			{
				Snow.transform.position = mainCamera.transform.position + weatherEffectOffset;
			}

			if (Flower.activeSelf == true) 
			{
				Flower.transform.position = mainCamera.transform.position + weatherEffectOffset;
			}

		}

		Debug.Log ("++ "+isMoveCamera);

		//judge escape button is pressed or not
		AndroidBackButton ();
	}

	void OnTriggerEnter(Collider other)
	{
		Debug.Log ("onTriggerEnter");

	}

	/** This method is called each frame. It implements situations where the user presses back button of his android device and the
	 given conditions should be valid.*/
	void AndroidBackButton()
	{
		// Unity maps the Android back button to KeyCode.Escape.
		if(Input.GetKeyUp(KeyCode.Escape) && Application.platform == RuntimePlatform.Android)
		{
			MNPopup popUp = new MNPopup("Quit Game",
				"Do you want to quit current game");

			popUp.AddAction("Ok", () =>{
				Application.Quit ();
			});
			popUp.Show();
		}
	}

	void FixedUpdate()
	{
	}

	/// <summary>
	/// Each frame, handles press (record start time), hold (squash player and box, charging sounds)
	/// and release (choose distance, tween jump, classify landing zone).
	/// </summary>
	void Jump (Vector3 pos)
	{
		Debug.Log ("Jump");
		if (Input.GetMouseButtonDown (0)) //判断鼠标是否按下  
		{  
			if (startTime == 0) 
			{
				startTime = Time.time;
			}
		} 

		if (Input.GetMouseButton (0)) //判断鼠标是否一直按着  
		{
			// Rotation is frozen so physics cannot tip the player while it is being squashed.
			myrigidbody.constraints = RigidbodyConstraints.FreezeRotationY 
					| RigidbodyConstraints.FreezeRotationZ| RigidbodyConstraints.FreezeRotationX;

			if (startTime == 0) 
			{
				startTime = Time.time;
			}

			prepare_particle.transform.position = new Vector3 (transform.position.x, transform.position.y+0.5f, transform.position.z);
			prepare_particle.Play ();

			float frames = currentFrame / 50;

			// After 2 s of holding, audio_jump2 plays while the source is idle, and the first time
			// the source is busy it is stopped instead. Within the first 0.1 s, audio_jump1 plays
			// once.
			if (Time.time - startTime > 2) 
			{
				if(audioSource.isPlaying == false)
				{
					audioSource.PlayOneShot(audio_jump2); 

				}
				else
				{
					if(isPlayOver == false)
					{
						audioSource.Stop();
						isPlayOver = true;
					}
				}
			}
			else if(Time.time - startTime < 0.1 && isPlayOver == false)
			{
				audioSource.PlayOneShot(audio_jump1); 
				isPlayOver = true;
			}

			// The box sinks by as much as it shrinks, so its top follows the squash, and it stops
			// at 70% of rest height. At 60 fps (frames = 1.2) a box whose rest height is
			// cubeScaleY shrinks about 0.0083 per frame, and others about 0.0056.
			if(currentCubeScale.y == cubeScaleY)
			{
				if(currentCube.transform.localScale.y <= currentCubeScale.y * 0.7f)
				{
					currentCube.transform.localScale = new Vector3 (currentCubeScale.x, currentCubeScale.y * 0.7f, currentCubeScale.z);
				}
				else
				{
					currentCube.transform.position += new Vector3 (0f, -0.02f, 0f) / 2 / frames;
					currentCube.transform.localScale += new Vector3 (0f, -0.02f, 0f) / 2 / frames;
				}
					
			}
			else
			{
				if(currentCube.transform.localScale.y <= currentCubeScale.y * 0.7f)   
				{
					currentCube.transform.localScale = new Vector3 (currentCubeScale.x, currentCubeScale.y * 0.7f, currentCubeScale.z);
				}
				else
				{
					currentCube.transform.position += new Vector3 (0f, -0.02f, 0f) / 3 / frames;
					currentCube.transform.localScale += new Vector3 (0f, -0.02f, 0f) / 3 / frames;
				}
			}

			// The player flattens by 0.01/frames and widens by 0.005/frames per frame until pinned
			// at (1.3, 0.5, 1.3). From scale 1 at 60 fps, y reaches 0.5 after about 60 frames,
			// before x or z reach 1.3.
			if(transform.localScale.y <= 0.5 || (transform.localScale.x >= 1.3 || transform.localScale.z >= 1.3))
			{
				transform.localScale = new Vector3 (1.3f, 0.5f, 1.3f);
			}
			else
			{
				transform.position += new Vector3 (0f, -0.025f, 0f) / 1.5f / frames;
				transform.localScale += new Vector3 (0.005f, -0.01f, 0.005f) / 1 / frames; 
			}
		}

		if (Input.GetMouseButtonUp (0)) //判断鼠标是否放开  
		{
			//leap a distance
			isPlayOver = false;
			audioSource.Stop ();
			prepare_particle.Stop ();
			audioSource.PlayOneShot(audio_jump);

			//hold time
			float holdTime = Time.time - startTime;
			if (holdTime > 4) 
			{
				holdTime = 4f;
			}
			// Long holds stop the camera following until the next creatbox sets replaceCamera
			// again.
			if (holdTime > 1.5) 
			{
				Macros.GetInstance ().replaceCamera = false;
			}
			if (holdTime < 0.15) 
			{
				holdTime = 0.12f;
			}
			if (startTime == 0) 
			{
				holdTime = 0.12f;
			}

			// The arc is 7.5 high, lasts 0.4 s and ends at the next box's top height. Zones are
			// measured from nextPos.z using nextScaleZ and the player's squashed scaleZ. With
			// nextPos.z = 10, nextScaleZ = 2 and scaleZ = 1.3: 12 ≤ z < 13.3 tips forward, z ≥
			// 13.3 falls, and 6.7 < z ≤ 8 tips back. Other zones cover the gap and the current
			// box's far edge. Positions matching no zone get no extra tween, and the collision
			// handles the landing.
			if (Macros.GetInstance().nextTag == 0) 
			{
				float jumpToZ = transform.position.z + holdTime * 20;

				float nextScaleZ = nextCube.transform.localScale.z;
				float nextScaleY = nextCube.transform.localScale.y;
				float currentScaleZ = currentCube.transform.localScale.z;
				float scaleZ = transform.localScale.z;

                transform.DOJump(new Vector3(nextCube.transform.position.x, nextCube.transform.position.y + nextScaleY, jumpToZ), 7.5f, 1, 0.4f);
                if (jumpToZ >= nextPos.z + nextScaleZ 
					&& jumpToZ < nextPos.z + nextScaleZ + scaleZ) 
				{
                    Debug.Log ("in the top edge of next cube");
                    ispreover = true;
                    transform.DOMove (new Vector3 (nextCube.transform.position.x, 0.5f, jumpToZ),0.5f).SetDelay(0.4f);
                    transform.DORotate (new Vector3 (90, 0, 0), 0.5f).SetDelay(0.4f);
					
				} 
				else if (jumpToZ >= nextPos.z + nextScaleZ + scaleZ) 
				{
                    Debug.Log ("out of the top edge of next cube");

                    ispreover = true;
                    transform.DOMove (new Vector3 (nextCube.transform.position.x, 0f, jumpToZ),0.5f).SetDelay(0.4f);
                }
				else if( jumpToZ <= nextPos.z - nextScaleZ && jumpToZ > nextPos.z - nextScaleZ - scaleZ )
				{
                    Debug.Log ("in the bottom edge of next cube");

					ispreover = true;
                    transform.DOMove (new Vector3 (nextCube.transform.position.x, 0.5f, jumpToZ),0.5f).SetDelay(0.4f);
                    transform.DORotate (new Vector3 (-90, 0, 0), 0.5f).SetDelay(0.4f);
				}
				else if( jumpToZ <= nextPos.z - nextScaleZ - scaleZ 
					&& jumpToZ >= currentCube.transform.position.z + currentScaleZ + scaleZ ) 
				{
                    Debug.Log ("out of the botton edge of next cube and out of the top edge of current cube");

                    ispreover = true;
                    transform.DOMove (new Vector3 (nextCube.transform.position.x, 0f, jumpToZ),0.5f).SetDelay(0.4f);
				}
				else if( jumpToZ > currentCube.transform.position.z + currentScaleZ ) 
				{
					if(jumpToZ < currentCube.transform.position.z + currentScaleZ + scaleZ)
					{
                        Debug.Log ("in the top edge of current cube");

                        ispreover = true;
                        transform.DOMove (new Vector3 (nextCube.transform.position.x, 0.5f, jumpToZ),0.5f).SetDelay(0.4f);
                        transform.DORotate (new Vector3 (90, 0, 0), 0.5f).SetDelay(0.4f);
                    }
				}
			} 
			else 
			{
				// Jumps here move toward more negative x, so absolute values let the Z branch's
				// far and near tests be written as distances from the origin.
				float jumpToX = transform.position.x - holdTime * 20;

				float nextScaleX = nextCube.transform.localScale.x;
				float nextScaleY = nextCube.transform.localScale.y;
				float currentScaleX = currentCube.transform.localScale.x;
				float scaleX = transform.localScale.x;

                transform.DOJump(new Vector3(jumpToX, nextCube.transform.position.y + nextScaleY, nextCube.transform.position.z), 7.5f, 1, 0.4f);
                if (Mathf.Abs (jumpToX) >= Mathf.Abs (nextPos.x) + nextScaleX 
					&& Mathf.Abs (jumpToX) < Mathf.Abs (nextPos.x) + nextScaleX + scaleX) 
				{
                    Debug.Log ("in the top edge of next cube");

					ispreover = true;
                    transform.DOMove (new Vector3 (jumpToX, 0.5f, nextCube.transform.position.z),0.5f).SetDelay(0.4f);
                    transform.DORotate (new Vector3 (0, 0, 90), 0.5f).SetDelay(0.4f);
                }
				else if( Mathf.Abs (jumpToX) >= Mathf.Abs(nextPos.x) + nextScaleX + scaleX ) 
				{
                    Debug.Log ("out of the top edge of next cube");
                    ispreover = true;
                    transform.DOMove (new Vector3 (jumpToX, 0f, nextCube.transform.position.z),0.5f).SetDelay(0.4f);
                }
				else if( Mathf.Abs (jumpToX) <= Mathf.Abs (nextPos.x) - nextScaleX 
					&& Mathf.Abs (jumpToX) > Mathf.Abs(nextPos.x) - nextScaleX - scaleX ) 
				{
                    Debug.Log ("in the bottom edge of next cube");

					ispreover = true;
                    transform.DOMove (new Vector3 (jumpToX, 0.5f, nextCube.transform.position.z),0.5f).SetDelay(0.4f);
                    transform.DORotate (new Vector3 (0, 0, -90), 0.5f).SetDelay(0.4f);
                }
				else if( Mathf.Abs (jumpToX) <= Mathf.Abs (nextPos.x) - nextScaleX - scaleX 
					&& Mathf.Abs(jumpToX) >= Mathf.Abs(currentCube.transform.position.x) + currentScaleX + scaleX ) 
				{
                    Debug.Log ("out of the botton edge of next cube and out of the top edge of current cube");

                    ispreover = true;
                    transform.DOMove (new Vector3 (jumpToX, 0f, nextCube.transform.position.z),0.5f).SetDelay(0.4f);
				}
				else if(Mathf.Abs(jumpToX) >= Mathf.Abs (currentCube.transform.position.x) + currentScaleX) 
				{
					if(Mathf.Abs(jumpToX) < Mathf.Abs (currentCube.transform.position.x) + currentScaleX + scaleX)
					{
                        Debug.Log ("in the top edge of current cube");

                        ispreover = true;
                        transform.DOMove (new Vector3 (jumpToX, 0.5f, nextCube.transform.position.z),0.5f).SetDelay(0.4f);
                        transform.DORotate (new Vector3 (0, 0, 90), 0.5f).SetDelay(0.4f);
                    }
				}
			}

			// The player stretches in flight, returns to unit scale as it lands, and flips once
			// around the axis across its travel.
			transform.DOScale(new Vector3(0.9f, 1.1f, 0.9f), 0.4f);
			transform.DOScale(new Vector3(1f, 1f, 1f),0.1f).SetDelay(0.4f);

			if (Macros.GetInstance().nextTag == 0) 
			{
				transform.DORotate (new Vector3 (360f, 0, 0), 0.4f, RotateMode.FastBeyond360);
			}
			else
			{
				transform.DORotate (new Vector3 (0, 0, 360f), 0.4f, RotateMode.FastBeyond360);
			}

			
			// The squashed box springs back to its rest scale and position.
			currentCube.transform.DOScale(currentCubeScale,0.4f)
				.SetEase(Ease.OutBounce,10);
			currentCube.transform.DOMove (this.currentPos,0.4f).SetEase(Ease.OutBounce, 10);

			// Input stays off until the next landing re-enables it through creatbox's tween or
			// turnTouch.
			startTime = 0f;
			gameController.isCreated = false;
			canTouch = false;

		}
	}

	/// <summary>
	/// Handles landing, scoring and game over. addSpecialScore was started by name, so this string
	/// stop cancels any pending +20 when another collision happens before the wait ends.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{
		Debug.Log ("oncollosion");
		StopCoroutine ("addSpecialScore");
		
		ContactPoint ctp = col.contacts [0];

		//game over
		if (col.transform.tag == "plane" && !isScreenShot) 
		{
				isScreenShot = true;
				canTouch = false;
				myrigidbody.useGravity = true; 
				audioSource.Stop();
				audioSource.PlayOneShot(audio_dead);

				StartCoroutine (captureCamera (capCamera, new Rect(0, 0, Screen.width, Screen.height)));

		} 
		else 
		{
			// Touching the current box again re-enables input, unless the jump was marked as
			// ending on an edge.
			if (col.transform.name == this.currentCube.name) 
			{
				turnTouch ();
			}

			// Only a box other than the current and previous ones counts as a new landing.
			if ((col.transform.tag == "box" || col.transform.tag == "boxS") 
				&& col.transform.name != this.currentCube.name && col.transform.name != "previousCube" ) 
			{
                audioSource.PlayOneShot (audio_down);

				player_particle.transform.position = new Vector3 (ctp.point.x, ctp.point.y+0.2f, ctp.point.z);
				player_particle.Play ();

				this.gameController.currentPos = transform.position;

				// Velocities are cleared so the player settles on the box instead of sliding or
				// bouncing.
				myrigidbody.velocity = Vector3.zero;
				myrigidbody.angularVelocity = Vector3.zero;

				Debug.Log ("ispreover "+ispreover);
                isShownFriend = false;
                if (Macros.GetInstance().nextTag == 0)
                {
                    // Landing within 0.5 of the next box's centre along z counts as a centre hit.
                    // Anything else resets combo and adds 1.
                    if (Mathf.Abs(transform.position.z - nextPos.z) < 0.5)
                    {

                        goal_particle.transform.position = transform.position;
                        goal_particle.Play();
                        audioSource.PlayOneShot(audio_combo);
                        combo++;
                        score += 2 * combo;
                    }
                    else
                    {
                        combo = 0;
                        score++;
                    }

                    // Every not-yet-passed friend entry below the current score flashes the popup,
                    // and the player's own entry is skipped.
                    if(GameStateManager.ScoresReady == true && scores.Count > 0)
                    {
                        for (int i = 0; i < scores.Count; i++)
                        {
                            if (i < this.startIndex)
                            {
                                if (score > GraphUtil.GetScoreFromEntry(scores[i]))
                                {
                                    Texture value;

                                    var entry = scores[i] as Dictionary<string, object>;
                                    var user = entry["user"] as Dictionary<string, object>;
                                    if (string.Equals((string)user["id"], AccessToken.CurrentAccessToken.UserId))
                                    {
                                        continue;
                                    }
                                    // The popup still fades in and out when no picture has been
                                    // loaded for that friend.
                                    if (GameStateManager.FriendImages.TryGetValue((string)user["id"], out value))
                                    {
                                        friendPicture.texture = value;
                                    }
                                    showFriendsPicture();
                                    startIndex = i;
                                }
                            }
                        }
                    }
                    SetScore();
                    // The landed box's position becomes currentPos, and the next box is placed
                    // from it.
                    creatbox(col.transform.position);
                }
                else
                {
                    // Compares distances from the origin, consistent with the absolute-value zones
                    // used in Jump.
                    if (Mathf.Abs(Mathf.Abs(transform.position.x) - Mathf.Abs(nextPos.x)) < 0.5)
                    {

                        goal_particle.transform.position = transform.position;
                        goal_particle.Play();
                        audioSource.PlayOneShot(audio_combo);
                        combo++;
                        score += 2 * combo;
                    }
                    else
                    {
                        combo = 0;
                        score++;
                    }

                    if (GameStateManager.ScoresReady == true && scores.Count > 0)
                    {
                        for (int i = 0; i < scores.Count; i++)
                        {
                            if (i < this.startIndex)
                            {
                                if (score > GraphUtil.GetScoreFromEntry(scores[i]))
                                {
                                    Texture value;

                                    var entry = scores[i] as Dictionary<string, object>;
                                    var user = entry["user"] as Dictionary<string, object>;
                                    var id = (string)user["id"];
                                    if (string.Equals(id, AccessToken.CurrentAccessToken.UserId))
                                    {
                                        continue;
                                    }

                                    if (GameStateManager.FriendImages.TryGetValue(id, out value))
                                    {
                                        friendPicture.texture = value;
                                    }
                                    showFriendsPicture();
                                    startIndex = i;
                                }
                            }
                        }
                    }
                    SetScore();
                    creatbox(col.transform.position);
                }
                // creatbox has just set currentPos to this box, so a bonus box starts its timer
                // only once.
                if (col.transform.tag == "boxS" && this.currentPos != this.addScoreOnPos) 
				{
					StartCoroutine ("addSpecialScore");
				}
			}	
		}
	}

	//the box created on the begin
	void creatOriginBox (Vector3 pos)
	{
		// The first box always comes from the first third of the cubes array.
		this.currentCube = Instantiate (cubes [Random.Range (0, cubes.Length/3)], pos, Quaternion.identity);
		this.currentCube.name = "currentCube";

		Debug.Log ("scale" + this.currentCube.transform.localScale);

		currentCubeScale = this.currentCube.transform.localScale;

		Vector3 playerPos = new Vector3 (-5f, 3.1f, 0f); 
		if (transform.position != playerPos) {

			transform.position = playerPos; 
		}

	}

	//create next box
	void creatbox(Vector3 trans)
	{
		// Shifts box roles forward, picks a random direction, then spawns the next box 8 units
		// above its target and drops it into place.
		Debug.Log ("create box "+score);

		// On the first call from Start score is 0 and no next box exists yet, so the roles stay as
		// creatOriginBox set them.
		if (score != 0) 
		{
			this.previousCube = this.currentCube;
			this.previousCube.name = "previousCube";

			this.currentCube = this.nextCube;
			this.currentCube.name = "currentCube";

			currentCubeScale = this.currentCube.transform.localScale;
		}

		Macros.GetInstance().nextTag = Random.Range (0, 2);
		if (Macros.GetInstance().nextTag == 0) 
		{
			yvalue = new Vector3 (0f, 0f, 5f);
		} 
		else 
		{
			yvalue = new Vector3 (-5f, 0f, 0f);
		}

		if (Macros.GetInstance().nextTag == 0)
		{
			// The integer Random.Range excludes its upper bound, so +Z steps are 7 to 14 units.
			// The quad is moved by the same distance.
			cube_pos = new Vector3 (0, 8, Random.Range (7, 15));
			quad.transform.Translate (Vector3.up*cube_pos.z);
		} 
		else if (Macros.GetInstance().nextTag == 1) 
		{
			cube_pos = new Vector3 (Random.Range (-7, -15), 8, 0);
			quad.transform.Translate (Vector3.left*Mathf.Abs(cube_pos.x));
		}

		// Harder pools open as the score rises. With 9 prefabs: scores 0–50 use indices 0–2,
		// 51–100 use 0–3, and above 100 use all 9.
		if (score >= 0 && score <= 50) 
		{
			this.nextCube = Instantiate (cubes [Random.Range (0, cubes.Length/3)], trans + cube_pos, Quaternion.identity);
		} 
		else if (score > 50 && score <= 100) 
		{
			this.nextCube = Instantiate (cubes [Random.Range (0, cubes.Length/2)], trans + cube_pos, Quaternion.identity);
		}
		else
		{
			this.nextCube = Instantiate (cubes [Random.Range (0, cubes.Length)], trans + cube_pos, Quaternion.identity);
		}

		this.nextCube.name = "nextCube";

		currentPos = trans;
		nextPos = trans + cube_pos;

		// The box drops 8 units in 0.1 s, then shakes for 0.2 s. When the shake completes,
		// turnTouch allows the next press.
		this.nextCube.transform.DOMove (new Vector3(nextPos.x, nextPos.y-8, nextPos.z), 0.1f);

		this.nextCube.transform.DOShakeScale (0.2f, new Vector3 (0.5f, 0f, 0.5f), 10, 90, true).OnComplete (turnTouch).SetDelay (0.1f);

		Macros.GetInstance().replaceCamera = true;
	}

	void turnTouch()
	{
		if (ispreover == false) 
		{
			canTouch = true;
		}
	}

    /// <summary>
    /// The popup shows the same amount OnCollisionEnter added (+1 or +2 * combo). The score is also
    /// stored in Macros for postHighScore and for resuming.
    /// </summary>
    private void SetScore()
    {
        if (score != 0 && isShownFriend == false)
        {
            if (combo == 0)
            {
                comboScore.text = "+1";
            }
            else
            {
                comboScore.text = "+" + (2 * combo).ToString();
            }
            // Alpha is set to 1 at once, then faded to 0 over 1 second.
            comboScore.CrossFadeAlpha(1f, 0, true);
            comboScore.CrossFadeAlpha(0f, 1f, true);
        }
        scoretxt.text = score.ToString();//update text

        Macros.GetInstance().score = score;
    }

    //add special score after wati for a while
    IEnumerator addSpecialScore()
    {
        yield return new WaitForSeconds(this.waitForAddScore);
        score += 20;
        comboScore.text = "+20";
        addScoreOnPos = currentPos;
        comboScore.CrossFadeAlpha(1f, 0, true);
        comboScore.CrossFadeAlpha(0f, 1f, true);

        scoretxt.text = score.ToString();//update text

        Macros.GetInstance().score = score;
    }

    //show friend picture and score
    void showFriendsPicture()
    {
        this.isShownFriend = true;
        friendPicture.enabled = true;
        friendPicture.CrossFadeAlpha(1f, 0, true);
        friendPicture.CrossFadeAlpha(0f, 1f, true);
        catchUp.text = "pass";

        catchUp.CrossFadeAlpha(1f, 0, true);
        catchUp.CrossFadeAlpha(0f, 1f, true);
    }

    /// <summary>
    /// Waits 2 seconds for the fall, renders capCamera into a temporary render texture, and reads
    /// it into an RGB24 texture. ReadPixels reads from RenderTexture.active. The image is stored in
    /// Macros before scoring.
    /// </summary>
    IEnumerator captureCamera(Camera camera, Rect rect)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(2);
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 24);
        camera.targetTexture = rt;
        camera.Render();
        yield return new WaitForEndOfFrame();
        RenderTexture.active = rt;
        Texture2D screenshot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenshot.ReadPixels(rect, 0, 0);
        screenshot.Apply();
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        yield return new WaitForEndOfFrame();
        Macros.GetInstance().screenShot = screenshot;
        postHighScore();
    }

    /// <summary>
    /// Compares with the saved "Best" (0 if never saved). Posting happens only with publish
    /// permission, and every branch reaches showGameOverScene, directly or through onPostComplete.
    /// The new best is saved right after.
    /// </summary>
    private void postHighScore()
    {
        int score = Macros.GetInstance().score;
        int best = PlayerPrefs.GetInt("Best");

        if (score > best)
        {
            best = score;

            if (FB.IsInitialized)
            {
                if (FB.IsLoggedIn)
                {
                    if (FBLogin.HavePublishActions)
                    {
                        FBShare.PostScore(best, onPostComplete);
                    }
                    else
                    {
                        this.showGameOverScene();
                    }
                }
                else
                {
                    this.showGameOverScene();
                }
            }
            else
            {
                this.showGameOverScene();
            }
        }
        else
        {
            this.showGameOverScene();
        }

        PlayerPrefs.SetInt("Best", best);
    }

    /// <summary>
    /// Counts game overs and stores the quad position. It keeps every box alive across the scene
    /// load so Start's continuer branch can resume from them.
    /// </summary>
    public void showGameOverScene()
    {
        Macros.GetInstance().gameOverTimes++;

        Macros.GetInstance().lastQuadPos = this.quad.transform.position;

        //when the scene is changed, the boxes will not be destroyed
        
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("box");
        foreach (var o in gameObjects)
        {
            DontDestroyOnLoad(o);
        }

        GameObject[] gameObjectsS = GameObject.FindGameObjectsWithTag("boxS");
        foreach (var o in gameObjectsS)
        {
            DontDestroyOnLoad(o);
        }
        

        SceneManager.LoadScene("GameOverScene");
    }

    public void onPostComplete()
    {
        // The scene loads once the post has answered, whether or not it succeeded.
        this.showGameOverScene();
    }

    #region the area of catching weather effects
    /// <summary>
    /// Public toggles for the weather objects. While the camera follows, Update keeps the active
    /// ones at weatherEffectOffset from the main camera.
    /// </summary>
    public void playRainEffect()
    {
        this.Rain.SetActive(true);
    }

    public void stopRainEffect()
    {
        this.Rain.SetActive(false);
    }

    public void playSnowEffect()
    {
        this.Snow.SetActive(true);
    }

    public void stopSnowEffect()
    {
        this.Snow.SetActive(false);
    }

    public void playFlowerEffect()
    {
        this.Flower.SetActive(true);
    }

    public void stopFlowerEffect()
    {
        this.Flower.SetActive(false);
    }
    #endregion
}
