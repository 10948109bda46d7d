/*
 * Plays a shuffled-start playlist of music clips while the Music setting is on, and stops or
 * restarts it when PersistenData raises a music change. Update advances cyclically to the next
 * clip whenever nothing is playing.
 */
using UnityEngine;

public class MusicBox : MonoBehaviour
{
    private AudioSource musicSource;
    public AudioClip[] clips;

    [SerializeField]
    private int currentIndex;


    void Start()
    {
        musicSource = GetComponent<AudioSource>();

        // This handler is removed in OnDestroy, so the static event holds no reference to a
        // destroyed box.
        PersistenData.OnMusicChange += OnMusicChange;

        if (PersistenData.Music)
        {
            PlayMusic(UnityEngine.Random.Range(0, clips.Length));
        }
    }

    void OnDestroy()
    {
        PersistenData.OnMusicChange -= OnMusicChange;
    }

    // Update is called once per frame
    void Update()
    {
        if (!musicSource.isPlaying && PersistenData.Music)
        {
            // The index wraps modulo the clip count, so with 3 clips playback goes from index 2
            // back to 0.
            currentIndex = (currentIndex + 1) % clips.Length;
            PlayMusic(currentIndex);
        }
    }

    void PlayMusic(int index)
    {
        currentIndex = index;
        // PlayOneShot leaves the source's assigned clip unchanged, and isPlaying reports whether
        // the one-shot is still sounding, which is what Update polls.
        musicSource.PlayOneShot(clips[index], 0.75f);
    }

    void OnMusicChange(bool flag)
    {
        if (!flag)
        {
            musicSource.Stop();
        }
        else
        {
            PlayMusic(UnityEngine.Random.Range(0, clips.Length));
        }
    }
}
