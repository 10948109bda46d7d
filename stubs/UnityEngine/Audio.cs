// Stand-in for Unity's UnityEngine: audio types; nothing is heard, only the playing time is kept.
namespace UnityEngine;

public class AudioClip : Object
{
    public float length { get; private set; }

    // A silent clip of lengthSamples / frequency seconds.
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new() { name = name, length = (float)lengthSamples / frequency };
}

// isPlaying is true from Play or PlayOneShot until the clip's length has passed in unscaled time
// (for ever after Play with loop), and false after Stop. A null clip plays nothing.
public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop, playOnAwake = true, mute;
    public float volume = 1f;
    float end = float.NegativeInfinity;
    bool looping;

    public bool isPlaying => looping || Time.unscaledTime < end;

    void OnEnable()
    {
        if (playOnAwake) Play();
    }

    public void Play()
    {
        if (clip == null) return;
        end = Time.unscaledTime + clip.length;
        looping = loop;
    }

    public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
    {
        if (clip != null) end = Mathf.Max(end, Time.unscaledTime + clip.length);
    }

    public void Stop()
    {
        end = float.NegativeInfinity;
        looping = false;
    }
}
