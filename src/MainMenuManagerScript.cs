/*
 * Drives the main menu buttons, and starting a game resets the saved progress before loading the
 * first level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuManagerScript : MonoBehaviour
{
    public GameObject credits;
    public GameObject everythingElse;

    public AudioSource mainMenuMusic;
    public AudioSource creditsMusic;
    public AudioSource startSound;

    public Animator curtains;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartGame()
    {
        StartCoroutine(Begin());
        // These are the starting slider value and score that ScoreTrackerScript reads from
        // PlayerPrefs when a level loads.
        PlayerPrefs.SetFloat("slidervalue", 50);
        PlayerPrefs.SetFloat("playerScore", 0);
        PlayerPrefs.SetFloat("damageAmount", 1);
        curtains.SetTrigger("Play");
        startSound.Play();
    }

    public void Credits()
    {
        SceneManager.LoadScene(7);
    }

    public void MainMenu()
    {
        SceneManager.LoadScene(0);
    }

    public void Quit()
    {
        Application.Quit();
        Debug.Log("Quit");
    }

    IEnumerator Begin()
    {
        // Uses real time to let the curtain animation and start sound play for one second before
        // scene 1 loads.
        yield return new WaitForSecondsRealtime(1);
        SceneManager.LoadScene(1);
        yield return null;
    }
}
