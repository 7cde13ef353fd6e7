/*
 * Fills one game-over leaderboard row from a score entry dictionary: the rank number, the first
 * word of the user's name, the score, and the profile texture if one is cached. For the logged-in
 * player's own row, the rank is tinted and the score shown is the larger of the saved "Best" value
 * and the entry's score.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOverScoreElements : MonoBehaviour {
    public RawImage Profile;
    public Text Rank;
    public Text Name;
    public Text Score;

    public void Setup(int rank, object entryObj) {
        var entry = (Dictionary<string, object>)entryObj;
        var user = (Dictionary<string, object>)entry["user"];
        var userId = (string)user["id"];

        Rank.text = rank.ToString();
        // Only the text before the first space is kept, so "Ann Lee" shows "Ann"; a name with no
        // space is shown whole.
        Name.text = ((string)user["name"]).Split(' ')[0];
        if(string.Equals(userId, AccessToken.CurrentAccessToken.UserId))
        {
            Rank.color = new Color(1f, 0.39f, 0.28f, 1f);
            // A tie shows the entry's score, which is the same number.
            if (PlayerPrefs.GetInt("Best") > GraphUtil.GetScoreFromEntry(entry))
            {
                Score.text = PlayerPrefs.GetInt("Best").ToString();
            }
            else
            {
                Score.text = GraphUtil.GetScoreFromEntry(entry).ToString();
            }
        }
        else
        { Score.text = GraphUtil.GetScoreFromEntry(entry).ToString(); }
        Texture imageTexture;
        if (GameStateManager.FriendImages.TryGetValue(userId, out imageTexture)) {
            Profile.texture = imageTexture;
        }
    }
}
