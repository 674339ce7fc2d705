/*
 * Wraps one music clip with its own volume and pitch and plays it on a looping AudioSource.
 * SetSource must run before Play or Stop, because the source field starts unset.
 */
using System;
using UnityEngine;

[Serializable]
public class MusicCue
{
    public MusicIndex musicIndex;
    public AudioClip clip;
    public float volume;
    public float pitch;

    AudioSource source;

    public void SetSource(AudioSource _source)
    {
        source = _source;
        source.clip = clip;
        _source.loop = true;
    }

    public void Stop()
    {
        source.Stop();
    }

    public void Play()
    {
        // Volume and pitch are copied onto the source on every Play, so changes to these fields
        // after SetSource still take effect.
        source.volume = volume;
        source.pitch = pitch;

        source.Play();
    }

    public void AttachMusicSource(AudioSource _source)
    {
        SetSource(_source);
    }

    public void PlayMusic()
    {
        Play();
    }

    public void StopMusic()
    {
        Stop();
    }
}
