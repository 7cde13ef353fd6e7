/*
 * Shows the signed-in player's Facebook profile, high score and friends leaderboard, and lets a
 * player who is not signed in log in with publish permission. Awake either starts the SDK or, when
 * it is already initialised, redraws from cached GameStateManager data or shows the login prompt.
 * A login click disables the buttons and requests publish permission. On success OnLoginComplete
 * fires the FBGraph requests, and the public RedrawUI fills the screen from GameStateManager,
 * rebuilding the leaderboard rows from Scores. The Android back key offers to quit, and the back
 * button loads GameOverScene.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour
{
	void Awake ()
	{
		Debug.Log ("awake " + !FB.IsInitialized);
		if (!FB.IsInitialized) {
			FB.Init (InitCallback, null);
		} else {
			print ("awake " + FB.IsLoggedIn);
			if (FB.IsLoggedIn) {
				// A logged-in player with no cached scores gets no redraw, so the screen keeps its
				// scene layout.
				if (GameStateManager.Scores.Count != 0) {
					this.LoginState.enabled = false;
					RedrawUI ();
				}
			} else {
				this.LoginState.enabled = true;
				this.LoginState.text = "Please Login to look up";
				this.LoginButton.SetActive (true);
			}
		} 
	}
	
	// Use this for initialization
	void Start ()
	{
		
		Macros.GetInstance ().currentScene = "ScoreScene";
	}
	
	// Update is called once per frame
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
	
	void OnApplicationPause( bool pauseStatus )
	{
		
		// Pausing is ignored in the editor. On resume (pauseStatus false) the SDK is initialised
		// if needed; otherwise a launch event is logged.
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
	
	void OnLevelWasLoaded ( int level )
	{
		Debug.Log ("OnLevelWasLoaded ++++++++");
		if (level == 0 && FB.IsInitialized) {
			Debug.Log ("return to score scene");
		}
	}
	
	public void onPostScoreClick ()
	{
		Debug.Log ("onPostScoreClick");
		// Posts a fixed score of 100, not GameStateManager.HighScore, with no completion callback.
		FBShare.PostScore (100, null);
	}
	
	public RawImage Profile;
	
	public GameObject LoginButton;
	
	public Text ScoreText;
	
	public Text WelcomeText;
	
	public Text LoginState;

	public Button backButton;
	
	public GameObject LeaderboardPanel;
	
	public GameObject LeaderboardItemPrefab;
	
	public ScrollRect LeaderboardScrollRect;
	
	/// <summary>
	/// Runs once FB.Init finishes: logs the launch event, ends any session that already exists so
	/// the player must sign in here, and shows the login prompt.
	/// </summary>
	private void InitCallback ()
	{
		Debug.Log ("InitCallback");
		FBAppEvents.LaunchEvent ();
		
		if (FB.IsLoggedIn) {
			FB.LogOut ();
		}
		LoginState.text = "Please Login to look up";
		LoginButton.SetActive (true);
	}

	private static MNPopup.MNPopupAction cn;
	
	public void OnLoginClick ()
	{
		Debug.Log ("OnLoginClick");
		// Both buttons stay disabled until OnLoginComplete re-enables them on failure, or RedrawUI
		// does on success.
		LoginButton.GetComponent<Button> ().interactable = false;
		backButton.interactable = false;
		LoginState.text = "Loading...";
		FBLogin.PromptForPublish(OnLoginComplete);
	}
	
	private void OnLoginComplete ()
	{
		Debug.Log("OnLoginComplete");
		// Failure covers both a cancelled login and a login where publish permission was not
		// granted.
		if (!FB.IsLoggedIn || !FBLogin.HavePublishActions) {
			LoginButton.GetComponent<Button> ().interactable = true;
			backButton.interactable = true;
			LoginState.text = " ";
			// CrossFadeAlpha(1, 0) snaps the text to opaque, then (0, 1) fades it out over one
			// second, ignoring Time.timeScale.
			LoginState.CrossFadeAlpha (1,0,true);
			LoginState.CrossFadeAlpha (0,1,true);
			
		} else {
			FBGraph.GetPlayerInfo ();
			FBGraph.GetFriends ();
			FBGraph.GetInvitableFriends ();
			
			FBGraph.GetScores ();
		}
		
	}
	
	public void RedrawUI ()
	{
		Debug.Log ("RedrawUI");
		LoginState.text = "Loading success";
		LoginState.CrossFadeAlpha (1,0,true);
		LoginState.CrossFadeAlpha (0,1,true);
		LoginButton.GetComponent<Button> ().interactable = true;
		backButton.interactable = true;
		LoginButton.SetActive (false);

		// A negative HighScore leaves the score text as it was.
		if (GameStateManager.HighScore >= 0) {
			ScoreText.text = "Score: " + GameStateManager.HighScore.ToString ();
		}
		
		// The profile picture and greeting appear only when both the texture and a non-empty name
		// are cached.
		if (GameStateManager.UserTexture != null && !String.IsNullOrEmpty(GameStateManager.Username)) {
			Profile.enabled = true;
			Profile.texture = GameStateManager.UserTexture;
			WelcomeText.text = "Welcome " + GameStateManager.Username + "!";
		}
		
		List<object> scores = GameStateManager.Scores;
		if(GameStateManager.ScoresReady && scores.Count > 0){
			// GetComponentsInChildren also returns the panel's own transform. IsChildOf is true
			// only for the panel itself, so only its descendants are destroyed.
			Transform[] list = LeaderboardPanel.GetComponentsInChildren<Transform>();
			foreach(var child in list){
				if(LeaderboardPanel.transform.IsChildOf(child.transform)==false){
					Destroy(child.gameObject);
				}
			}
			
			for(int i=0;i<scores.Count;i++) {
				GameObject newEntry = Instantiate(LeaderboardItemPrefab);
				ScoreElements entryScript = newEntry.GetComponent<ScoreElements>();
				// Ranks are 1-based: scores[0] is shown as rank 1.
				entryScript.Setup(i + 1, scores[i]);
				// Passing false for worldPositionStays keeps the prefab's local layout inside the
				// panel.
				entryScript.transform.SetParent(LeaderboardPanel.transform,false);
			}
			// A normalized position of 1 scrolls the list to its top.
			LeaderboardScrollRect.verticalNormalizedPosition = 1;
		}
	}

	public void backClick(){
		SceneManager.LoadScene ("GameOverScene");
	}
}
