// Stand-in for LeanAudio (LeanTween's audio helper, in the game's modified form with volume and loop).
using UnityEngine;

public class LeanAudio
{
    // a new object playing the clip; a one-shot removes itself once the clip is over
    public static AudioSource play(AudioClip audio, float volume, bool loop)
    {
        var go = new GameObject("audioOneShot");
        var source = go.AddComponent<AudioSource>();
        source.clip = audio;
        source.volume = volume;
        source.loop = loop;
        source.Play();
        if (!loop && audio != null) Object.Destroy(go, audio.length);
        return source;
    }
}
