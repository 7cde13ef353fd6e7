using System;
using System.Linq;
using Xunit;

public class PieceTests
{
    [Fact]
    public void The_prototype_jumps_with_forces_scores_a_combo_and_a_bonus_and_saves_the_best_on_a_fall()
    {
        var play = new Play("Test");
        // The second hold starts 0.2 s after the first, while the player is still in the air. It
        // must not squash the current box below 2.95.
        play.Do("wait 2", "hold 0.12", "wait 0.2", "hold 0.5");
        Assert.True(play.Top("currentCube") > 2.95f, "a hold in the air squashed the box:\n" + play.Screen);
        play.Do("wait 1.3");
        play.AssertShows("text Score: 2", "text ComboScore: +2");
        // Keeps jumping, at most eight times, until a landing shows the +100 combo.
        for (int i = 0; i < 8 && !play.Shows("text ComboScore: +100"); i++)
            play.Do("hold 0.12", "wait 3");
        play.AssertShows("text ComboScore: +100");
        int score = play.Number("Score");
        // A 3-second hold overshoots and the run ends in a fall. The score read just before it is
        // the one Best must hold.
        play.Do("hold 3", "wait 8");
        Assert.StartsWith("== GameOverScene ==", play.Screen);
        Assert.Equal(score.ToString(), play.Saved("Best"));
    }

    static int Plants(Play play) => ((System.Collections.IEnumerable)play.Type("UnityEngine.Engine").GetProperty("Objects").GetValue(null))
        .Cast<dynamic>().Count(o => new[] { "GrassSingle(Clone)", "GrassMultiple(Clone)", "FlowerSingle(Clone)" }.Contains((string)o.name));

    [Fact]
    public void Grass_grows_around_the_start_and_on_call_and_is_removed_far_behind()
    {
        var play = new Play("MainScene", "tutorialCompelete=yes");
        // A fresh main scene starts with 25 plants, and one createNewGrass call with 0 and 20 adds
        // five more, making 30.
        Assert.Equal(25, Plants(play));
        play.Component("Environment", "EnvironmentGeneration").createNewGrass(0f, 20f);
        Assert.Equal(30, Plants(play));
        var far = Activator.CreateInstance(play.Type("UnityEngine.Vector3"), 0f, 0f, 100f);
        // Setting the controller's current position to z 100 leaves the plants far behind. The
        // next update must remove at least one plant and keep at least one, so the count ends
        // between 1 and 29.
        play.Component("GameController", "GameController").currentPos = (dynamic)far;
        play.Do("wait 0.05");
        Assert.InRange(Plants(play), 1, 29);
    }

    [Fact]
    public void Boxes_leaving_the_boundary_around_the_camera_are_removed()
    {
        var play = new Play("MainScene", "tutorialCompelete=yes");
        play.Do("wait 1");
        Assert.Contains("box currentCube", play.Screen);
        // Moving the camera to (500, 0, 500) puts every box outside the boundary, so no box line
        // is left on the screen.
        play.Object("Main Camera").transform.position = (dynamic)Activator.CreateInstance(play.Type("UnityEngine.Vector3"), 500f, 0f, 500f);
        play.Do("wait 0.05");
        Assert.DoesNotContain("box ", play.Screen);
    }

    [Fact]
    public void The_background_colour_drifts_a_small_step_at_a_time()
    {
        var play = new Play("MenuScene");
        var before = play.Component("Quad", "UnityEngine.MeshRenderer").material.GetColor("_Color2");
        play.Do("wait 1");
        var after = play.Component("Quad", "UnityEngine.MeshRenderer").material.GetColor("_Color2");
        // The change is summed over r, g and b. One second must move it by more than 0.0005 and
        // less than 0.11.
        float drift = after.r + after.g + after.b - before.r - before.g - before.b;
        Assert.InRange(drift, 0.0005f, 0.11f);
    }

    [Fact]
    public void The_title_is_removed_after_a_second_and_the_game_over_panel_opens_on_start()
    {
        var menu = new Play("MenuScene");
        menu.AssertShows("text Title: JUMP JUMP");
        menu.Do("wait 1");
        Assert.DoesNotContain("Title", menu.Screen);
        // A saved Best of 3 appears as the best score, while the current score starts at 0.
        var gameOver = new Play("GameOverScene", "Best=3");
        gameOver.AssertShows("text CurrentScore: 0", "text BestScore: 3");
        Assert.True(gameOver.Object("ScorePanel").activeSelf);
    }

    [Fact]
    public void The_pool_hands_out_inactive_copies_and_refills_a_destroyed_slot()
    {
        var play = new Play("UIControllerExamples");
        var prefab = play.Type("UnityEngine.Engine").GetMethod("NewPrefab").Invoke(null, new object[] { "Thing", false });
        dynamic holder = Activator.CreateInstance(play.Type("UnityEngine.GameObject"), "Holder");
        dynamic pool = holder.AddComponent(play.Type("Pool"));
        // With a pool of two, the copies start inactive and the two requests hand out active
        // objects.
        pool.CreatePool((dynamic)prefab, 2);
        Assert.False(play.Object("Thing(Clone)").activeSelf);
        dynamic first = pool.GetObject();
        dynamic second = pool.GetObject();
        Assert.True(first.activeSelf && second.activeSelf);
        // Both slots are taken, so a third request returns null.
        Assert.Null(pool.GetObject());
        play.Type("UnityEngine.Object").GetMethod("Destroy").Invoke(null, new object[] { first });
        play.Do("wait 0.02");
        // After the destroy, the first request still returns null and only the next one yields a
        // new active copy. That copy must not be the destroyed object.
        Assert.Null(pool.GetObject());
        dynamic refilled = pool.GetObject();
        Assert.True(refilled.activeSelf);
        Assert.NotSame(first, refilled);
    }

    [Fact]
    public void Panels_show_one_child_at_a_time_and_report_when_their_animation_ends()
    {
        var play = new Play("UIControllerExamples");
        // "send Popup Show" sends the Show message to the Popup object. Its children stay hidden
        // while it animates.
        play.Do("send Popup Show");
        play.AssertShows("panel Popup: showing");
        Assert.DoesNotContain("Panel1", play.Screen);
        play.Do("wait 0.6");
        play.AssertShows("panel Popup: shown");
        play.Do("send Popup ShowChild Panel2");
        play.AssertShows("panel Panel2: showing");
        play.Do("wait 0.6");
        play.AssertShows("panel Panel2: shown");
        play.Do("send Popup HideChild Panel2");
        play.AssertShows("panel Panel2: hiding");
        // Once Panel2 has hidden, asking for a child that does not exist shows no panel at all.
        play.Do("wait 0.6", "send Popup ShowChild Missing");
        Assert.DoesNotContain("Panel", play.Screen);
    }
}
