/*
 * Drives the menu scene through Play sessions and checks what it logs at start-up, the attract
 * animation, the quit popup, the tutorial language, where each button leads, and the login flow
 * against a social graph. The login tests cover success, a failed fetch and a cancelled sign-in,
 * and they read both the screen and the game log that Play writes into the test's own folder.
 */
using Xunit;

public class MenuTests
{
    /// <summary>
    /// A shared social graph that RunTests and ScoreTests also use. The player has 12, and the
    /// friends have 30, 5 and 50, while the friend with id 4 has no score. Sorted by score, that
    /// gives Ed, Bo, Ann, Cy.
    /// </summary>
    internal const string Graph = "{\"me\": {\"id\": \"1\", \"name\": \"Ann Lee\", \"score\": 12}, \"friends\": ["
        + "{\"id\": \"2\", \"name\": \"Bo Chan\", \"score\": 30}, {\"id\": \"3\", \"name\": \"Cy Dee\", \"score\": 5},"
        + "{\"id\": \"4\", \"name\": \"Di Ek\"}, {\"id\": \"5\", \"name\": \"Ed Fu\", \"score\": 50}]}";

    [Fact]
    public void Menu_opens_plays_the_attract_animation_and_the_back_key_quits()
    {
        // A graph with "session": true starts with a signed-in session, and the log must show it
        // being logged out.
        var play = new Play("MenuScene", graph: "{\"me\": {\"id\": \"1\", \"name\": \"Ann Lee\"}, \"session\": true}");
        play.Do("wait 0.1");
        Assert.Contains("FB: app event fb_mobile_activate_app", play.Log);
        Assert.Contains("FB: logged out", play.Log);
        var start = play.Position("player");
        // Eight seconds with no input must still move the player, which is how the attract
        // animation is detected.
        play.Do("wait 8");
        Assert.NotEqual(start, play.Position("player"));
        Assert.Contains("box nextCube", play.Screen);
        // The back key raises the quit popup, and confirming it sets Play.Quit.
        play.Do("back");
        play.AssertShows("popup Quit Game: Do you want to quit current game [Ok]");
        play.Do("popup Ok");
        Assert.True(play.Quit);
    }

    [Theory]
    [InlineData("Arabic", "text Tutorial: اضغط مطولاً على الشاشة للشحن، ثم ارفع إصبعك للقفز إلى الصندوق التالي")]
    [InlineData("German", "text Tutorial: Hold the screen to charge, release to jump to the next box")]
    public void The_menu_chooses_Arabic_for_an_Arabic_system_and_English_otherwise(string language, string tutorialText)
    {
        // The tutorial text is read from the tutorial scene that Play opens, so it shows which
        // language the menu chose for the given system language.
        var play = new Play("MenuScene", language: language);
        play.Do("click PlayButton");
        play.AssertShows(tutorialText);
    }

    [Fact]
    public void Play_goes_to_the_tutorial_until_it_is_complete_then_to_the_main_scene_and_Shop_to_the_shop()
    {
        Assert.StartsWith("== TutorialScene ==", new Play("MenuScene").Do("click PlayButton"));
        // Play turns "tutorialCompelete=yes" into a tab-separated save line, and with it Play
        // skips the tutorial. The key is spelled as Saved checks it elsewhere.
        Assert.StartsWith("== MainScene ==", new Play("MenuScene", save: "tutorialCompelete=yes").Do("click PlayButton"));
        Assert.StartsWith("== ShopScene ==", new Play("MenuScene").Do("click ShopButton"));
        // Shop and then Back must come back to a menu that still offers Login.
        Assert.Contains("button LoginButton \"Login\"", new Play("MenuScene").Do("wait 0.1", "click ShopButton", "click BackButton"));
    }

    [Fact]
    public void Login_disables_the_buttons_while_loading_then_loads_the_player_and_hides_itself()
    {
        // These are positional arguments: the save, then the graph.
        var play = new Play("MenuScene", "tutorialCompelete=yes", Graph);
        play.Do("click LoginButton");
        // While the login is loading, all three buttons are disabled and the loading text shows.
        play.AssertShows("text LoadingText: Loading...", "button PlayButton \"Play\" (disabled)", "button ShopButton \"Shop\" (disabled)",
            "button LoginButton \"Login\" (disabled)");
        play.Do("wait 0.1");
        play.AssertShows("text LoadingState: Loading Success", "button PlayButton \"Play\"", "button ShopButton \"Shop\"");
        Assert.DoesNotContain("LoginButton", play.Screen);
        // The invitable-friends request answers with only the friend who has no score.
        Assert.Contains("FB graph GET /me/invitable_friends -> {\"data\":[{\"id\":\"4\",\"name\":\"Di Ek\"}]}", play.Log);
        // After one short run, the ranking opened from the next screen puts Ed, with 50, first.
        play.Do("click PlayButton", "wait 1", "hold 0.12", "wait 3.5", "click RankingButton");
        play.AssertShows("text Name#1: Ed");
    }

    [Theory]
    [InlineData("Offline", "text LoadingState: Loading Fail")]
    [InlineData("CancelSignIn", "button ShopButton \"Shop\"")]
    public void A_failed_fetch_or_a_cancelled_login_gives_every_button_back_and_Login_retries(string setting, string shown)
    {
        var play = new Play("MenuScene", graph: Graph);
        play.Set("Facebook.Unity.Graph", setting, true);
        play.Do("click LoginButton", "wait 0.1");
        play.AssertShows(shown, "button PlayButton \"Play\"", "button ShopButton \"Shop\"", "button LoginButton \"Login\"");
        Assert.DoesNotContain("LoadingText", play.Screen);
        // Turning the setting back off makes the second Login click succeed, which shows that a
        // failure leaves Login able to retry.
        play.Set("Facebook.Unity.Graph", setting, false);
        play.Do("click LoginButton", "wait 0.1");
        play.AssertShows("text LoadingState: Loading Success", "button ShopButton \"Shop\"");
    }
}
