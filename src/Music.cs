using UnityEngine;

public class Music : MonoBehaviour
{
    public AudioClip song;
    public AudioSource audio;
    // Start is called before the first frame update
    void Start()
    {
        audio.clip = song;
        audio.Play();
    }
}
