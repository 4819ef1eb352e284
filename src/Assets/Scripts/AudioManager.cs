using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip[] background;
    public AudioSource bgSource;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // When a track ends, a random clip starts, with pitch varied by up to 5 percent either
        // way.
        if(!bgSource.isPlaying)
        {
            bgSource.clip = background[Random.Range(0, background.Length)];
            bgSource.pitch = Random.Range(0.95f, 1.05f);
            bgSource.Play();
        }
    }
}
