/*
 * Runs a two-jump tutorial for a press-and-hold jumping game, and sits on the player object. Start
 * clears leftover boxes, spawns the chosen player model and the origin cube, and calls creatbox
 * for the first target. While canTouch is set, Update calls Jump: holding the mouse button
 * squashes the player and the current cube, and releasing turns hold time into a DOTween jump.
 * OnCollisionEnter handles the result. Touching a plane-tagged object reloads the tutorial scene,
 * while landing on a new box scores it, spawns the next target and advances tutorialNum until a
 * countdown loads MainScene. canTouch and ispreover pass control between these steps, and the
 * camera follows whenever Macros.replaceCamera is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using MiniJSON;
using Facebook.Unity;
using DG.Tweening.Core;

/// <summary>
/// Start reads this object's MeshFilter, AudioSource and Rigidbody, and Jump scales and moves this
/// transform directly.
/// </summary>
public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// creatOriginBox picks only from the first third of this array, while creatbox picks from all
    /// of it.
    /// </summary>
    public GameObject[] cubes;
    /// <summary>
    /// Indexed by the PlayerPrefs value "currentPlayer"; an index past the end throws in Start.
    /// </summary>
    public GameObject[] players;
    /// <summary>
    /// Moved up by each new target's Z offset in creatbox; showGameOverScene stores its position in
    /// Macros.
    /// </summary>
    public GameObject quad;
    /// <summary>
    /// Read only in Start, where the index of each shop cube with a PlayerPrefs key is added to
    /// shopCubeIndex.
    /// </summary>
    public GameObject[] cubesShop;

    public GameObject coinObj;

    /// <summary>
    /// Plays at the landing contact point; prepare_particle runs while charging, goal_particle on a
    /// centred landing, and resume_particle once at spawn.
    /// </summary>
    public ParticleSystem player_particle;
    public ParticleSystem prepare_particle;
    public ParticleSystem goal_particle;
    public ParticleSystem resume_particle;

    /// <summary>
    /// While the button is held, its Y position and rotation are frozen.
    /// </summary>
    private Rigidbody myrigidbody;
    public Transform playerGravity;

    //score
    private int score;
    /// <summary>
    /// Counts consecutive centred landings; each one adds 2 * combo, so the third in a row adds 6,
    /// and an off-centre landing resets it to 0.
    /// </summary>
    private int combo;
    public Text scoretxt;
    public Text comboScore;
    public Text catchUp;
    public Text coinText;
    public RawImage friendPicture;
    public RawImage coinImage;

    /// <summary>
    /// Sounds: jump1 when a press starts, jump2 after holding past 2 s, jump on release, down on
    /// landing, combo on a centred landing, and dead on hitting the plane.
    /// </summary>
    public AudioClip audio_jump;
    public AudioClip audio_down;
    public AudioClip audio_combo;
    public AudioClip audio_dead;
    public AudioClip audio_jump1;
    public AudioClip audio_jump2;
    private AudioSource audioSource;




    //box
    private GameObject previousCube;
    /// <summary>
    /// These objects are renamed "currentCube", "nextCube" and "previousCube", and OnCollisionEnter
    /// tells them apart by name.
    /// </summary>
    private GameObject currentCube;
    private GameObject nextCube;

    private GameController gameController;

    private float xSize, ySize, zSize;
    /// <summary>
    /// Digit count of the coin total, which setCoin uses to shift the coin icon.
    /// </summary>
    private int coinTextLength;
    /// <summary>
    /// Leaderboard entries below this index can still be shown as passed; Start sets it to the
    /// entry count, and each pass lowers it.
    /// </summary>
    private int startIndex;

    /// <summary>
    /// Seconds addSpecialScore waits before adding its 20-point bonus.
    /// </summary>
    public int waitForAddScore;

    /// <summary>
    /// Average frames per second since startup; Jump divides it by 50 to scale the squash steps.
    /// </summary>
    private float currentFrame;
    /// <summary>
    /// Time the current press began; 0 means no press has been recorded yet.
    /// </summary>
    private float startTime;

    /// <summary>
    /// cube_pos is the next target's offset from the landed box, and nextPos is that target's
    /// resting position.
    /// </summary>
    private Vector3 cube_pos;
    private Vector3 nextPos;
    /// <summary>
    /// currentPos is where the landed box rests, and Jump bounces the cube back there on release.
    /// </summary>
    private Vector3 currentPos;
    private Vector3 addScoreOnPos;
    /// <summary>
    /// Extra camera offset toward the next target, set to (0,0,5) or (-5,0,0) by creatbox.
    /// </summary>
    private Vector3 yvalue;
    /// <summary>
    /// Resting scale of the current cube, which the squash clamps against and the release restores.
    /// </summary>
    private Vector3 currentCubeScale;
    private Vector3 weatherEffectOffset;

    private bool canTouch;
    /// <summary>
    /// Marks the press sound as handled for this press; it is reset on release.
    /// </summary>
    private bool isPlayOver = false;
    /// <summary>
    /// Set by showFriendsPicture; while true, SetScore does not show the combo popup.
    /// </summary>
    private bool isShownFriend = false;
    /// <summary>
    /// Set when a release predicts a landing off the target, after which turnTouch no longer
    /// re-enables input. It is only ever set to true here, so only a scene reload clears it.
    /// </summary>
    private bool ispreover;

    /// <summary>
    /// Height used for the origin and first target positions; Jump also compares the current cube's
    /// resting Y scale with it to choose the squash rate.
    /// </summary>
    public float cubeScaleY = 1.5f;

    private GameObject coin;

    private List<int> shopCubeIndex = new List<int>();

    private List<object> scores = new List<object>();
    //camera
    public Camera capCamera;
    public Camera mainCamera;

    public Text tutorial;

    /// <summary>
    /// Counts targets spawned by creatbox: it is 1 after Start, 2 after the first landing, and the
    /// landing handler picks the tutorial text from it.
    /// </summary>
    int tutorialNum = 0;

    void Awake() {
    	// Fixing 60 fps keeps the per-frame squash in Jump near its expected rate.
    	Application.targetFrameRate = 60;
    }
    // Use this for initialization
    void Start()
    {
        Macros.GetInstance().currentScene = "PlayScene";
        Macros.GetInstance().playMode = "normal";

        // Leaderboard scores are copied only when the Facebook SDK is initialised and logged in;
        // otherwise scores stays empty.
        if (FB.IsInitialized && FB.IsLoggedIn) {
            if (GameStateManager.Scores != null) {
                scores = GameStateManager.Scores;
                startIndex = scores.Count;
            }
        }

        xSize = GetComponent<MeshFilter>().mesh.bounds.size.x * transform.localScale.x;
        ySize = GetComponent<MeshFilter>().mesh.bounds.size.y * transform.localScale.y;
        zSize = GetComponent<MeshFilter>().mesh.bounds.size.z * transform.localScale.z;

        audioSource = GetComponent<AudioSource>();
        myrigidbody = GetComponent<Rigidbody>();

        GameObject go = GameObject.FindWithTag("GameController");
        if (go != null)
        {
            // A missing GameController is only logged, and Jump and OnCollisionEnter still use
            // gameController.
            gameController = go.GetComponent<GameController>();
        }
        if (gameController == null)
        {
            Debug.Log("can not find gamecontroller script");
        }

        Debug.Log("cubesShop length " + shopCubeIndex.Count);
        for (int i = 0; i < cubesShop.Length; i++)
        {
            // Shop keys start at 6, so for example index 0 checks the key "6cube".
            if (PlayerPrefs.HasKey((i + 6) + "cube"))
            {
                shopCubeIndex.Add(i);
            }
        }
        
        friendPicture.enabled = false;
        isShownFriend = false;


        isPlayOver = false;
    	  Macros.GetInstance().replaceCamera = false;
        tutorial.text = LocalizationManager.GetInstance.GetValue("TutorialText1");
        // showGameOverScene marks boxes DontDestroyOnLoad, so boxes from an earlier run survive
        // scene loads and are cleared here first.
        GameObject[] boxs = GameObject.FindGameObjectsWithTag("box");
        for (int i = 0; i < boxs.Length; i++)
        {
            Destroy(boxs[i]);
        }
        GameObject[] boxSs = GameObject.FindGameObjectsWithTag("boxS");
        for (int i = 0; i < boxSs.Length; i++)
        {
            Destroy(boxSs[i]);
        }
        Debug.Log("current player " + PlayerPrefs.GetInt ("currentPlayer") + " " + transform.position + " " + transform.rotation);
        // This quaternion is about a -90° turn around X, and the model is parented so it moves
        // with this transform.
        GameObject player = Instantiate(players[PlayerPrefs.GetInt ("currentPlayer")], new Vector3(-5, 5.5f, 0), new Quaternion(-0.7f, 0, 0, 0.7f));
        player.transform.SetParent(this.transform);
        resume_particle.transform.position = new Vector3(-5, 3f, 0);
        resume_particle.Play();
        // The origin box must exist first, because creatbox measures the first target from this
        // same position.
        creatOriginBox(new Vector3(-5, cubeScaleY, 0));
        creatbox(new Vector3(-5, cubeScaleY, 0));
        // Update keeps the camera at currentPos minus this offset plus yvalue, so the opening view
        // stays the same relative to each landed box.
        Macros.GetInstance().cameraOffset = new Vector3(-5, cubeScaleY, 0) - mainCamera.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Frames divided by seconds gives average fps; at 60 fps Jump's speed becomes 1.2.
        currentFrame = Time.frameCount / Time.time;
        if (canTouch)
        {
            // Jump polls mouse input every frame until a release clears canTouch.
            Jump(nextPos); 
        }
        else
        {
            prepare_particle.Stop();
        }
        
        if(Macros.GetInstance().replaceCamera)
        {
			// Lerping by deltaTime * 3 closes about 5% of the remaining gap each frame at 60 fps,
			// which gives an eased follow.
			mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, currentPos - Macros.GetInstance().cameraOffset + yvalue, Time.deltaTime * 3f);
			capCamera.transform.position = Vector3.Lerp(capCamera.transform.position, currentPos - Macros.GetInstance().cameraOffset + yvalue, Time.deltaTime * 3f);
        }

        AndroidBackButton();
      
    }

    void AndroidBackButton()
    {
        // Escape maps to the Android back key; on other platforms it does nothing here.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                MNPopup P = new MNPopup("Quit Game", "Do you want to quit current game");
                P.AddAction("Ok", () => {
                    Application.Quit();
                });
                P.Show();
            }
        }
    }

    void FixedUpdate()
    {

    }

    void Jump(Vector3 pos)
    {
        Debug.Log("Jump");
        // This catches the press frame. The check inside the hold branch covers a press that began
        // before canTouch was set, timing it from the first frame it is seen.
        if (Input.GetMouseButtonDown(0) && startTime == 0)
        {
            startTime = Time.time;
        }
        if (Input.GetMouseButton(0))
        {
            // While charging, physics cannot move the player vertically or tip it over.
            myrigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
            if (startTime == 0)
            {
                startTime = Time.time;
            }
            prepare_particle.transform.position = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
            prepare_particle.Play();

            // Dividing each step by speed keeps the squash per second steady across frame rates.
            // At 60 fps a cube step is 0.02/2/1.2 ≈ 0.0083 per frame, or 0.5 per second; at 30 fps
            // it is 0.0167 per frame, which is still 0.5 per second.
            float speed = currentFrame / 50f;
            // Past 2 s, jump2 restarts whenever the source falls silent, so it repeats until
            // release. Within the first 0.1 s, jump1 plays once and isPlayOver marks it done.
            if(Time.time - startTime > 2)
            {
                if(!audioSource.isPlaying)
                {
                    audioSource.PlayOneShot(audio_jump2);
                }
                else
                {
                    if(!isPlayOver)
                    {
                        audioSource.Stop();
                        isPlayOver = true;
                    }
                    
                }
            }
            else if(Time.time - startTime < 0.1 && !isPlayOver)
            {
                audioSource.PlayOneShot(audio_jump1);
                isPlayOver = true;
            }

            // A cube whose resting height equals cubeScaleY squashes by /2 per step, and any other
            // cube by /3. Either way it stops at 70% of its resting height, and its position drops
            // by the same amount as its scale.
            if (currentCubeScale.y == cubeScaleY)
            {
            	if(currentCube.transform.localScale.y <= currentCubeScale.y * 0.7f)
            	{
            		currentCube.transform.localScale = new Vector3 (currentCubeScale.x, currentCubeScale.y * 0.7f, currentCubeScale.z);
            	}
            	else
            	{
					currentCube.transform.position = currentCube.transform.position + new Vector3(0, -0.02f, 0) / 2 / speed;
					currentCube.transform.localScale = currentCube.transform.localScale + new Vector3(0, -0.02f, 0) / 2 / speed;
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
					currentCube.transform.position = currentCube.transform.position + new Vector3(0, -0.02f, 0) / 3 / speed;
					currentCube.transform.localScale = currentCube.transform.localScale + new Vector3(0, -0.02f, 0) / 3 / speed;
				}
            	
            }

            // The player flattens by +0.005/speed in X and Z and -0.01/speed in Y each frame,
            // until it snaps to (1.3, 0.5, 1.3).
            if (transform.localScale.y <= 0.5f || transform.localScale.x >= 1.3f || transform.localScale.z >= 1.3f)
            {
            	transform.localScale = new Vector3(1.3f, 0.5f, 1.3f);
            }
            else
            {
	            transform.position = transform.position + new Vector3(0, -0.025f, 0) / 1.5f / speed;
	            transform.localScale = transform.localScale + new Vector3(0.005f, -0.01f, 0.005f) / 1 / speed;
            }


    
        }
        if (Input.GetMouseButtonUp(0))
        {

            isPlayOver = false;
            audioSource.Stop();
            prepare_particle.Stop();
            audioSource.PlayOneShot(audio_jump);
            // Hold time is clamped to 4 s. Anything under 0.15 s, or a release with no recorded
            // press, becomes 0.12 s.
            float holdTime = Time.time - startTime;
            if (holdTime > 4)
            {
                holdTime = 4;
            }
            // A hold longer than 1.5 s stops the camera follow until the next creatbox turns it
            // back on.
            if (holdTime > 1.5)
            {
                Macros.GetInstance().replaceCamera = false;
            }

            if (holdTime < 0.15f)
            {
                holdTime = 0.12f;	//min hold time
            }
            if (startTime == 0)
            {
                holdTime = 0.12f;
            }
            float jumpTime = 0.5f; //RaiseJump 的时间
            if(Macros.GetInstance().nextTag == 0)
            {
            	// Distance is 20 units per second held: from z 0, a 0.5 s hold aims at z 10.
            	float endValueZ = transform.position.z + holdTime * 20f;

            	// Each cube's Z scale is treated as its reach on either side of its centre, and
            	// the player's Z scale as the margin for tipping over an edge.
            	float nextZSize = nextCube.transform.localScale.z;
            	float nextCubeY = nextCube.transform.localScale.y;
            	float currentCubeZSize = currentCube.transform.localScale.z;
            	float playerSize = transform.localScale.z;

            	// The arc ends at the target's X and at its Y plus its height, with a jump power
            	// of 9 and one bounce; only Z comes from the hold.
            	transform.DOJump(new Vector3(nextCube.transform.position.x, nextCube.transform.position.y + nextCubeY, endValueZ), 9, 1, jumpTime, false).SetEase(Ease.InOutSine, 50,20);

				//next cube
            	if(endValueZ >= nextPos.z + nextZSize && endValueZ < nextPos.z + nextZSize + playerSize)
				{
					Debug.Log ("in the top edge of next cube");
					ispreover = true;
					transform.DOMove(new Vector3(nextCube.transform.position.x, 0.5f, endValueZ), 0.5f).SetDelay(jumpTime);
					transform.DORotate(new Vector3(90, 0, 0), 0.5f, RotateMode.Fast).SetDelay(jumpTime);
				}
				else if(endValueZ >= nextPos.z + nextZSize + playerSize)
				{
					Debug.Log ("out of the top edge of next cube");
					ispreover = true;
					transform.DOMove(new Vector3(nextCube.transform.position.x, 0.5f, endValueZ), 0.5f).SetDelay(jumpTime);
				}
				else if(endValueZ <= nextPos.z - nextZSize && endValueZ > nextPos.z - nextZSize - playerSize)
				{
					Debug.Log ("in the bottom edge of next cube");
					ispreover = true;
					transform.DOMove(new Vector3(nextCube.transform.position.x, 0.5f, endValueZ), 0.5f).SetDelay(jumpTime);
					transform.DORotate(new Vector3(-90, 0, 0), 0.5f, RotateMode.Fast).SetDelay(jumpTime);
				}
				else if(endValueZ <= nextPos.z - nextZSize - playerSize && endValueZ >= currentCube.transform.position.z  + currentCubeZSize + playerSize)
				{
					Debug.Log ("out of the botton edge of next cube and out of the top edge of current cube");
					ispreover = true;
					transform.DOMove(new Vector3(nextCube.transform.position.x, 0.5f, endValueZ), 0.5f).SetDelay(jumpTime);
				}
				else if(endValueZ > currentCube.transform.position.z  + currentCubeZSize  && endValueZ < currentCube.transform.position.z  + currentCubeZSize + playerSize)
				{
					Debug.Log ("in the top edge of current cube");
					ispreover = true;
					transform.DOMove(new Vector3(nextCube.transform.position.x, 0.5f, endValueZ), 0.5f).SetDelay(jumpTime);
					transform.DORotate(new Vector3(90, 0, 0), 0.5f, RotateMode.Fast).SetDelay(jumpTime);
				}


            }
            else
            {
            	// Jumps along -X when nextTag is not 0; the sizes use the X scale.
            	float endValueX = transform.position.x - holdTime * 20f;

            	float nextXSize = nextCube.transform.localScale.x;
            	float nextCubeY = nextCube.transform.localScale.y;
            	float currentCubeXSize = currentCube.transform.localScale.x;
            	float playerSize = transform.localScale.x;

            	transform.DOJump(new Vector3 (endValueX, nextCube.transform.position.y + nextCubeY, nextCube.transform.position.z) , 9, 1, jumpTime, false).SetEase(Ease.InOutSine, 50,20);

				//next cube
            	if(Mathf.Abs (endValueX) >= Mathf.Abs (nextPos.x) + nextXSize && Mathf.Abs (endValueX) < Mathf.Abs (nextPos.x) + nextXSize + playerSize)
				{
					Debug.Log ("in the top edge of next cube");
					ispreover = true;
					transform.DOMove(new Vector3(endValueX, 0.5f, nextCube.transform.position.z), 0.5f).SetDelay(jumpTime);
					transform.DORotate(new Vector3(0, 0, 90), 0.5f, RotateMode.Fast).SetDelay(jumpTime);
				}
				else if(Mathf.Abs (endValueX) >= Mathf.Abs (nextPos.x) + nextXSize + playerSize)
				{
					Debug.Log ("out of the top edge of next cube");
					ispreover = true;
					transform.DOMove(new Vector3(endValueX, 0.5f, nextCube.transform.position.z), 0.5f).SetDelay(jumpTime);
				}
				else if(Mathf.Abs (endValueX) <= Mathf.Abs (nextPos.x) - nextXSize && Mathf.Abs (endValueX) > Mathf.Abs (nextPos.x) - nextXSize - playerSize)
				{
					Debug.Log ("in the bottom edge of next cube");
					ispreover = true;
					transform.DOMove(new Vector3(endValueX, 0.5f, nextCube.transform.position.z), 0.5f).SetDelay(jumpTime);
					transform.DORotate(new Vector3(0, 0, -90), 0.5f, RotateMode.Fast).SetDelay(jumpTime);
				}
				else if(Mathf.Abs (endValueX) <= Mathf.Abs (nextPos.x) - nextXSize - playerSize && Mathf.Abs (endValueX) >= Mathf.Abs (currentCube.transform.position.x)  + currentCubeXSize + playerSize)
				{
					Debug.Log ("out of the botton edge of next cube and out of the top edge of current cube");
					ispreover = true;
					transform.DOMove(new Vector3(endValueX, 0.5f, nextCube.transform.position.z), 0.5f).SetDelay(jumpTime);
				}
				else if(Mathf.Abs(endValueX) >= Mathf.Abs(currentCube.transform.position.x)  + currentCubeXSize  && Mathf.Abs (endValueX) < Mathf.Abs(currentCube.transform.position.x)  + currentCubeXSize + playerSize)
				{
					Debug.Log ("in the top edge of current cube");
					ispreover = true;
					transform.DOMove(new Vector3(endValueX, 0.5f, nextCube.transform.position.z), 0.5f).SetDelay(jumpTime);
					transform.DORotate(new Vector3(0, 0, 90), 0.5f, RotateMode.Fast).SetDelay(jumpTime);
				}
            }


            // Squash-and-stretch is chained by delay: stretch at 0 s, settle at 0.1 and 0.15 s,
            // squash near landing at 0.35 s, and back to rest at 0.5 s.
            transform.DOScale(new Vector3(0.85f, 1.3f, 0.85f), 0.05f).SetEase(Ease.InOutSine, 10);
            transform.DOScale(new Vector3(1f, 0.9f, 1.0f), 0.05f).SetDelay(0.1f).SetEase(Ease.InOutSine, 10);
            transform.DOScale(new Vector3(1f, 1f, 1f), 0.05f).SetDelay(0.15f).SetEase(Ease.InOutSine, 10);
            transform.DOScale(new Vector3(1.0f, 0.9f, 1f), 0.05f).SetDelay(0.35f).SetEase(Ease.InOutSine, 10);
            transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetDelay(0.5f).SetEase(Ease.InOutSine, 10);

            // WorldAxisAdd adds a full flip on top of the current rotation, from 0.12 s to 0.5 s,
            // around the axis of travel.
            if (Macros.GetInstance().nextTag == 0)
            {
                transform.DORotate(new Vector3(360, 0, 0), 0.38f, RotateMode.WorldAxisAdd).SetDelay(0.12f);
            }
            else
            {
                transform.DORotate(new Vector3(0, 0, 360), 0.38f, RotateMode.WorldAxisAdd).SetDelay(0.12f);
            }

            // The pressed-down cube springs back to its resting scale and position with a bounce.
            currentCube.transform.DOScale(currentCubeScale, 0.5f).SetEase(Ease.OutBounce, 10);
            currentCube.transform.DOMove(currentPos, 0.5f).SetEase(Ease.OutBounce, 10);

            // Clearing startTime lets the next press be timed from scratch, and clearing canTouch
            // stops Update calling Jump until turnTouch runs.
            startTime = 0;
            gameController.isCreated = false;
            canTouch = false;

        }

    }

    void OnCollisionEnter(Collision col)
    {
        Debug.Log("oncollosion");
        // Stopping by name affects only a coroutine started under the name "addSpecialScore".
        StopCoroutine("addSpecialScore");
        // The first contact point places the landing particle.
        ContactPoint contact = col.contacts[0];
        // Touching the plane ends the attempt. Gravity is switched on so the player falls,
        // captureCamera shows the failure text and reloads the tutorial, and return skips scoring.
        if (col.transform.tag == "plane")
        {
            canTouch = false;
            myrigidbody.useGravity = true;
            audioSource.Stop();
            audioSource.PlayOneShot(audio_dead);
            StartCoroutine(captureCamera(capCamera, new Rect(0, 0, Screen.width, Screen.height)));
            return;
        }
        // Touching the current cube, such as the origin box after Start, re-enables input unless a
        // miss has set ispreover.
        if (col.transform.name == currentCube.name)
        {
            turnTouch();
        }
        // Only a box that is neither the current nor the previous cube counts as a landing.
        // creatbox renames the landed box "currentCube" only at the end of this block, so repeat
        // contacts with it score nothing.
        if ((col.transform.tag == "box" || col.transform.tag == "boxS") && col.transform.name !=currentCube.name  && col.transform.name != "previousCube" )
        {
                
            audioSource.PlayOneShot(audio_down);
            player_particle.transform.position = new Vector3(contact.point.x, contact.point.y + 0.2f, contact.point.z);
            player_particle.Play();

            
            gameController.currentPos = transform.position;
            // Clearing velocities stops leftover physics motion from sliding the player off the
            // box.
            myrigidbody.velocity = Vector3.zero;
            myrigidbody.angularVelocity = Vector3.zero;
            Debug.Log("ispreover " + ispreover);
            isShownFriend = false;
            if (tutorialNum == 1)
            {
            	// DOText types the message in 0.1 s, starting 0.4 s after landing.
            	tutorial.DOText(LocalizationManager.GetInstance.GetValue("TutorialText2"), 0.1f).SetDelay(0.4f);
			
            }
            else if(tutorialNum == 2)
            {
				tutorial.DOText(LocalizationManager.GetInstance.GetValue("TutorialText4"), 0.1f).SetDelay(0.4f);
			    // Its 1 s delay makes TutorialText5 replace TutorialText4; startGame then counts
			    // down and leaves the tutorial.
			    tutorial.DOText(LocalizationManager.GetInstance.GetValue("TutorialText5"), 0.1f).SetDelay(1f);
				StartCoroutine (startGame());
            }
            
            if (Macros.GetInstance().nextTag == 0)
            {
                // Landing within 0.5 of the target's centre extends the combo: the first adds 2
                // and the second adds 4. Any other landing adds 1 and resets the combo.
                if (Mathf.Abs(transform.position.z - nextPos.z) < 0.5)
                {
                    goal_particle.transform.position = transform.position;
                    goal_particle.Play();
                    audioSource.PlayOneShot(audio_combo);
                    combo = combo + 1;
                    score = score + 2 * combo;

                }

                else
                {
                    combo = 0;
                    score = score + 1;
                }

                // scores is taken in Start only when the SDK is logged in and the scores exist;
                // otherwise it stays empty.
                if (GameStateManager.ScoresReady && scores.Count > 0)
                {
                    // Shows only the lowest-index entry that is beaten and below startIndex,
                    // because startIndex drops to that index. Example: with startIndex 5, scores
                    // [50,30,20,10,5] and a score of 25, index 2 is shown and startIndex becomes
                    // 2. The player's own entry is skipped.
                    for (int i = 0; i < scores.Count; i++)
                    {
                        if (i < startIndex && score > GraphUtil.GetScoreFromEntry(scores[i]))
                        {
                            var entry = (Dictionary<string, object>)scores[i];
                            var user = (Dictionary<string, object>)entry["user"];
                            if (string.Equals((string)user["id"], AccessToken.CurrentAccessToken.UserId))
                            {
                                continue;
                            }
                            Texture image;
                            // Without a cached image, the picture keeps its last texture but is
                            // still flashed.
                            if (GameStateManager.FriendImages.TryGetValue((string)user["id"], out image))
                            {
                                friendPicture.texture = image;
                            }
                            showFriendsPicture();

                            startIndex = i;

                        }

                    }
                }
                // The landed box's position becomes the base for the next target's offset.
                creatbox(col.transform.position);

            }
            else
            {
                // The same centre test on absolute X values, for jumps toward -X.
                if (Mathf.Abs(Mathf.Abs(transform.position.x) - Mathf.Abs(nextPos.x)) < 0.5)
                {
                    goal_particle.transform.position = transform.position;
                    goal_particle.Play();
                    audioSource.PlayOneShot(audio_combo);
                    combo = combo + 1;
                    score = score + 2 * combo;

                }
                else
                {
                    combo = 0;
                    score = score + 1;
                }

                if (GameStateManager.ScoresReady && scores.Count > 0)
                {
                    for (int i = 0; i < scores.Count; i++)
                    {
                        if (i < startIndex && score > GraphUtil.GetScoreFromEntry(scores[i]))
                        {

                            var entry = (Dictionary<string, object>)scores[i];
                            var user = (Dictionary<string, object>)entry["user"];
                            string userId = (string)user["id"];
                            if (string.Equals(userId, AccessToken.CurrentAccessToken.UserId))
                            {
                                continue;
                            }
                            Texture image;
                            if (GameStateManager.FriendImages.TryGetValue(userId, out image))
                            {
                                friendPicture.texture = image;
                            }

                            showFriendsPicture();

                            startIndex = i;

                        }

                    }
                }
                // Same handoff as the Z branch: the landed box becomes the base for the next
                // target.
                creatbox(col.transform.position);

            }

        }
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("on trigger enter");
        if (other.gameObject.CompareTag("coin"))
        {
            // Coins are only removed here; no coin total changes.
            Destroy(other.gameObject);
            
        }
    }



    void creatOriginBox(Vector3 pos)
    {
        // Random.Range excludes its int maximum, so this picks indices 0 to cubes.Length/3 - 1.
        // With fewer than 3 prefabs both bounds are 0, and it returns 0.
        currentCube = Instantiate(cubes[UnityEngine.Random.Range(0, cubes.Length / 3)], pos, Quaternion.identity);
        currentCube.name = "currentCube";
        Debug.Log("scale" + currentCube.transform.localScale);
        currentCubeScale = currentCube.transform.localScale;

        // The player is snapped onto the origin box, whatever position Start gave it.
        Vector3 playerPos = new Vector3(-5, 3.7f, 0);
        if(transform.position != playerPos)
        {
        	transform.position = playerPos;
        }

    }

    void creatbox(Vector3 trans)
    {
        
        Debug.Log("create box " + score);
        // In the first call from Start, score is 0, so the origin box stays current. After a
        // landing, score is at least 1, and the boxes shift roles and names.
        if (score != 0)
        {
            previousCube = currentCube;
            previousCube.name = "previousCube";
            currentCube = nextCube;
            currentCube.name = "currentCube";
            currentCubeScale = currentCube.transform.localScale;
        }

        // nextTag is forced to 0 before the test, so this selects the +Z path and its camera lead
        // of 5 in Z.
        Macros.GetInstance().nextTag = 0;
        if (Macros.GetInstance().nextTag == 0)
        {
            yvalue = new Vector3(0, 0, 5f);
        }
        else
        {
            yvalue = new Vector3(-5f, 0, 0);

        }

        if (tutorialNum == 0) {
            // The target spawns 8 up and 8 ahead, then drops 8 in 0.1 s to rest level with the
            // base. The quad moves 8 along its own up axis.
            cube_pos = new Vector3(0, 8f, 8f);
            quad.transform.Translate(Vector3.up * cube_pos.z);
            tutorialNum++;
            nextCube = Instantiate(cubes[UnityEngine.Random.Range(0, cubes.Length)], trans + cube_pos, Quaternion.identity);
            nextCube.name = "nextCube";

            currentPos = trans;
            nextPos = trans + cube_pos;

            nextCube.transform.DOMove(new Vector3(nextPos.x, nextPos.y - 8f, nextPos.z), 0.1f);
            // Input is enabled only after the drop and shake finish, through turnTouch.
            nextCube.transform.DOShakeScale(0.2f, new Vector3(0.5f, 0, 0.5f), 10, 90f, true).SetDelay(0.1f).OnComplete(turnTouch);
        } else if (tutorialNum == 1) {
            // The second target is 15 ahead, so it needs a longer hold than the first at 8.
            cube_pos = new Vector3(0, 8f, 15f);
            quad.transform.Translate(Vector3.up * cube_pos.z);
            tutorialNum++;
            nextCube = Instantiate(cubes[UnityEngine.Random.Range(0, cubes.Length)], trans + cube_pos, Quaternion.identity);
            nextCube.name = "nextCube";

            currentPos = trans;
            nextPos = trans + cube_pos;

            nextCube.transform.DOMove(new Vector3(nextPos.x, nextPos.y - 8f, nextPos.z), 0.1f);
            nextCube.transform.DOShakeScale(0.2f, new Vector3(0.5f, 0, 0.5f), 10, 90f, true).SetDelay(0.1f).OnComplete(turnTouch);
        }
		// Camera follow resumes here after a long hold turned it off, including after the last
		// landing, when no new target spawns.
		Macros.GetInstance().replaceCamera = true;

    }

    void turnTouch()
    {
        // Both the cube's spawn animation and a collision with the current cube call this, and a
        // predicted miss blocks both.
        if (!ispreover)
        {
            canTouch = true;
        }

    }

    void SetScore()
    {
        if (score != 0 && !isShownFriend)
        {
            // The popup matches the increments in OnCollisionEnter: +1 after a reset, otherwise
            // +2*combo. It is shown at full alpha and then fades over 1 s.
            if (combo == 0)
            {
                comboScore.text = "+1";
            }
            else
            {
                comboScore.text = "+" + (2 * combo).ToString();
            }
            comboScore.CrossFadeAlpha (1f, 0f, true);
			comboScore.CrossFadeAlpha (0f, 1f, true);
        }

        scoretxt.text = score.ToString();
        // The score is copied into Macros so other scenes can read it.
        Macros.GetInstance().score = score;
    }

    void setCoin(int num)
    {
        int Currentcoin = PlayerPrefs.GetInt("currentCoin");

        // With num 0, the icon starts left of the text by 32 units per digit. Otherwise it moves a
        // further 32 per added digit, so 999 plus 1 becomes 1000 and shifts 32 once.
        if (num == 0)
        {
            coinTextLength = Currentcoin.ToString().Length;

            coinImage.transform.position = new Vector3(coinImage.transform.position.x - 32 * coinTextLength,
                coinImage.transform.position.y, coinImage.transform.position.z);
        }
        else
        {
            coinTextLength = Currentcoin.ToString().Length;
            Currentcoin += num;
            if (Currentcoin.ToString().Length > coinTextLength)
            {
                coinImage.transform.position = new Vector3(coinImage.transform.position.x - 32 * (Currentcoin.ToString().Length - coinTextLength),
                   coinImage.transform.position.y, coinImage.transform.position.z);
            }
        }

        coinText.text = Currentcoin.ToString();

        Debug.Log("coin length " + Currentcoin.ToString().Length + "  " + coinImage.transform.position.x);

        // The new total is written back to the same PlayerPrefs key it was read from.
        PlayerPrefs.SetInt("currentCoin", Currentcoin);

    }

    IEnumerator startGame () 
    {
    	// After a 2 s pause the countdown shows 3, 2 and 1, each at full alpha and fading over 0.5
    	// s, one second apart. The scene loads about 5 s after the final landing.
    	yield return new WaitForSeconds(2f);
    	tutorial.fontSize = 80;
    	tutorial.text = "3";

        tutorial.CrossFadeAlpha (1f, 0f, true);
		tutorial.CrossFadeAlpha (0f, 0.5f, true);

    	yield return new WaitForSeconds(1f);
    	tutorial.text = "2";
    	tutorial.CrossFadeAlpha (1f, 0f, true);
		tutorial.CrossFadeAlpha (0f, 0.5f, true);

    	yield return new WaitForSeconds(1f);
    	tutorial.text = "1";
    	tutorial.CrossFadeAlpha (1f, 0f, true);
		tutorial.CrossFadeAlpha (0f, 0.5f, true);
    	yield return new WaitForSeconds(1f);

    	// The completion flag is written under the key "tutorialCompelete" before the main scene
    	// loads.
    	PlayerPrefs.SetString("tutorialCompelete", "yes");
        SceneManager.LoadScene("MainScene");
    }
    IEnumerator addSpecialScore()
    {
        yield return new WaitForSeconds(waitForAddScore);
        score = score + 20;
        comboScore.text = "+20";
        // The bonus adds 20 directly and updates the popup, the score text and Macros, just as
        // SetScore does.
        addScoreOnPos = currentPos;

        comboScore.CrossFadeAlpha(1f, 0f, true);
        comboScore.CrossFadeAlpha(0f, 1f, true);
       

        scoretxt.text = score.ToString();
       
        Macros.GetInstance().score = score;
    }

    void showFriendsPicture()
    {
        isShownFriend = true;
        friendPicture.enabled = true;
        // Alpha is first set to 1 instantly, then faded to 0 over 1 s, giving a one-second flash.
        friendPicture.CrossFadeAlpha(1f, 0f, true);
        friendPicture.CrossFadeAlpha(0f, 1f, true);


        catchUp.text = "pass";
        catchUp.CrossFadeAlpha(1f, 0f, true);
        catchUp.CrossFadeAlpha(0f, 1f, true);
    }




    IEnumerator captureCamera(Camera camera, Rect rect)
    {
        // The camera and rect arguments are not read. The failure text shows, and after 2 s the
        // tutorial scene reloads, which runs Start again.
        tutorial.DOText(LocalizationManager.GetInstance.GetValue("TutorialText3"), 0.1f);
       
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("TutorialScene");
    }

    public void showGameOverScene()
    {
        Macros.GetInstance().gameOverTimes++;
        Macros.GetInstance().lastQuadPos = quad.transform.position;
        // Boxes are kept alive across the scene load; Start destroys them again when this
        // controller next starts.
        GameObject[] boxs = GameObject.FindGameObjectsWithTag("box");
        for (int i = 0; i < boxs.Length; i++)
        {
            DontDestroyOnLoad(boxs[i]);
        }
        GameObject[] boxSs = GameObject.FindGameObjectsWithTag("boxS");
        for (int i = 0; i < boxSs.Length; i++)
        {
            DontDestroyOnLoad(boxSs[i]);
        }
        SceneManager.LoadScene("GameOverScene");
    }

    /// <summary>
    /// This leaves for MainScene without writing the completion flag that startGame sets.
    /// </summary>
    public void SkipButtonClick(){
    	Debug.Log("skip button click");

    	SceneManager.LoadScene("MainScene");

    }

}
