using UnityEngine;

public class GameOverSoundPlayer : MonoBehaviour
{
    public GameObject soundContainer;
    private AudioSource[] sounds;
    // Start is called before the first frame update
    void Start()
    {
        sounds = soundContainer.GetComponentsInChildren<AudioSource>();
        Play(sounds, 1f);
    }

    void Play(AudioSource[] sounds, float pitch)
    {
        // Picks one child AudioSource at random; the integer maximum is exclusive, and the
        // container needs at least one source.
        int toPlay = Random.Range(0, sounds.Length);
        AudioSource current = sounds[toPlay];
        if (!current.isPlaying)
        {
            current.pitch = pitch;
            current.Play();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
