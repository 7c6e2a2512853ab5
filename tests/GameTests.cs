/*
 * Each test resets shared state in the constructor, builds a scene with Load, then acts through
 * Tap and through Engine.Wait or WaitUntil, which run 0.02-second frames. Load and Tap each end
 * with one Engine.Frame, so Start and Update have run before the asserts read texts found by
 * GameObject.Find, clones listed from Engine.objects and values in PlayerPrefs. Tap fails the test
 * when no active button carries the name. Console output goes to a StringWriter, where sound and
 * advertisement lines are counted or searched. The final test runs the Player program as a
 * separate process, twice over one folder, to check that saved prefs carry over.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the player does: load a scene, tap, wait. The engine's state is static, so
/// the tests run one at a time, each from empty prefs, an English LANG and a seeded Random.
/// </summary>
public class GameTests : IDisposable
{
    private readonly StringWriter console = new StringWriter();
    private readonly TextWriter standardOut = Console.Out;

    public GameTests()
    {
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        // DeleteAll clears the prefs held in memory, which are first read from any PlayerPrefs.txt
        // in the working directory; the file itself stays until something calls Save.
        PlayerPrefs.DeleteAll();
        // Seed 3 makes every run draw the same Random.Range values, so the timed expectations
        // below repeat.
        UnityEngine.Random.InitState(3);
        // timeScale is static and outlives a test, so it is set back to 1 before each one.
        Time.timeScale = 1f;
        Engine.SceneBuilder = Scenes.Build;
        // PlayOneShot, Debug.Log and Advertisement.Show write here, and Dispose puts the real
        // output back.
        Console.SetOut(console);
    }

    public void Dispose()
    {
        Console.SetOut(standardOut);
    }

    private static void Load(int level)
    {
        Application.LoadLevel(level);
        Engine.Frame();
    }

    private static void Tap(string name)
    {
        Assert.True(Engine.Tap(name), "no active button on " + name);
        Engine.Frame();
    }

    /// <summary>Runs frames until done, for at most that long; gives the seconds it took.</summary>
    private static float WaitUntil(Func<bool> done, float seconds)
    {
        var frames = 0;
        // done is checked before each frame, so a condition that is already true costs no frames.
        // For 60 seconds the bound allows up to 3000 frames.
        for (; frames < seconds / Engine.FrameTime && !done(); frames++)
        {
            Engine.Frame();
        }
        Assert.True(done());
        // The result is frames times 0.02: a condition met after 150 frames gives 3.0 seconds.
        return frames * Engine.FrameTime;
    }

    /// <summary>Starts a run; with spawnAside the spawn line stands out of the player's lanes, so he lives.</summary>
    private static void StartRun(bool spawnAside = false)
    {
        Load(1);
        if (spawnAside)
        {
            // Load has already run one frame, so the manager has started before it is moved, and
            // the move comes before StartText is tapped.
            GameObject.Find("GameManager").transform.position = new Vector3(1000, 0, 0);
        }
        Tap("StartText");
    }

    private static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;
    private static GameManager Manager => GameObject.Find("GameManager").GetComponent<GameManager>();
    private static PlayerMove Player => GameObject.Find("Player").GetComponent<PlayerMove>();
    /// <summary>
    /// Instantiate names copies NAME(Clone). Inactive copies count here, which the pool tests rely
    /// on; ActiveSoldiers keeps only the active ones.
    /// </summary>
    private static List<GameObject> Clones(string name) => Engine.objects.FindAll(o => o.name == name + "(Clone)");
    /// <summary>
    /// Counts exact console lines written by PlayOneShot for the clip named HorseSound.
    /// </summary>
    private int HorseSounds() => console.ToString().Split('\n').Count(l => l == "Sound: HorseSound");
    private static List<SimpleAnimScript> ActiveSoldiers() => Clones("Soldier").Where(s => s.activeInHierarchy).Select(s => s.GetComponent<SimpleAnimScript>()).ToList();

    [Fact]
    public void MenuShowsItsLabelsInEnglish()
    {
        Load(0);
        Assert.Equal("Start the Game", TextOf("StartText"));
        Assert.Equal("About", TextOf("AboutText"));
    }

    [Fact]
    public void TurkishLanguageGivesTurkishTextsInBothScenes()
    {
        Environment.SetEnvironmentVariable("LANG", "tr_TR.UTF-8");
        Load(0);
        Assert.Equal("Oyuna Basla", TextOf("StartText"));
        Tap("StoreText");
        // The store reports 0 exp because the constructor cleared PlayerXP.
        Assert.Equal("Markete hoşgeldiniz! 0 exp'iniz bulunmakta.", TextOf("ShopInText"));
        Load(1);
        Assert.Equal("Oyuna baslamak için\nekrana dokun", TextOf("StartText"));
        // killUI is read through the manager because the HUD is inactive before the start tap, so
        // Find could not reach the text.
        Assert.Equal("Herkesi Öldür-3", Manager.killUI.text);
    }

    [Fact]
    public void StartTheGameLoadsTheGame()
    {
        Load(0);
        Tap("StartText");
        Assert.NotNull(GameObject.Find("GameManager"));
        Assert.Null(GameObject.Find("MainMenu"));
    }

    [Fact]
    public void MenuPanelsOpenOneAtATimeAndCloseHidesThem()
    {
        Load(0);
        Tap("StoreText");
        Assert.NotNull(GameObject.Find("ShopInText"));
        Tap("AboutText");
        Assert.Null(GameObject.Find("ShopInText"));
        Assert.NotNull(GameObject.Find("AboutInText"));
        Tap("CreditsText");
        Assert.Null(GameObject.Find("AboutInText"));
        Tap("CloseText3");
        Assert.Null(GameObject.Find("CreditsInText"));
    }

    [Fact]
    public void MenuStoreTradesXPForBonusesOrSaysNotEnough()
    {
        // With 450 XP, the kill bonus at 300 leaves 150. The second kill buy is then refused, and
        // the protect bonus at 150 leaves 0.
        PlayerPrefs.SetInt("PlayerXP", 450);
        Load(0);
        Tap("StoreText");
        Tap("KillAllBuyText");
        Assert.Equal("Done!", TextOf("WarningText"));
        Assert.Equal("Welcome to the Store! You have 150 exp.", TextOf("ShopInText"));
        Assert.Equal(1, PlayerPrefs.GetInt("KillBonus"));
        // Tapping the Warning object itself closes it, which removes WarningText from Find.
        Tap("Warning");
        Assert.Null(GameObject.Find("WarningText"));
        Tap("KillAllBuyText");
        Assert.Equal("Not enough XP!", TextOf("WarningText"));
        Assert.Equal(150, PlayerPrefs.GetInt("PlayerXP"));
        Tap("ProtectBuyText");
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerXP"));
        Assert.Equal(1, PlayerPrefs.GetInt("ProtectBonus"));
    }

    [Fact]
    public void MenuBackgroundMarchesAndCleansUp()
    {
        Load(0);
        var sun = GameObject.Find("Sun").transform;
        Engine.Wait(1.1f);
        var pawns = Clones("Pawn");
        Assert.Contains(pawns.Count, new[] { 1, 4 });
        Engine.Wait(3);
        Assert.InRange(pawns[0].transform.position.z, 55f, 65f);
        Assert.Single(Clones("Rocks"));
        Assert.NotEqual(0f, sun.eulerAngles.x);
        Engine.Wait(15);
        // After 19.1 seconds in all, the first pawn must be gone from Engine.objects, not merely
        // hidden.
        Assert.DoesNotContain(pawns[0], Engine.objects);
    }

    [Fact]
    public void GameStartScreenIsFrozenUntilTheTap()
    {
        // The prefs are set before Load so the game scene reads them when it starts.
        PlayerPrefs.SetInt("Highscore", 120);
        PlayerPrefs.SetInt("KillBonus", 2);
        PlayerPrefs.SetInt("ProtectBonus", 0);
        Load(1);
        Assert.Equal("Highscore: 120", Manager.highScore.text);
        Assert.Equal("Kill All-2", Manager.killUI.text);
        Assert.Equal("Protect-0", Manager.protectUI.text);
        Assert.Null(GameObject.Find("LeftText"));
        // Five seconds before the tap produce no soldier; 1.1 seconds after it produce one.
        Engine.Wait(5);
        Assert.Empty(Clones("Soldier"));
        Tap("StartText");
        Assert.NotNull(GameObject.Find("LeftText"));
        Assert.Null(GameObject.Find("StartLayout"));
        // The object is still found, but starting the run must have removed its Camera component.
        Assert.Null(GameObject.Find("Player Camera").GetComponent<Camera>());
        Engine.Wait(1.1f);
        Assert.Single(Clones("Soldier"));
    }

    [Fact]
    public void HudShowsDistanceScoreAndBonuses()
    {
        StartRun(spawnAside: true);
        Engine.Wait(12);
        Assert.Equal("Distance: 6m", TextOf("Distance"));
        Assert.Equal("Score: 10", TextOf("Points"));
        Assert.Equal("Kill All-3", TextOf("KillText"));
    }

    [Fact]
    public void LeftAndRightMoveOneLaneAtMostTwoEachSide()
    {
        StartRun(spawnAside: true);
        Tap("LeftText");
        Tap("LeftText");
        Tap("LeftText");
        Engine.Wait(3);
        // Lanes are 10 apart with at most two each side, so three lefts stop at x 20; the upper
        // bound allows for float error.
        Assert.InRange(Player.transform.position.x, 20f, 20.21f);
        for (var i = 0; i < 5; i++)
        {
            Tap("RightText");
        }
        Engine.Wait(5);
        // From +20, four of the five rights reach -20 and the fifth is ignored.
        Assert.InRange(Player.transform.position.x, -20.21f, -20f);
    }

    [Fact]
    public void SoldiersComeEachSecondGetFasterEvery50sAndRideAfter30s()
    {
        StartRun(spawnAside: true);
        Engine.Wait(3.1f);
        // At 3.1 seconds three soldiers have come, one a second, each on a lane x that is a
        // multiple of 10.
        Assert.Equal(3, Clones("Soldier").Count);
        Assert.All(Clones("Soldier"), s => Assert.Equal(0, s.transform.position.x % 10));
        Engine.Wait(27);
        Assert.DoesNotContain(ActiveSoldiers(), s => s.isHorseman);
        Assert.Equal(20, Manager.enemyspeeds);
        // The first rider must appear within 19 seconds after 30.1, and waited holds how long it
        // took.
        var waited = WaitUntil(() => ActiveSoldiers().Any(s => s.isHorseman), 19);
        var rider = ActiveSoldiers().First(s => s.isHorseman);
        Assert.True(rider.horse.activeInHierarchy);
        Assert.Equal(rider.transform.position.x, rider.horse.transform.position.x);
        Engine.Wait(15);
        // Fifteen seconds with a rider out must give at least one horse sound a second.
        Assert.True(HorseSounds() >= 15);
        // This brings the total to 50.5 seconds after 30.1, waited and 15: waited 2, for example,
        // leaves 3.4 seconds. Math.Max keeps the wait from going negative.
        Engine.Wait(Math.Max(0, 50.5f - 30.1f - waited - 15));
        Assert.Equal(23, Manager.enemyspeeds);
        // Past 50 seconds, foot soldiers run at the new speed 23 and riders 20 faster, at 43.
        Assert.All(ActiveSoldiers(), s => Assert.Equal(s.isHorseman ? 43 : 23, s.PawnSpeed));
    }

    [Fact]
    public void SoldiersAndHorsesAreReusedFromThePool()
    {
        StartRun(spawnAside: true);
        Engine.Wait(20.5f);
        var soldiers = Clones("Soldier").Count;
        Engine.Wait(20);
        // An equal clone count at 20.5 and 40.5 seconds means soldiers are reused, not made anew.
        Assert.Equal(soldiers, Clones("Soldier").Count);
        for (var i = 0; i < 100; i++)
        {
            Engine.Wait(1);
            Assert.All(ActiveSoldiers().Where(s => s.isHorseman), s => Assert.True(s.horse.activeInHierarchy));
        }
        // Fewer horse clones than sounds divided by 15 shows horses are reused: 300 sounds, for
        // instance, allow at most 19 horses.
        Assert.True(Clones("Horse").Count < HorseSounds() / 15);
    }

    [Fact]
    public void SoldierKillsTheUnprotectedPlayerAndTheRunIsRecorded()
    {
        PlayerPrefs.SetInt("PlayerXP", 100);
        PlayerPrefs.SetInt("Highscore", 1000);
        StartRun();
        // Left in the soldiers' lanes, the player gets up to 60 seconds to be hit.
        WaitUntil(() => Player.playerIsDead, 60);
        Assert.Contains("Advertisement shown", console.ToString());
        Assert.Equal("Die", Player.GetComponent<Animation>().playing);
        // The XP gained in the run is its score, since 100 was held before it.
        var score = PlayerPrefs.GetInt("PlayerXP") - 100;
        Assert.True(score > 0);
        Assert.Equal(1000, PlayerPrefs.GetInt("Highscore"));
        // The stored highscore of 1000 must stay, and the dead text shows it with the run's score
        // and the new XP total.
        Assert.Equal($"You are DEAD!\nScore: {score} \nTotal XP: {score + 100}\nHighscore: 1000", TextOf("DeadText"));
        // PlayerPrefs.txt must already hold the new total, so the prefs are saved at death.
        Assert.Contains("PlayerXP=" + (score + 100), File.ReadAllText("PlayerPrefs.txt"));
        // The game camera ends 10 below the player's x.
        Assert.Equal(Player.transform.position.x - 10, Manager.gameCamera.transform.position.x);
        Engine.Wait(1.1f);
        Assert.Equal(-1.8f, Player.transform.position.y);
    }

    [Fact]
    public void ProtectGivesAShieldThatTakesTheNextHit()
    {
        PlayerPrefs.SetInt("ProtectBonus", 1);
        StartRun();
        Tap("ProtectText");
        var shield = Player.protectPrefab;
        Assert.True(shield.activeInHierarchy);
        // Tapping Protect spends the one saved bonus at once, in prefs and in the label.
        Assert.Equal(0, PlayerPrefs.GetInt("ProtectBonus"));
        Assert.Equal("Protect-0", TextOf("ProtectText"));
        // The shield goes inactive within 60 seconds while the player stays alive, showing it took
        // the hit.
        WaitUntil(() => !shield.activeInHierarchy, 60);
        Assert.False(Player.playerIsDead);
    }

    [Fact]
    public void KillAllKillsEveryActiveSoldier()
    {
        StartRun(spawnAside: true);
        Engine.Wait(3.5f);
        Tap("KillText");
        var killed = ActiveSoldiers();
        // At 3.5 seconds three soldiers are out and all of them die, each showing its arrow.
        // KillBonus drops from the default 3 to 2.
        Assert.Equal(3, killed.Count);
        Assert.All(killed, s => Assert.Equal("Die", s.GetComponent<Animation>().playing));
        Assert.All(killed, s => Assert.True(s.arrowMesh.activeInHierarchy));
        Assert.Equal(2, PlayerPrefs.GetInt("KillBonus"));
        Engine.Wait(0.4f);
        // The arrows start at local height 20 and must have fallen below it within 0.4 seconds.
        Assert.All(killed, s => Assert.True(s.arrowMesh.transform.position.y < 20));
        Engine.Wait(24.5f);
        // At 28 seconds a second use, with 2 bonuses left, kills whatever soldiers are active
        // then.
        Tap("KillText");
        Assert.All(ActiveSoldiers(), s => Assert.Equal("Die", s.GetComponent<Animation>().playing));
    }

    [Fact]
    public void BonusesAtZeroDoNothing()
    {
        PlayerPrefs.SetInt("KillBonus", 0);
        PlayerPrefs.SetInt("ProtectBonus", 0);
        StartRun(spawnAside: true);
        Engine.Wait(2.5f);
        Tap("KillText");
        Tap("ProtectText");
        // With both counts at zero the taps change nothing: soldiers keep running and the counts
        // stay at 0.
        Assert.All(ActiveSoldiers(), s => Assert.Equal("Run", s.GetComponent<Animation>().playing));
        Assert.False(Player.protectPrefab.activeInHierarchy);
        Assert.Equal("Kill All-0", TextOf("KillText"));
        Assert.Equal(0, PlayerPrefs.GetInt("ProtectBonus"));
    }

    [Fact]
    public void PickUpsAreTakenOnContactElseGoBackToThePool()
    {
        StartRun(spawnAside: true);
        Engine.Wait(29);
        // Moving the manager back to x 0 after 29 seconds lets the next bonus spawn in a lane the
        // player can reach, and it gets up to 2 seconds to appear.
        Manager.transform.position = new Vector3(0, 0, 0);
        var waited = 29 + WaitUntil(() => Clones("Bonus").Count == 1, 2);
        var bonus = Clones("Bonus")[0].GetComponent<PowerupBonus>();
        // The cast applies to x before the integer division. A bonus at x 20 is lane 2 and takes
        // two lefts, and one at -10 takes one right.
        var lane = (int)bonus.transform.position.x / 10;
        for (var i = 0; i < Math.Abs(lane); i++)
        {
            Tap(lane > 0 ? "LeftText" : "RightText");
        }
        waited += WaitUntil(() => !bonus.gameObject.activeInHierarchy, 6);
        // Only the counter matching the bonus type rises from 3 to 4.
        Assert.Equal(bonus.type == GameManager.PowerUpBonus.KILLALL ? 4 : 3, Manager.cleanUpBonus);
        Assert.Equal(bonus.type == GameManager.PowerUpBonus.PROTECT ? 4 : 3, Manager.protectBonus);
        // One more frame lets the HUD show the score: 70 after an XP bonus and 20 otherwise.
        Engine.Frame();
        Assert.Equal(bonus.type == GameManager.PowerUpBonus.MOREXP ? "Score: 70" : "Score: 20", TextOf("Points"));
        Manager.transform.position = new Vector3(1000, 0, 0);
        // Back aside, the run goes on to 80 seconds in all. By then a second bonus clone exists
        // but is inactive, and 12 seconds later it is active.
        Engine.Wait(80 - waited);
        Assert.Equal(2, Clones("Bonus").Count);
        Assert.False(Clones("Bonus")[1].activeInHierarchy);
        Engine.Wait(12);
        Assert.Equal(2, Clones("Bonus").Count);
        Assert.True(Clones("Bonus")[1].activeInHierarchy);
    }

    [Fact]
    public void EnvironmentPiecesComeEveryFiveSecondsAndAreReused()
    {
        StartRun();
        Engine.Wait(1.1f);
        var first = Clones("Environment").Single();
        // The first piece is near z -48 at 1.1 seconds. By 18.6 seconds it has gone back to the
        // pool, and at 21.6 it is out again near -38, with four clones made.
        Assert.Equal(-48f, first.transform.position.z, 0.5f);
        Engine.Wait(17.5f);
        Assert.False(first.activeInHierarchy);
        Engine.Wait(3);
        Assert.True(first.activeInHierarchy);
        Assert.Equal(-38f, first.transform.position.z, 0.5f);
        Assert.Equal(4, Clones("Environment").Count);
    }

    [Fact]
    public void PauseStopsTheWorldAndContinueGoesOn()
    {
        StartRun(spawnAside: true);
        Engine.Wait(2);
        Tap("PauseText");
        var soldier = Clones("Soldier")[0].transform;
        var z = soldier.position.z;
        Engine.Wait(2);
        // Engine.Wait still runs frames while paused, so an unchanged z shows the pause holds the
        // soldier still.
        Assert.Equal(z, soldier.position.z);
        Tap("ContinueText");
        Assert.Null(GameObject.Find("ContinueText"));
        Engine.Wait(1);
        Assert.True(soldier.position.z > z);
    }

    [Fact]
    public void RetryReloadsTheGameAndQuitGoesBackToTheMovingMenu()
    {
        StartRun();
        WaitUntil(() => Player.playerIsDead, 60);
        var manager = Manager;
        Tap("RetryText");
        // Retry reloads scene 1, so a new GameManager replaces the old one and the start layout
        // returns.
        Assert.NotSame(manager, Manager);
        Assert.NotNull(GameObject.Find("StartLayout"));
        Tap("StartText");
        Tap("PauseText");
        // Quit from the pause menu goes to the menu, whose background pawns come again within 1.1
        // seconds.
        Tap("QuitText");
        Assert.NotNull(GameObject.Find("MainMenu"));
        Engine.Wait(1.1f);
        Assert.NotEmpty(Clones("Pawn"));
    }

    [Fact]
    public void GameStoreSellsBonusesAndBackReturnsToTheHud()
    {
        PlayerPrefs.SetInt("PlayerXP", 400);
        StartRun(spawnAside: true);
        Tap("PauseText");
        Tap("ShopText");
        Assert.Null(GameObject.Find("LeftText"));
        // With 400 XP, the kill bonus at 300 leaves 100, which is too little for the protect
        // bonus, and KillBonus rises from 3 to 4.
        Assert.Equal("Welcome to the Store! You have 400 exp.", TextOf("StoreText"));
        Assert.Equal("Buy Kill All Bonus\nCost: 300xp", TextOf("BuyKillAllText"));
        Tap("BuyKillAllText");
        Assert.Equal("Done!", TextOf("WarningText"));
        Assert.Equal(4, PlayerPrefs.GetInt("KillBonus"));
        Tap("BuyProtectText");
        Assert.Equal("Not enough XP!", TextOf("WarningText"));
        Assert.Equal(100, PlayerPrefs.GetInt("PlayerXP"));
        Tap("BackText");
        Assert.Null(GameObject.Find("StoreText"));
        Assert.NotNull(GameObject.Find("LeftText"));
        // buyBonus is called directly because no button in the scene is bound to it, and it must
        // leave 9 kill bonuses.
        Manager.buyBonus();
        Assert.Equal(9, Manager.cleanUpBonus);
    }

    [Fact]
    public void CameraButtonSwapsTheTwoCameras()
    {
        StartRun(spawnAside: true);
        var cameras = GameObject.Find("CamText").GetComponent<SimpleChangeCam>();
        Tap("CamText");
        Assert.False(cameras.first.enabled);
        Assert.True(cameras.second.enabled);
        Tap("CamText");
        Assert.True(cameras.first.enabled);
        Assert.False(cameras.second.enabled);
    }

    [Fact]
    public void BannerGetsItsColourAtStart()
    {
        Load(1);
        var material = GameObject.Find("Banner").GetComponent<MeshRenderer>().materials[0];
        // The colour is 219, 208 and 55 over 255, fully opaque, and it is on the first material
        // once Load's frame has run Start.
        Assert.Equal(new Color(219 / 255f, 208 / 255f, 55 / 255f, 1f), material.GetColor("_Color"));
    }

    [Fact]
    public void BonusesLastFromOneRunOfThePlayerToTheNext()
    {
        // A fresh temporary folder is the working directory of both runs, so they share one
        // PlayerPrefs.txt.
        var folder = Directory.CreateTempSubdirectory().FullName;
        // The menu's StartText loads the game, the game's StartText starts the run and ProtectText
        // spends one of the 3 protect bonuses. The end of input saves the prefs, so the second run
        // must show 2.
        Play(folder, "tap StartText\ntap StartText\ntap ProtectText\n");
        Assert.Contains("ProtectText: Protect-2", Play(folder, "tap StartText\ntap StartText\n"));
        Directory.Delete(folder, true);
    }

    private static string Play(string folder, string input)
    {
        // Player.dll is expected beside the test assembly and is run with dotnet.
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using var player = Process.Start(start);
        player.StandardInput.Write(input);
        // Closing standard input ends the program's read loop, which makes it save the prefs and
        // exit.
        player.StandardInput.Close();
        // The output is read to the end before WaitForExit so that a full output pipe cannot stall
        // the child process.
        var output = player.StandardOutput.ReadToEnd();
        player.WaitForExit();
        return output;
    }
}
