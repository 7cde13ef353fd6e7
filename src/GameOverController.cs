/*
 * Runs the game-over screen. On start it shows the current score from Macros and the best score
 * from PlayerPrefs, builds a leaderboard slice around the logged-in player, and asks SJAdManager
 * for banner, interstitial and rewarded ads. Ad readiness comes back through the string callbacks,
 * which either reveal a timed continue button or show an interstitial. A finished reward ad
 * reaches continerSuccess, which sets the shared Macros.continuer flag and reloads the scene for
 * the current play mode. Sharing grabs the screen at end of frame and passes a PNG form to
 * FBShare, and ShareUI reports the outcome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class GameOverController : MonoBehaviour {
	public Text bestScore;
	public Text currentScore;
	public Text shareState;
	public Image fingerImage;
	public Button continerButton;
	public Canvas canvas;
	int current;
	int best;
	public RawImage background;
	Texture2D tex;
	public GameObject LeaderboardPanel;
	public GameObject LeaderboardItemPrefab;
	public ScrollRect LeaderboardScrollRect;
	private string fromScene;
	/// <summary>
	/// Seconds shown on the continue button. The countdown decrements this field and nothing resets
	/// it.
	/// </summary>
	private int time = 5;
	private string playMode;
	const string TAG = "CALL WITH JAVA"; 

	void Awake () {
		// Awake runs before Start, so the background shows the screenshot already stored in Macros
		// before any other setup happens.
		background.texture = Macros.GetInstance().screenShot;
	}
	// Use this for initialization
	void Start ()
	{
		// fromScene stays null unless the player came from one of these two scenes. Null still
		// differs from "ShopScene", so the reward check below runs in that case.
		if (Macros.GetInstance ().currentScene == "ScoreScene") {
			fromScene = "ScoreScene";
		} else if (Macros.GetInstance ().currentScene == "ShopScene") {
			fromScene = "ShopScene";
		}
		// rewardSuccess checks for this value before it acts on a reward.
		Macros.GetInstance().currentScene = "GameOverScene";
		current = Macros.GetInstance ().score;
		currentScore.text = current.ToString ();
		best = PlayerPrefs.GetInt ("Best");
		bestScore.text = best.ToString ();
		shareState.text = string.Empty;
		continerButton.gameObject.SetActive (false);
		FriendUI ();

		if (!PlayerPrefs.HasKey ("noads"))
		{
			// Without braces, this condition covers only the interstitial check. The banner is
			// shown whenever "noads" is absent.
			if(Macros.GetInstance ().gameOverTimes >= 3)
			SJAdManager.Instance.isInterstitialReady();
			SJAdManager.Instance.showBanner ();
		}

		if (fromScene != "ShopScene") {
			SJAdManager.Instance.isRewardReady("continue");
		} else {
			continerButton.gameObject.SetActive (false);
			continerButton.GetComponentInChildren<Text> ().gameObject.SetActive (false);
		}
	}

	void OnDestroy()
	{
		Debug.Log ("OnDestroy");
		// Removes the banner that Start may have shown.
		SJAdManager.Instance.destroyBanner ();
	}

	public void updateContinueButton(bool tag)
	{
		if (tag) {
			continerButton.gameObject.SetActive (true);
			continerButton.GetComponentInChildren<Text> ().gameObject.SetActive (true);
			StartCoroutine (continerSecondsCounter ());
		} else {
			continerButton.gameObject.SetActive (false);
			continerButton.GetComponentInChildren<Text> ().gameObject.SetActive (false);
		}
	}

	IEnumerator TakeScreenshot() {
		// Waiting for the end of the frame lets the frame finish rendering before ReadPixels
		// copies it.
		yield return new WaitForEndOfFrame();

		var width = Screen.width;
		var height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		byte[] screenshot = tex.EncodeToPNG();
		// The PNG bytes are already encoded, so the texture can be destroyed here.
		Destroy (tex);
		shareState.text = "Sharing...";
		var wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
		FBShare.ShareScreenShot (wwwForm);

	}

	public void ShareUI()
	{
		Debug.Log ("ShareUI");
		if (Macros.GetInstance ().shareSuccess) {
			shareState.text = "Share Success";
		} else {
			shareState.text = "Share Failed";
		}
		// Sets the label fully opaque at once, then fades it to transparent over one second.
		shareState.CrossFadeAlpha(1, 0, true);
		shareState.CrossFadeAlpha(0, 1, true);
	}

	public void rankingClick()
	{
		Macros.GetInstance().needTurorial = false;
		SceneManager.LoadScene ("ScoreScene");
	}
	public void shareClick()
	{
		Debug.Log ("shareClick");
		if (FB.IsLoggedIn)
		{
			StartCoroutine(TakeScreenshot());
		}
		else
		{
			shareState.text = "Not Logged In";
			shareState.CrossFadeAlpha(1, 0, true);
			shareState.CrossFadeAlpha(0, 1, true);
		}
	}


	public void retryButtonClick()
	{
		// Clears the flag that continerSuccess and continuButtonClick set. If playMode matches
		// neither branch, no scene loads.
		Macros.GetInstance().continuer = false;
		if (Macros.GetInstance().playMode == "normal") {
			SceneManager.LoadScene ("MainScene");
		} else if (Macros.GetInstance().playMode == "challenge") {
			SceneManager.LoadScene ("ChallengeScene");
		}
	}

	public void continuButtonClick()
	{
		Macros.GetInstance ().continuer = true;
		SJAdManager.Instance.sendToRemote ("button_reward_conitue_click");
		// The scene changes later, in continerSuccess via rewardSuccess, and only if the ad
		// reports success.
		SJAdManager.Instance.showReward ("ad_reward_continue");
	}

	public void shopButtonClick()
	{
		SceneManager.LoadScene ("ShopScene");
	}

	public void continerSuccess()
	{
		Macros.GetInstance().continuer = true;
		continerButton.gameObject.SetActive (false);
		if (Macros.GetInstance().playMode == "normal") {
			SceneManager.LoadScene ("MainScene");
		} else if (Macros.GetInstance().playMode == "challenge") {
			SceneManager.LoadScene ("ChallengeScene");
		}
	}

	IEnumerator continerSecondsCounter()
	{
		// With time starting at 5, the label counts from 5s down to 0s, six ticks about a second
		// apart, and then the button hides.
		while (time >= 0) {
			Debug.Log (time);
			continerButton.GetComponentInChildren<Text> ().text = 
				LocalizationManager.GetInstance.GetValue ("Continue") + " " + time.ToString ()+"s";
			yield return new WaitForSeconds (1);
			time--;
		}
		continerButton.gameObject.SetActive (false);
		continerButton.GetComponentInChildren<Text> ().gameObject.SetActive (false);
	}

	public void FriendUI()
	{
		List<object> scores = GameStateManager.Scores;
		if (GameStateManager.ScoresReady && scores.Count > 0)
		{
			// The result includes the panel's own transform. IsChildOf is true for it, so only
			// descendant rows are destroyed.
			Transform[] LBTransform = LeaderboardPanel.GetComponentsInChildren<Transform>();
			foreach (Transform child in LBTransform)
			{
				//remove child from LBTransform
				if (!LeaderboardPanel.transform.IsChildOf(child))
				{
					Destroy(child.gameObject);
				}
			}
			for (int i = 0; i < scores.Count; i++)
			{
				Dictionary<string, object> item = (Dictionary<string, object>)scores[i];
				Dictionary<string, object> user = (Dictionary<string, object>)item["user"];
				string uid = (string)user["id"];
				if (string.Equals(uid, AccessToken.CurrentAccessToken.UserId))
				{
					int start;
					int end;
					// This picks a three-row window around the player. With 5 scores: i=0 gives
					// rows 0..2, i=4 gives 2..4, and i=2 gives 1..3. With 2 scores and i=1,
					// excluding the last-row branch avoids start = -1, so the window becomes 0..2.
					if (i == 0)
					{
						start = i;
						end = i + 2;
					}
					else if (i == scores.Count - 1 && scores.Count != 2)
					{
						start = i - 2;
						end = i;
					}
					else
					{
						start = i - 1;
						end = i + 1;
					}

					for (; start <= end; start++)
					{
						Debug.Log("++++++ " + start);
						GameObject itemTemplateClone = Instantiate(LeaderboardItemPrefab);
						GameOverScoreElements itemTemplateScript = itemTemplateClone.GetComponent<GameOverScoreElements>();
						// The clone is created before this check, so a clone for an out-of-range
						// index is destroyed.
						if (start < scores.Count) {
							// Setup receives a 1-based rank.
							itemTemplateScript.Setup(start + 1, scores[start]);
							itemTemplateScript.transform.SetParent(LeaderboardPanel.transform, false);
						} else {
							Destroy(itemTemplateClone);
						}

					}
					// The window is built only once, for the first entry that matches the player.
					break;
				}
			}

			LeaderboardScrollRect.horizontalNormalizedPosition = 1;
		}
	}

	public void rewardContinueCalledBack(string isReady)
	{
		Debug.Log (TAG + "rewardContinueCalledBack");
		// Readiness arrives as a string, and only "true" or "True" counts as ready.
		if (isReady == "true" || isReady == "True") {
			updateContinueButton (true);
		}
	}

	public void InterstitialCalledBack(string isReady)
	{
		Debug.Log (TAG + "InterstitialCalledBack");
		if (isReady == "true" || isReady == "True") {
			SJAdManager.Instance.showInterstitial ();
			// Resets the counter that Start compares against 3 before it asks for an interstitial.
			Macros.GetInstance ().gameOverTimes = 0;
		}
	}

	public void rewardSuccess()
	{
		Debug.Log (TAG + "rewardSuccess");
		if (Macros.GetInstance ().currentScene == "GameOverScene") {
			continerSuccess ();
		}
	}

	public void rewardFail(){

	}
}
