/*
 * Walks the tutorial scene: two set landings, 8 and then 15 units ahead, lead through the texts
 * and a countdown to the main scene. The tests also cover the catch-up picture for a signed-in
 * player, a miss that reloads the tutorial, and Skip. The tutorialCompelete flag is saved only
 * when the tutorial hands over to MainScene.
 */
using Xunit;

public class TutorialTests
{
    [Fact]
    public void Two_landings_lead_through_the_texts_and_a_countdown_to_the_main_scene()
    {
        var play = new Play("TutorialScene");
        play.Do("wait 1");
        play.AssertShows("text Tutorial: Hold the screen to charge, release to jump to the next box");
        // The first gap is 8 units along z.
        Assert.Equal(8, play.Position("nextCube").z - play.Position("currentCube").z);
        play.Jump();
        play.AssertShows("text Tutorial: Nice landing! The next box is farther, hold longer");
        Assert.Equal(15, play.Position("nextCube").z - play.Position("currentCube").z);
        // The longer wait of 1.2 s lets the second landing show "Well done!".
        play.Jump(wait: 1.2f);
        play.AssertShows("text Tutorial: Well done!");
        play.Do("wait 0.5");
        play.AssertShows("text Tutorial: Get ready");
        foreach (var count in new[] { "3", "2", "1" })
        {
            play.Do("wait 1");
            play.AssertShows("text Tutorial: " + count);
        }
        // The flag is still unsaved at the last count and is written only with the move to
        // MainScene.
        Assert.Null(play.Saved("tutorialCompelete"));
        play.Do("wait 1");
        Assert.StartsWith("== MainScene ==", play.Screen);
        Assert.Equal("yes", play.Saved("tutorialCompelete"));
    }

    [Fact]
    public void A_landing_past_a_friends_score_shows_their_picture_never_the_players_own()
    {
        var play = new Play("MenuScene", graph: RunTests.OwnAboveFriend);
        // Signing in from the menu before Play carries the graph into the tutorial, where the
        // first landing passes Bo.
        play.Do("click LoginButton", "wait 0.1", "click PlayButton", "wait 1");
        play.Jump();
        play.AssertShows("text CatchUp: pass", "image FriendPicture: picture of Bo Chan");
    }

    [Fact]
    public void A_miss_shows_the_retry_text_and_reloads_the_tutorial()
    {
        var play = new Play("TutorialScene");
        play.Do("wait 1");
        // Six extra units overshoot the first box, and after two seconds the tutorial is back at
        // its first text.
        play.Jump(extra: 6, wait: 1.5f);
        play.AssertShows("text Tutorial: You fell. Try again!");
        play.Do("wait 2");
        play.AssertShows("text Tutorial: Hold the screen to charge, release to jump to the next box");
        Assert.Null(play.Saved("tutorialCompelete"));
    }

    [Fact]
    public void Skip_goes_to_the_main_scene()
    {
        Assert.StartsWith("== MainScene ==", new Play("TutorialScene").Do("click SkipButton"));
    }
}
