using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public static class FBShare
{
    /// <summary>
    /// Posts the score, keeps the answer in GameStateManager.igraphResult, then calls back.
    /// </summary>
    public static void PostScore(int score, Action callback)
    {
        var form = new Dictionary<string, string> { { "score", score.ToString() } };
        FB.API("/me/scores", HttpMethod.POST, result =>
        {
            GameStateManager.igraphResult = result;
            if (callback != null)
                callback();
        }, form);
    }

    /// <summary>
    /// Uploads the form's image and tells the game over screen how it went.
    /// </summary>
    public static void ShareScreenShot(WWWForm form)
    {
        FB.API("/me/photos", HttpMethod.POST, result =>
        {
            Macros.GetInstance().shareSuccess = result.Error == null;
            GameObject goController = GameObject.Find("goController");
            if (goController)
                goController.GetComponent<GameOverController>().ShareUI();
        }, form);
    }
}
