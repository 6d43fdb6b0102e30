/*
 * Shows one of three endings and plays its jingle based on the playerScore saved in PlayerPrefs,
 * and offers buttons that return to scene 0 or quit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOverScipt : MonoBehaviour
{
    public Text finalScoreText;
    public GameObject badEnding;
    public GameObject neutralEnding;
    public GameObject goodEnding;
    public AudioSource badEndJingle;
    public AudioSource neutralEndJingle;
    public AudioSource goodEndJingle;

    public Animator curtain;


    // Start is called before the first frame update
    void Start()
    {
        curtain.SetTrigger("PlayReverse");
        finalScoreText.text = PlayerPrefs.GetFloat("playerScore").ToString();

        // Below 8 gives the bad ending, 8 up to 12 the neutral one, and 12 or more the good one;
        // for example a score of 10 is neutral, and a missing key reads as 0, which is bad.
        if (PlayerPrefs.GetFloat("playerScore") >= 8)
        {
            if (PlayerPrefs.GetFloat("playerScore") >= 12)
            {
                goodEnding.SetActive(true);
                goodEndJingle.Play();
            }

            else
            {
                neutralEnding.SetActive(true);
                neutralEndJingle.Play();
            }
        }

        else
        {
            badEnding.SetActive(true);
            badEndJingle.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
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
}
