using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// What the social graph told this run: the leaderboard, pictures and the player's own details.
/// </summary>
public static class GameStateManager
{
    public static List<object> Scores = new List<object>();
    public static bool ScoresReady;
    public static Dictionary<string, Texture> FriendImages = new Dictionary<string, Texture>();
    // The player's posted score; below 0 until the leaderboard has been loaded.
    public static int HighScore = -1;
    public static Texture UserTexture;
    public static string Username;
    // The answer to the last score post.
    public static IGraphResult igraphResult;
}
