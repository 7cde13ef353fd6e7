/*
 * Tests of the game-over screen, run through the Play harness. A Play starts from a scene name, an
 * optional save string and an optional graph text, runs scripted steps such as waits, holds and
 * clicks, and exposes the screen and the log as text. Each test asserts on lines of that text:
 * shown texts, buttons, ad states and the scene header that a step's output starts with.
 * SignedInAtGameOver starts in ScoreScene and clicks LoginButton and then BackButton, with short
 * waits between the steps; the leaderboard and share tests start from the play it returns.
 */
using System.Linq;
using Xunit;

public class GameOverTests
{
    static Play SignedInAtGameOver(string graph = MenuTests.Graph, string save = null)
    {
        var play = new Play("ScoreScene", save, graph);
        play.Do("wait 0.1", "click LoginButton", "wait 0.1", "click BackButton", "wait 0.1");
        return play;
    }

    [Fact]
    public void Game_over_shows_the_scores_the_screenshot_a_banner_and_the_way_on()
    {
        var play = new Play("MainScene", "tutorialCompelete=yes;Best=7");
        play.Do("wait 1");
        play.Jump();
        play.Jump(extra: 6, wait: 3.5f);
        // After two jumps the current score reads 2, while the Best of 7 from the save string is
        // still shown.
        play.AssertShows("text CurrentScore: 2", "text BestScore: 7", "image Background: view of CapCamera", "ad banner shown",
            "button RetryButton \"Retry\"", "button ShopButton \"Shop\"", "button RankingButton \"Ranking\"");
        // Retry must go back to MainScene and take the banner down, so the screen after it no
        // longer lists one.
        Assert.StartsWith("== MainScene ==", play.Do("click RetryButton"));
        Assert.DoesNotContain("ad banner shown", play.Screen);
        // Fresh plays that start in GameOverScene check where the other two buttons lead.
        Assert.StartsWith("== ShopScene ==", new Play("GameOverScene").Do("click ShopButton"));
        Assert.StartsWith("== ScoreScene ==", new Play("GameOverScene").Do("click RankingButton"));
    }

    [Fact]
    public void No_banner_once_no_ads_was_bought()
    {
        var play = new Play("GameOverScene", "noads=yes");
        play.Do("wait 0.1");
        Assert.DoesNotContain("ad banner shown", play.Screen);
    }

    [Fact]
    public void An_interstitial_is_shown_from_the_third_game_over()
    {
        var play = new Play("MainScene", "tutorialCompelete=yes");
        for (int gameOver = 1; gameOver <= 3; gameOver++)
        {
            // This is checked before each round, so rounds one and two must show no interstitial;
            // after the third, exactly one has been shown.
            Assert.DoesNotContain("ad interstitials shown", play.Screen);
            play.Do("wait 1", "hold 0.12", "wait 3.5", "wait 0.1");
            Assert.StartsWith("== GameOverScene ==", play.Screen);
            if (gameOver < 3) play.Do("click RetryButton");
        }
        play.AssertShows("ad interstitials shown: 1");
    }

    [Theory]
    [InlineData(60, "1 2 3")]
    [InlineData(20, "2 3 4")]
    [InlineData(1, "3 4 5")]
    public void The_leaderboard_shows_three_rows_around_the_player(int myScore, string ranks)
    {
        // The player's score of 12 becomes myScore, and one more entry gets a score of 3; with 60
        // the rows shown are ranks 1 to 3, and with 1 they are ranks 3 to 5.
        var graph = MenuTests.Graph.Replace("\"score\": 12", "\"score\": " + myScore).Replace("Di Ek\"", "Di Ek\", \"score\": 3");
        var play = SignedInAtGameOver(graph);
        // A rank is the first word after ": " on each line that starts with "text Rank#".
        var shown = play.Screen.Split('\n').Where(l => l.StartsWith("text Rank#")).Select(l => l.Split(": ")[1].Split(' ')[0]);
        Assert.Equal(ranks, string.Join(" ", shown));
        Assert.Contains("picture of Ann Lee", play.Screen);
    }

    [Fact]
    public void Share_sends_the_screenshot_when_signed_in()
    {
        var play = SignedInAtGameOver();
        play.Do("click ShareButton");
        play.AssertShows("text ShareState: Sharing...");
        play.Do("wait 0.1");
        play.AssertShows("text ShareState: Share Success");
        Assert.Contains("FB graph POST /me/photos -> {\"id\":\"photo1\"}", play.Log);
    }

    [Fact]
    public void Share_tells_when_not_signed_in_or_when_the_upload_fails()
    {
        // A share from a fresh GameOverScene, with no sign-in, reports Not Logged In straight
        // away.
        Assert.Contains("text ShareState: Not Logged In", new Play("GameOverScene").Do("click ShareButton"));
        var play = SignedInAtGameOver();
        play.Set("Facebook.Unity.Graph", "Offline", true);
        play.Do("click ShareButton", "wait 0.1");
        play.AssertShows("text ShareState: Share Failed");
    }
}
