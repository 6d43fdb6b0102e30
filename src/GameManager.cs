/*
 * Builds the rhythm sequence for one level in Awake and turns it into two parallel lists that
 * Conductor copies in its own Awake: beatsToKnock holds the beat position of every knock, and
 * barList holds one sprite per rhythm. Level one always uses the first rhythms in order, with
 * every knock shifted 4 beats later; other levels draw rhythms at random from an index window
 * saved in PlayerPrefs, which Conductor.EndLevelSequence advances by 2 after each level. Each
 * rhythm occupies an 8-beat block.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public List<Rhythm> rhythms;

    public float numberOfRhythmsToGenerate;

    public List<Rhythm> thisLevelRhythms;

    public int rhythmListLower;
    public int rhythmListUpper;

    private Rhythm currentRhythm;

    private int indexNumber;

    public List<float> beatsToKnock;

    public List<Sprite> barList;

    public Sprite blankRhythmSprite;

    public bool levelOne;

    private void Awake()
    {
        if (!levelOne)
        {
            // GetInt returns 0 when a key was never saved.
            rhythmListLower = PlayerPrefs.GetInt("rhythmListLower");
            rhythmListUpper = PlayerPrefs.GetInt("rhythmListUpper");
        }

        if (levelOne)
        {
            rhythmListLower = 0;
            rhythmListUpper = 10;
        }

        if (levelOne)
        {
            for (int i = 0; i < numberOfRhythmsToGenerate; i++)
            {
                currentRhythm = rhythms[i];
                thisLevelRhythms.Add(currentRhythm);
            }
        }

        if (!levelOne)
        {
            for (int i = 0; i < numberOfRhythmsToGenerate; i++)
            {
                // The int overload of Random.Range excludes the upper bound, so a window of 0 and
                // 10 draws indices 0 to 9; removing the pick keeps it from being drawn twice.
                currentRhythm = rhythms[Random.Range(rhythmListLower, rhythmListUpper)];

                thisLevelRhythms.Add(currentRhythm);
                rhythms.Remove(currentRhythm);
            }

           
        }
       
        foreach (Rhythm rhythm in thisLevelRhythms)
        {
            // Offsets each rhythm by 8 beats per position, e.g. a pulse of 1.5 in the third rhythm
            // lands on beat 1.5 + 16 = 17.5, or 21.5 in level one.
            indexNumber = thisLevelRhythms.IndexOf(rhythm) * 8;
            foreach (float rhythmPulses in rhythm.rhythmNumbers)
            {
                if (levelOne)
                {
                    beatsToKnock.Add(rhythmPulses + indexNumber + 4);
                }

                else
                {
                    beatsToKnock.Add(rhythmPulses + indexNumber);
                }
                
            }

            barList.Add(rhythm.rhythmSprite);
        }

        // Conductor advances its index and reads the next element as soon as a beat passes, so
        // this far-off beat keeps that read in range after the last real knock.
        beatsToKnock.Add(9999);
        // Extra blank sprites keep barList[beatsForBarsIndex] in range once the bar index moves
        // past the last rhythm.
        barList.Add(blankRhythmSprite);
        barList.Add(blankRhythmSprite);
        barList.Add(blankRhythmSprite);

    }
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(rhythmListLower.ToString());
        Debug.Log(rhythmListUpper.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
