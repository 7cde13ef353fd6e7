/*
 * Runs the shop scene: builds one row per item prefab, shows the coin balance stored in
 * PlayerPrefs under "currentCoin", grants coins for rewarded videos and handles in-app purchases
 * of coin packs and ad removal. Start records which scene opened the shop so that backClick can
 * return there. The video button starts disabled after SJAdManager is asked whether a reward is
 * ready, and rewardAddCoinCalledBack enables it when the answer is "true" or "True". rewardSuccess
 * adds 5 coins only while currentScene is "ShopScene". The IAP panel replaces the shop view, and
 * updateItems shows buy buttons and prices only once IAPManager has prices.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopController : MonoBehaviour {

	public GameObject[] items;
	public GameObject shopPanel;
	public GameObject shopItemPrefabs;
	public ScrollRect shopScrollRect;

	private string fromScene;

	public Text coinText;
	public Text rewardText;
	public Button watchVideo;
	public Button IAPButton;
	public GameObject IAPPanel;
	public GameObject ShopPanel;
	
	public Button buy200CoinsButton;
	public Button buy500CoinsButton;
	public Button buy1000CoinsButton;
	public Button buyNoAdsButton;

	public Text price200Coins;
	public Text price500Coins;
	public Text prices1000Coins;
	public Text pricesNoAdsCoins;
	// Use this for initialization



	void Start () {
		
		// fromScene is set only when the shop was opened from GameOverScene or MenuScene. Any
		// other value leaves it null, and backClick then loads nothing.
		if (Macros.GetInstance().currentScene == "GameOverScene")
			fromScene = "GameOverScene";
		else if (Macros.GetInstance().currentScene == "MenuScene")
			fromScene = "MenuScene";


		// This must come after the check above, because it overwrites the previous scene name that
		// the check reads.
		Macros.GetInstance().currentScene = "ShopScene";

		updateCoin ();
		ShopUI ();


		if (fromScene != "ScoreScene") {
			SJAdManager.Instance.isRewardReady("shop");
			// The button stays disabled until rewardAddCoinCalledBack reports a ready reward.
			watchVideo.interactable = false;
		} else {
			watchVideo.interactable = false;
		}
	}

	private string TAG = "CALL WITH JAVA";
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Each row receives its index and a fresh instance of items[i]. Rows are appended, so a second
	/// call adds duplicate rows.
	/// </summary>
	public void ShopUI(){
		Debug.Log ("length " + items.Length);
		for (int i=0;i < items.Length;i++) {
			
			GameObject newShopItem = Instantiate(shopItemPrefabs);
			ShopElements itemScript = newShopItem.GetComponent<ShopElements>();
			GameObject shopItemTem = Instantiate(items[i]);
			
			itemScript.Setup (i, shopItemTem);
			itemScript.transform.SetParent(shopPanel.transform,false);
			
		}

		// Zero scrolls the horizontal list to its left edge.
		shopScrollRect.horizontalNormalizedPosition = 0;
	}

	public void updateShopUI(){

		// Only counts and logs the existing rows; nothing is changed.
		ShopElements[] shopElements = shopPanel.GetComponentsInChildren<ShopElements>();
		Debug.Log ("length " + shopElements.Length);



	}

	public void updateCoin(){
		// If the key is missing, GetInt returns 0, so a new player sees 0 coins.
		coinText.text = PlayerPrefs.GetInt ("currentCoin").ToString();


	}
	public void backClick(){

		Debug.Log ("backCLick");
		if (fromScene == "GameOverScene")
			SceneManager.LoadScene ("GameOverScene");
		else if (fromScene == "MenuScene")
			SceneManager.LoadScene ("MenuScene");


	}

	public void watchVideoClick(){

		SJAdManager.Instance.sendToRemote ("button_reward_shop_click");



		SJAdManager.Instance.showReward ("ad_reward_shop");
		
	}

	/// <summary>
	/// Example: a balance of 120 becomes 125. The message snaps visible and fades over 1.5 s, the
	/// balance is saved, and the button is disabled again while readiness is re-queried for the
	/// next reward.
	/// </summary>
	public void rewardCoin(){
		int coin = PlayerPrefs.GetInt ("currentCoin");
		coin += 5;

		rewardText.text = "+5 Coins";
		rewardText.CrossFadeAlpha (1,0,true);
		rewardText.CrossFadeAlpha (0,1.5f,true);

		PlayerPrefs.SetInt ("currentCoin", coin);

		updateCoin ();
		if (fromScene != "ScoreScene") {
			SJAdManager.Instance.isRewardReady("shop");
			watchVideo.interactable = false;
		} else {
			watchVideo.interactable = false;
		}

	}

	public void updateWatchVideoButton(bool tag){

		if (tag) {

			watchVideo.interactable = true;
		} else {
			watchVideo.interactable =false;

		}

	}

	public void coinNotEnough(){
		rewardText.text = LocalizationManager.GetInstance.GetValue ("CoinsNotEnough");
		
		rewardText.CrossFadeAlpha (1,0,true);
		rewardText.CrossFadeAlpha (0,1.5f,true);
	}

	/// <summary>
	/// CloseButton reverses exactly these four visibility changes.
	/// </summary>
	public void IAPButtonClick(){
		IAPPanel.SetActive (true);
		watchVideo.gameObject.SetActive (false);
		IAPButton.gameObject.SetActive (false);
		ShopPanel.SetActive (false);
		updateItems ();
	}

	public void updateItems(){

		// Both checks must pass; otherwise all four buy buttons are hidden.
		if (IAPManager.Instance.IsInitialized () && IAPManager.Instance.PriceIsAvailable()) {
			buy200CoinsButton.gameObject.SetActive (true);
			buy500CoinsButton.gameObject.SetActive (true);
			buy1000CoinsButton.gameObject.SetActive (true);
			// The "noads" key is written by BuySuccess, so once ad removal is bought its button is
			// no longer offered.
			if (!PlayerPrefs.HasKey ("noads")) {
				buyNoAdsButton.gameObject.SetActive (true);
			} else {
				buyNoAdsButton.gameObject.SetActive (false);
			}
			// The product ids "200", "500", "1000" and "noads" must match those used by BuyItem
			// and by BuySuccess.
			price200Coins.text = IAPManager.Instance.GetItemPrice ("200");
			price500Coins.text = IAPManager.Instance.GetItemPrice ("500");
			prices1000Coins.text = IAPManager.Instance.GetItemPrice ("1000");
			pricesNoAdsCoins.text = IAPManager.Instance.GetItemPrice ("noads");
		} else {
			buy200CoinsButton.gameObject.SetActive (false);
			buy500CoinsButton.gameObject.SetActive (false);
			buy1000CoinsButton.gameObject.SetActive (false);
			buyNoAdsButton.gameObject.SetActive (false);
		}

	}

	public void Buy200Coins(){
		Debug.Log ("buy 200 coins");

		IAPManager.Instance.BuyItem ("200");
	}

	public void Buy500Coins(){
		Debug.Log ("buy 500 coins");
		IAPManager.Instance.BuyItem ("500");
	}

	public void Buy1000Coins(){
		Debug.Log ("buy 1000 coins");
		IAPManager.Instance.BuyItem ("1000");
	}

	public void BuyNoAds(){
		Debug.Log ("buy no ads");
		IAPManager.Instance.BuyItem ("noads");
	}

	/// <summary>
	/// Example: a balance of 50 plus item "200" is saved as 250. "noads" stores a flag and leaves
	/// coins unchanged. An unrecognised id changes nothing but still refreshes the coin text.
	/// </summary>
	public void BuySuccess(string item){
		int coin = PlayerPrefs.GetInt ("currentCoin");

		if (item == "200") {
			coin += 200;
			PlayerPrefs.SetInt ("currentCoin", coin);
		} else if (item == "500") {
			coin += 500;
			PlayerPrefs.SetInt ("currentCoin", coin);
		} else if (item == "1000") {
			coin += 1000;
			PlayerPrefs.SetInt ("currentCoin", coin);
		} else if (item == "noads") {
			PlayerPrefs.SetString ("noads", "yes");
		}


		updateCoin ();

		Debug.Log ("buy success");
	}
	public void BuyFailed()
	{
		Debug.Log ("buy fail");
	}


	public void CloseButton(){
		IAPPanel.SetActive (false);
		watchVideo.gameObject.SetActive (true);
		IAPButton.gameObject.SetActive (true);
		ShopPanel.SetActive (true);

	}

	public void rewardAddCoinCalledBack(string isReady)
	{
		Debug.Log(TAG + " rewardAddCoinCalledBack");

		// Only these two spellings count as ready; any other string leaves the button as it is.
		if(isReady == "true" || isReady == "True"){
			updateWatchVideoButton (true);
		}
	}

	public void rewardSuccess()
	{
		Debug.Log(TAG + "rewardSuccess");
		// Coins are granted only while the shop is the current scene.
		if (Macros.GetInstance ().currentScene == "ShopScene") {
			rewardCoin();
		}
	}

	public void rewardFail()
	{

	}
}
