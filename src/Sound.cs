/*
 * Binds a SoundData to an AudioSource. SetSource must run before SetSoundData, Play, Stop, Pause
 * or Resume, since the source is unset until then.
 */
using UnityEngine;

/// <summary>
/// One fighter sound: its SoundData and the AudioSource that plays it.
/// </summary>
public class Sound
{
    public SoundData soundData;

    AudioSource source;

    public Sound(SoundData _soundData)
    {
        soundData = _soundData;
    }

    public void SetSource(AudioSource _source)
    {
        source = _source;
        SetSoundData(soundData);
    }

    public void SetSoundData(SoundData _soundData)
    {
        soundData = _soundData;
        source.clip = soundData.clip;
        source.loop = soundData.isLoop;
    }

    public void Play()
    {
        // Volume and pitch are copied from soundData at each Play, while clip and loop are copied
        // only in SetSoundData.
        source.volume = soundData.volume;
        source.pitch = soundData.pitch;
        source.Play();
    }

    public void Stop()
    {
        source.Stop();
    }

    public void StopSmooth()
    {
        source.Stop();
    }

    public void Pause()
    {
        source.Pause();
    }

    public void Resume()
    {
        source.UnPause();
    }
}
