using Xunit;

public class MenuTests
{
    [Fact]
    public void Menu_opens_plays_the_attract_animation_and_the_back_key_quits()
    {
        var play = new Play("MenuScene", graph: "{\"me\": {\"id\": \"1\", \"name\": \"Ann Lee\"}, \"session\": true}");
        play.Do("wait 0.1");
        Assert.Contains("FB: app event fb_mobile_activate_app", play.Log);
        Assert.Contains("FB: logged out", play.Log);
        var start = play.Position("player");
        play.Do("wait 8");
        Assert.NotEqual(start, play.Position("player"));
        Assert.Contains("box nextCube", play.Screen);
        play.Do("back");
        play.AssertShows("popup Quit Game: Do you want to quit current game [Ok]");
        play.Do("popup Ok");
        Assert.True(play.Quit);
    }
}
