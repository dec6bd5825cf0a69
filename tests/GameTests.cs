/*
 * Plays whole levels through Env and checks what the game's scripts leave behind: the static
 * fields of GGameManager, Pparking and AppController, the saved PlayerPrefs and the scene objects.
 * Each test loads a level with Play, feeds it commands as a player would, then asserts on the
 * state. PlayerPrefs and the statics outlive one scene, so every test starts by clearing the
 * prefs. Times are checked exactly because every frame is 1/64 s, and Env.Load always runs one
 * frame before any command.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays levels through the example's "env" scene, as the engine runs the scripts. One class, so
/// that the static state the game keeps is never shared by two tests at once.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects what Console prints, which includes scene changes and opened links.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test.
    /// </summary>
    public GameTests()
    {
        // Prefs are static and live in memory, so without this, coins and unlocked levels would
        // carry over from earlier tests.
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
    }

    /// <summary>
    /// selectedlevel must be set before Env.Load, because Load builds the scene for it.
    /// </summary>
    static Env Play(int level, params string[] commands)
    {
        AppController.selectedlevel = level;
        var env = Env.Load();
        // Do returns null once a scene other than "env" loads, so no command may come after
        // "home".
        foreach (var c in commands) env = env.Do(c);
        return env;
    }

    /// <summary>
    /// Reads the camera that RCC_Camera.Awake registers during Load.
    /// </summary>
    static string Followed => RCC_Camera.CamGG.playerCar.gameObject.name;

    [Fact]
    public void LoadingLevelStartsWithCarZeroAndTheTruckFrozen()
    {
        var gm = Play(1).gm;
        Assert.Equal(0, GGameManager.CarNum);
        Assert.Equal("CarsToPark[0]", Followed);
        Assert.True(gm.CarsParkingPoints[0].activeSelf);
        Assert.False(gm.CarsParkingPoints[1].activeSelf);
        Assert.True(gm.Truck.GetComponent<Rigidbody>().isKinematic);
        Assert.False(gm.Truck.GetComponent<RCC_CarControllerV3>().enabled);
        Assert.Equal("500", gm.Coins.text);
    }

    [Fact]
    public void UnloadingLevelShowsAllFourCarsAndFreesOnlyCarThree()
    {
        var gm = Play(3).gm;
        Assert.Equal(3, GGameManager.CarNum);
        Assert.Equal("CarsToUnload[3]", Followed);
        Assert.All(gm.CarsToUnload, c => Assert.True(c.activeSelf));
        Assert.Equal(new[] { true, true, true, false }, gm.CarsToUnload.Select(c => c.GetComponent<Rigidbody>().isKinematic));
        Assert.True(gm.ArrowsToUnload[3].activeSelf && gm.SpawnPointsToUnload[3].activeSelf);
    }

    [Fact]
    public void ClocksRunUntilTimeRunsOutAndTheLevelFails()
    {
        var env = Play(1, "wait 10");
        // "wait 10" runs 640 frames, plus the one frame from Load.
        Assert.Equal(10 + 1f / 64, AppController.TimeF);
        Assert.Equal("239 Secs", env.gm.CarTime.text);
        Assert.False(env.gm.LevelFailedDialogue.activeSelf);

        // 10 + 241 s passes the limit, so the level fails.
        env.Do("wait 241");
        Assert.True(env.gm.LevelFailedDialogue.activeSelf);
        var elapsed = AppController.TimeF;
        // Once the level has failed, further frames no longer move the elapsed clock.
        env.Do("wait 1");
        Assert.Equal(elapsed, AppController.TimeF);

        // Arriving after failing pays nothing and unlocks nothing.
        foreach (var c in new[] { "arrive", "arrive", "arrive", "arrive" }) env.Do(c);
        Assert.Equal(500, PlayerPrefs.GetInt("coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("ulevels"));
        Assert.False(env.gm.levelCompleteDialogue.activeSelf);
    }

    [Fact]
    public void LoadingFourCarsPaysUnlocksAndCompletes()
    {
        var env = Play(1, "arrive");
        Assert.Equal("CarsToPark[1]", Followed);
        Assert.True(env.gm.CarsToPark[0].GetComponent<Rigidbody>().isKinematic);
        Assert.False(env.gm.CarsToPark[0].GetComponent<RCC_CarControllerV3>().enabled);

        env.Do("arrive"); env.Do("arrive"); env.Do("arrive");
        // The reward can vary within a range, so it is checked as a range and then reused as the
        // exact amount added to the 500 coins.
        Assert.InRange(Pparking.earn, 300, 399);
        Assert.Equal(500 + Pparking.earn, PlayerPrefs.GetInt("coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("ulevels"));
        Assert.Equal("$ " + Pparking.earn, env.gm.DialogueCoins.text);
        Assert.True(env.gm.levelCompleteDialogue.activeSelf);
    }

    [Fact]
    public void UnloadingRunsFromCarThreeDownAndLevelFifteenAsksForARating()
    {
        var env = Play(15);
        var followed = new[] { 1, 2, 3, 4 }.Select(_ => { env.Do("arrive"); return Followed; }).ToArray();
        // The fourth arrival leaves CarNum at -1 with the camera still on car 0.
        Assert.Equal(new[] { "CarsToUnload[2]", "CarsToUnload[1]", "CarsToUnload[0]", "CarsToUnload[0]" }, followed);
        Assert.Equal(-1, GGameManager.CarNum);
        Assert.True(env.gm.RatelevelComplete.activeSelf);
        Assert.False(env.gm.levelCompleteDialogue.activeSelf);
    }

    [Fact]
    public void DrivingTheTruckToItsPointCompletesTheLevel()
    {
        // The truck is followed on level 2, and touching these objects leaves the job undone. The
        // arrow still turns, because each object sits at its own place.
        var env = Play(2, "touch CarsToAppear[0]", "touch SpawnPointsToUnload[0]");
        Assert.NotEqual(Quaternion.identity, env.gm.TruckArrow.transform.rotation);
        Assert.False(GGameManager.JobDone);

        // The truck has no Pparking, so "arrive" touches TruckParkingPoint.
        env.Do("arrive");
        Assert.True(env.gm.levelCompleteDialogue.activeSelf);
        Assert.InRange(Pparking.earn, 300, 399);
        Assert.Equal(500 + Pparking.earn, PlayerPrefs.GetInt("coins"));
        Assert.True(env.gm.Truck.GetComponent<Rigidbody>().isKinematic);
        Assert.False(env.gm.TruckArrow.activeSelf || env.gm.TruckParkingPoint.activeSelf);
    }

    [Fact]
    public void PauseFreezesCarAndClocksUntilResume()
    {
        var env = Play(1, "pause", "wait 5");
        Assert.True(env.gm.PausedDialogue.activeSelf);
        Assert.True(env.gm.CarsToPark[0].GetComponent<Rigidbody>().isKinematic);
        // While paused, only Load's frame has counted: 1/64.
        Assert.Equal(1f / 64, AppController.TimeF);

        env.Do("resume");
        env.Do("wait 5");
        Assert.False(env.gm.PausedDialogue.activeSelf);
        Assert.False(env.gm.CarsToPark[0].GetComponent<Rigidbody>().isKinematic);
        // 1/64 from Load, 1/64 for the resume frame and 320 frames for the wait.
        Assert.Equal(5 + 2f / 64, AppController.TimeF);
    }

    [Fact]
    public void RestartStartsTheSameLevelAfresh()
    {
        var old = Play(1, "arrive", "wait 5");
        var env = old.Do("restart");
        // Do returns a fresh Env when "env" loads again.
        Assert.NotSame(old, env);
        Assert.Equal(1, AppController.selectedlevel);
        Assert.Equal(0, GGameManager.CarNum);
        Assert.Equal("CarsToPark[0]", Followed);
        Assert.Equal(1f / 64, AppController.TimeF);
    }

    [Fact]
    public void NextStartsTheFollowingLevel()
    {
        var env = Play(1, "arrive", "arrive", "arrive", "arrive", "next");
        Assert.Equal(2, AppController.selectedlevel);
        Assert.Equal("Truck", Followed);
        Assert.False(env.gm.Truck.GetComponent<Rigidbody>().isKinematic);
        Assert.All(env.gm.CarsToAppear, c => Assert.True(c.activeSelf));
        Assert.False(env.gm.levelCompleteDialogue.activeSelf);
    }

    [Fact]
    public void HomeLeavesForTheMainMenu()
    {
        // "home" asks for another scene, so Do prints the message and returns null.
        Assert.Null(Play(1, "home"));
        Assert.Contains("loaded \"Main Menu\"", output.ToString());
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Play(15, "rate");
        Assert.Contains("open https://play.google.com/store/apps/details?id=", output.ToString());
    }

    [Fact]
    public void TimeLimitShrinksEveryFiveLevels()
    {
        foreach (var (level, limit) in new[] { (5, 250), (6, 200), (10, 200), (11, 150) })
        {
            Play(level);
            // Load's first frame has already taken 1/64 s off the limit.
            Assert.Equal(limit - 1f / 64, AppController.TimeB);
        }
    }

    [Fact]
    public void RewardFallsWithElapsedTime()
    {
        // Each Play loads a new scene. The later the four arrivals come, the lower the range of
        // earn that is expected.
        foreach (var (wait, low, high) in new[] { (60, 300, 349), (120, 250, 299), (180, 200, 219), (240, 60, 99) })
        {
            Play(1, $"wait {wait}", "arrive", "arrive", "arrive", "arrive");
            Assert.InRange(Pparking.earn, low, high);
        }
    }

    [Fact]
    public void OnlyTheFurthestLevelUnlocksAnother()
    {
        // With level 3 unlocked, finishing level 1 leaves ulevels unchanged, while finishing level
        // 3 raises it to 4.
        PlayerPrefs.SetInt("ulevels", 3);
        Play(1, "arrive", "arrive", "arrive", "arrive");
        Assert.Equal(3, PlayerPrefs.GetInt("ulevels"));
        Play(3, "arrive", "arrive", "arrive", "arrive");
        Assert.Equal(4, PlayerPrefs.GetInt("ulevels"));
    }

    [Fact]
    public void TouchingAnotherObjectIsIgnored()
    {
        // The Truck is active and has a collider, so the car's scripts do receive the trigger.
        var env = Play(1, "touch Truck");
        Assert.Equal(0, GGameManager.CarNum);
        Assert.Equal("CarsToPark[0]", Followed);
        Assert.True(env.gm.CarsParkingPoints[0].activeSelf);
    }
}
