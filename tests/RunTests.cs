/*
 * Plays the main and challenge scenes through Play and checks a run from end to end: character
 * choice, squash on hold, scoring, box spacing and looks, falls, coins, bonus boxes, friend
 * catch-ups, the camera, weather effects, the continue offer and score posting. Play.Jump holds
 * for the Manhattan distance to the next box divided by 20, plus any extra, and then waits. So an
 * extra of 0 aims at the centre, and an extra of 6 overshoots into a fall.
 */
using System;
using System.Linq;
using Xunit;

public class RunTests
{
    /// <summary>
    /// This save line marks the tutorial as done, so MainScene opens the run directly.
    /// </summary>
    const string Played = "tutorialCompelete=yes";
    // The player's own entry ranks just above a friend's, so a first landing passes both.
    internal const string OwnAboveFriend = "{\"me\": {\"id\": \"1\", \"name\": \"Ann Lee\", \"score\": 1}, \"friends\": [{\"id\": \"2\", \"name\": \"Bo Chan\", \"score\": 0}]}";

    /// <summary>
    /// Opens the main scene with the given save and graph and waits one second, so the boxes and
    /// the player are on the screen before the first jump.
    /// </summary>
    static Play Started(string save = Played, string graph = null)
    {
        var play = new Play("MainScene", save, graph);
        play.Do("wait 1");
        return play;
    }

    [Fact]
    public void A_run_shows_the_character_squashes_on_hold_scores_landings_and_ends_on_a_miss()
    {
        // currentPlayer=3 in the save picks Character3.
        var play = Started(Played + ";currentPlayer=3");
        Assert.Contains("player Character3 at", play.Screen);
        // The top is read right after the hold and before the landing, while the current box is
        // still squashed below 2.9.
        play.Hold();
        Assert.True(play.Top("currentCube") < 2.9f, play.Screen);
        var landed = play.Position("nextCube");
        play.Do("wait 1");
        play.AssertShows("text Score: 2", "text ComboScore: +2");
        // The player stands exactly where the next box stood before the jump.
        Assert.Equal(landed, play.Position("player"));
        // Six extra units overshoot. One second later the scene is still MainScene, and 2.5 s
        // after that the game is over with Best saved as 2.
        play.Jump(extra: 6);
        Assert.StartsWith("== MainScene ==", play.Screen);
        play.Do("wait 2.5");
        Assert.StartsWith("== GameOverScene ==", play.Screen);
        Assert.Equal("2", play.Saved("Best"));
    }

    [Fact]
    public void A_centre_landing_adds_twice_the_combo_and_any_other_landing_adds_one_and_resets_it()
    {
        // Centre landings double the combo, giving +2 and then +4, so the score is 2 and then 6. A
        // landing 0.9 off-centre adds 1 and resets the combo to 1, making 7. The next centre
        // landing gives +2, making 9.
        var play = Started();
        play.Jump();
        play.AssertShows("text Score: 2", "text ComboScore: +2");
        play.Jump();
        play.AssertShows("text Score: 6", "text ComboScore: +4");
        play.Jump(extra: 0.9f);
        play.AssertShows("text Score: 7", "text ComboScore: +1");
        play.Jump();
        play.AssertShows("text Score: 9", "text ComboScore: +2");
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void New_boxes_stand_7_to_14_ahead_and_come_from_a_pool_that_grows_with_the_score(bool shopBoxesOwned)
    {
        // These are the keys 6cube through 16cube, eleven shop boxes in all.
        var owned = string.Join(";", Enumerable.Range(6, 11).Select(i => i + "cube=yes"));
        var play = Started(shopBoxesOwned ? Played + ";" + owned : Played);
        int shopBoxes = 0;
        while (play.Number("Score") <= 100)
        {
            var current = play.Position("currentCube");
            var next = play.Position("nextCube");
            // Only one axis differs between the boxes, so this is the gap, with z counted forward
            // and x counted backward. For example, a current box at (0, 0) and a next box at (0,
            // 10) give 10, and a next box at (-8, 0) gives 8.
            float ahead = next.z - current.z + current.x - next.x;
            Assert.True(ahead >= 7 && ahead <= 14 && (next.x == current.x || next.z == current.z), play.Screen);
            int score = play.Number("Score");
            var look = play.Look("nextCube");
            if (look.StartsWith("ShopBox")) shopBoxes++;
            else Assert.Contains(look, new[] { "Box1", "Box2", "BonusBox1", "Box4", "Box5", "BonusBox2", "Box7", "Box8", "BonusBox3" }
                .Take(score <= 50 ? 3 : 4));
            play.Jump(wait: 1.5f);
        }
        // Shop looks turn up in this run exactly when the shop boxes are owned.
        Assert.Equal(shopBoxesOwned, shopBoxes > 0);
    }

    [Theory]
    [InlineData(1.8f)]
    [InlineData(-2f)]
    [InlineData(-3.5f)]
    public void A_landing_off_the_edges_of_the_next_box_falls_and_ends_the_run(float offCentre)
    {
        var play = Started();
        // The three offsets land 1.8 past the centre, 2 short of it and 3.5 short of it, and each
        // one misses the box. After the further hold the run has not ended yet, and two seconds
        // later it has.
        play.Jump(extra: offCentre, wait: 1.5f);
        play.Do("hold 0.5");
        Assert.StartsWith("== MainScene ==", play.Screen);
        play.Do("wait 2");
        Assert.StartsWith("== GameOverScene ==", play.Screen);
    }

    [Fact]
    public void A_coin_on_the_next_box_is_picked_up_and_saved()
    {
        var play = Started();
        // Jumps at most ten times until a coin shows. It must stand at the next box's position.
        for (int i = 0; i < 10 && !play.Screen.Contains("coin at"); i++) play.Jump();
        Assert.Equal(play.Position("nextCube"), PositionOfCoin(play));
        play.Jump();
        play.AssertShows("text Coins: 1");
        Assert.Equal("1", play.Saved("currentCoin"));
        Assert.DoesNotContain("coin at", play.Screen);
    }

    static (float, float) PositionOfCoin(Play play)
    {
        var line = play.Screen.Split('\n').First(l => l.StartsWith("coin at"));
        // Substring(9) drops the nine-character "coin at (" prefix, and the closing bracket is
        // trimmed before the split.
        var parts = line.Substring(9).TrimEnd(')').Split(", ");
        return (float.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
    }

    [Fact]
    public void Resting_on_a_bonus_box_adds_20()
    {
        var play = Started();
        // "boxS" marks a bonus box, the form that Play's Position, Top and Look regexes also
        // accept. This loop jumps at most 20 times to reach one.
        for (int i = 0; i < 20 && !play.Screen.Contains("boxS nextCube"); i++) play.Jump();
        // The short 0.6 s wait reads the score on landing. One more second of rest on the bonus
        // box then adds 20 and shows +20.
        play.Jump(wait: 0.6f);
        int landed = play.Number("Score");
        play.Do("wait 1");
        play.AssertShows("text Score: " + (landed + 20), "text ComboScore: +20");
    }

    [Theory]
    [InlineData("MainScene")]
    [InlineData("ChallengeScene")]
    public void Passing_a_friends_score_shows_their_picture_and_pass(string scene)
    {
        // These are positional arguments: the played save, then a graph in which the player's own
        // entry is just above Bo.
        var play = new Play(scene, Played, OwnAboveFriend);
        play.Do("wait 1");
        // The first jump overshoots to end the run. From game over the test signs in on the
        // ranking screen, goes back and retries, so the new run is signed in.
        play.Jump(extra: 6, wait: 3.5f);
        play.Do("click RankingButton", "click LoginButton", "wait 0.1", "click BackButton", "click RetryButton", "wait 1");
        play.Jump();
        // The first landing passes both the player's own entry and Bo's, yet only Bo's picture
        // shows, and the catch-up text replaces the combo text.
        play.AssertShows("text CatchUp: pass", "image FriendPicture: picture of Bo Chan");
        Assert.DoesNotContain("ComboScore", play.Screen);
    }

    [Fact]
    public void The_camera_follows_the_player_to_the_new_box()
    {
        var play = Started();
        // The camera is tracked by the sum of its x and z, which moves by the same amount
        // whichever axis the next box lies on.
        float before = play.Object("Main Camera").transform.position.z + play.Object("Main Camera").transform.position.x;
        var start = play.Position("currentCube");
        play.Jump(wait: 2);
        var now = play.Position("currentCube");
        float after = play.Object("Main Camera").transform.position.z + play.Object("Main Camera").transform.position.x;
        // The precision of 0 makes the comparison round both sums to whole units.
        Assert.Equal(now.z - start.z + now.x - start.x, after - before, 0);
    }

    [Theory]
    [InlineData("MainScene")]
    [InlineData("ChallengeScene")]
    public void Rain_snow_and_flower_effects_play_and_stop_on_call(string scene)
    {
        var play = new Play(scene, Played);
        foreach (var effect in new[] { "Rain", "Snow", "Flower" })
        {
            // The effect is played and stopped by sending messages such as playRainEffect and
            // stopRainEffect to the Player object.
            play.Do("send Player play" + effect + "Effect");
            Assert.True(play.Object(effect).activeSelf);
            play.Do("send Player stop" + effect + "Effect");
            Assert.False(play.Object(effect).activeSelf);
        }
    }

    [Fact]
    public void Continue_counts_down_and_its_reward_resumes_the_run_with_the_same_score_and_boxes()
    {
        var play = Started();
        play.Jump();
        // These box lines are recorded after the first landing, so that the run resumed through
        // Continue can be compared against them.
        var boxes = play.Screen.Split('\n').Where(l => l.StartsWith("box")).ToList();
        play.Jump(extra: 6, wait: 3.5f);
        // The continue countdown starts at 5 s and drops by one each second.
        play.AssertShows("button ContinueButton \"Continue 5s\"");
        play.Do("wait 1");
        play.AssertShows("button ContinueButton \"Continue 4s\"");
        play.Do("click ContinueButton");
        Assert.StartsWith("== MainScene ==", play.Screen);
        play.Do("wait 1");
        play.AssertShows("text Score: 2");
        // The resumed run has the same box lines and score, and scoring then carries on from 2 to
        // 4.
        Assert.Equal(boxes, play.Screen.Split('\n').Where(l => l.StartsWith("box")).ToList());
        play.Jump();
        play.AssertShows("text Score: 4");
    }

    [Fact]
    public void Without_a_ready_ad_no_continue_is_offered_and_the_countdown_ends_it()
    {
        var notReady = Started();
        notReady.Set("AdsActivity", "Ready", false);
        notReady.Jump(extra: 6, wait: 3.5f);
        Assert.DoesNotContain("ContinueButton", notReady.Screen);

        var late = Started();
        late.Jump(extra: 6, wait: 3.5f);
        // Six seconds outlasts the 5 s countdown, after which the button is gone.
        late.Do("wait 6");
        Assert.DoesNotContain("ContinueButton", late.Screen);
    }

    [Fact]
    public void A_challenge_run_saves_the_best_on_a_fall_and_Retry_starts_another()
    {
        // The saved Best of 1 is lower than the run's score, so the fall overwrites it.
        var play = new Play("ChallengeScene", "Best=1");
        play.Do("wait 1");
        play.Jump();
        play.AssertShows("text Score: 2");
        // The challenge screen shows no coin counter.
        Assert.DoesNotContain("Coins", play.Screen);
        play.Jump(extra: 6, wait: 3.5f);
        Assert.StartsWith("== GameOverScene ==", play.Screen);
        Assert.Equal(play.Number("CurrentScore").ToString(), play.Saved("Best"));
        // With no graph there is no sign-in, so no score is posted.
        Assert.DoesNotContain("POST /me/scores", play.Log);
        play.Do("click RetryButton");
        Assert.StartsWith("== ChallengeScene ==", play.Screen);
    }

    [Theory]
    [InlineData("MainScene", "{\"success\":true}")]
    [InlineData("ChallengeScene", "{\"success\":true}")]
    [InlineData("MainScene", "offline")]
    [InlineData("ChallengeScene", "offline")]
    public void A_beaten_best_is_posted_when_signed_in_with_publish_permission_and_game_over_follows_its_answer(string scene, string answer)
    {
        var play = new Play(scene, graph: MenuTests.Graph);
        // A short first run, then a sign-in from the ranking screen and a Retry, start a signed-in
        // run whose score beats the graph's 12.
        play.Do("wait 1", "hold 0.12", "wait 3.5", "click RankingButton", "click LoginButton", "wait 0.1", "click BackButton", "click RetryButton", "wait 1");
        play.Jump();
        // Offline is set only after the run has started, so only the score post fails. Its logged
        // answer is then the text "offline".
        play.Set("Facebook.Unity.Graph", "Offline", answer == "offline");
        play.Jump(extra: 6, wait: 3.5f);
        Assert.StartsWith("== GameOverScene ==", play.Screen);
        Assert.Contains("FB graph POST /me/scores -> " + answer, play.Log);
        // Best is saved whichever way the post answers.
        Assert.Equal(play.Number("CurrentScore").ToString(), play.Saved("Best"));
    }
}
