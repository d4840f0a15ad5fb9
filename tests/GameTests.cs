/*
 * Checks the game's rules end to end by running the scene that GameScene builds through Host's
 * frames, then asserting on controller fields, tagged objects and printed output. xUnit makes a
 * new class instance for each test, so each test builds its own scene, and Host.NewScene clears
 * the static state the previous test left. The helpers set one frame's input, step frames, or
 * capture the console, where the audio and OpenURL calls print their lines. Random is seeded in
 * Start so crab placement repeats between runs, and each frame is 1/60 s unless the game is
 * paused.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's scene is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game in the scene that the example builds, through the engine's frames.
/// </summary>
public class GameTests
{
    GameScene scene = new GameScene();
    GameController game => scene.game;

    // Starts a game, then parks the hand above the field, away from the crabs.
    void Start(int difficulty)
    {
        UnityEngine.Random.InitState(7);
        // The crabs that startNewGame creates join the scene at once, but they run Start only in
        // the following frame, after the hand has been moved.
        Host.Frame(() => game.startNewGame(difficulty));
        scene.hand.transform.position = new Vector3(0, 5, 0);
        Host.Frame();
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame();
    }

    static void Press(string key)
    {
        // Input lasts one frame because Host.Frame clears it at the end, so each press is seen
        // exactly once.
        Input.keysDown.Add(key);
        Host.Frame();
    }

    static void Click()
    {
        Input.leftButtonUp = true;
        Host.Frame();
    }

    static List<CrabController> LiveCrabs() =>
        GameObject.FindGameObjectsWithTag("Crab").Select(c => c.GetComponent<CrabController>()).Where(c => c.isAlive).ToList();

    static string Output(System.Action run)
    {
        // The previous writer is restored in finally, so a failing assertion inside run still
        // leaves the console as it was.
        var console = System.Console.Out;
        var output = new StringWriter();
        System.Console.SetOut(output);
        try { run(); }
        finally { System.Console.SetOut(console); }
        return output.ToString();
    }

    // Drops a medicine of the type onto the hand, ready to fall at once.
    GameObject Catch(int type)
    {
        // Placed on the hand's centre, the copy overlaps the hand in the first frame's physics.
        // Callers then check that it compares equal to null, which it does once destroyed.
        var medicine = Object.Instantiate(scene.shelf.medicine[type], scene.hand.transform.position, Quaternion.identity);
        medicine.GetComponent<MedicineController>().timeTilDrop = 0;
        Frames(2);
        return medicine;
    }

    [Fact]
    public void StartingAGameResetsTheFieldAtItsDifficulty()
    {
        Start(0);
        Frames(120);
        // Switching to hard after two seconds of easy play must clear the old crabs and bite marks
        // and reset every counter.
        Host.Frame(() => game.startNewGame(2));

        Assert.Equal(60, GameObject.FindGameObjectsWithTag("Crab").Length);
        Assert.Empty(GameObject.FindGameObjectsWithTag("BiteMark"));
        Assert.Equal((60, 60, 0, 0, 100f), (game.numCrabsAlive, game.numCrabsTotal, game.numCrabsKilled, game.numBites, game.health));
        Assert.False(game.gameStartScreen.activeSelf || game.pauseScreen.activeSelf || game.gameOverScreen.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(new Vector3(0, 0, 0), scene.hand.transform.position);
        Frames(170);
        Assert.True(Object.FindObjectOfType<MedicineController>() == null);
    }

    [Fact]
    public void CrabsWanderAtTheirSpeedAndTurnOnTouchingAnotherCrab()
    {
        Start(1);
        var crabs = LiveCrabs();
        var before = crabs.Select(c => (c.transform.position, c.dirX, c.dirY)).ToList();
        Host.Frame();
        for (int i = 0; i < crabs.Count; i++)
        {
            // Multiplying a step by the direction is positive only when the crab moved the way it
            // faces. At 60 frames a second, the bounds become 0.444 to 1.356 per second.
            Assert.InRange((crabs[i].transform.position.x - before[i].position.x) * before[i].dirX, 0.0074f, 0.0226f);
            Assert.InRange((crabs[i].transform.position.y - before[i].position.y) * before[i].dirY, 0.0074f, 0.0226f);
        }

        // Centres 0.2 apart are closer than the two radii of 0.15 added together, so the next
        // physics step reports a new contact and crab 0 reverses both direction components.
        crabs[0].transform.position = new Vector3(6.2f, 1.9f, 0);
        crabs[1].transform.position = new Vector3(6.2f, 1.7f, 0);
        var (dirX, dirY) = (crabs[0].dirX, crabs[0].dirY);
        Host.Frame();
        Assert.Equal((-dirX, -dirY), (crabs[0].dirX, crabs[0].dirY));
    }

    [Fact]
    public void CrabsBiteAndMultiplyOnTheirTimer()
    {
        Start(0);
        Frames(60);

        Assert.True(game.numBites > 0);
        // Each bite takes 0.075 health, so 4 bites would leave 99.7.
        Assert.Equal(100 - game.numBites * 0.075f, game.health, 3);
        Assert.Equal(game.numBites, GameObject.FindGameObjectsWithTag("BiteMark").Length);
        // Each bite adds one crab to the total while the total is below maxCrabs, as the next
        // test's cap of 0 shows.
        Assert.Equal(20 + game.numBites, game.numCrabsTotal);

        game.numCrabsAlive = 45;
        game.calcRepoSpeed();
        Assert.Equal(1.1f, game.reproduceSpeed, 4);
    }

    [Fact]
    public void AtTheCapCrabsBiteWithoutCloning()
    {
        Start(0);
        game.maxCrabs = 0;
        Frames(60);

        Assert.True(game.numBites > 0);
        Assert.Equal(20, game.numCrabsTotal);
    }

    [Fact]
    public void TheMouseSteersTheHandWhileLockedAtCappedSpeedAndScratches()
    {
        var started = Output(() => Start(1));
        var body = scene.hand.GetComponent<Rigidbody2D>();
        Input.mouseX = 30;
        Host.Frame();
        Assert.True(body.velocity.x > 0 && scene.hand.transform.position.x > 0);

        // A huge mouse push still leaves the speed at or under 20, and the extra 0.001 allows for
        // float rounding.
        Input.mouseX = 100000;
        Frames(2);
        Assert.True(body.velocity.magnitude <= 20.001f);

        Assert.Contains("sound: scratch", started);
        // The scratch sound repeats on a timer: none in the next 230 frames, and at least one
        // within the 310 after that.
        Assert.DoesNotContain("scratch", Output(() => Frames(230)));
        Assert.Contains("sound: scratch", Output(() => Frames(310)));

        Press("pause");
        // Velocity is zeroed first, so any x velocity would have to come from this frame's push.
        // With the time scale at 0, the body's Step adds nothing anyway.
        body.velocity = default;
        Input.mouseX = 30;
        Host.Frame();
        Assert.Equal(0, body.velocity.x);
    }

    [Fact]
    public void TheHandKillsALiveCrabThatThenFallsAndGoes()
    {
        Start(0);
        var crab = LiveCrabs()[0];
        // The centres are the same, at distance 0, which is under the 0.55 the two radii allow, so
        // the next physics step reports the contact.
        scene.hand.transform.position = crab.transform.position;
        Host.Frame();

        Assert.False(crab.isAlive);
        Assert.True(game.numCrabsKilled >= 1);
        // The hand may touch several crabs, but killed and alive together must still equal the 20
        // the game began with.
        Assert.Equal(20, game.numCrabsAlive + game.numCrabsKilled);
        Assert.Same(game.deadCrabSprite, crab.GetComponent<SpriteRenderer>().sprite);
        var y = crab.transform.position.y;
        // A dead crab falls, and within 180 frames it is destroyed and compares equal to null.
        Frames(10);
        Assert.True(crab.transform.position.y < y);
        Frames(170);
        Assert.True(crab == null);
    }

    [Fact]
    public void ADeadCrabNeitherBitesNorCountsTwiceAndNoKillCountsAfterGameOver()
    {
        Start(0);
        game.maxCrabs = 0;
        var crabs = LiveCrabs();
        // This kills 19 crabs, then crabs[1] a second time. The count stays 19, so killing a dead
        // crab counts nothing.
        foreach (var crab in crabs.Skip(1)) crab.doKillCrab();
        crabs[1].doKillCrab();
        Assert.Equal(19, game.numCrabsKilled);
        Frames(50);
        // With one live crab and cloning capped at 0, at most one bite happens in 50 frames.
        Assert.InRange(game.numBites, 0, 1);

        // Health 0 ends the game on the next frame. After that, killing the last crab neither
        // counts nor changes the crab.
        game.health = 0;
        Host.Frame();
        crabs[0].doKillCrab();
        Assert.Equal(19, game.numCrabsKilled);
        Assert.True(crabs[0].isAlive);
    }

    [Fact]
    public void ACrabThatLeavesTheFieldGoesUncounted()
    {
        Start(0);
        var crab = LiveCrabs()[0];
        // At x 7 the crab is outside the field: it is destroyed in that frame, leaves the live
        // count and is not counted as killed.
        crab.transform.position = new Vector3(7, 0, 0);
        Host.Frame();

        Assert.True(crab == null);
        Assert.Equal((19, 0), (game.numCrabsAlive, game.numCrabsKilled));
    }

    [Fact]
    public void TheHudShowsTheCounters()
    {
        Start(0);
        scene.hand.transform.position = LiveCrabs()[0].transform.position;
        Frames(2);

        Assert.NotEqual("0", game.numKilled.text);
        Assert.Equal(game.numCrabsKilled.ToString(), game.numKilled.text);
        Assert.Equal(game.numCrabsAlive.ToString(), game.numAlive.text);
        Assert.Equal(game.health, game.healthSlider.value);
    }

    [Fact]
    public void ClearingTheCrabsWinsAndEmptyHealthLoses()
    {
        Start(0);
        // A fraction of 1 kills all 20 live crabs, and the win is found in the following frame.
        game.killRandomCrabs(1f);
        var sounds = Output(() => Host.Frame());
        Assert.True(game.gameOver && game.gameOverScreen.activeSelf);
        Assert.Same(game.winTitle[0], game.gameOverTitle.sprite);
        Assert.StartsWith("You actually did it.", game.gameOverText.text);
        Assert.Equal("Crabs Killed: 20\nBites: 0", game.gameOverScore.text);
        Assert.Contains("sound: win", sounds);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // After a win there is no crab left to find by tag, while after the loss below all 20
        // remain.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Crab"));

        Start(0);
        game.health = 0;
        sounds = Output(() => Host.Frame());
        Assert.Same(game.winTitle[1], game.gameOverTitle.sprite);
        Assert.StartsWith("Its just too many bites!", game.gameOverText.text);
        Assert.Contains("sound: loss", sounds);
        Assert.Equal(20, GameObject.FindGameObjectsWithTag("Crab").Length);
        // Two more seconds after the loss change nothing: no bites, no clones, and health stays 0.
        Frames(120);
        Assert.Equal((0f, 0, 20), (game.health, game.numBites, game.numCrabsTotal));
    }

    [Fact]
    public void TheWinIsCheckedBeforeTheLoss()
    {
        Start(0);
        game.killRandomCrabs(1f);
        // Both endings are met in the same frame, and the winning title is the one chosen.
        game.health = 0;
        Host.Frame();

        Assert.Same(game.winTitle[0], game.gameOverTitle.sprite);
    }

    [Fact]
    public void PlayAgainReturnsToTheStartScreen()
    {
        Start(0);
        game.health = 0;
        Host.Frame();
        Host.Frame(game.playAgain);

        Assert.True(game.gameStartScreen.activeSelf);
        Assert.False(game.gameOverScreen.activeSelf);
    }

    [Fact]
    public void PauseKeyAndLostFocusPauseAndAClickResumes()
    {
        Start(0);
        Press("pause");
        Assert.True(game.isPaused && game.pauseScreen.activeSelf);
        // Pausing sets the time scale to 0, so the frame time is 0 and nothing moves in the frames
        // that follow.
        Assert.Equal((0f, CursorLockMode.None), (Time.timeScale, Cursor.lockState));
        var crab = LiveCrabs()[0];
        var position = crab.transform.position;
        Frames(5);
        Assert.Equal(position, crab.transform.position);

        Click();
        Assert.False(game.isPaused || game.pauseScreen.activeSelf);
        Assert.Equal((1f, CursorLockMode.Locked), (Time.timeScale, Cursor.lockState));

        // Focus sends OnApplicationFocus outside any frame, so the pause takes effect at once.
        Host.Focus(false);
        Assert.True(game.isPaused);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void EscapePausesInPlayAndQuitsWhenPausedOrOver()
    {
        Start(0);
        Press("escape");
        Assert.True(game.isPaused);
        Assert.False(Application.quitRequested);
        Press("escape");
        Assert.True(Application.quitRequested);

        // A new scene has no game running, and Host.NewScene has reset quitRequested, so a single
        // escape must quit on its own.
        scene = new GameScene();
        Press("escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void AClickAfterGameOverUnpausesWithoutLockingTheCursor()
    {
        Start(0);
        game.health = 0;
        Host.Frame();
        Press("pause");
        Assert.True(game.isPaused);
        Click();

        Assert.False(game.isPaused);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void F12SavesANewScreenshotAndPTogglesTheMusic()
    {
        var folder = Directory.CreateTempSubdirectory();
        var workingFolder = Directory.GetCurrentDirectory();
        // The screenshot name is relative, so the test points the current folder at a fresh
        // temporary one and restores it in finally.
        Directory.SetCurrentDirectory(folder.FullName);
        try
        {
            File.WriteAllText("AaahCrabs_1.png", "older");
            // An existing AaahCrabs_1.png must be left alone, and the next free number, 2, used
            // instead.
            Press("f12");
            Assert.Equal("older", File.ReadAllText("AaahCrabs_1.png"));
            Assert.True(File.Exists("AaahCrabs_2.png"));
        }
        finally
        {
            Directory.SetCurrentDirectory(workingFolder);
            folder.Delete(true);
        }

        Press("p");
        Assert.True(scene.sound.music.isPlaying);
        Press("p");
        Assert.False(scene.sound.music.isPlaying);
    }

    [Fact]
    public void TheShelfDropsAMedicineThatHangsThenFalls()
    {
        Start(0);
        // A huge health keeps bites from ending the game during the long wait.
        game.health = 1e6f;
        Frames(170);
        Assert.True(Object.FindObjectOfType<MedicineController>() == null);
        // The first drop comes between frames 170 and 185 of the game.
        var sounds = Output(() => Frames(15));
        var medicine = Object.FindObjectOfType<MedicineController>();
        var y = medicine.transform.position.y;
        // While hanging, the medicine is half transparent and holds still for at least 170 frames.
        // It then falls fully opaque and is gone within 120 more frames.
        Assert.Equal(0.5f, medicine.GetComponent<SpriteRenderer>().color.a);

        Frames(170);
        Assert.Equal(y, medicine.transform.position.y);
        Frames(20);
        Assert.True(medicine.transform.position.y < y);
        Assert.Equal(1f, medicine.GetComponent<SpriteRenderer>().color.a);
        Frames(120);
        Assert.True(medicine == null);

        sounds += Output(() => Frames(600));
        // Over the 615 captured frames the shelf sound plays exactly twice.
        Assert.Equal(2, sounds.Split("sound: shelf").Length - 1);
    }

    [Fact]
    public void CaughtMedicineTakesEffectAndGoes()
    {
        Start(0);
        game.health = 50;
        // A caught steroid adds 10 health, taking 50 to 60, and is destroyed.
        var steroid = Catch(1);
        Assert.Equal(60f, game.health);
        Assert.True(steroid == null);

        var sounds = Output(() => Catch(2));
        // Insecticide kills a quarter of the 20 live crabs, leaving 5 killed and 15 alive.
        Assert.Equal((5, 15), (game.numCrabsKilled, game.numCrabsAlive));
        Assert.Contains("sound: insecticide", sounds);
    }

    [Fact]
    public void SteroidHealthStopsAtAHundredAndRashCreamChangesNothing()
    {
        Start(0);
        game.health = 95;
        Catch(1);
        // 95 plus 10 stops at 100.
        Assert.Equal(100f, game.health);

        var rashCream = Catch(0);
        Assert.Equal((100f, 20, 0), (game.health, game.numCrabsAlive, game.numCrabsKilled));
        Assert.True(rashCream == null);
    }

    [Fact]
    public void InsecticideKillsAQuarterOfTheLiveCrabsOnly()
    {
        Start(0);
        foreach (var crab in LiveCrabs().Take(8)) crab.doKillCrab();
        // With 8 already killed, a quarter of the 12 live crabs is 3, giving 11 killed and 9
        // alive.
        Catch(2);

        Assert.Equal((11, 9), (game.numCrabsKilled, game.numCrabsAlive));
    }

    [Fact]
    public void TheStudioLinkOpensItsAddress()
    {
        // OpenURL only prints "open" followed by the address, which the test reads back.
        Assert.Contains("open https://studio.example/", Output(() => Host.Frame(game.visitTorraNia)));
    }
}
