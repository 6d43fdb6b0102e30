using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Menu version of the conductor. It fires a text animation on each listed beat and loads scene 0
/// once the song reaches beat 78.5.
/// </summary>
public class ConductorMainMenu : MonoBehaviour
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


    #endregion

    public List<float> beatsToHit; //List of points in time when the player should hit the beat

    public int beatsToHitIndex = 0; //Data point for the next beat in the list

    public float currentBeatToHit; //Get the next beat in the list;

    public Animator textAnim;



    void Awake()
    {
    }
    void Start()
    {
        musicSource = GetComponent<AudioSource>(); //Allow for c# script to communicate with the contents of the audio source;
        
        secPerBeat = 60f / songBpm; //Now we can calculte how many seconds there is between each beat.
        // The clock is sampled just before Play so that position 0 matches the start of the audio.
        dspSongTime = (float)AudioSettings.dspTime;
        
        musicSource.Play();

        beatsToHitIndex = 0;
        // beatsToHit must be non-empty, sorted, and end beyond beat 78.5. Otherwise the index runs
        // past the end before the scene loads.
        currentBeatToHit = beatsToHit[beatsToHitIndex];
    }

    // Update is called once per frame
    void Update()
    {
        songPosition = (float)(AudioSettings.dspTime - dspSongTime - firstBeatOffset); //determone how many seconds have passed since we press play

        songPositionInBeats = songPosition / secPerBeat; //Determine how many beats have passed since we pressed play;

        if (songPositionInBeats >= (completedLoops + 1) * beatsPerLoop) //If we have completed a loop, then execute the next statement
        {
            completedLoops++; //add one to the loop counter
        }

        loopPositionInBeats = songPositionInBeats - completedLoops * beatsPerLoop; //Determine how many beats we have played of the loop

        loopPositionInAnalog = loopPositionInBeats / beatsPerLoop; //Now we can get a value that goes from 0 (the beginning of the bar) to 1 (the end of the bar)

        // At most one trigger fires per frame. If several beats were skipped, they fire on the
        // following frames.
        if (songPositionInBeats >= currentBeatToHit)
        {
            beatsToHitIndex++;
            currentBeatToHit = beatsToHit[beatsToHitIndex];

            textAnim.SetTrigger("StartAnim");
        }

        if (songPositionInBeats >= 78.5f)
        {
            SceneManager.LoadScene(0);
        }
    }


  

    
}
