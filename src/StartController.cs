/*
 * Runs the menu scene: it sets the language and debug flag in Macros, initialises the Facebook
 * SDK, sends Play to the game or tutorial scene, opens the shop and offers Facebook sign-in.
 * loginClick disables the controls and shows loading text. OnLoginComplete either restores them on
 * failure or starts the FBGraph requests. The public OnLoadingCompleteSuccess and
 * OnLoadingCompleteFail end the loading state and decide whether the login button remains. The
 * Android back key offers to quit.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartController : MonoBehaviour {

	public AudioClip audio_start;

	public Button LoginButton;
	public GameObject LoadingText;

	public Button PlayButton;

	public Button ShopButton;

	public Text loadingState;

	void Awake () {

		// Arabic is the only language singled out; every other system language maps to "English".
		if (Application.systemLanguage == SystemLanguage.Arabic)
			Macros.GetInstance ().systemLanguage = "Arabic";
		else
			Macros.GetInstance ().systemLanguage = "English";
		
		// The debug flag is reset to false each time the menu awakes.
		Macros.GetInstance ().debug = false;
		
		// When the SDK is already initialised the login button is hidden for a logged-in player and
		// shown otherwise.
		if (!FB.IsInitialized) {
			FB.Init (InitCallback, null);

		} else if (FB.IsLoggedIn) {
			LoginButton.gameObject.SetActive (false);			
		} else {
			LoginButton.gameObject.SetActive (true);		
		}
	}


	/// <summary>
	/// On resume outside the editor the SDK is initialised if needed; otherwise a launch event is
	/// logged.
	/// </summary>
	void OnApplicationPause (bool pauseStatus) {
		if (Application.isEditor) 
			return;		
		if (!pauseStatus) {
			if (!FB.IsInitialized) {
				FB.Init (InitCallback, null);			
			} else {
				FBAppEvents.LaunchEvent ();				
			}
		}
	}


	void OnLevelWasLoaded( int level )
	{
		Debug.Log ("OnLevelWasLoaded");
	}
	// Use this for initialization
	void Start () {
		
		// ShopController reads this value to know that the back button should return to the menu.
		Macros.GetInstance ().currentScene = "MenuScene";
	}
	
	void Update ()
	{
		AndroidBackButton ();
	}

	private void AndroidBackButton(){
		if (Input.GetKeyUp (KeyCode.Escape) && Application.platform == RuntimePlatform.Android) {
			MNPopup popUP = new MNPopup ("Quit Game", "Do you want to quit current game");
			popUP.AddAction ("Ok",delegate
				{Application.Quit ();}
			);
			popUP.Show ();
		}
	}


	private static MNPopup.MNPopupAction cp;

	public void startButtonClick(){

		// Only the presence of this key matters, so the tutorial is shown until something stores
		// it under this exact spelling.
		if (PlayerPrefs.HasKey ("tutorialCompelete")) {
			SceneManager.LoadScene ("MainScene");			
		} else {
			SceneManager.LoadScene ("TutorialScene");			
		}
	}
	
	public void shopButtonClick(){
		SceneManager.LoadScene ("ShopScene");		
	}

	public void loginClick ()
	{

		Debug.Log("login click");
		Debug.Log("publish action " + FBLogin.HavePublishActions);
		// Play and Shop stay disabled until OnLoginComplete or one of the OnLoadingComplete
		// handlers re-enables them. With publish permission already held no prompt is shown and
		// the sign-in counts as complete, so the fetch runs again.
		LoginButton.interactable = false;

		if (!FBLogin.HavePublishActions) {
			FBLogin.PromptForPublish(OnLoginComplete);
		} else {
			OnLoginComplete ();
		}
		PlayButton.interactable = false;
		ShopButton.interactable = false;

		LoadingText.SetActive (true);
	}

	/// <summary>
	/// Ends any session that exists when initialisation completes, so signing in always goes
	/// through loginClick.
	/// </summary>
	private void InitCallback ()
	{
		FBAppEvents.LaunchEvent ();
		if (FB.IsLoggedIn) {
			FB.LogOut ();
		}
	}
	
	private void OnLoginComplete ()
	{
		Debug.Log("OnLoginComplete");
		Debug.Log("is login " +FB.IsLoggedIn +FBLogin.HavePublishActions);
		// Failure restores all three buttons and hides the loading text.
		if (!FB.IsLoggedIn || !FBLogin.HavePublishActions) {
			Debug.Log("not success");
			LoadingText.SetActive (false);
			loadingState.text = " ";
			// The status text snaps to opaque and then fades out over one second.
			loadingState.CrossFadeAlpha (1,0,true);
			loadingState.CrossFadeAlpha (0,1,true);
			PlayButton.interactable  = true;
			ShopButton.interactable = true;
			LoginButton.interactable = true;
			
		} else {
			// These requests only start here; the logged ScoresReady value reflects the state
			// before they finish.
			FBGraph.GetPlayerInfo ();
			FBGraph.GetFriends ();
			FBGraph.GetInvitableFriends ();
			FBGraph.GetScores ();
			Debug.Log("score is ready" + GameStateManager.ScoresReady);
			
		}

	}

	public void OnLoadingCompleteSuccess(){
		Debug.Log ("OnLoadingCompleteSuccess");

		LoadingText.SetActive (false);
		loadingState.text = "Loading Success";
		loadingState.CrossFadeAlpha (1,0,true);
		loadingState.CrossFadeAlpha (0,1,true);

		PlayButton.interactable = true;
		ShopButton.interactable = true;
		// After a successful load the login button is hidden, while OnLoadingCompleteFail shows it
		// and makes it clickable again.
		LoginButton.gameObject.SetActive (false);
	}

	public void OnLoadingCompleteFail(){
		Debug.Log ("OnLoadingCompleteFail");
		
		LoadingText.SetActive (false);
		loadingState.text = "Loading Fail";
		loadingState.CrossFadeAlpha (1,0,true);
		loadingState.CrossFadeAlpha (0,1,true);

		PlayButton.interactable = true;
		ShopButton.interactable = true;
		LoginButton.gameObject.SetActive (true);
		LoginButton.interactable = true;
	}




}
