using System.Collections.Generic;
using Facebook.Unity;
using MiniJSON;
using UnityEngine;

public static class FBGraph
{
    // Friends who don't play yet, kept for inviting.
    static List<object> invitableFriends = new List<object>();

    /// <summary>
    /// Stores the player's first name and picture, then tells the menu or redraws the score screen,
    /// whichever is open.
    /// </summary>
    public static void GetPlayerInfo()
    {
        FB.API("/me?fields=id,first_name", HttpMethod.GET, result =>
        {
            if (result.Error != null)
            {
                TellMenu(false);
                return;
            }
            var me = (Dictionary<string, object>)Json.Deserialize(result.RawResult);
            GameStateManager.Username = (string)me["first_name"];
            FB.API("/me/picture", HttpMethod.GET, picture =>
            {
                if (picture.Error == null)
                    GameStateManager.UserTexture = picture.Texture;
                TellMenu(picture.Error == null);
                RedrawScores();
            });
        });
    }

    static void TellMenu(bool success)
    {
        GameObject menu = GameObject.Find("StartController");
        if (!menu)
            return;
        if (success)
            menu.GetComponent<StartController>().OnLoadingCompleteSuccess();
        else
            menu.GetComponent<StartController>().OnLoadingCompleteFail();
    }

    /// <summary>
    /// Keeps each friend's picture in GameStateManager.FriendImages.
    /// </summary>
    public static void GetFriends()
    {
        FB.API("/me/friends", HttpMethod.GET, result =>
        {
            if (result.Error != null)
                return;
            foreach (var friend in Data(result))
                GetPicture((string)((Dictionary<string, object>)friend)["id"], null);
        });
    }

    public static void GetInvitableFriends()
    {
        FB.API("/me/invitable_friends", HttpMethod.GET, result =>
        {
            if (result.Error == null)
                invitableFriends = Data(result);
        });
    }

    /// <summary>
    /// Fills the leaderboard, the player's posted score and the pictures, then redraws the score
    /// screen when it is open.
    /// </summary>
    public static void GetScores()
    {
        FB.API("/app/scores?fields=score,user", HttpMethod.GET, result =>
        {
            if (result.Error != null)
                return;
            GameStateManager.Scores = Data(result);
            GameStateManager.ScoresReady = true;
            int waiting = GameStateManager.Scores.Count;
            foreach (var entry in GameStateManager.Scores)
            {
                var user = (Dictionary<string, object>)((Dictionary<string, object>)entry)["user"];
                if ((string)user["id"] == AccessToken.CurrentAccessToken.UserId)
                    GameStateManager.HighScore = GraphUtil.GetScoreFromEntry(entry);
                GetPicture((string)user["id"], () =>
                {
                    if (--waiting == 0)
                        RedrawScores();
                });
            }
            if (waiting == 0)
                RedrawScores();
        });
    }

    static void RedrawScores()
    {
        GameObject scoreScreen = GameObject.Find("ScoreController");
        if (scoreScreen)
            scoreScreen.GetComponent<ScoreController>().RedrawUI();
    }

    static void GetPicture(string userId, System.Action done)
    {
        FB.API("/" + userId + "/picture", HttpMethod.GET, picture =>
        {
            if (picture.Error == null)
                GameStateManager.FriendImages[userId] = picture.Texture;
            if (done != null)
                done();
        });
    }

    static List<object> Data(IGraphResult result)
    {
        return (List<object>)((Dictionary<string, object>)Json.Deserialize(result.RawResult))["data"];
    }
}
