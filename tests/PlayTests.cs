/*
 * Plays levels through script commands and checks climbing, steering, gates, obstacle hits and
 * obstacle activation. It also checks the tutorial, palettes, level completion, level building and
 * the distance factor. Helpers start a given zero-based level, place the player directly, or step
 * in 0.1-second waits until a game_over event. WithQuests adds quests to the server data, so the
 * mission_complete events show which objectives fired.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Utils;
using Newtonsoft.Json.Linq;
using Quests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Server data that also gives one quest per target on the objective, ids quest_TARGET.
    /// </summary>
    internal static System.Action<JObject> WithQuests(string objective, params int[] targets)
    {
        // Each target adds one accumulative quest on the objective; targets 2 and 3 add quest_2
        // and quest_3, which complete at 2 and 3 events.
        return data =>
        {
            foreach (int target in targets)
            {
                ((JArray)data["documents"]).Add(JObject.Parse("{'id': 'quest_" + target + "', 'type': 'quest', 'name': 'Quest', 'rewards': [], 'sub_quests': [{'objectives': [{'event': '"
                    + objective + "', 'target_value': " + target + ", 'accumulative': true}]}]}"));
            }
        };
    }

    /// <summary>
    /// Mission ids in the order their mission_complete events were logged.
    /// </summary>
    internal static IEnumerable<string> Missions()
    {
        return AnalyticsBackend.Events.Where(e => e.name == "mission_complete").Select(e => (string)e.parameters["mission_id"]);
    }

    /// <summary>
    /// Each channel is scaled to 0–255, rounded and written as two hex digits, so red 1, green 0,
    /// blue 0 gives #FF0000; alpha is dropped.
    /// </summary>
    static string Hex(Color c)
    {
        return "#" + string.Concat(new[] { c.r, c.g, c.b }.Select(v => Mathf.RoundToInt(v * 255f).ToString("X2")));
    }

    static PlayerRotator Player => LevelManager.Instance.GetPlayer();

    /// <summary>
    /// Index is zero-based: 1 is the level shown as 2.
    /// </summary>
    void StartLevel(int index)
    {
        SaveDataManager.SetInt("CURRENT_LEVEL", index);
        Boot();
        Run("press OnTapToStartPressed");
    }

    /// <summary>
    /// Moves the player directly and sets its rotation around z to the given angle.
    /// </summary>
    void Teleport(float y, float rotation = 0f)
    {
        Player.transform.position = new Vector3(0f, y, 0f);
        Player.transform.rotation = Quaternion.Euler(0f, 0f, rotation);
    }

    /// <summary>
    /// Stops at the first game_over event or after 100 steps, which is 10 seconds, and returns
    /// everything printed meanwhile.
    /// </summary>
    string RunUntilGameOver()
    {
        string output = "";
        for (int i = 0; i < 100 && EventCount("game_over") == 0; i++)
        {
            output += Run("wait 0.1");
        }
        return output;
    }

    [Fact]
    public void ClimbFillsLevelBarAndRaisesPlayer()
    {
        Run("press OnTapToStartPressed", "wait 1");
        Image bar = Object.FindObjectsOfType<Image>().Single(i => i.name == "m_bar");
        // Sampled after 1 second so the climb is under way; 2 more seconds should raise the
        // rotator by about 2 units.
        float height = Player.GetRotatorPosition().y, fill = bar.fillAmount, camera = Camera.main.transform.position.y;

        Run("wait 2");

        Assert.InRange(Player.GetRotatorPosition().y - height, 1.95f, 2.05f);
        // The bar's fill is exactly the distance factor.
        Assert.Equal(LevelManager.Instance.GetPlayerDistanceMovedFactor(), bar.fillAmount);
        Assert.True(bar.fillAmount > fill);
        Assert.True(Camera.main.transform.position.y > camera + 1.9f);
    }

    [Fact]
    public void SteeringThroughFirstLevelReachesFinish()
    {
        // Completing level 1 stores index 1, shown as level 2, marks the first-time flow done and
        // lands on the start screen.
        string output = CompleteLevel1() + Look();

        Assert.Contains("[sound] level_complete", output);
        Assert.Contains("screen SplashScreen: Tap to start | No ads | Settings | 2 | 3", output);
        Assert.Contains("level 2 | height 0.00 | distance 0.00 | rotation 0 | background #0F3057", output);
        Assert.DoesNotContain("game_over", output);
        Assert.Equal(1, SaveDataManager.GetInt("CURRENT_LEVEL", 0));
        Assert.True(SaveDataManager.GetBool("FTUE_COMPLETE", false));
    }

    [Fact]
    public void BallOpensGateOfItsColourAndDiesOnTheOther()
    {
        UseServerData(WithQuests("SuccessfullyGoThroughXColouredGates", 2, 3));
        StartLevel(1);
        // Nineteen seconds into level index 1 the balls have passed two gates, completing quest_2
        // only.
        Run("wait 19");
        Assert.Equal(new[] { "quest_2" }, Missions());
        Assert.Equal(0, EventCount("game_over"));

        string output = RunUntilGameOver();

        // Each ball collides once at the death.
        Assert.Equal(2, Regex.Matches(output, "ball_collided").Count);
        Assert.Equal(1, EventCount("game_over"));
        Run("wait 3");
        Assert.Equal(new[] { "quest_2" }, Missions());

        // The gate count carries into the next run, whose gates complete quest_3.
        Run("press OnNoThanksPressed", "wait 3", "press OnTapToStartPressed", "wait 19");
        Assert.Equal(new[] { "quest_2", "quest_3" }, Missions());
    }

    [Theory]
    [InlineData("Slider", "HitXMovingObjects", 0f, 0f)]
    [InlineData("Spinner", "HitXRotatingObjects", 31f, 90f)]
    public void HittingAnObstacleCracksItAndEndsTheRun(string obstacle, string objective, float y, float rotation)
    {
        // One hit on an obstacle of that kind completes quest_1.
        UseServerData(WithQuests(objective, 1));
        StartLevel(2);
        // Each y and rotation pair puts the player on course into that row's obstacle.
        Teleport(y, rotation);
        RunUntilGameOver();

        // The crack is placed as a child of the obstacle that was hit.
        Assert.Equal(obstacle, Object.FindObjectOfType<Crack>().transform.parent.name);
        Assert.Equal("#EEEEEE", Hex(Object.FindObjectOfType<CollisionParticles>().GetComponentInChildren<ParticleSystem>().startColor));
        Assert.Equal(new[] { "quest_1" }, Missions());
        // The dead ball is the one that is no longer kinematic; it should fall more than a unit
        // within 1.5 seconds.
        Ball dead = Player.GetComponentsInChildren<Ball>().Single(b => !b.GetComponent<Rigidbody2D>().isKinematic);
        float fallFrom = dead.transform.position.y;
        Run("wait 1.5");
        Assert.True(dead.transform.position.y < fallFrom - 1f);
        Assert.Equal(1, EventCount("game_over"));
    }

    [Fact]
    public void ObstaclesStartWhenPlayerComesNear()
    {
        StartLevel(4);
        Run("wait 0.5");
        // Sliders sorted by height: index 0 is near the start, index 1 higher up.
        Transform[] sliders = Object.FindObjectsOfType<MoveableObject>().Select(m => m.transform).OrderBy(t => t.position.y).ToArray();
        Transform spinner = Object.FindObjectOfType<RotatingConstantObject>().transform;
        float near = sliders[0].position.x, far = sliders[1].position.x;

        Run("wait 0.5");
        // Only the near slider has moved; the far one and the spinner wait for the player.
        Assert.NotEqual(near, sliders[0].position.x);
        Assert.Equal(far, sliders[1].position.x);
        Assert.Equal(0f, spinner.rotation.eulerAngles.z);

        // At y 27 the far slider and the spinner start.
        Teleport(27f);
        Run("wait 0.5");
        Assert.NotEqual(far, sliders[1].position.x);
        float turned = spinner.rotation.eulerAngles.z;
        Assert.NotEqual(0f, turned);

        Run("wait 4");
        Teleport(40f, 90f);
        RunUntilGameOver();
        Run("wait 2", "press OnNoThanksPressed", "wait 3", "press OnTapToStartPressed");
        Teleport(27f);
        Run("wait 0.5");
        // After the restart the spinner starts from the same angle again, so the same 0.5 seconds
        // at y 27 gives the same angle.
        Assert.Equal(turned, spinner.rotation.eulerAngles.z, 1);
    }

    [Fact]
    public void TutorialShowsHintsAndSlowsUntilTurned()
    {
        Assert.Contains("hint Hold left or right to turn", Run("press OnTapToStartPressed", "wait 1", "look"));
        Assert.Contains("hint Line the balls up", Run("wait 6", "look"));
        float height = Player.GetRotatorPosition().y;
        // Before the player turns, the tutorial slows the climb to 0.2–0.3 units per second.
        Run("wait 1");
        Assert.InRange(Player.GetRotatorPosition().y - height, 0.2f, 0.3f);

        // Holding left for 1.48 seconds lines the balls up; the hints clear and the climb returns
        // to about one unit per second.
        Assert.DoesNotContain("hint", Run("hold left 1.48", "wait 0.5", "look"));
        height = Player.GetRotatorPosition().y;
        Run("wait 1");
        Assert.InRange(Player.GetRotatorPosition().y - height, 0.95f, 1.05f);
    }

    [Fact]
    public void PalettesColourLevelAndBalls()
    {
        Ball[] balls = Player.GetComponentsInChildren<Ball>().OrderBy(b => b.transform.position.x).ToArray();
        // The first two Block objects form a gate; sorting by tag gives the colours a fixed order.
        Block[] gate = Object.FindObjectsOfType<Block>().Take(2).OrderBy(b => b.tag).ToArray();
        Color start = Object.FindObjectOfType<StartBlock>().m_spriteRenderer.color;

        Assert.Equal(new[] { "#3FA7D6", "#E94560" }, gate.Select(b => Hex(b.GetComponent<SpriteRenderer>().color)));
        Assert.Equal("#E4E4E4", Hex(Object.FindObjectOfType<LevelObstruction>().GetComponent<SpriteRenderer>().color));
        // Balls take the gate colours from left to right, and their trails and particles match
        // their sprites.
        Assert.Equal(new[] { "#E94560", "#3FA7D6" }, balls.Select(b => Hex(b.GetComponent<SpriteRenderer>().color)));
        Assert.Equal(new[] { "#E94560", "#3FA7D6" }, balls.Select(b => Hex(b.GetComponentInChildren<TrailRenderer>().colorGradient.colorKeys[0].color)));
        Assert.Equal(new[] { "#E94560", "#3FA7D6" }, balls.Select(b => Hex(b.GetComponentInChildren<ParticleSystem>().startColor)));
        Assert.Equal("#F6C90E", Hex(start));
        Assert.Equal(0.5f, start.a);
    }

    [Fact]
    public void PalettesCycleByLevelAndColourBlindMode()
    {
        TwoBallsPaletteManager palettes = TwoBallsPaletteManager.Instance;
        // Three palettes cycle by level index, so index 3 wraps to palette_1.
        Assert.Equal(new[] { "palette_1", "palette_2", "palette_3", "palette_1" }, new[] { 0, 1, 2, 3 }.Select(i => palettes.GetPalette(i).id));

        SaveDataManager.SetBool("COLOR_BLIND_ON", true);
        // Colour-blind mode has its own set of two, wrapping at index 2.
        Assert.Equal(new[] { "palette_cb_1", "palette_cb_2", "palette_cb_1" }, new[] { 0, 1, 2 }.Select(i => palettes.GetPalette(i).id));
        Boot();
        Assert.Contains("background #222222", Look());
        Assert.Equal("#E69F00", Hex(Player.GetComponentsInChildren<Ball>().OrderBy(b => b.transform.position.x).First().GetComponent<SpriteRenderer>().color));
    }

    [Fact]
    public void LevelCompleteCountsOncePerLevel()
    {
        // The nonzero game-over count shows that completion resets it.
        ObjectiveEvents.GameOverCountPerLevel = 3;
        GameEvents.SendLevelCompleteEvent();
        // A second event for the same loaded level is ignored: the index only goes from 0 to 1 and
        // no mission fires.
        GameEvents.SendLevelCompleteEvent();

        Assert.Equal(1, SaveDataManager.GetInt("CURRENT_LEVEL", 0));
        Assert.True(SaveDataManager.GetBool("FTUE_COMPLETE", false));
        Assert.Equal(0, ObjectiveEvents.GameOverCountPerLevel);
        Assert.Empty(Missions());

        // Reloading lets the next completion count, reaching index 2 (level 3) and completing
        // quest_level.
        LevelManager.Instance.LoadCurrentLevel();
        GameEvents.SendLevelCompleteEvent();
        Assert.Equal(2, SaveDataManager.GetInt("CURRENT_LEVEL", 0));
        Assert.Equal(new[] { "quest_level" }, Missions());
    }

    [Fact]
    public void LevelsAreBuiltFromOverrideIdsThenSeededChunks()
    {
        string Chunks() => string.Join(" ", Object.FindObjectsOfType<Level>().Select(l => l.name.Replace("(Clone)", "") + "@" + l.transform.position.y));
        // Level index 0 is three chunks, starting at 0, 24 and 40.
        Assert.Equal("tutorial@0 gates@24 static@40", Chunks());

        SaveDataManager.SetInt("CURRENT_LEVEL", 4);
        LevelManager.Instance.LoadCurrentLevel();
        // Loading twice still leaves one set of chunks, so a load replaces the previous level.
        LevelManager.Instance.LoadCurrentLevel();
        string look = Run("wait 0.1", "look");

        Assert.Equal("moving@0 moving@12 static@24 rotating@36 gates@48 static@64", Chunks());
        Assert.Contains("Slider 3.0..4.0 at 6.0", look);
        // The finish sits at 78, 14 units past the last chunk's start at 64.
        Assert.Equal(78f, Object.FindObjectOfType<LevelCompleteEffect>().transform.position.y);
        // The start block shows the one-based number 5 for index 4.
        Assert.Equal("5", Object.FindObjectOfType<StartBlock>().m_numberText.text);

        LevelListener listener = new LevelListener();
        // Offline, the level fetch fails and reports the endpoint it used.
        Run("offline", "wait 6");
        new LevelServer(listener).GetLevels();
        Assert.Equal("twoballs/levels", listener.error["endpoint"]);
    }

    /// <summary>
    /// Keeps the error passed to GetLevelsFail; success is ignored.
    /// </summary>
    class LevelListener : LevelServer.IDelegate
    {
        public System.Collections.Hashtable error;

        public void GetLevelsSuccess(Kanga.ResponseObjectHandler objHandler)
        {
        }

        public void GetLevelsFail(System.Collections.Hashtable error)
        {
            this.error = error;
        }
    }

    [Fact]
    public void DistanceFactorRunsFromStartToFinishClamped()
    {
        // Level index 0 finishes at 52, so 26 gives 0.5, below the start clamps to 0 and at or
        // past the finish stays 1.
        float[] factors = new[] { -5f, 26f, 52f, 80f }.Select(y =>
        {
            Teleport(y);
            return LevelManager.Instance.GetPlayerDistanceMovedFactor();
        }).ToArray();

        Assert.Equal(new[] { 0f, 0.5f, 1f, 1f }, factors);
    }
}
