/*
 * Fills one leaderboard row from a score entry the same way as the game-over row, with one
 * difference: the rank is tinted for the top three positions, not for the player's own row. The
 * player's row still shows the larger of the saved "Best" and the entry's score, and the profile
 * texture is set only when the image is already cached.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreElements : MonoBehaviour {
    public RawImage Profile;
    public Text Rank;
    public Text Name;
    public Text Score;
	// Use this for initialization
    public void Setup(int rank, object entryObj) {
        var entry = (Dictionary<string, object>)entryObj;
        var user = (Dictionary<string, object>)entry["user"];
        var userId = (string)user["id"];

        Rank.text = rank.ToString();
        // Ranks 1, 2 and 3 get the tint; rank 4 and below keep the color set on the Text.
        if(rank <= 3)
        {
            Rank.color = new Color(1f, 0.39f, 0.28f, 1f);
        }
        Name.text = ((string)user["name"]).Split(' ')[0];
        if(string.Equals(userId, AccessToken.CurrentAccessToken.UserId))
        {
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
