/*
 * Drives the whole game through the same text actions that the example's input loop uses, then
 * checks what Engine printed, what PlayerPrefs holds, and the live scripts reached through
 * Conductor.instance. The constructor sends console output into a StringWriter and calls
 * Game.Start, which wipes PlayerPrefs and boots scene 0, so every test begins at the menu. Because
 * Engine and PlayerPrefs are static, that restart is what keeps the tests apart. A test that needs
 * another state sets PlayerPrefs first and then loads a scene through SceneManager, as the scripts
 * do. Timing helpers turn song beats into frame counts so that a press lands on one exact frame.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Each job of the game, played from its start: the example's scenes on the stand-in's loop
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        Game.Start();
    }

    static ScoreTrackerScript ScoreTracker => Conductor.instance.scoreTracker;

    static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Game.Do(line);
        }
    }

    // Loads a scene as the scripts do, and runs its first frames
    static void Load(int scene)
    {
        // LoadScene only marks the scene. Of the 3 frames, the first ends by building the scene
        // and calling Awake, and the next two run Update, with Start on the first of them.
        SceneManager.LoadScene(scene);
        Play("wait 0.05");
    }

    static void StartLevelOne()
    {
        Play("click StartGame", "wait 1");
    }

    // Runs the game up to the frame before the one at that beat of the level's song
    static void WaitUntil(float beat)
    {
        // The target frame is (dspSongTime + beat × secPerBeat) × 60. With 1 s and 0.5 s a beat,
        // beat 8 is frame 300, so from frame 100 it waits 199 frames and the following action runs
        // frame 300. A target already passed gives a negative wait, which runs no frame.
        double frames = Conductor.instance.dspSongTime * 60 + beat * Conductor.instance.secPerBeat * 60 - Engine.frame - 1;
        Play("wait " + (Math.Round(frames) / 60).ToString(CultureInfo.InvariantCulture));
    }

    // Presses a key on the frame at that beat, and gives what that did to the slider
    static float PressAt(float beat)
    {
        WaitUntil(beat);
        float before = ScoreTracker.slider.value;
        Play("press");
        // Positive for a hit and negative for a miss, as the tests read it.
        return ScoreTracker.slider.value - before;
    }

    static void WinLevel()
    {
        // The closing 9999 is not a beat to press. WaitUntil(36) then stops one frame short of
        // beat 36.
        foreach (float beat in Conductor.instance.beatsToHit.Where(beat => beat < 9999).ToList())
        {
            Assert.True(PressAt(beat) > 0.9f);
        }
        WaitUntil(36);
    }

    void AssertPrinted(params string[] lines)
    {
        int at = 0;
        foreach (string line in lines)
        {
            // Each search starts where the last line was found, so the lines must appear in this
            // order. The two spaces that Print puts after the time make the match start at the
            // line's beginning.
            at = output.ToString().IndexOf("  " + line + "\n", at, StringComparison.Ordinal);
            Assert.True(at >= 0, line + " not printed in order");
        }
    }

    int Count(string line)
    {
        return output.ToString().Split('\n').Count(printed => printed.EndsWith("  " + line));
    }

    [Fact]
    public void StartGameSetsThePrefsAndLoadsLevelOneASecondLater()
    {
        Play("click StartGame");
        Assert.Equal(50, PlayerPrefs.GetFloat("slidervalue"));
        Assert.Equal(0, PlayerPrefs.GetFloat("playerScore"));
        Assert.Equal(1, PlayerPrefs.GetFloat("damageAmount"));
        AssertPrinted("Curtains: Play", "StartSound plays");

        // 0.95 s is 57 frames after the click's own frame, still short of the load, which lands
        // within the next 3.
        Play("wait 0.95");
        Assert.Equal(0, Engine.scene);
        Play("wait 0.05");
        Assert.Equal(1, Engine.scene);
    }

    [Fact]
    public void CreditsAndBack()
    {
        Play("click Credits");
        // A click runs one frame, and the scene the button asked for loads at its end.
        Assert.Equal(7, Engine.scene);
        Play("click MainMenu");
        Assert.Equal(0, Engine.scene);
    }

    [Fact]
    public void QuitFromTheMenuAndTheGameOverScreen()
    {
        Play("click Quit");
        Assert.True(Engine.quit);
        AssertPrinted("quit", "log: Quit");

        // Start resets Engine.quit and reboots scene 0, so a second scene can be tested in the
        // same run.
        Game.Start();
        Load(6);
        Play("click Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void MenuMusicAnimatesTheTextOnItsBeatsAndLoopsAt78AndAHalf()
    {
        // At 120 bpm, the menu's beats 0 to 76 fall by 38 s, giving 20 StartAnim. The loop at beat
        // 78.5, or 39.25 s, falls between the two waits.
        Play("wait 39.2");
        AssertPrinted("MenuMusic plays", "TitleText: StartAnim");
        Assert.Equal(20, Count("TitleText: StartAnim"));
        Assert.Equal(1, Count("scene 0 loaded"));

        Play("wait 0.1");
        Assert.Equal(2, Count("scene 0 loaded"));
    }

    [Fact]
    public void LevelOneTakesTheFirstRhythmsAndALaterLevelDistinctOnesFromItsRange()
    {
        StartLevelOne();
        GameManager gameManager = Conductor.instance.gameManager;
        Assert.Equal(gameManager.rhythms.Take(4), gameManager.thisLevelRhythms);
        // Rhythms 0 to 3 are shifted 4 beats for the count-in and 8 beats per place: rhythm 3, {0,
        // 0.5, 1}, lands at 28, 28.5 and 29.
        Assert.Equal(new float[] { 4, 12, 12.5f, 20, 21, 28, 28.5f, 29, 9999 }, gameManager.beatsToKnock);
        Assert.Equal(new[] { "Rhythm 0", "Rhythm 1", "Rhythm 2", "Rhythm 3", "Blank", "Blank", "Blank" }, gameManager.barList.Select(sprite => sprite.name));

        PlayerPrefs.SetInt("rhythmListLower", 6);
        PlayerPrefs.SetInt("rhythmListUpper", 16);
        Load(2);
        gameManager = Conductor.instance.gameManager;
        Assert.Equal(4, gameManager.thisLevelRhythms.Distinct().Count());
        // Each rhythm's name carries its index in the list that Level built, which the assert
        // parses back.
        Assert.All(gameManager.thisLevelRhythms, rhythm => Assert.InRange(int.Parse(rhythm.gameObject.name.Split(' ')[1]), 6, 18));
        // A later level has no count-in, so each rhythm's pulses are shifted only by 8 beats per
        // place.
        var knocks = gameManager.thisLevelRhythms.SelectMany((rhythm, index) => rhythm.rhythmNumbers.Select(pulse => pulse + 8 * index));
        Assert.Equal(knocks.Append(9999), gameManager.beatsToKnock);
    }

    [Fact]
    public void LevelOneCountsInBeforeTheMusicAndALaterLevelStartsAtOnce()
    {
        StartLevelOne();
        WaitUntil(4);
        Assert.False(Conductor.instance.musicSource.isPlaying);
        Assert.False(ScoreTracker.sliderOn);
        // 0.02 s rounds to one frame, the one at beat 4.
        Play("wait 0.02");
        AssertPrinted("CountIn1 plays", "CountIn2 plays", "Two shown", "CountIn3 plays", "Three shown", "CountIn4 plays", "Four shown", "Music plays", "Four hidden", "Bars shown");
        Assert.True(ScoreTracker.sliderOn);

        Load(2);
        Assert.True(Conductor.instance.musicSource.isPlaying);
        Assert.True(ScoreTracker.sliderOn);
        Assert.True(Conductor.instance.bars.gameObject.activeSelf);
    }

    [Fact]
    public void TheBigSealKnocksAndThePlayerClapsItBack()
    {
        StartLevelOne();
        Assert.True(PressAt(8) > 0.9f);
        AssertPrinted("Knock plays", "BigSeal: Clap", "BigSealClap plays", "PlayerSeal: Clap", "Clap plays");
        Assert.True(Count("PlayerSeal: Bounce") > 0 && Count("BigSeal: Bounce") > 0);

        Assert.True(PressAt(10) < -0.9f);

        WaitUntil(16.2f);
        float before = ScoreTracker.slider.value;
        WaitUntil(16.4f);
        Assert.True(before - ScoreTracker.slider.value > 1);
        AssertPrinted("Failure plays", "PlayerFailureEyes shown", "PlayerFailureEyes hidden", "log: Too Late", "PlayerFailureEyes shown");
    }

    [Fact]
    public void TheHitWindowRunsFromATenthBeforeToThreeTenthsAfter()
    {
        StartLevelOne();
        // At 120 bpm a beat is 30 frames, so a tenth is 3 frames and three tenths is 9. Presses 4
        // and 2 frames early, and 8 and 10 frames late, fall on either side of those edges.
        Assert.True(PressAt(8 - 4 / 30f) < 0);
        Assert.True(PressAt(8 - 2 / 30f) > 0);
        Assert.True(PressAt(16 + 8 / 30f) > 0);
        Assert.True(PressAt(16.5f + 10 / 30f) < 0);
    }

    [Fact]
    public void AnEmptySliderRunsTheCountdownToGameOver()
    {
        StartLevelOne();
        WaitUntil(5);
        float before = ScoreTracker.slider.value;
        WaitUntil(7);
        // Beats 5 to 7 are one second, over which the decay rate of 2 set by Level takes 2 points
        // off the slider.
        Assert.Equal(2, before - ScoreTracker.slider.value, 2);

        while (ScoreTracker.slider.value >= 15)
        {
            Play("wait 0.1");
        }
        Assert.True(Conductor.instance.postProcess.weight > 0);
        Assert.NotEqual(ScoreTracker.originalObjectsPos, ScoreTracker.objectsToShake.transform.position);

        Play("wait 40");
        AssertPrinted("Countdown alpha 1", "log: Game Over", "Music stops", "Fart plays", "GameOverJingle plays", "PlayerFailureEyes shown", "Curtain: Play", "scene 6 loaded");
        Assert.Equal(6, Engine.scene);
    }

    [Fact]
    public void MissesTakeTimeOffTheCountdownOnlyWhileItRuns()
    {
        PlayerPrefs.SetFloat("slidervalue", 3.1f);
        Load(1);
        PressAt(1);
        Assert.Equal(5, ScoreTracker.gameOverTimer);

        // The slider runs out at beat 6; a press off the beat costs a second, a hit sets the countdown back to 5
        WaitUntil(7.5f);
        float before = ScoreTracker.gameOverTimer;
        Play("press");
        // The second, plus one frame's 1/60 s of countdown, since the press frame also ticks.
        Assert.Equal(1 + 1 / 60f, before - ScoreTracker.gameOverTimer, 3);
        PressAt(8);
        Play("wait 0.02");
        Assert.Equal(5, ScoreTracker.gameOverTimer);

        // A beat that passes unhit costs half a second
        WaitUntil(16);
        before = ScoreTracker.gameOverTimer;
        WaitUntil(16.5f);
        // Half a beat is 15 frames, or 0.25 s of ticking, so the other 0.5 is the cost of the
        // unhit beat.
        Assert.Equal(0.75, before - ScoreTracker.gameOverTimer, 3);
        AssertPrinted("Countdown color Color { r = 1, g = 0, b = 0, a = 1 }", "Countdown color Color { r = 1, g = 1, b = 1, a = 1 }");
    }

    [Fact]
    public void AWonLevelScoresAndCarriesTheSliderAndRangeIntoTheNext()
    {
        StartLevelOne();
        WinLevel();
        Play("wait 0.02");
        AssertPrinted("Rewind plays", "RewindSoundRoot plays", "SpeedUp: SpeedUp");
        Assert.Equal(Conductor.instance.animationSpeed, Conductor.instance.speedUp.speed);
        Assert.False(ScoreTracker.sliderOn);
        Assert.Equal(2, PlayerPrefs.GetInt("rhythmListLower"));
        Assert.Equal(12, PlayerPrefs.GetInt("rhythmListUpper"));
        float slider = ScoreTracker.slider.value;

        Play("wait 1.6");
        Assert.Equal(2, Engine.scene);
        Assert.Equal(1, PlayerPrefs.GetFloat("playerScore"));
        Assert.Equal(slider, PlayerPrefs.GetFloat("slidervalue"));
        AssertPrinted("scene 2 loaded", "Score text 1");
        Assert.InRange(ScoreTracker.slider.value, slider - 0.5f, slider);
        float before = ScoreTracker.slider.value;
        Play("wait 1");
        Assert.Equal(2 * 1.1f, before - ScoreTracker.slider.value, 2);
    }

    [Fact]
    public void TheRhythmRangeGoesBackToTheStartAt34()
    {
        PlayerPrefs.SetFloat("slidervalue", 100);
        PlayerPrefs.SetInt("rhythmListLower", 22);
        PlayerPrefs.SetInt("rhythmListUpper", 32);
        Load(2);
        WaitUntil(33);
        Assert.Equal(0, PlayerPrefs.GetInt("rhythmListLower"));
        Assert.Equal(10, PlayerPrefs.GetInt("rhythmListUpper"));
    }

    [Fact]
    public void TheCowbellFadesAtScore12AndIsSilentAbove()
    {
        PlayerPrefs.SetFloat("playerScore", 12);
        Load(2);
        Play("wait 1");
        AssertPrinted("Volume: Play");
        Assert.True(ScoreTracker.cowbellSound.volume < 0.8f);

        PlayerPrefs.SetFloat("playerScore", 13);
        Load(2);
        Assert.Equal(0, ScoreTracker.cowbellSound.volume);
    }

    /// <summary>
    /// The scores sit on each side of the edges between endings: 7 and 8, and 11 and 12.
    /// </summary>
    [Theory]
    [InlineData(7, "Bad")]
    [InlineData(8, "Neutral")]
    [InlineData(11, "Neutral")]
    [InlineData(12, "Good")]
    public void TheGameOverScreenShowsTheEndingOfTheScore(float score, string ending)
    {
        PlayerPrefs.SetFloat("playerScore", score);
        Load(6);
        AssertPrinted("Curtain: PlayReverse", "FinalScore text " + score, ending + "EndJingle plays", ending + "Ending shown");
        Assert.Equal(1, output.ToString().Split("Ending shown").Length - 1);

        Play("click MainMenu");
        Assert.Equal(0, Engine.scene);
    }

    [Fact]
    public void TheRewindSoundPlaysOnIntoTheNextSceneForItsLast45Seconds()
    {
        StartLevelOne();
        WinLevel();
        AudioSource rewindSoundRoot = Conductor.instance.rewindSoundRoot;
        Play("wait 1.7");
        Assert.Equal(2, Engine.scene);
        Assert.True(rewindSoundRoot.isPlaying);

        // Level one started a second in
        Play("wait " + (45.9 - AudioSettings.dspTime).ToString(CultureInfo.InvariantCulture));
        Assert.Equal(0, Count("RewindSoundRoot destroyed"));
        Play("wait 0.2");
        Assert.Equal(1, Count("RewindSoundRoot destroyed"));
    }
}
