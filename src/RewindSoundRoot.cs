using UnityEngine;

public class RewindSoundRoot : MonoBehaviour
{
    public bool levelOne;
    float timer;
    // Start is called before the first frame update
    void Start()
    {
        // Keeps this object alive across scene loads so the rewind audio can carry into the next
        // scene.
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {

        timer += Time.deltaTime;
        // Removes it after 45 s.
        if (timer >= 45)
        {
            Destroy(gameObject);
        }
    }
}
