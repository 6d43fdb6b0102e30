/*
 * Runs the health slider for a level. While sliderOn is true the slider drains each frame, and
 * Conductor adds or removes 1 on hits and misses. A smoothed copy of the value drives the camera's
 * post-process weight, and values below 40 shake objectsToShake. At 0.1 or below a 5-second
 * countdown runs, and Conductor shortens it on misses; reaching zero sets
 * Conductor.instance.gameOver, which freezes Conductor's beat logic, and GameOver plays the
 * failure sequence and loads scene 6.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;

public class ScoreTrackerScript : MonoBehaviour
{
    public Slider slider;
    public float playerScore;

    public Text playerScoreText;
    public float sliderGlobalDecayRate = 2;

    public bool sliderOn;
    public float sliderDecayRate;

    public float sliderValueSmooth;

    public Camera myCamera;

    public Vector3 originalObjectsPos;

    public GameObject objectsToShake;

    public float gameOverTimer;

    public Text gameOverTimerText;

    bool gameOver = false;

    public bool sceneOver;

    public Animator curtainAnim;

    public AudioSource fartSound;

    public AudioSource gameOverJingle;

    public AudioSource cowbellSound;

    public Animator volumeObject;

    private void Awake()
    {
        // Carries the slider value over from the previous scene, falling back to the value set in
        // the inspector.
        slider.value = PlayerPrefs.GetFloat("slidervalue", slider.value);

        gameOverTimerText.CrossFadeAlpha(0f, 0, false);

    }
    // Start is called before the first frame update
    void Start()
    {
        gameOverTimer = 5;

        playerScore = PlayerPrefs.GetFloat("playerScore");

        playerScoreText.text = playerScore.ToString();

        sliderValueSmooth = PlayerPrefs.GetFloat("slidervalue", slider.value);

        // Drains faster with each completed level, e.g. a score of 5 gives 1 + 5 / 10 = 1.5.
        sliderGlobalDecayRate = 1 + (playerScore / 10);

        originalObjectsPos = objectsToShake.transform.position;

        // At exactly 12 the cowbell fades out over about 4 seconds, and above 12 it starts silent.
        if (playerScore == 12)
        {
            volumeObject.SetTrigger("Play");
        }
        if (playerScore > 12)
        {
            cowbellSound.volume = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (playerScore == 12)
        {
            cowbellSound.volume -= Time.deltaTime / 4;
        }

        if (sliderOn)
        {
            slider.value -= Time.deltaTime * sliderDecayRate * sliderGlobalDecayRate;
        }

        // The smoothed value moves toward the slider at 5 units per second, so sudden hits and
        // misses ease in.
        if (sliderValueSmooth < slider.value)
        {
            sliderValueSmooth += Time.deltaTime * 5;
        }

        if (sliderValueSmooth > slider.value)
        {
            sliderValueSmooth -= Time.deltaTime * 5;
        }

        if (slider.value < 15 && !gameOver)
        {
            // This is the absolute value of log10(smooth / 15): a smoothed value of 1.5 gives
            // weight 1, and 15 gives 0.
            myCamera.GetComponent<PostProcessVolume>().weight = Mathf.Sqrt(Mathf.Pow(Mathf.Log10(sliderValueSmooth / 15), 2));
        }

        else
        {
            myCamera.GetComponent<PostProcessVolume>().weight = 0;
        }

        if (slider.value < 40 && !gameOver)
        {
            // Shake grows as the slider drops, e.g. 39.9 gives 1 / 40 / 10 = 0.0025 and 0 gives 1;
            // the 0.1 keeps the division defined at zero.
            objectsToShake.transform.position = originalObjectsPos + Random.insideUnitSphere * (1 / (slider.value + 0.1f)) / 10;
        }

        // sceneOver is set by Conductor.EndLevelSequence, so the countdown stops once a level has
        // ended.
        if (slider.value <= 0.1f && !gameOver && !sceneOver)
        {
            gameOverTimer -= Time.deltaTime;

            gameOverTimerText.text = gameOverTimer.ToString("F3");

            gameOverTimerText.CrossFadeAlpha(1, 0.05f, false);

            // GameOver sets gameOver before its first yield, so this branch fails on later frames
            // and the sequence starts once.
            if (gameOverTimer <= 0)
            {
                Debug.Log("Game Over");
                Conductor.instance.gameOver = true;
                StartCoroutine(GameOver());
                objectsToShake.transform.position = originalObjectsPos;
            }


        }

        else
        {
            // Any rise above 0.1 restores the full 5 seconds.
            gameOverTimer = 5;

            gameOverTimerText.text = gameOverTimer.ToString();

            gameOverTimerText.CrossFadeAlpha(0, 0.05f, false);
        }

    }

    IEnumerator GameOver()
    {
        gameOver = true;

        myCamera.GetComponent<PostProcessVolume>().weight = 0;

        gameOverTimerText.text = 0.ToString();

        // Neutral eyes first, so the failure eyes switched on after the jingle read as a new
        // reaction.
        Conductor.instance.playerNeutralEyes.SetActive(true);
        Conductor.instance.playerFailureEyes.SetActive(false);

        Conductor.instance.bigSealNeutralEyes.SetActive(true);
        Conductor.instance.bigSealFailureEyes.SetActive(false);

        Conductor.instance.musicSource.Stop();


        fartSound.Play();

        yield return new WaitForSecondsRealtime(0.4f);

        gameOverJingle.Play();

        yield return new WaitForSecondsRealtime(2);

        Conductor.instance.playerNeutralEyes.SetActive(false);
        Conductor.instance.playerFailureEyes.SetActive(true);

        Conductor.instance.bigSealNeutralEyes.SetActive(false);
        Conductor.instance.bigSealFailureEyes.SetActive(true);


        yield return new WaitForSecondsRealtime(2.5f);

        curtainAnim.SetTrigger("Play");

        yield return new WaitForSecondsRealtime(1);

        SceneManager.LoadScene(6);

        yield return null;
    }   
}
