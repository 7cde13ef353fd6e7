/*
 * Checks the leaderboard scene against the shared graph: the login prompt, the ranked rows with
 * names cut to the first word, the player's profile and score, posting a score, logging out a
 * leftover session, the welcome when no one has a score, and the player's own row when a saved
 * best is present.
 */
using Xunit;

public class ScoreTests
{
    [Fact]
    public void Leaderboard_asks_for_login_then_shows_the_ranks_the_player_and_posts_a_score()
    {
        var play = new Play("ScoreScene", graph: MenuTests.Graph);
        play.Do("wait 0.1");
        play.AssertShows("text LoginState: Please Login to look up", "button LoginButton \"Login\"");
        play.Do("click LoginButton", "wait 0.1");
        // The rows sort by score from high to low: Ed 50, Bo 30, Ann 12, Cy 5. The top three rank
        // numbers are coloured, and the fourth is not.
        play.AssertShows("text ScoreText: Score: 12", "text WelcomeText: Welcome Ann!",
            "text Rank#1: 1 (coloured)", "text Name#1: Ed", "text RowScore#1: 50",
            "text Rank#2: 2 (coloured)", "text Name#2: Bo", "text RowScore#2: 30",
            "text Rank#3: 3 (coloured)", "text Name#3: Ann", "text RowScore#3: 12",
            "text Rank#4: 4", "text Name#4: Cy", "text RowScore#4: 5", "image Profile#1: picture of Ann Lee");
        Assert.DoesNotContain("LoginButton", play.Screen);
        play.Do("click PostScoreButton", "wait 0.1");
        Assert.Contains("FB graph POST /me/scores -> {\"success\":true}", play.Log);
        Assert.StartsWith("== GameOverScene ==", play.Do("click BackButton"));
    }

    [Fact]
    public void A_leftover_session_is_logged_out_and_Login_is_offered()
    {
        var play = new Play("ScoreScene", graph: "{\"me\": {\"id\": \"1\", \"name\": \"Ann Lee\"}, \"session\": true}");
        play.Do("wait 0.1");
        Assert.Contains("FB: logged out", play.Log);
        play.AssertShows("text LoginState: Please Login to look up", "button LoginButton \"Login\"");
    }

    [Fact]
    public void The_welcome_shows_when_nobody_has_a_score_yet()
    {
        // In this graph nobody has a score, yet the welcome and profile picture still show.
        var play = new Play("ScoreScene", graph: "{\"me\": {\"id\": \"1\", \"name\": \"Ann Lee\"}, \"friends\": [{\"id\": \"2\", \"name\": \"Bo Chan\"}]}");
        play.Do("wait 0.1", "click LoginButton", "wait 0.1");
        play.AssertShows("text WelcomeText: Welcome Ann!", "image Profile: picture of Ann Lee");
    }

    /// <summary>
    /// With a saved Best of 40 the row shows 40, and with 5 it shows the posted 12. In both cases
    /// Ann's row stays third.
    /// </summary>
    [Theory]
    [InlineData(40, "40")]
    [InlineData(5, "12")]
    public void The_players_own_row_shows_the_higher_of_the_saved_best_and_the_posted_score(int best, string shown)
    {
        var play = new Play("ScoreScene", "Best=" + best, MenuTests.Graph);
        play.Do("wait 0.1", "click LoginButton", "wait 0.1");
        play.AssertShows("text Name#3: Ann", "text RowScore#3: " + shown);
    }
}
