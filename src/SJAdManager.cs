/*
 * Bridges to an Android activity for ads. Awake registers this object as Instance and fetches the
 * static currentActivity object. Every other method uses that object, so Awake must run first. The
 * query and show methods log, then call the Java method of the same name, except sendToRemote,
 * which calls sendToRemoteAds. The callback methods take a string, treat only "true" or "True" as
 * ready, and act on the game-over or shop controller found by object name.
 */
using UnityEngine;

public class SJAdManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake with no duplicate check, so the last instance to wake becomes Instance.
    /// </summary>
    public static SJAdManager Instance {get;set;}

    private AndroidJavaClass jc;
    private AndroidJavaObject jo;

    /// <summary>
    /// Concatenated with no separator, so log lines read like "CALL WITH JAVAawake".
    /// </summary>
    string TAG = "CALL WITH JAVA";

    void Awake()
    {
        Debug.Log(TAG + "awake");
        Instance = this;

        jc = new AndroidJavaClass("net.au.jn.jumpjump.ui.UnityPlayerActivity");
        // AndroidJavaClass reaches Java only on an Android player.
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        Debug.Log(TAG + "initialize finish");
        
    }

    public bool isBannerReady()
    {
        Debug.Log(TAG + "isBannerReady");
        return jo.Call<bool>("isBannerReady");
      
    }
    public bool isInterstitialReady()
    {
        Debug.Log(TAG + "isInterstitialReady");
        return jo.Call<bool>("isInterstitialReady");
    }
    public bool isRewardReady(string type)
    {
        Debug.Log(TAG + "isRewardReady");
        return jo.Call<bool>("isRewardReady", type);
    }

    public void showInterstitial()
    {
        Debug.Log(TAG + "showInterstitial");
        jo.Call("showInterstitial");
    }

    public void showReward(string key)
    {
        Debug.Log(TAG + "showReward");
        jo.Call("showReward", key);
    }

    public void showBanner()
    {
        Debug.Log(TAG + "showBanner");
        jo.Call("showBanner");
    }

    public void destroyBanner()
    {
        Debug.Log(TAG + "destroyBanner");
        jo.Call("destroyBanner");
    }  
    public void sendToRemote(string key)
    {
        Debug.Log(TAG + "sendToRemote " + key);
        jo.Call("sendToRemoteAds",key);
    }    

    /// <summary>
    /// The action depends on Macros' current scene name. In any other scene, or when the named
    /// object is not found, nothing happens.
    /// </summary>
    public void rewardSuccess(){
        Debug.Log(TAG + "rewardSuccess");

        //for gameover controller
        if(Macros.GetInstance().currentScene == "GameOverScene"){
            GameObject goController = GameObject.Find("goController");
            if(goController){
                goController.GetComponent<GameOverController>().continerSuccess();
            }
        }
        else if(Macros.GetInstance().currentScene == "ShopScene"){
             GameObject shopController = GameObject.Find("ShopController");
            if(shopController){
                shopController.GetComponent<ShopController>().rewardCoin();
            }

        }
    }
    public void rewardFail(){
    }

    public void rewardAddCoinCalledBack(string isReady){
        Debug.Log(TAG + " rewardAddCoinCalledBack");

        GameObject shopController = GameObject.Find("ShopController");
        if(shopController){
            // Any other string, including "TRUE" or "false", leaves the button as it is; this
            // method never sets it to false.
            if(isReady =="true" || isReady == "True"){
                shopController.GetComponent<ShopController>().updateWatchVideoButton(true);
            }
        }
    }
    public void rewardContinueCalledBack(string isReady){
        Debug.Log(TAG + "rewardContinueCalledBack");
  
        GameObject goController = GameObject.Find("goController");
        if(goController){
            if(isReady =="true" || isReady == "True"){
                goController.GetComponent<GameOverController>().updateContinueButton(true);
            }
        }
    
    }

    public void InterstitialCalledBack(string isReady){
        Debug.Log(TAG + "InterstitialCalledBack");

        if(isReady =="true" || isReady == "True"){
            showInterstitial();
            // The game-over counter is reset only when an interstitial is actually shown.
            Macros.GetInstance().gameOverTimes = 0;
        }
    
    }
}
