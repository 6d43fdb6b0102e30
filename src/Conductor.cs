using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the level from the audio DSP clock. Each cue list is walked in order with its own index,
/// so every list must be sorted ascending. Every list must also end in a beat the song never
/// reaches, or the index runs past the end and throws.
/// </summary>
public class Conductor : MonoBehaviour
{
    #region Song Beat and Timing Variables
    public float songBpm; //The Beats Per Minute of the song
    public float secPerBeat; //Number of Seconds before each beat
    public float songPosition; //Current position of the song (seconds)
    public float songPositionInBeats; //Current position of the song in beats
    public float playerBeatInput;
    public float dspSongTime; //The Time that the system has been on while the song has been playing

    public AudioSource musicSource; //The audio Source that we are using as the main song

    public float beatsPerLoop; //Get the number of beats in the loop

    public int completedLoops = 0; //Data For how many loops have happened

    public float loopPositionInBeats; //How many beats have passed in the current loop

    public float loopPositionInAnalog; //How far is this bar between 0 (the beginning) and 1 (the end)

    public float firstBeatOffset; //The Amount of time before the first beat

    public static Conductor instance;

    public GameManager gameManager;

    #endregion

    #region Player Beat Variables

    public List<float> beatsToHit; //List of points in time when the player should hit the beat

    public int beatsToHitIndex = 0; //Data point for the next beat in the list

    public float currentBeatToHit; //Get the next beat in the list;

    bool beatHit;

    #endregion

    #region Player Beat Bounce Variables

    public List<float> beatsToBounce; //List of points in time when the player should do a special bounce

    public int beatsToBounceIndex = 0; //Data point for the next beat in the list

    public float currentBeatToBounce; //Get the next beat in the list;

    #endregion

    #region Knock Variables

    public List<float> beatsToKnock; //List of points in time when the knock sounds should play

    public int beatsToKnockIndex = 0; //Data point for the next beat in the list

    public float currentBeatToKnock; //Get the next beat in the list;

    #endregion

    #region Visual Rhythm Bars Control Variables
    public List<float> beatsForBars; //List of points in time when the rhythm bars should change

    public int beatsForBarsIndex = 0; //Data point for the next beat in the list

    public float currentBeatforBars; //Get the next beat in the list;

    public List<Sprite> barList; // List of Sprites that corresponds to the timing and pitch values of each beat;

    #endregion

    #region Special Seal 'Punish' Slap Variables

    public List<float> beatsForBigSealSlap; //List of points in time when the big seal should clap;

    public int beatsForBigSealSlapIndex = 0; //Data point for the next beat in the list

    public float currentBeatForBigSealSlap; //Get the next beat in the list;

    #endregion

    #region Count In Variables

    public List<float> beatsForCountIn; //List of points in time when the count in sounds should play;

    public List<AudioSource> soundList;

    public int beatsForCountInIndex = 0; //Data point for the next beat in the list

    public float currentBeatForCountIn;

    #endregion

    #region Animation Variables

    public Animator playerSealAnimator;
    public Animator bigSealAnimator;

    #endregion

    #region SFX Variables

    public AudioSource clapSound;
    public AudioSource knockSound;
    public AudioSource bigSealClap;
    public AudioSource failureSound;
    public AudioSource rewindSound;
    public AudioSource rewindSoundRoot;


    #endregion

    #region UI Elements

    public GameObject one;
    public GameObject two;
    public GameObject three;
    public GameObject four;


    public SpriteRenderer bars;
    #endregion

    bool musicStarted = false;
    bool failureEyesOn = false;

    #region Facial Expression Variables

    public GameObject playerNeutralEyes;
    public GameObject playerFailureEyes;

    public GameObject bigSealNeutralEyes;
    public GameObject bigSealFailureEyes;

    #endregion

    public ScoreTrackerScript scoreTracker;
    bool levelEnded = false;
    public int nextScene;
    public Animator speedUp;

    public Camera myCamera;
    public PostProcessVolume postProcess;
    LensDistortion lensDistortion;

    float songEndPoint;

    public float songEndAdditionalTime;

    public float animationSpeed;

    public bool gameOver = false;

    float timeForRedText;

    bool redTextOn;
    #region Beat Control Logic
    /// <summary>
    /// These assignments share the GameManager's list objects rather than copying them, so entries
    /// GameManager adds in its own Awake are still seen here by Start.
    /// </summary>
    void Awake()
    {
        instance = this;

        beatsToKnock = gameManager.beatsToKnock;
        barList = gameManager.barList;
    }
    void Start()
    {
        musicSource = GetComponent<AudioSource>(); //Allow for c# script to communicate with the contents of the audio source;
        
        secPerBeat = 60f / songBpm; //Now we can calculte how many seconds there is between each beat.
       
        // Position is measured on the audio clock from this moment, not frame time. In level one
        // the music starts four beats later, but the count-in runs on this same clock.
        dspSongTime = (float)AudioSettings.dspTime;

        // Each knock is echoed four beats later as the player's target and the big seal's slap.
        // For example, a knock at 5 gives a hit and a slap at 9. The 9999 end marker becomes
        // 10003, so these lists also end past the song.
        foreach(float t in beatsToKnock)
        {
            beatsToHit.Add(t + 4);
            beatsForBigSealSlap.Add(t + 4);
        }
        
        beatsToHitIndex = 0;
        // Element 0 of every list is read here, so none of the lists may be empty.
        currentBeatToHit = beatsToHit[beatsToHitIndex];
        
        beatsToBounceIndex = 0;
        currentBeatToBounce = beatsToBounce[beatsToBounceIndex];
        
        beatsToKnockIndex = 0;
        currentBeatToKnock = beatsToKnock[beatsToKnockIndex];

        beatsForBarsIndex = 0;
        currentBeatforBars = beatsForBars[beatsForBarsIndex];

        beatsForBigSealSlapIndex = 0;
        currentBeatForBigSealSlap = beatsForBigSealSlap[beatsForBigSealSlapIndex];

        beatsForCountInIndex = 0;
        currentBeatForCountIn = beatsForCountIn[beatsForCountInIndex];

        // The bar sprite shares the beatsForBars index, so barList needs an entry for every index
        // that list reaches.
        bars.sprite = barList[beatsForBarsIndex];

        // Other levels start the music at once and end at beat 32. Level one waits for a four-beat
        // count-in, so it ends at beat 36 (32 + 4).
        if (!gameManager.levelOne)
        {
            musicSource.Play();
            musicStarted = true;

            songEndPoint = 32;

            scoreTracker.sliderOn = true;
        }

        else
        {
            songEndPoint = 36;

            bars.gameObject.SetActive(false);

            scoreTracker.curtainAnim.SetTrigger("PlayReverse");
        }
    }
    
    void Update()
    {
        if (!gameOver)
        {
            // firstBeatOffset is subtracted so that beat 0 lines up with the first beat in the
            // audio.
            songPosition = (float)(AudioSettings.dspTime - dspSongTime - firstBeatOffset); //determone how many seconds have passed since we press play

            songPositionInBeats = songPosition / secPerBeat; //Determine how many beats have passed since we pressed play;

            // At most one loop is counted per frame.
            if (songPositionInBeats >= (completedLoops + 1) * beatsPerLoop) //If we have completed a loop, then execute the next statement
            {
                completedLoops++; //add one to the loop counter
            }

            loopPositionInBeats = songPositionInBeats - completedLoops * beatsPerLoop; //Determine how many beats we have played of the loop

            loopPositionInAnalog = loopPositionInBeats / beatsPerLoop; //Now we can get a value that goes from 0 (the beginning of the bar) to 1 (the end of the bar)

            // The count-in graphics step 1 to 4 on beats 1 to 4. At beat 4 the music starts, and
            // musicStarted keeps it from starting again.
            if (gameManager.levelOne)
            {
                if (songPositionInBeats >= 1)
                {
                    one.SetActive(false);
                    two.SetActive(true);

                    if (songPositionInBeats >= 2)
                    {
                        two.SetActive(false);
                        three.SetActive(true);

                        if (songPositionInBeats >= 3)
                        {
                            three.SetActive(false);
                            four.SetActive(true);

                            if (songPositionInBeats >= 4)
                            {
                                four.SetActive(false);

                                bars.enabled = true;

                                if (!musicStarted)
                                {
                                    musicSource.Play();
                                    musicStarted = true;

                                    scoreTracker.sliderOn = true;
                                    bars.gameObject.SetActive(true);
                                }

                            }
                        }
                    }
                }


                
            }

            else
            {
                one.SetActive(false);
            }

            // The late edge is 0.3 beats, matching the hit window below. Once the song passes it,
            // the target moves on and the beat counts as a miss unless beatHit is set.
            if (songPositionInBeats > currentBeatToHit + 0.3f) //Dont allow the current beat value progress past the end of the beat plus the window of time that the player can still hit the input
            {
                beatsToHitIndex++;
                currentBeatToHit = beatsToHit[beatsToHitIndex];

                if (beatHit)
                {
                    beatHit = false;
                }

                else
                {
                    failureSound.Play();
                   
                    scoreTracker.slider.value -= 1;
                    Debug.Log("Too Late");
                    if (!failureEyesOn)
                    {
                        StartCoroutine(FailureEyes());
                    }

                    // The timer penalty applies only while the countdown is running, which is
                    // below its reset value of 5. A late miss costs 0.5 s; a wrong press below
                    // costs 1 s.
                    if (scoreTracker.gameOverTimer < 5)
                    {
                        scoreTracker.gameOverTimer -= 0.5f;

                        // The text is turned back to white after 0.2 s by the redTextOn block at
                        // the end of Update.
                        scoreTracker.gameOverTimerText.CrossFadeColor(Color.red, 0.001f, false, false);
                        redTextOn = true;
                    }
                }
            }

            if(songPositionInBeats >= currentBeatForBigSealSlap)
            {
                beatsForBigSealSlapIndex++;
                currentBeatForBigSealSlap = beatsForBigSealSlap[beatsForBigSealSlapIndex];

                bigSealAnimator.SetTrigger("Clap");
                bigSealClap.Play();

            }

            if (songPositionInBeats >= currentBeatToBounce)
            {
                beatsToBounceIndex++;
                currentBeatToBounce = beatsToBounce[beatsToBounceIndex];

                playerSealAnimator.SetTrigger("Bounce");
                bigSealAnimator.SetTrigger("Bounce");
            }

            if (songPositionInBeats >= currentBeatToKnock)
            {
                beatsToKnockIndex++;
                currentBeatToKnock = beatsToKnock[beatsToKnockIndex];

                knockSound.Play();
            }

            if (songPositionInBeats >= currentBeatforBars)
            {
                beatsForBarsIndex++;
                currentBeatforBars = beatsForBars[beatsForBarsIndex];

                bars.sprite = barList[beatsForBarsIndex];
            }

            // The sound plays before the index advances, so soundList[i] pairs with
            // beatsForCountIn[i].
            if (songPositionInBeats >= currentBeatForCountIn)
            {
               
                soundList[beatsForCountInIndex].Play();
                beatsForCountInIndex++;
                currentBeatForCountIn = beatsForCountIn[beatsForCountInIndex];
            }

            // Any key counts as a clap.
            if (Input.anyKeyDown)
            {
                playerSealAnimator.SetTrigger("Clap");

                clapSound.Play();

                playerBeatInput = songPositionInBeats;

                // The window runs from 0.1 beats early to 0.3 late. For a target of 9, presses
                // from 8.9 to 9.3 score. A hit advances the target, so the same beat cannot score
                // twice.
                if (playerBeatInput >= currentBeatToHit - 0.1f && playerBeatInput <= currentBeatToHit + 0.3f)
                {
                    scoreTracker.slider.value += 1;

                    beatsToHitIndex++;
                    currentBeatToHit = beatsToHit[beatsToHitIndex];
                }

                else
                {
                    failureSound.Play();

                    scoreTracker.slider.value -= 1;

                    if (!failureEyesOn)
                    {
                        StartCoroutine(FailureEyes());
                    }

                    if (scoreTracker.gameOverTimer < 5)
                    {
                        scoreTracker.gameOverTimer -= 1;

                        scoreTracker.gameOverTimerText.CrossFadeColor(Color.red, 0.001f, false, false);

                        redTextOn = true;
                    }
                }

            }


            // levelEnded makes the end sequence run only once.
            if(songPositionInBeats >= songEndPoint && !levelEnded)
            {
                EndLevelSequence();
            }

            // The scene changes only after the extra time has passed and the rewind sound has
            // stopped. Score counts completed levels and goes to the next scene through
            // PlayerPrefs.
            if (songPositionInBeats >= songEndPoint + songEndAdditionalTime && !rewindSound.isPlaying)
            {
                scoreTracker.playerScore ++;

                PlayerPrefs.SetFloat("playerScore", scoreTracker.playerScore);
                PlayerPrefs.SetFloat("slidervalue", scoreTracker.slider.value);
                SceneManager.LoadScene(nextScene);
            }
        }

        // This sits outside the gameOver check, so a red flash still clears after game over.
        if (redTextOn)
        {
            timeForRedText += Time.deltaTime;

            
            if (timeForRedText >= 0.2f)
            {

                timeForRedText = 0;

                scoreTracker.gameOverTimerText.CrossFadeColor(Color.white, 0.001f, false, false);

                redTextOn = false;
            }
        }
    }
    #endregion




    /// <summary>
    /// Shows both seals' failure eyes for 2 s of real time. failureEyesOn keeps a second run from
    /// starting while one is active.
    /// </summary>
    IEnumerator FailureEyes()
    {

        failureEyesOn = true;

        playerNeutralEyes.SetActive(false);
        playerFailureEyes.SetActive(true);

        bigSealNeutralEyes.SetActive(false);
        bigSealFailureEyes.SetActive(true);

        yield return new WaitForSecondsRealtime(2);

        failureEyesOn = false;

        playerNeutralEyes.SetActive(true);
        playerFailureEyes.SetActive(false);

        bigSealNeutralEyes.SetActive(true);
        bigSealFailureEyes.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// Each finished level moves the rhythm pick range up by two and saves it for the next scene.
    /// </summary>
    public void EndLevelSequence()
    {

        levelEnded = true;

        rewindSound.Play();

        rewindSoundRoot.Play();

        speedUp.speed = animationSpeed;
        speedUp.SetTrigger("SpeedUp");

        scoreTracker.sliderOn = false;

        scoreTracker.sceneOver = true;


        // For example, an upper bound of 30 becomes 32 and is saved as 32.
        if (gameManager.rhythmListUpper < 34)
        {

            gameManager.rhythmListLower += 2;
            gameManager.rhythmListUpper += 2;
        }

        // This check runs after the shift, so a step from 32 to 34 resets the range to 0–10 in the
        // same call, and 34 is never saved.
        if (gameManager.rhythmListUpper >= 34)
        {

            gameManager.rhythmListLower = 0;
            gameManager.rhythmListUpper = 10;

        }

        PlayerPrefs.SetInt("rhythmListLower", gameManager.rhythmListLower);
        PlayerPrefs.SetInt("rhythmListUpper", gameManager.rhythmListUpper);
    }
}
