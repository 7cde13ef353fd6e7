using System;
using System.Collections.Generic;

public static class GraphUtil
{
    /// <summary>
    /// The "score" of a leaderboard entry, which the graph sends as a JSON number.
    /// </summary>
    public static int GetScoreFromEntry(object entry)
    {
        return Convert.ToInt32(((Dictionary<string, object>)entry)["score"]);
    }
}
