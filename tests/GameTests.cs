/*
 * Plays the game end to end through Player.Start and Player.Do, then checks what it printed to the
 * console, what it left in PlayerPrefs and which files it wrote. xUnit builds a new GameTests for
 * each test, so the constructor runs before every test: it moves into a temp folder, wipes
 * PlayerPrefs and routes Console output into one StringWriter. Start and Type each clear that
 * writer first, so each returns only what its own batch of commands printed. Last cuts a print-out
 * down to its final section, so assertions see only the latest state. The assembly attribute runs
 * tests one at a time because they all share the process-wide console, current directory and
 * PlayerPrefs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the game through the player's scenes and typed commands, from cleared PlayerPrefs.</summary>
public class GameTests {
    /// <summary>
    /// Every Console write from the game lands here once the constructor calls Console.SetOut, and
    /// it is reused for every batch of commands.
    /// </summary>
    readonly StringWriter output = new();

    public GameTests() {
        // The folder is kept between runs, so files written with relative paths, such as the
        // screenshots, can outlast a test unless they are deleted.
        var folder = Path.Combine(Path.GetTempPath(), "game-tests");
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        // Clearing PlayerPrefs makes earnings, completed levels, music and ad settings start from
        // their defaults in each test, unless a test sets them itself.
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
    }

    // Starts the player, then types the lines; returns all it printed.
    string Start(params string[] lines) {
        // Clearing here stops text from an earlier batch from passing an assertion meant for this
        // one.
        output.GetStringBuilder().Clear();
        Player.Start();
        // C# evaluates the left operand first, so the start-up text is read before Type clears the
        // writer; swapping the operands would lose it.
        return output.ToString() + Type(lines);
    }

    /// <summary>
    /// Runs each line as one command through Player.Do, in order, and returns only what those
    /// commands printed.
    /// </summary>
    string Type(params string[] lines) {
        output.GetStringBuilder().Clear();
        foreach (var line in lines) Player.Do(line);
        return output.ToString();
    }

    /// <summary>
    /// Returns the text from the last line that starts with '['. For "a\n[X]\nb", LastIndexOf gives
    /// 1 and the result is "[X]\nb". With no match, -1 + 1 is 0, so the whole string comes back.
    /// </summary>
    static string Last(string printed) => printed.Substring(printed.LastIndexOf("\n[") + 1);

    [Fact]
    public void TitleMenuOpensTheMapTheStoreAndTheExitDialog() {
        Assert.Contains("AdMob banner requested", Start());
        Assert.Contains("ExitDialog", Type("Exit x"));
        Assert.DoesNotContain("ExitDialog", Type("Exit no"));
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer", Type("More"));
        Assert.Contains("[LevelSelection]", Type("Play"));
        // Start runs Player.Start again on the same process, so the title menu comes up fresh
        // before "Exit yes" is typed.
        Assert.Contains("[quit]", Start("Exit yes"));
    }

    [Fact]
    public void MusicMuteIsSavedAndOneMusicObjectLivesAcrossScenes() {
        Assert.Contains("sound playing", Start("show BGMusic"));
        Assert.Contains("MusicStopped", Type("PlayStop"));
        // After one PlayStop, BGM is saved as 2 and the music is stopped. A later Start reads the
        // same value, so the music stays stopped there.
        Assert.Equal(2, PlayerPrefs.GetInt("BGM"));
        var muted = Start("show BGMusic");
        Assert.Contains("sound stopped", muted);
        Assert.Contains("MusicStopped", muted);
        Type("PlayStop", "Play", "LoadNewLevel VehicleSelection", "Back");
        // A second PlayStop sets BGM back to 1. The scene changes in between must not add another
        // BGMusic, which the Single check below confirms.
        Assert.Equal(1, PlayerPrefs.GetInt("BGM"));
        Assert.Contains("sound playing", Type("show BGMusic"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BGMusic>());
    }

    [Fact]
    public void LevelMapOpensLevelsUpToTheCompletedOneAndLoadsThem() {
        PlayerPrefs.SetInt("Earning", 120);
        PlayerPrefs.SetInt("LevelCompleted", 1);
        var map = Start("Play");
        Assert.Contains("Total: Total            120", map);
        // With LevelCompleted at 1, levels 1 and 2 show their numbers and level 3 shows a lock, so
        // the map opens one level past the last completed one.
        Assert.Contains("Level1\n    Text: 1\n  Level2\n    Text: 2\n  Level3\n    lock\n", map);
        Assert.Contains("color " + Color.yellow, Type("show Level2"));
        Assert.Contains("[Level2]", Type("LoadNewLevel Level2"));
    }

    [Fact]
    public void GarageShowsSavedEarningsAddsAndClearsThemAndLeaves() {
        Start("Play", "LoadNewLevel VehicleSelection", "key P");
        // "key P" adds 500 to the earnings, but they only show after a "wait 0" step.
        Assert.Contains("Earning: Earning: 500", Type("wait 0"));
        Assert.Contains("Earning: Earning: 0", Type("key O", "wait 0"));
        Assert.Contains("[Menu]", Type("Back"));
        Assert.Contains("[LevelSelection]", Start("Play", "LoadNewLevel VehicleSelection", "play"));
    }

    [Fact]
    public void ShopBuysAVehicleWithExactlyItsPriceAndKeepsTheChoice() {
        PlayerPrefs.SetInt("Earning", 500);
        Assert.Contains("JeepInfo", Start("Play", "LoadNewLevel VehicleSelection"));
        var truck = Type("Next");
        Assert.Contains("TruckInfo", truck);
        Assert.Contains("Lock", truck);
        // The price equals the saved earnings (500 against 500), so this checks the edge case
        // where exactly enough cash still buys the vehicle and leaves 0.
        Assert.Contains("Price: Buy: 500", truck);
        var bought = Type("BuyVehicle");
        Assert.DoesNotContain("Lock", bought);
        Assert.DoesNotContain("CashDialog", bought);
        Assert.Equal(0, PlayerPrefs.GetInt("Earning"));
        Type("SelectVehicle");
        var garage = Start("Play", "LoadNewLevel VehicleSelection");
        Assert.Contains("TruckInfo", garage);
        Assert.DoesNotContain("JeepInfo", garage);
    }

    [Fact]
    public void ShopOpensTheCashDialogWhenEarningsFallShort() {
        PlayerPrefs.SetInt("Earning", 999);
        // Two Next steps from the Jeep reach the Tank. Buying with 999 opens the cash dialog and
        // leaves both the earnings and the Tank flag untouched.
        Assert.Contains("CashDialog", Last(Start("Play", "LoadNewLevel VehicleSelection", "Next", "Next", "BuyVehicle")));
        Assert.Equal(999, PlayerPrefs.GetInt("Earning"));
        Assert.Equal(0, PlayerPrefs.GetInt("Tank"));
    }

    [Fact]
    public void LevelHoldsTheClockUntilStartedThenPaysOutWhenEveryZombieIsDown() {
        var held = Last(Start("Play", "LoadNewLevel Level1", "wait 1"));
        Assert.Contains("ObjectiveDialog", held);
        Assert.Contains("  Time: \n", held);
        // Before StartLevel, a second of waiting leaves the Time label empty. One second after it,
        // the clock reads 0:59.
        var running = Last(Type("StartLevel", "wait 1"));
        Assert.Contains("Time: Time Left: 0:59\n  Targets: Target Left: 2/2\n  Coins:  X 0", running);
        var passed = Type("wait 10");
        // The payout is the earnings plus the time bonus: 20 + 25 = 45. The same 45 is saved as
        // Earning.
        Assert.Contains("PassedDialog\n    Earning: Earning: 20\n    TimeBonus: Time Bonus: 25\n    TotalEarning: Total Earning: 45", Last(passed));
        Assert.Contains("AdMob interstitial shown", passed);
        Assert.Equal(45, PlayerPrefs.GetInt("Earning"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelCompleted"));
    }

    [Fact]
    public void PassingALowerLevelKeepsTheHigherLevelCompleted() {
        PlayerPrefs.SetInt("LevelCompleted", 2);
        Start("Play", "LoadNewLevel Level1", "StartLevel", "wait 10");
        // LevelCompleted keeps the higher value, 2, after level 1 is passed, while the 45 payout
        // is still added.
        Assert.Equal(2, PlayerPrefs.GetInt("LevelCompleted"));
        Assert.Equal(45, PlayerPrefs.GetInt("Earning"));
    }

    [Fact]
    public void ShowAdsAlternatesAdMobAndUnityAds() {
        Start("Play", "LoadNewLevel Level1");
        // The Ads value alternates between 1 and 0, and each call to ShowAds picks the ad network
        // from it.
        Assert.Contains("AdMob interstitial shown", Type("ShowAds"));
        Assert.Equal(1, PlayerPrefs.GetInt("Ads"));
        Assert.Contains("Unity Ads video shown", Type("ShowAds"));
        Assert.Equal(0, PlayerPrefs.GetInt("Ads"));
    }

    [Fact]
    public void ZombieReachingTheTargetFailsTheLevel() {
        // Moving the car off to x = 50 keeps it from running the zombies down, so a zombie that
        // reaches the target is the only way this level can fail.
        var run = Start("Play", "LoadNewLevel Level1", "move Car 50 0.5 0", "StartLevel", "wait 14");
        Assert.DoesNotContain("FailedDialog", Last(run));
        var failed = Type("wait 5");
        Assert.Contains("FailedDialog", Last(failed));
        // The clock still shows time left, so the failure was not caused by time running out.
        Assert.Contains("Time Left: 0:4", Last(failed));
        Assert.Contains("AdMob interstitial shown", failed);
        Assert.Equal(0, PlayerPrefs.GetInt("LevelCompleted"));
    }

    [Fact]
    public void TimeRunningOutFailsTheLevel() {
        // In Level2, with the car kept away, no failure shows 13.5 s after StartLevel but one
        // shows by 14.1 s.
        Assert.DoesNotContain("FailedDialog", Last(Start("Play", "LoadNewLevel Level2", "move Car 50 0.5 0", "StartLevel", "wait 13.5")));
        Assert.Contains("FailedDialog", Last(Type("wait 0.6")));
    }

    [Fact]
    public void PauseHoldsTheClockAndTheLevelCanBeLeftRestartedOrAdvanced() {
        Start("Play", "LoadNewLevel Level1", "StartLevel", "wait 1");
        var paused = Last(Type("PauseLevel", "wait 2"));
        // Two seconds in pause leave the clock at 0:59, and after resuming one more second takes
        // it to 0:58.
        Assert.Contains("Time Left: 0:59", paused);
        Assert.Contains("PauseDialog", paused);
        Assert.Contains("Time Left: 0:58", Last(Type("ResumeLevel", "wait 1")));
        Type("PauseLevel");
        // Declining the exit dialog leaves the pause dialog open, and accepting it returns to the
        // level map.
        Assert.Contains("ExitDialog", Type("ExitDialog exit"));
        var stay = Last(Type("ExitDialog no"));
        Assert.Contains("PauseDialog", stay);
        Assert.DoesNotContain("ExitDialog", stay);
        Assert.Contains("[LevelSelection]", Type("ExitDialog yes"));
        Start("Play", "LoadNewLevel Level1", "StartLevel", "wait 1");
        Assert.Contains("ObjectiveDialog", Last(Type("RestartLevel")));
        Assert.Contains("[Level2]", Type("NextLevel"));
    }

    [Fact]
    public void GunShootsZombiesInSightAndEachKillCountsOnce() {
        var run = Start("Play", "LoadNewLevel Level1", "StartLevel", "wait 10", "show Zombie1", "show Blood(Clone)", "show GroundEffect(Clone)");
        Assert.Contains("Target Left: 0/2", Last(run));
        // This is how a dead zombie is printed: Dead animation, hidden renderer, sound playing and
        // its agent stopped.
        Assert.Contains("animator Dead renderer off sound playing agent stopped", run);
        Assert.Contains("Blood(Clone): at", run);
        Assert.Contains("GroundEffect(Clone): at", run);
    }

    [Fact]
    public void PointersFollowTheCarAndTheParkAsTheCarRunsZombiesDown() {
        var start = Start("Play", "LoadNewLevel Level1", "move Car 50 0.5 0", "show TargetPointer", "show PlayerPointer");
        // Once the first zombie is run down, the target pointer moves from (-10, 0, 20) to (10, 0,
        // 20).
        Assert.Contains("TargetPointer: at (-10, 0, 20)", start);
        Assert.Contains("PlayerPointer: at (50, 0.5, 0)", start);
        var one = Type("move Car 2 0.5 40", "show TargetPointer");
        Assert.Contains("Target Left: 1/2", one);
        Assert.Contains("TargetPointer: at (10, 0, 20)", one);
        var two = Type("move Car 3 0.5 60", "show TargetPointer");
        Assert.Contains("Target Left: 0/2", two);
        Assert.Contains("renderer off", two);
    }

    [Fact]
    public void ForkliftLiftsTheCarAndSetsItDown() {
        var onFork = Start("Play", "LoadNewLevel Level1", "show Arrow", "move Car 20 0.5 2");
        Assert.Contains("Arrow: at (0, 5, 0) facing (0, -1, 0)", onFork);
        Assert.Contains("LiftButtons", Last(onFork));
        var up = Type("LiftUp", "wait 1", "show Car", "show Arrow");
        // LiftUp raises the car 2 units (from y 0.46 to 2.46) and parents it to Fork. LiftDown
        // lowers it back and removes the parent.
        Assert.Contains("Car: at (20, 2.46, 2) facing (0, 0, 1) parent Fork", up);
        Assert.Contains("Arrow: at (0, 5, 0) facing (-0.49, -0.32, 0.81)", up);
        Assert.Contains("Car: at (20, 0.46, 2) facing (0, 0, 1) parent none", Type("LiftDown", "wait 1", "show Car"));
    }

    [Fact]
    public void WalkerLoopsStopsWhenHitAndGoesOnAfterTheCarLeaves() {
        Assert.Contains("Walker: at (-20, 1, 9)", Start("Play", "LoadNewLevel Level1", "wait 4.5", "show Walker"));
        // The walker goes back and forth between z = 9 and z = -9 at x = -20. The next line
        // expects it to have moved again between two shows with no wait.
        Assert.Contains("Walker: at (-20, 1, -9)", Type("wait 9", "show Walker"));
        Assert.Contains("Walker: at (-20, 1, -8.96)", Type("show Walker"));
        Assert.Contains("agent stopped", Type("move Car -20 0.5 -7", "wait 1", "show Walker"));
        // The walker stays stopped 4.8 s after the car leaves and is moving again after 5.0 s.
        Assert.Contains("agent stopped", Type("move Car 50 0.5 0", "wait 4.8", "show Walker"));
        Assert.Contains("agent moving", Type("wait 0.2", "show Walker"));
        // Two shows in a row must print different Wheel1 lines.
        var wheel = Type("show Wheel1", "show Wheel1").Split('\n').Where(l => l.StartsWith("Wheel1")).ToArray();
        Assert.NotEqual(wheel[0], wheel[1]);
    }

    [Fact]
    public void ChangeCamTurnsThePlayerViewAndBack() {
        // Each ChangeCam flips the Player's facing between -z and +z, and its position stays the
        // same.
        Assert.Contains("Player: at (0, 2, 0) facing (0, 0, -1)", Start("Play", "LoadNewLevel Level1", "ChangeCam", "show Player"));
        Assert.Contains("Player: at (0, 2, 0) facing (0, 0, 1)", Type("ChangeCam", "show Player"));
    }

    [Fact]
    public void KeyCSavesNumberedScreenshotsAcrossSessions() {
        // The files are deleted first because the temp folder keeps them from earlier runs. The
        // second Start must then write the next number, not reuse 0.
        File.Delete("Screenshot0.png");
        File.Delete("Screenshot1.png");
        Start("Play", "LoadNewLevel Level1", "key C");
        Assert.True(File.Exists("Screenshot0.png"));
        Start("Play", "LoadNewLevel Level1", "key C");
        Assert.True(File.Exists("Screenshot1.png"));
    }

    [Fact]
    public void AdsAreRequestedAtStartShownOnDemandAndChartboostStarts() {
        var menu = Start("wait 2");
        Assert.Contains("AdMob interstitial requested", menu);
        Assert.Contains("AdMob banner requested", menu);
        Assert.Contains("Chartboost started", menu);
        // Start-up must print no "Error" text while the ad services start.
        Assert.DoesNotContain("Error", menu);
        Assert.Contains("AdMob interstitial shown", Type("ShowAdMobIntertitial"));
        // One banner was on screen; each banner requested on the way into a level replaces one.
        var level = Type("Play", "LoadNewLevel Level1");
        Assert.Equal(Regex.Matches(level, "banner requested").Count, Regex.Matches(level, "banner destroyed").Count);
    }
}
