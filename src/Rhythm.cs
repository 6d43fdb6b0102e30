using System.Collections.Generic;
using UnityEngine;

public class Rhythm : MonoBehaviour
{
    public Sprite rhythmSprite;

    /// <summary>
    /// Beat offsets within this rhythm's 8-beat slot; GameManager adds the slot start.
    /// </summary>
    public List<float> rhythmNumbers;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
