/*
 * Drives the example game through GameWorld: tests press named buttons, advance host time, read
 * private fields by reflection through Get, and check the trigger value, time scale, panels,
 * character, camera, levels, pads, audio and splash. Each class covers one area: whole-run flows,
 * character and pads, level spawning, scene objects, and startup through the splash scene and the
 * text-driven Program.Run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VelreNor;
using Xunit;

/// <summary>
/// Whole runs from the menu: tutorial, win and lose endings, pause, replay, menu and the screen
/// sleep setting.
/// </summary>
public class FlowTests : GameWorld
{
    [Fact]
    public void AFirstRunGoesThroughTheTutorialClimbsAndEndsWithTheWinPanelAndTheHighscoreSaved()
    {
        // A first run opens the tutorial with time stopped; after tutorialplay time stays at 0
        // past 1.4 s and is back at 1 by 1.6 s.
        Press("play");
        Assert.Equal(("Tutorial", 0f), (trigger, Time.timeScale));
        Press("tutorialplay");
        Host.Run(1.4f);
        Assert.Equal(0f, Time.timeScale);
        Host.Run(0.2f);
        Assert.Equal(1f, Time.timeScale);
        Host.Run(4);
        // The score text ends in 'm', which is trimmed before parsing.
        int score = int.Parse(Scenes.scoreText.text.TrimEnd('m'));
        Assert.True(score > 20 && Scenes.character.position.y > 15);
        // Full tilt to one side steers the character off so the run ends within the next 4 s.
        Input.acceleration = new Vector3(1, 0, 0);
        Host.Run(4);
        Assert.Equal(("End", true, false), (trigger, Scenes.winPanel.activeSelf, Scenes.losePanel.activeSelf));
        // A new best shows the win panel, with the run score and highscore texts equal.
        Assert.Equal(Scenes.gameOverScoreText.text, Scenes.gameOverHighscoreText.text);
        Assert.Equal(DataManager.highscore + "m", Scenes.gameOverHighscoreText.text);
        Assert.True(DataManager.highscore >= score);
    }

    [Fact]
    public void ALowerScoreShowsTheLosePanelAndKeepsTheHighscore()
    {
        // A highscore of 1000 is out of reach in these runs, so the lose panel shows and the saved
        // value stays.
        DataManager.highscore = 1000;
        StartRun();
        Assert.Equal("Play", trigger);
        Input.acceleration = new Vector3(1, 0, 0);
        Host.Run(4);
        Assert.Equal(("End", false, true), (trigger, Scenes.winPanel.activeSelf, Scenes.losePanel.activeSelf));
        Assert.Equal(("1000m", 1000), (Scenes.gameOverHighscoreText.text, DataManager.highscore));
    }

    [Fact]
    public void PauseStopsTimeResumeRestartsItAndPauseIsOffAfterGameOver()
    {
        StartRun();
        Press("pause");
        Assert.Equal(("Pause", 0f), (trigger, Time.timeScale));
        // While paused, one second of host time leaves the height unchanged; after resume it moves
        // again.
        float height = Scenes.character.position.y;
        Host.Run(1);
        Assert.Equal(height, Scenes.character.position.y);
        Press("resume");
        Assert.Equal(("Resume", 1f), (trigger, Time.timeScale));
        Host.Run(0.2f);
        Assert.NotEqual(height, Scenes.character.position.y);
        // Once the game has ended, pressing pause changes neither the trigger nor the time scale.
        game.EndGame(0);
        Press("pause");
        Assert.Equal(("End", 0f), (trigger, Time.timeScale));
    }

    [Fact]
    public void ReplayAndMenuBringCharacterCameraAndLevelsBack()
    {
        StartRun();
        Host.Run(3);
        // The spawned levels are kept from before the replay so the test can check that they were
        // all deactivated.
        Level[] levels = Get<Level[]>(LevelManager.instance, "_spawnedLevels");
        game.EndGame(5);
        Press("replay");
        // Replay puts the character back at y -3 with no vertical speed, then holds time at 0 for
        // between 0.45 and 0.55 s.
        Assert.Equal(("Replay", -3f, 0f), (trigger, Scenes.character.position.y, body.velocity.y));
        Assert.All(levels, level => Assert.False(level.gameObject.activeSelf));
        Host.Run(0.45f);
        Assert.Equal(0f, Time.timeScale);
        Host.Run(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.InRange(Scenes.camera.position.y, 0f, Scenes.character.position.y + 3);
        Host.Run(2);
        Press("pause");
        Press("pausemenu");
        Assert.Equal(("Menu", -3f), (trigger, Scenes.character.position.y));
        // Going to the menu from pause also resets the character and starts the menu music.
        Assert.True(Get<ManagedAudioSource>(game, "_menuMusic").component.isPlaying);
    }

    [Fact]
    public void TheScreenStaysAwakeInPlayAndIsHandedBackInTheBackgroundAndOnQuit()
    {
        // The sleep timeout is NeverSleep only while a run is in the foreground; background and
        // quit hand it back, and after quit, pause and a resume do not take it again.
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
        StartRun();
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Host.ApplicationPause(true);
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
        Host.ApplicationPause(false);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Host.Quit();
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
        Press("pause");
        Host.ApplicationPause(false);
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
    }
}

/// <summary>
/// Character movement and pads; padPrefab reads a pad field from the level prefab at index 25.
/// </summary>
public class CharacterAndPadTests : GameWorld
{
    private static Jumper padPrefab(string field) => Get<Jumper>(Get<NormalLevel[]>(LevelManager.instance, "_levelPrefabs")[25], field);

    /// <summary>
    /// Collects the names of all audio sources that are playing, for checking which sounds a pad
    /// started.
    /// </summary>
    private static List<string> PlayingSounds()
    {
        List<string> playing = new List<string>();
        AudioManager.ForEachAudioSource(source =>
        {
            if (source.isPlaying)
            {
                playing.Add(source.name);
            }
        });
        return playing;
    }

    [Fact]
    public void TiltSetsTheHorizontalSpeed()
    {
        StartRun();
        Input.acceleration = new Vector3(0.5f, 0, 0);
        Host.Frame();
        // A tilt of 0.5 gives a horizontal speed of 7.5 in one frame.
        Assert.Equal(7.5f, body.velocity.x);
    }

    [Fact]
    public void TouchingTheFinishStopsTheCharacterThenItFallsOut()
    {
        StartRun();
        body.velocity = new Vector2(3, -5);
        // Falling onto the finish at y -4.2 moves the first child to layer 5, nearly stops the
        // fall, plays the collision sound, and the run ends within 3 s.
        Scenes.character.position = new Vector3(0, -4.2f);
        Host.Run(0.05f);
        Assert.Equal(5, Scenes.character.GetChild(0).gameObject.layer);
        Assert.InRange(body.velocity.y, -1f, 0f);
        Assert.True(Get<ManagedAudioSource>(Scenes.character.GetComponent<Character>(), "_collisionSfx").component.isPlaying);
        Host.Run(3);
        Assert.Equal("End", trigger);
    }

    [Fact]
    public void TheSpecialModeLiftsTheCharacterWithoutGravityUntilItEnds()
    {
        StartRun();
        ParticleSystem effect = Scenes.character.GetComponentInChildren<ParticleSystem>();
        // The special mode sets a rising speed of 15 with no gravity and plays the effect;
        // finishing it restores gravity 1 and stops the effect.
        game.StartSpecial();
        Assert.Equal((15f, 0f, true), (body.velocity.y, body.gravityScale, effect.isPlaying));
        Host.Run(1);
        Assert.Equal(15f, body.velocity.y);
        game.FinishSpecial();
        Assert.Equal((1f, false), (body.gravityScale, effect.isPlaying));
    }

    [Fact]
    public void APadBouncesThePlayerWithItsEffectAndSoundsAndIsPutAway()
    {
        StartRun();
        // The first slot of the second spawned level holds a pad; landing on it falling at 3
        // bounces the player up to about 10 and empties the slot.
        Transform slot = Get<Level[]>(LevelManager.instance, "_spawnedLevels")[1].transform.GetChild(0);
        Jumper pad = slot.GetChild(0).GetComponent<Jumper>();
        Vector3 place = pad.transform.position;
        int index = Get<int>(typeof(Jumper), "_backgroundSfxIndex");
        body.velocity = new Vector2(0, -3);
        Scenes.character.position = place;
        Host.Run(0.05f);
        Assert.Equal(10f, body.velocity.y, 0);
        Assert.Equal((false, 0), (pad.gameObject.activeSelf, slot.childCount));
        ManagedParticleSystem effect = Object.FindObjectOfType<ManagedParticleSystem>();
        Assert.Equal((place, true), (effect.transform.position, effect.component.isPlaying));
        Assert.Contains("Jump(Clone)", PlayingSounds());
        // The background sound is picked from three by the static index, which then advances
        // modulo 3: index 2 plays "Background C(Clone)" and wraps to 0.
        Assert.Contains("Background " + "ABC"[index] + "(Clone)", PlayingSounds());
        Assert.Equal((index + 1) % 3, Get<int>(typeof(Jumper), "_backgroundSfxIndex"));
    }

    [Fact]
    public void PadsIgnoreOtherBodiesAndAPlayerRisingFaster()
    {
        StartRun();
        // A stone body and a player already rising at 12 without gravity pass over the pad: it
        // stays active, the player keeps 12 and the stone gets no push.
        Jumper pad = PoolManager.Spawn(padPrefab("_jumperPrefab"), new Vector3(0, 60));
        GameObject stone = new GameObject("Stone");
        stone.AddComponent<Rigidbody2D>().gravityScale = 0;
        stone.AddComponent<BoxCollider2D>();
        stone.transform.position = pad.transform.position;
        body.velocity = new Vector2(0, 12);
        body.gravityScale = 0;
        Scenes.character.position = new Vector3(0, 60);
        Host.Run(0.05f);
        Assert.Equal((true, 12f), (pad.gameObject.activeSelf, body.velocity.y));
        Assert.Equal(0f, stone.GetComponent<Rigidbody2D>().velocity.y);
    }

    [Fact]
    public void TheSpecialPadStartsTheSpecialMode()
    {
        StartRun();
        // The special pad is put away and starts the special mode, showing the warning image.
        Jumper pad = PoolManager.Spawn(padPrefab("_specialJumperPrefab"), new Vector3(0, 60));
        Scenes.character.position = new Vector3(0, 60);
        body.velocity = Vector2.zero;
        Host.Run(0.05f);
        Assert.Equal((15f, 0f, false), (body.velocity.y, body.gravityScale, pad.gameObject.activeSelf));
        Assert.True(Scenes.warningImage.enabled);
    }

    [Fact]
    public void AMovingPadTurnsAtTwo()
    {
        // Time is set to run by hand because no run is started; over 300 frames the pad swings
        // between about -2 and 2.
        Time.timeScale = 1;
        Jumper pad = PoolManager.Spawn(padPrefab("_jumperPrefab"), new Vector3(0, 200));
        List<float> positions = new List<float>();
        for (int frame = 0; frame < 300; frame++)
        {
            Host.Frame();
            positions.Add(pad.transform.position.x);
        }
        Assert.InRange(positions.Max(), 2f, 2.1f);
        Assert.InRange(positions.Min(), -2.1f, -2f);
    }
}

/// <summary>
/// Level spawning, the special-level sequence, the highscore line, and slot handling on despawn and
/// validation.
/// </summary>
public class LevelTests : GameWorld
{
    [Fact]
    public void TheFirstLevelsStandAt5_15And25AndTheNextSpawnsAt20()
    {
        StartRun();
        LevelManager manager = LevelManager.instance;
        Level[] levels = Get<Level[]>(manager, "_spawnedLevels").ToArray();
        // A run starts with three levels 10 apart, each holding four objects spread over four
        // slots.
        Assert.Equal(new[] { 5f, 15f, 25f }, levels.Select(level => level.transform.position.y));
        Assert.All(levels, level => Assert.Equal(4, Enumerable.Range(0, 4).Sum(slot => level.transform.GetChild(slot).childCount)));
        // Nothing spawns below 20; at 20 the oldest level is despawned, a new one appears at 35,
        // and the next spawn height moves up 10 to 30.
        manager.UpdateLevel(19.9f);
        Assert.Same(levels[0], Get<Level[]>(manager, "_spawnedLevels")[0]);
        manager.UpdateLevel(20);
        Assert.Equal(new[] { 15f, 25f, 35f }, Get<Level[]>(manager, "_spawnedLevels").Select(level => level.transform.position.y));
        Assert.Equal((false, 30f), (levels[0].gameObject.activeSelf, Get<float>(manager, "_nextSpawnHeight")));
    }

    [Fact]
    public void TheFirstSpecialTriggerBuysThreeSpecialLevelsAfterATwoSecondWarning()
    {
        StartRun();
        LevelManager manager = LevelManager.instance;
        Level[] atFinish = null;
        string platform = null;
        // The handler snapshots the levels when the special mode ends and checks that the first
        // slot holds the platform named for its side, Left for negative x.
        game.onSpecialFinish += () =>
        {
            atFinish = Get<Level[]>(manager, "_spawnedLevels").ToArray();
            Transform node = atFinish[0].transform.GetChild(0);
            platform = (node.localPosition.x < 0 ? "Left" : "Right") + " Platform(Clone)" == node.GetChild(0).name ? "placed" : node.GetChild(0).name;
        };
        game.StartSpecial();
        // StartSpecial shows the warning and queues three special levels; the warning turns off
        // between 1.9 and 2.1 s.
        Assert.Equal((true, 3), (Scenes.warningImage.enabled, Get<int>(manager, "_specialRemaining")));
        Host.Run(1.9f);
        Assert.True(Scenes.warningImage.enabled);
        Host.Run(0.2f);
        Assert.False(Scenes.warningImage.enabled);
        Host.Run(3);
        // By the end two special levels lead and a normal level follows.
        Assert.Equal(new[] { "SpecialLevel", "SpecialLevel", "NormalLevel" }, atFinish.Select(level => level.GetType().Name));
        Assert.Equal("placed", platform);

        Level[] before = Get<Level[]>(manager, "_spawnedLevels").ToArray();
        // Another StartSpecial right after shifts the levels forward at the next spawn height and
        // leaves the last entry empty.
        game.StartSpecial();
        manager.UpdateLevel(Get<float>(manager, "_nextSpawnHeight"));
        Assert.Equal(new[] { before[1], before[2], null }, Get<Level[]>(manager, "_spawnedLevels"));
    }

    [Fact]
    public void TheToastyShowsOnceTheSavedHighscoreIsPassed()
    {
        // With a saved highscore of 10 the line stands at y 10; once the run passes it, the beaten
        // line shows and the toasty gets "Show".
        DataManager.highscore = 10;
        StartRun();
        LevelManager manager = LevelManager.instance;
        Transform line = Get<Transform>(manager, "_highscoreLine"), beaten = Get<Transform>(manager, "_beatenHighscoreLine");
        Animator toasty = Get<Animator>(manager, "_toastyAnimator");
        Assert.Equal((true, false, 10f, null), (line.gameObject.activeSelf, beaten.gameObject.activeSelf, line.position.y, toasty.lastTrigger));
        Host.Run(3);
        Assert.Equal((false, true, "Show"), (line.gameObject.activeSelf, beaten.gameObject.activeSelf, toasty.lastTrigger));
    }

    [Fact]
    public void ADespawnedLevelPutsItsSlotsObjectsAwayAndAddChildAddsASlot()
    {
        // A special level spawned from the pool and filled by Spawn; despawning it empties the
        // first slot and deactivates the platform.
        SpecialLevel level = PoolManager.Spawn(Get<SpecialLevel[]>(LevelManager.instance, "_specialPrefabs")[0], new Vector3(0, 100));
        level.Spawn();
        Transform platform = level.transform.GetChild(0).GetChild(0);
        PoolManager.Despawn(level);
        Assert.Equal((0, false), (level.transform.GetChild(0).childCount, platform.gameObject.activeSelf));
        // Setting _addChild and sending OnValidate adds a fourth child named Slot and clears the
        // flag again.
        Scenes.Set(level, "_addChild", true);
        level.SendMessage("OnValidate");
        Assert.Equal((4, "Slot", false), (level.transform.childCount, level.transform.GetChild(3).name, Get<bool>(level, "_addChild")));
    }
}

/// <summary>
/// Camera following and borders, parallax, and the sound toggle.
/// </summary>
public class SceneTests : GameWorld
{
    [Fact]
    public void TheCameraFollowsOnlyUpwardAndAResetTweensItBackInOneSecond()
    {
        CameraManager manager = Scenes.camera.GetComponent<CameraManager>();
        Assert.Equal((-4.5f, 4.5f), (Get<Transform>(manager, "_leftBorder").position.x, Get<Transform>(manager, "_rightBorder").position.x));
        StartRun();
        Host.Run(2);
        float top = Scenes.camera.position.y;
        Assert.True(top > 5);
        // Dropping the character 6 below the camera leaves the camera where it was, since it only
        // follows upward.
        Scenes.character.position = new Vector3(0, top - 6);
        Host.Run(0.1f);
        Assert.Equal(top, Scenes.camera.position.y);
        // From the game over menu the camera tweens back over one second: halfway through it sits
        // between 30% and 70% of its height, and by 1.05 s it is at 0.
        game.EndGame(1);
        Press("gameovermenu");
        Host.Run(0.5f);
        Assert.InRange(Scenes.camera.position.y, top * 0.3f, top * 0.7f);
        Host.Run(0.55f);
        Assert.Equal(0f, Scenes.camera.position.y, 3);
    }

    [Fact]
    public void AParallaxLayerMovesByItsStrengthTimesTheCameraMove()
    {
        // The second parallax layer moves 0.3 times the camera's height.
        Transform hills = ParallaxController.instance.listObject[1].transform;
        StartRun();
        Host.Run(2);
        Assert.Equal(0.3f * Scenes.camera.position.y, hills.position.y, 3);
    }

    [Fact]
    public void TheSoundToggleMutesEverySourceAndShowsTheSavedStateWhenEnabled()
    {
        Toggle toggle = Object.FindObjectOfType<Toggle>();
        Image image = toggle.GetComponent<Image>();
        AudioSource click = Get<ManagedAudioSource>(toggle.GetComponent<SoundButton>(), "_clickButtonSfx").component;
        Assert.Equal("Sound On", image.sprite.name);
        // Pressing the sound toggle mutes every source, turns the toggle off, swaps the sprite to
        // Sound Off and plays the click.
        Press("sound");
        Assert.Equal((true, false, "Sound Off", true), (AudioManager.isMute, toggle.isOn, image.sprite.name, click.isPlaying));
        AudioManager.ForEachAudioSource(source => Assert.True(source.mute));
        click.Stop();
        // Re-enabling the toggle after unmuting shows the saved state, on, without playing the
        // click.
        toggle.gameObject.SetActive(false);
        AudioManager.isMute = false;
        toggle.gameObject.SetActive(true);
        Assert.Equal((true, "Sound On", false, false), (toggle.isOn, image.sprite.name, click.isPlaying, AudioManager.isMute));
    }
}

/// <summary>
/// Startup tests on World, which register the scenes and load Splash themselves.
/// </summary>
public class StartTests : World
{
    [Fact]
    public void TheSplashShowsItsImagesOneAfterAnotherThenTheGame()
    {
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        GameObject first = Scenes.splashImages[0].gameObject, second = Scenes.splashImages[1].gameObject;
        // The first image is visible at full red at 1 s and the second has replaced it by 2.3 s;
        // at 3.9 s the splash is still up, and by 4.2 s the game has loaded and the splash image
        // compares equal to null.
        Host.Run(1);
        Assert.Equal((true, false, 1f), (first.activeSelf, second.activeSelf, Scenes.splashImages[0].color.r));
        Host.Run(1.3f);
        Assert.Equal((false, true), (first.activeSelf, second.activeSelf));
        Host.Run(1.6f);
        Assert.True(second.activeSelf && GameManager.instance == null);
        Host.Run(0.3f);
        Assert.True(GameManager.instance != null && second == null);
    }

    [Fact]
    public void TheSampleInputShowsTheSplashTheMenuTheTutorialARunAndItsEnd()
    {
        StringWriter output = new StringWriter();
        // The input starts with the unknown command "fly" and a press before the menu, then the
        // sample file with "press replay" put before each "press play", so both off-screen
        // messages appear.
        Program.Run(new StringReader("fly\npress play\n" + File.ReadAllText("input.txt").Replace("press play", "press replay\npress play")), output);
        string text = output.ToString();
        Assert.StartsWith("start: splash: none", text);
        Assert.Contains("unknown command 'fly'; commands:", text);
        Assert.Contains("\nplay is not on screen", text);
        Assert.Contains("wait 1: splash: Studio Logo", text);
        Assert.Matches(@"replay is not on screen\r?\npress play: trigger=Tutorial score=0m .* timescale=0\r?\n", text);
        Assert.Matches(@"wait 4: trigger=TutorialPlay score=[1-9]\d+m", text);
        // The back-reference requires the game over text to repeat the run score as the highscore.
        Assert.Matches(@"trigger=End score=(\d+)m gameover=\1m/\1m panel=win", text);
        Assert.Contains("sound=off", text);
    }
}
