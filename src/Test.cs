/*
 * Runs a game in which the player hops from block to block. While the player rests on a block,
 * `Update` calls `Jump` each frame. Holding the mouse button squashes the player and the block
 * under it, and releasing applies forces plus a DOTween jump toward `nextPos`. `OnCollisionEnter`
 * then judges the landing along the axis chosen by `nextTag`, updates score and combo, compares
 * the score with friends' entries and has `creatbox` spawn the next block. Touching a "plane"
 * object starts a delayed camera capture, after which `postHighScore` saves or posts the best
 * score and loads the game-over scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;  
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Facebook.Unity;
using DG.Tweening;

public class Test : MonoBehaviour {

	/// <summary>
	/// Prefab pool picked by `creatbox`: the first third while score is at most 100, the first half
	/// up to 200, then the whole array. With 9 prefabs that is indices 0-2, then 0-3, then 0-8, so
	/// the array's order matters.
	/// </summary>
	public GameObject[] cubes;
	/// <summary>
	/// Moved by each spawn's offset distance, up for a z step and left for an x step.
	/// </summary>
	public GameObject quad;
	public ParticleSystem player_particle;
	public ParticleSystem prepare_particle;
	public ParticleSystem goal_particle;

	/// <summary>
	/// On release the player gets an upward force of Force * 2.5 and a forward force of Force *
	/// hold seconds * 1.45.
	/// </summary>
	public float Force;
	public float DropForce;

	private Vector3 yvalue = new Vector3(0f,0f,0f);

	private Rigidbody myrigidbody;
	private Animation myanimation;
	private Animation cubeanimation;
	private int score = 0;
	private int combo = 0;
	public Text scoretxt;
	public Text comboScore;
	public Text catchUp;
	public float g = -50f;
	public AudioClip audio_jump;
	public AudioClip audio_down;
	public AudioClip audio_combo;
	public AudioClip audio_dead;
	public AudioClip audio_jump1;
	public AudioClip audio_jump2;
	private AudioSource audioSource;

	private Vector3 cube_pos;

	private GameController gameController;

	/// <summary>
	/// 0 means the next block lies along +z, using the "jumpX" clip and a z landing check. 1 means
	/// it lies along negative x, using "jumpZ" and an x landing check.
	/// </summary>
	private int nextTag = 0;
	private float xSize;
	private float ySize;
	private float zSize;
	private Vector3 nextPos;
	private Vector3 currentPos;

	/// <summary>
	/// Set true only on landing on a "box" or "boxS" block. It is cleared on release, on touching
	/// the plane, and after an off-center landing outside the current block's bounds.
	/// </summary>
	private bool canTouch = false;
	private Vector3 addScoreOnPos;
	public int waitForAddScore = 1;

	/// <summary>
	/// Lets the short press sound play once per press; cleared on release.
	/// </summary>
	private bool isPlayOver;

	private float time = 1f;
	private float riseTime = 0.2f;
	private float Vy;

	private GameObject currentCube;
	private GameObject nextCube;
	private Vector3 currentCubeScale;

	private List<object> scores = new List<object>();
	private Button testButton;
	private bool isShownFriend = false;
	public RawImage friendPicture;
	private int startIndex;

	private bool isScreenShot = false;
	public RawImage testImage;

	/// <summary>
	/// Average frames per second since start. `Jump` divides it by 60, and each per-frame squash
	/// step is divided by that result. At an average of 30 fps the step doubles, so the squash per
	/// second stays about the same.
	/// </summary>
	private float currentFrame;

	public Transform playerChild;

	public Camera capCamera;
	public Camera mainCamera;

	/// <summary>
	/// Narrows the accepted landing span by 0.3 on each side of the target block.
	/// </summary>
	private float posMargin = 0.3f;
	/// <summary>
	/// 0 means no press is in progress; `Jump` records the press start here.
	/// </summary>
	private float startTime = 0;
	/// <summary>
	/// Offset from the first block's position to the camera. `Update` keeps the camera at
	/// currentPos minus this offset.
	/// </summary>
	public Vector3 cameraOffset;

	void Awake() {

		Application.targetFrameRate = 60;
	}
	
	void Start () {
		Vy = g * riseTime;
		Macros.GetInstance().currentScene = "PlayScene";

		// Friend scores are copied only when logged in. startIndex starts at the list's length, so
		// every entry can be matched at first.
		if (FB.IsInitialized && FB.IsLoggedIn && GameStateManager.Scores!=null) {
			scores = GameStateManager.Scores;
			startIndex = scores.Count;
			Debug.Log("Start scores count "+scores.Count +" // "+GameStateManager.Scores.Count+" "+GameStateManager.ScoresReady);
		}

		friendPicture.enabled = false;
		isShownFriend = false;

		// World-space size: mesh bounds times local scale.
		xSize = GetComponent<MeshFilter>().mesh.bounds.size.x * transform.localScale.x;
		ySize = GetComponent<MeshFilter>().mesh.bounds.size.y * transform.localScale.y;
		zSize = GetComponent<MeshFilter>().mesh.bounds.size.z * transform.localScale.z;

		Debug.Log("size "+xSize +" "+ ySize + " "+zSize);

		myrigidbody = GetComponent<Rigidbody> ();
		myrigidbody.centerOfMass = Vector3.zero;

		
		GameObject GC = GameObject.FindWithTag("GameController");
		if(GC!=null) {
			gameController = GC.GetComponent<GameController>();
		}
		if(gameController == null) {
			Debug.Log("can not find gamecontroller script");
		}

		// Replaces any value assigned in the inspector.
		playerChild = transform.Find("Black Pawn");
		

		myanimation = GetComponent<Animation> ();
		audioSource = GetComponent<AudioSource> ();

		canTouch = false;

		// The first block sits at y 4, while `creatbox` gets y 0. The first target is therefore
		// (-5,0,0) plus an offset whose y is 8, and currentPos becomes (-5,0,0).
		creatOriginBox(new Vector3(-5,4,0));

		creatbox(new Vector3 (-5, 0, 0));

		cameraOffset = new Vector3(-5,4,0) - mainCamera.transform.position;

		isPlayOver = false;
		jumping=false;
		oringG = Vector3.zero;
		Macros.GetInstance().replaceCamera = false;
		combo = 0;
		score = 0;
		SetScore();

	}
	
	// Update is called once per frame
	void Update () {

		// Time.time is 0 on the first frame, so the value is only meaningful after that.
		currentFrame = Time.frameCount / (Time.time);

		// `Jump` runs only while the player rests on a block.
		if(canTouch) Jump(nextPos);

		if(Macros.GetInstance().replaceCamera) {
			// Eases towards the target by 3.5 * deltaTime of the remaining distance each frame.
			// The capture camera eases the same way from its own position, so the screenshot
			// matches the view.
			mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, currentPos - cameraOffset + yvalue, Time.deltaTime * 3.5f);
			capCamera.transform.position = Vector3.Lerp(capCamera.transform.position, currentPos - cameraOffset + yvalue, Time.deltaTime * 3.5f);
		}
    }

	float distance;
	float Vx;
	float elapse;

    Vector3 speed;
     Vector3 oringG;
    Vector3 currentAngle;

	float dTime;
	float totalTime;

	Vector3 Dir;

	void FixedUpdate() {
	
	}

	public void LateUpdate() {
	
	}

	bool jumping;
	void OnCollisionEnter(Collision col) {

		// Started by name at the bottom of this method, so any contact before the delay ends
		// cancels a pending +100 bonus.
		StopCoroutine ("addSpecialScore");

		jumping = false;
		if(nextTag==0)
		{
			myanimation.Stop("jumpX");
		}
		else
		{
			myanimation.Stop("jumpZ");
		}

		ContactPoint contact = col.contacts[0];

		// The isScreenShot guard lets the plane trigger only one capture and one game over.
		if(col.transform.tag == "plane" && !isScreenShot) {
			isScreenShot = true;
			canTouch = false;
			audioSource.Stop();
			audioSource.PlayOneShot(audio_dead);

			StartCoroutine(captureCamera(capCamera, new Rect(0, 0, Screen.width, Screen.height)));


		}

		if(col.transform.tag == "box" || col.transform.tag=="boxS") {
			player_particle.transform.position = new Vector3(contact.point.x,contact.point.y+0.2f,contact.point.z);
			player_particle.Play();
			gameController.currentPos = myrigidbody.position;

			
			// Clears leftover jump motion so the player rests on the block.
			myrigidbody.velocity = Vector3.zero;
			myrigidbody.angularVelocity = Vector3.zero;

			// Set before the accuracy check; the off-center branch may clear it again.
			canTouch = true;
			isShownFriend = false;

			

			

			if(nextTag == 0) {
				// Accepts the landing when z is within half the block's depth minus posMargin of
				// nextPos.z. For a depth of 2, that means |z - nextPos.z| <= 0.7.
				if(this.transform.position.z <= nextPos.z + col.collider.bounds.size.z/2 - posMargin && this.transform.position.z >= nextPos.z - col.collider.bounds.size.z / 2 + posMargin) {

					audioSource.PlayOneShot(audio_down);
					// A landing within 0.5 of the center raises the combo and adds 2 * combo, so
					// three center hits in a row add 2, 4 and 6. Any other accepted landing resets
					// the combo and adds 1.
					if(Mathf.Abs(this.transform.position.z - nextPos.z)<0.5) {
						goal_particle.transform.position = this.transform.position;
						goal_particle.Play();
						audioSource.PlayOneShot(audio_combo);
						combo++;
						score += 2 * combo;
					}
					else {
						combo = 0;
						score++;
					}

					// Entries are dictionaries holding "user" -> "id", and the player's own entry
					// is skipped. The first beaten entry below startIndex shows that friend's
					// picture and becomes the new startIndex. This ends matching for this landing,
					// and later landings only check entries earlier in the list.
					if(GameStateManager.ScoresReady && scores.Count>0) {
						Debug.Log("scores count "+scores.Count);
						for(int i=0; i<scores.Count; i++) {
							Debug.Log("startIndex "+startIndex);
							if(i < startIndex) {
								Debug.Log("score[i] "+GraphUtil.GetScoreFromEntry(scores[i]));
									if(score > GraphUtil.GetScoreFromEntry(scores[i])) {
										Dictionary<string, object> entry = (Dictionary<string, object>)scores[i];
										Dictionary<string, object> user = (Dictionary<string, object>)entry["user"];
										string id = (string)user["id"];
										
										if(String.Equals(id,AccessToken.CurrentAccessToken.UserId)) {
											continue;
										}
										Texture tex;
										if (GameStateManager.FriendImages.TryGetValue(id, out tex)) {
											friendPicture.texture = tex;
										}
											showFriendsPicture();
										startIndex = i;
									}
								
							}
						}
					}


					SetScore();

					// The block just landed on becomes currentPos and the base for the next
					// offset.
					creatbox(col.transform.position);
				} else {
					// An off-center landing removes the constraints so the player can tip over.
					myrigidbody.constraints = RigidbodyConstraints.None;  
					myrigidbody.AddForce(Vector3.down*10f);
					myrigidbody.AddForce(Vector3.back*10f);
					// canTouch is cleared only when the position lies outside the current block's
					// span, compared by absolute values.
					if(Mathf.Abs(this.transform.position.z) > Mathf.Abs(currentPos.z)+Mathf.Abs(col.collider.bounds.size.z/2)
						||(Mathf.Abs(this.transform.position.x) > Mathf.Abs(currentPos.x)+Mathf.Abs(col.collider.bounds.size.x/2)))
					{
						canTouch = false;
					}
				}

			} else {
				// Absolute values are used because x offsets are negative. For nextPos.x = -14 and
				// a width of 2, the check accepts |x| from 13.3 to 14.7.
				if(Mathf.Abs(this.transform.position.x) <= Mathf.Abs(nextPos.x) + Mathf.Abs(col.collider.bounds.size.x /2) - posMargin
					 && Mathf.Abs(this.transform.position.x) >= Mathf.Abs(nextPos.x) - Mathf.Abs(col.collider.bounds.size.x /2) + posMargin) {

					

					audioSource.PlayOneShot(audio_down);
					if(Mathf.Abs(Mathf.Abs(this.transform.position.x) - Mathf.Abs(nextPos.x))<0.5) {
						goal_particle.transform.position = this.transform.position;
						goal_particle.Play();
						audioSource.PlayOneShot(audio_combo);
						combo++;
						score += 2 * combo;
					}
					else {
						combo = 0;
						score++;
					}
					

					if(GameStateManager.ScoresReady && scores.Count>0) {
						Debug.Log("scores count "+scores.Count);
						for(int i=0; i<scores.Count; i++) {
							Debug.Log("startIndex "+startIndex);
							if(i < startIndex) {
								Debug.Log("score[i] "+GraphUtil.GetScoreFromEntry(scores[i]));
									if(score > GraphUtil.GetScoreFromEntry(scores[i])) {
									Dictionary<string, object> entry = (Dictionary<string, object>)scores[i];
									Dictionary<string, object> user = (Dictionary<string, object>)entry["user"];
									string id = (string)user["id"];

									if(String.Equals(id,AccessToken.CurrentAccessToken.UserId)) {
										continue;
									}

										Texture tex;
										if (GameStateManager.FriendImages.TryGetValue(id, out tex)) {
											friendPicture.texture = tex;
										}
											showFriendsPicture();
										startIndex = i;
									}
								
							}
						}
					}

					SetScore();

					creatbox(col.transform.position);
				} else {
					myrigidbody.constraints = RigidbodyConstraints.None; 
					myrigidbody.AddForce(Vector3.down*100f);
					myrigidbody.AddForce(Vector3.back*100f);
					if(Mathf.Abs(this.transform.position.z) > Mathf.Abs(currentPos.z)+Mathf.Abs(col.collider.bounds.size.z/2)
						|| Mathf.Abs(this.transform.position.x) > Mathf.Abs(currentPos.x)+Mathf.Abs(col.collider.bounds.size.x/2))
					{
						canTouch = false;
					}
				}

			}

			// addScoreOnPos holds the position last paid, so a "boxS" block at that position does
			// not start a second bonus.
			if(col.transform.tag == "boxS" && currentPos != addScoreOnPos) {
				StartCoroutine("addSpecialScore");
			}

			
			
		}
	}

	/// <summary>
	/// The popup shows +1 or +2 * combo, matching what the landing added. It is skipped when score
	/// is 0 (the call from `Start`) or when a friend picture was shown this landing. It fades in at
	/// once and out over one second. The score is also published to `Macros` for `postHighScore`.
	/// </summary>
	void SetScore() {
		if(score != 0) {
			Debug.Log("isShownFriend "+isShownFriend);
			if(!isShownFriend) {
				if(combo==0) {
					comboScore.text = "+"+1;
				}
				else {
					comboScore.text = "+"+(2*combo).ToString();
				}
				comboScore.CrossFadeAlpha(1,0,true);
				comboScore.CrossFadeAlpha(0,1,true);
			}
			

		}
		scoretxt.text = score.ToString();
		Macros.GetInstance().score = score;
	}

	/// <summary>
	/// Adds 100 after waitForAddScore seconds and updates the texts directly, without calling
	/// `SetScore`.
	/// </summary>
	IEnumerator addSpecialScore() {
		yield return new WaitForSeconds(waitForAddScore);
		score += 100;
		comboScore.text = "+100";
		addScoreOnPos = currentPos;
		comboScore.CrossFadeAlpha(1,0,true);
		comboScore.CrossFadeAlpha(0,1,true);
		scoretxt.text = score.ToString();
		Macros.GetInstance().score = score;
	}
	
	/// <summary>
	/// Sets isShownFriend before `SetScore` runs, so the combo popup is suppressed for that
	/// landing.
	/// </summary>
	void showFriendsPicture() {
		Debug.Log("showFriendsPicture ");
		isShownFriend = true;

		friendPicture.enabled = true;
		friendPicture.CrossFadeAlpha(1,0,true);
		friendPicture.CrossFadeAlpha(0,1,true);

		catchUp.text = "pass";
		catchUp.CrossFadeAlpha(1,0,true);
		catchUp.CrossFadeAlpha(0,1,true);
	}
	/// <summary>
	/// Dir is taken from the player's position before any squash or jump. Holding squashes the
	/// player and block each frame; releasing launches the jump.
	/// </summary>
	void Jump(Vector3 pos) {
		
		Vector3 Dir = (pos - this.transform.position).normalized;
		if(Input.GetMouseButton(0)) {
			if(startTime == 0) 
				startTime = Time.time;
			myrigidbody.constraints = RigidbodyConstraints.FreezeRotation;  

			prepare_particle.transform.position = new Vector3(transform.position.x,transform.position.y+0.5f,transform.position.z);
			prepare_particle.Play();

			// This local shadows the field of the same name.
			float time = currentFrame / 60;

			Debug.Log("time - start time " + (Time.time - startTime));

			// After 2 seconds of holding, the long sound replays whenever the source is idle. In
			// the first 0.1 seconds the short sound plays once.
			if(Time.time - startTime > 2){
				if(!audioSource.isPlaying) {
					Debug.Log("play");
					audioSource.PlayOneShot(audio_jump2);
				}
				else {
					
				}
			}
			else if(Time.time - startTime < 0.1 && !isPlayOver) {
				audioSource.PlayOneShot(audio_jump1);
				isPlayOver = true;
			}

			
			// Each frame lowers the player by 0.0125/time and changes its scale by roughly
			// (0.0033, -0.0067, 0.0033)/time.
			this.transform.position += new Vector3(0,-0.0250f,0) / 2 / time;

			// 按下玩家体积逐渐变大，否则变小
			this.transform.localScale += new Vector3(0.005f, -0.010f, 0.005f) / 1.5f / time;

			Debug.Log("currentCubeScale y "+currentCubeScale.y);
			// A block whose original y scale is exactly 4 shrinks at 0.0133/time per frame; any
			// other block shrinks at half that rate.
			if(currentCubeScale.y == 4f) {
				currentCube.transform.localScale += new Vector3(0,-0.02f,0) / 1.5f / time;
			} else {
				currentCube.transform.localScale += new Vector3(0,-0.02f,0) / 3 / time;
			}



			// Once any axis reaches its limit, all three snap to (1.3, 0.5, 1.3).
			if(transform.localScale.y <= 0.5 || transform.localScale.x >= 1.3 || transform.localScale.z >= 1.3) {
				transform.localScale = new Vector3 (1.3f,0.5f,1.3f);
			}

			// The block is never squashed below 70% of its original height.
			if(currentCube.transform.localScale.y <= currentCubeScale.y * 0.7f){
				currentCube.transform.localScale = new Vector3(currentCubeScale.x,currentCubeScale.y * 0.7f, currentCubeScale.z);
			}



		}

		if (Input.GetMouseButtonUp(0)) {

			isPlayOver = false;
			audioSource.Stop();
			prepare_particle.Stop();
			audioSource.PlayOneShot(audio_jump);
			
			float channel_time;
			// Hold time is capped at 4 seconds. With Force 100 and a 2-second hold, the forward
			// force is 100 * 2 * 1.45 = 290. Holds over 1.5 seconds stop the camera easing until
			// `creatbox` turns it back on.
			channel_time = Time.time - startTime;
			if(channel_time > 4f)
				channel_time = 4f;
			if(channel_time > 1.5){

				Macros.GetInstance().replaceCamera = false;
			}
			
			if(nextTag==0)
			{
				myanimation.Play("jumpX");
			}
			else
			{
				myanimation.Play("jumpZ");
			}

			// The player's scale snaps back and the block bounces back to its stored scale.
			transform.DOScale(1.0f, 0.05f);

			currentCube.transform.DOScale(currentCubeScale, 0.5f).SetEase(Ease.OutBounce,0.1f);

			myrigidbody.AddForce(Vector3.up * Force * 2.5f);
			myrigidbody.AddForce(Dir*Force*channel_time * 1.45f);
			// DOTween jump to nextPos with power 1, one jump and a one-second duration, on top of
			// the forces above. `OnCollisionEnter` then judges where it lands.
			myrigidbody.DOJump(nextPos,1.0f,1,1.0f);
			gameController.isCreated = false;

			// Resets startTime so the next press starts a fresh timing.
			startTime = 0;

			canTouch = false;
		}
	}


	// type
	//if 0 : animate like horizonantal blocks
	//else : animate like vertical blocks
	void creatbox(Vector3 trans) {
		// On the first call from `Start` the score is 0, so the origin block stays current. After
		// that the previous target block becomes current and its scale is stored for the squash
		// limits.
		if(score != 0) {
			 currentCube = nextCube;
			currentCube.name = "currentCube";
			currentCubeScale = currentCube.transform.localScale;
		}

		// The integer Range excludes its maximum, so the result is 0 or 1.
		nextTag = UnityEngine.Random.Range (0, 2);
		if(nextTag == 0) {
			cube_pos = new Vector3 (0, 8, UnityEngine.Random.Range (7, 12));
			quad.transform.Translate(Vector3.up * cube_pos.z);

		}
		else if(nextTag == 1) {
			cube_pos = new Vector3 (UnityEngine.Random.Range (-7, -12), 8, 0);
			quad.transform.Translate(Vector3.left * Mathf.Abs(cube_pos.x));

		}


		
		if(score >= 0 && score <= 100) {
			nextCube = Instantiate(cubes[UnityEngine.Random.Range(0, cubes.Length / 3)], 
			                                      trans + cube_pos, 
			                                      Quaternion.identity);
		} else if(score > 100 && score <= 200) {
			nextCube = Instantiate (cubes[UnityEngine.Random.Range(0, cubes.Length/2)], trans + cube_pos,  Quaternion.identity);
		} else {
			nextCube = Instantiate (cubes[UnityEngine.Random.Range(0, cubes.Length)], 
				              trans + cube_pos,
				              Quaternion.identity);
		}


		nextCube.name = "nextCube";
		
		// currentPos is the block just landed on and nextPos is the new target. Setting the flag
		// makes `Update` ease the cameras toward the new position.
		currentPos = trans;
		nextPos = trans + cube_pos;


		Macros.GetInstance().replaceCamera = true;

	}

	/// <summary>
	/// Creates the starting block from the first third of the prefabs and stores its scale for the
	/// squash logic.
	/// </summary>
	void creatOriginBox(Vector3 pos) {
		currentCube = Instantiate(cubes[UnityEngine.Random.Range(0, cubes.Length / 3)], 
		                                      pos, 
		                                      Quaternion.identity);
		currentCube.name = "currentCube";
		currentCubeScale = currentCube.transform.localScale;

	}

	/// <summary>
	/// After half a second, copies the screen into a texture, stores it in `Macros` and shows it on
	/// testImage.
	/// </summary>
	IEnumerator captureScreen() {
		Debug.Log("capture screen");

		yield return new WaitForSeconds(0.5f);

		Texture2D tex = new Texture2D(Screen.width, Screen.height);

		tex.ReadPixels(new Rect(0,0,Screen.width,Screen.height), 0,0);
		tex.Apply();
		Macros.GetInstance().screenShot = tex;

		testImage.texture = tex;

	}

	/// <summary>
	/// Waits two seconds after the fall, renders the camera once into a temporary RenderTexture and
	/// reads it into a texture. It restores targetTexture and the active target before destroying
	/// the RenderTexture, then stores the image and calls `postHighScore`.
	/// </summary>
	IEnumerator captureCamera(Camera camera, Rect rect) {
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(2f);

		// 创建一个RenderTexture对象
		RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 24);
		// 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
		camera.targetTexture = rt;
		camera.Render();

		yield return new WaitForEndOfFrame();
		// 激活这个rt, 并从中中读取像素。
		RenderTexture.active = rt;

		Texture2D screenshot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		screenshot.ReadPixels(rect, 0, 0);
		screenshot.Apply();
		
		// 重置相关参数，以使用camera继续在屏幕上显示
		camera.targetTexture = null;
		RenderTexture.active = null;
		GameObject.Destroy(rt);

		yield return new WaitForEndOfFrame();
		Macros.GetInstance().screenShot = screenshot;
		postHighScore();

	}

	/// <summary>
	/// "Best" defaults to 0 when unset. The score is posted only when logged in with publish
	/// rights; on that path the scene changes in `onPostComplete`. "Best" is written after the
	/// branches in every case, holding the larger of the two scores.
	/// </summary>
	void postHighScore() {

		Debug.Log("postHighScore");

		int tempScore = Macros.GetInstance().score;
		int highScore = PlayerPrefs.GetInt("Best");


		if(tempScore > highScore) {
			highScore = tempScore;
			if(FB.IsInitialized) {
				// On this path the scene changes in onPostComplete, once the post has answered.
				if(FB.IsLoggedIn && FBLogin.HavePublishActions) {
					FBShare.PostScore(highScore, onPostComplete);
				}
				else {
					showGameOverScene();
				}
			} else {
				showGameOverScene();
			}

		} else {
			showGameOverScene();
		}



		PlayerPrefs.SetInt("Best",highScore);
	}

	public void showGameOverScene() {
		// Counts game overs in `Macros` before loading the scene.
		Macros.GetInstance().gameOverTimes++;
		SceneManager.LoadScene("GameOverScene");
	}


        public void onPostComplete() {
        	Debug.Log("onPostComplete "+GameStateManager.igraphResult);
        	showGameOverScene();
        }
}
