/*
 * Holds settings and state shared across scenes through a single lazily created instance.
 * CameraController reads replaceCamera each LateUpdate, and IAPManager reads currentScene when the
 * store finishes initializing.
 */
using UnityEngine;

public class Macros  {
	// 单例
	private static Macros _instance = null;
	public int score;
	public Texture2D screenShot;
	public int gameOverTimes = 0;
	public bool shareSuccess = false;
	public bool continuer = false;
	public string currentScene = string.Empty;
	public Vector3 cameraOffset;
	public int nextTag;
	public Vector3 lastCubePos;
	public Vector3 lastQuadPos;
	public string playMode;
	public bool debug;

	/// <summary>
	/// While true, CameraController keeps following the player.
	/// </summary>
	public bool replaceCamera = true;

	public bool needTurorial = true;
	public string android_app_id = "ca-app-pub-0000000000000000~0000000000";
	public string ios_app_id = string.Empty;

	public string android_unity_interstitial = string.Empty;
	public string ios_unity_interstitial = string.Empty;

	public string android_admob_intersitiial = "ca-app-pub-0000000000000000/0000000000";
	public string android_admob_banner = "ca-app-pub-0000000000000000/0000000000";
	public string ios_admob_interstitial = "";
	public string ios_admob_banner = "";
	public string android_admob_reward = "ca-app-pub-0000000000000000/0000000000";
	public string ios_admob_reward = "";

	public string android_fb_app_id = "YOUR_FB_APP_ID";
	public string android_fb_interstitial = "YOUR_FB_APP_ID_INTERSTITIAL_PLACEMENT";
	public string android_fb_reward = "YOUR_FB_APP_ID_REWARD_PLACEMENT";
	public string android_fb_banner = "YOUR_FB_APP_ID_BANNER_PLACEMENT";

    public int android_dap_banner = 0;
    public int android_dap_interstitial = 0;
    public int android_dap_reward = 0;
	public string adShowOrder = "201050";

	public string systemLanguage = string.Empty;

	/// <summary>
	/// Private, so GetInstance is the only way to get an instance.
	/// </summary>
	private Macros() {
		
	}

	// 获取instance
	public static Macros GetInstance() {
		// The first call creates the instance; later calls return the same object, so its fields
		// persist for the whole run.
		if (_instance == null) {
			_instance = new Macros();
		}
		return _instance;
	}

	public enum AdsType
	{
		REWARD, INTERSTITIAL
	}
}
