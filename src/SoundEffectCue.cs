/*
 * Binds a menu sound clip to an AudioSource through SetSource, which must run before Play. Unlike
 * MusicCue, it leaves the source's loop setting unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundEffectCue
{
    public MenuSoundIndex soundIndex;
    public AudioClip clip;
    public float volume;
    public float pitch;

    AudioSource source;

    public void SetSource(AudioSource _source)
    {
        source = _source;
        source.clip = clip;
    }

    public void Play()
    {
        source.volume = volume;
        source.pitch = pitch;

        source.Play();
    }
}
