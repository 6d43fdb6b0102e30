// The host's part, not the game's: builds each scene that src/ loads in code, as Unity's scene files
// would hold it, with blank sprites and silent sounds, and hands on the player's key presses and clicks.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public static class Game
{
    // The scene's MainMenuManagerScript or GameOverScipt, whose public methods its buttons call
    static MonoBehaviour buttons;

    public static void Start()
    {
        // Boot wipes PlayerPrefs and resets the frame count before loading scene 0, which calls
        // BuildScene(0), so calling Start again restarts the game from a clean slate.
        Engine.Boot(BuildScene);
    }

    // One action of the player: wait SECONDS, press (a key) or click NAME (the scene's button that calls NAME, if it has one)
    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // An empty line gives the empty string and, like an unknown verb, matches no case, so
        // nothing happens and no frame runs.
        switch (words.Length > 0 ? words[0] : "")
        {
            case "wait":
                // Run turns seconds into a rounded frame count: wait 0.05 runs 3 frames and wait 1
                // runs 60. The invariant culture keeps the decimal separator a point.
                Engine.Run(double.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "press":
                // The key counts only on the one frame that follows, where Input.anyKeyDown is
                // true; the next frame clears it.
                Engine.PressKey();
                Engine.Frame();
                break;
            case "click":
                // GetMethod finds public methods only. With no button holder, as in a level, or no
                // such method, the nulls skip the call but a frame still runs, and a load the
                // button asks for happens at that frame's end.
                buttons?.GetType().GetMethod(words[1])?.Invoke(buttons, null);
                Engine.Frame();
                break;
        }
    }

    static void BuildScene(int scene)
    {
        // Cleared first so that a level, which sets no holder, never answers a click with the
        // previous scene's buttons.
        buttons = null;
        // Scenes 3 to 5 and any other number build nothing. Level one and the later level both
        // lead on to scene 2, and the credits reuse the menu with other music.
        switch (scene)
        {
            case 0:
                Menu("MenuMusic");
                break;
            case 1:
                Level(true, 2);
                break;
            case 2:
                Level(false, 2);
                break;
            case 6:
                GameOver();
                break;
            case 7:
                Menu("CreditsMusic");
                break;
        }
    }

    static void Menu(string musicName)
    {
        ConductorMainMenu conductor = Sound(musicName, 40).gameObject.AddComponent<ConductorMainMenu>();
        conductor.songBpm = 120;
        conductor.beatsPerLoop = 4;
        // Gives 0, 4, ... 76 and then 9999: twenty beats, one every four.
        conductor.beatsToHit = Beats(0, 4, 76);
        conductor.textAnim = Animator("TitleText");

        MainMenuManagerScript menu = new GameObject("MainMenuManager").AddComponent<MainMenuManagerScript>();
        menu.curtains = Animator("Curtains");
        menu.startSound = Sound("StartSound", 1);
        buttons = menu;
    }

    static void Level(bool levelOne, int nextScene)
    {
        float firstKnock = levelOne ? 4 : 0; // level one counts four beats in

        GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.levelOne = levelOne;
        gameManager.numberOfRhythmsToGenerate = 4;
        gameManager.blankRhythmSprite = new Sprite { name = "Blank" };
        for (int i = 0; i < 36; i++)
        {
            // Beat 0, then the half beats that the bits of the index pick
            Rhythm rhythm = new GameObject("Rhythm " + i).AddComponent<Rhythm>();
            rhythm.rhythmSprite = new Sprite { name = "Rhythm " + i };
            rhythm.rhythmNumbers.Add(0);
            for (int bit = 0; bit < 6; bit++)
            {
                if ((i >> bit & 1) == 1)
                {
                    // Bits 0 to 5 add 0.5 to 3. Index 5, with bits 0 and 2 set, gives 0, 0.5 and
                    // 1.5; index 3 gives 0, 0.5 and 1.
                    rhythm.rhythmNumbers.Add((bit + 1) / 2f);
                }
            }
            gameManager.rhythms.Add(rhythm);
        }

        // The music clip is 20 seconds long, which is when the stub's isPlaying turns false.
        Conductor conductor = Sound("Music", 20).gameObject.AddComponent<Conductor>();
        conductor.songBpm = 120;
        conductor.beatsPerLoop = 4;
        conductor.gameManager = gameManager;
        conductor.nextScene = nextScene;
        conductor.songEndAdditionalTime = 2;
        conductor.animationSpeed = 2;
        conductor.beatsToBounce = Beats(0, 1, 40);
        // Level one gives 12, 20, 28 and 36, and the later level 8, 16, 24 and 32, each list
        // closed by 9999.
        conductor.beatsForBars = Beats(firstKnock + 8, 8, firstKnock + 32);
        // For a later level, Beats(0, 1, -1) adds no beat because 0 is already past -1, so the
        // list holds only the closing 9999.
        conductor.beatsForCountIn = levelOne ? Beats(0, 1, 3) : Beats(0, 1, -1);
        for (int i = 1; i <= 4; i++)
        {
            conductor.soundList.Add(Sound("CountIn" + i, 0.4f));
        }
        conductor.one = new GameObject("One");
        // Two to Four start hidden. Engine prints a line only when an object's active state
        // differs from the last frame.
        conductor.two = Hidden("Two");
        conductor.three = Hidden("Three");
        conductor.four = Hidden("Four");
        conductor.bars = new GameObject("Bars").AddComponent<SpriteRenderer>();
        conductor.playerSealAnimator = Animator("PlayerSeal");
        conductor.bigSealAnimator = Animator("BigSeal");
        conductor.playerNeutralEyes = new GameObject("PlayerNeutralEyes");
        conductor.playerFailureEyes = Hidden("PlayerFailureEyes");
        conductor.bigSealNeutralEyes = new GameObject("BigSealNeutralEyes");
        conductor.bigSealFailureEyes = Hidden("BigSealFailureEyes");
        conductor.clapSound = Sound("Clap", 0.2f);
        conductor.knockSound = Sound("Knock", 0.2f);
        conductor.bigSealClap = Sound("BigSealClap", 0.2f);
        conductor.failureSound = Sound("Failure", 0.5f);
        conductor.rewindSound = Sound("Rewind", 1.5f);
        conductor.speedUp = Animator("SpeedUp");

        // The rewind sound's own root object, that carries it on into the next scene
        conductor.rewindSoundRoot = Sound("RewindSoundRoot", 10);
        conductor.rewindSoundRoot.gameObject.AddComponent<RewindSoundRoot>().levelOne = levelOne;

        conductor.myCamera = new GameObject("Camera").AddComponent<Camera>();
        conductor.postProcess = conductor.myCamera.gameObject.AddComponent<PostProcessVolume>();

        ScoreTrackerScript scoreTracker = new GameObject("ScoreTracker").AddComponent<ScoreTrackerScript>();
        scoreTracker.slider = new GameObject("Slider").AddComponent<Slider>();
        // maxValue is set before value because the slider clamps on assignment; with the default
        // maximum of 1, a value of 50 would become 1.
        scoreTracker.slider.maxValue = 100;
        scoreTracker.slider.value = 50;
        scoreTracker.sliderDecayRate = 2;
        scoreTracker.playerScoreText = Text("Score");
        scoreTracker.gameOverTimerText = Text("Countdown");
        scoreTracker.myCamera = conductor.myCamera;
        scoreTracker.objectsToShake = new GameObject("Objects");
        scoreTracker.curtainAnim = Animator("Curtain");
        scoreTracker.fartSound = Sound("Fart", 0.4f);
        scoreTracker.gameOverJingle = Sound("GameOverJingle", 2);
        scoreTracker.cowbellSound = Sound("Cowbell", 20);
        scoreTracker.volumeObject = Animator("Volume");
        conductor.scoreTracker = scoreTracker;
    }

    static void GameOver()
    {
        GameOverScipt gameOver = new GameObject("GameOver").AddComponent<GameOverScipt>();
        gameOver.curtain = Animator("Curtain");
        gameOver.finalScoreText = Text("FinalScore");
        gameOver.badEnding = Hidden("BadEnding");
        gameOver.neutralEnding = Hidden("NeutralEnding");
        gameOver.goodEnding = Hidden("GoodEnding");
        gameOver.badEndJingle = Sound("BadEndJingle", 3);
        gameOver.neutralEndJingle = Sound("NeutralEndJingle", 3);
        gameOver.goodEndJingle = Sound("GoodEndJingle", 3);
        buttons = gameOver;
    }

    // The beats from first to last, a step apart, closed by 9999 as the scripts' lists are
    static List<float> Beats(float first, float step, float last)
    {
        List<float> beats = new List<float>();
        // step must be above zero, or a first no greater than last never ends the loop. The steps
        // used here are whole numbers, which float adds without drift.
        for (float beat = first; beat <= last; beat += step)
        {
            beats.Add(beat);
        }
        beats.Add(9999);
        return beats;
    }

    static AudioSource Sound(string name, float length)
    {
        AudioSource sound = new GameObject(name).AddComponent<AudioSource>();
        // The clip has no samples, only a length, which decides how long isPlaying stays true
        // after Play.
        sound.clip = new AudioClip { length = length };
        return sound;
    }

    static Animator Animator(string name)
    {
        return new GameObject(name).AddComponent<Animator>();
    }

    static Text Text(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    static GameObject Hidden(string name)
    {
        GameObject gameObject = new GameObject(name);
        // Set inactive before Load copies activeSelf into shown, so starting hidden prints
        // nothing; only a later SetActive(true) prints shown.
        gameObject.SetActive(false);
        return gameObject;
    }
}
