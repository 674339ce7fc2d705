/*
 * Plays menu sound effects and music from serialized cue arrays, and Start gives each cue its own
 * AudioSource on a new child GameObject. Play methods first check the matching toggle on
 * DataManager, then play the first cue whose index matches. Music playback records the index in
 * currentMusic so the stop methods can find that cue again. Each Play or Stop method has a twin
 * with identical logic.
 */
using UnityEngine;
public class AudioManager : SingletonMono<AudioManager>
{
    public SoundEffectCue[] sounds;
    public MusicCue[] musics;
    /// <summary>
    /// Last index played by PlayMusic or PlayBackgroundMusic, and it holds MusicIndex's default
    /// value until one succeeds.
    /// </summary>
    private MusicIndex currentMusic;

    void Start()
    {
        // The count and index are declared together in the for initializer, and each cue gets one
        // child, so three sounds create sound_0, sound_1 and sound_2.
        for (int soundCount = sounds.Length, i = 0; i < soundCount; i++)
        {
            GameObject soundObject = new GameObject("sound_" + i);
            soundObject.transform.SetParent(transform);
            sounds[i].SetSource(soundObject.AddComponent<AudioSource>());
        }

        for (int musicCount = musics.Length, i = 0; i < musicCount; i++)
        {
            GameObject musicObject = new GameObject("music_" + i);
            musicObject.transform.SetParent(transform);
            musics[i].SetSource(musicObject.AddComponent<AudioSource>());
        }
    }

    public void StopMusic()
    {
        for (int musicCount = musics.Length, i = 0; i < musicCount; i++)
        {
            // Stops only the first matching cue, and if no music has played yet the default index
            // is searched.
            if (musics[i].musicIndex == currentMusic)
            {
                musics[i].Stop();
                break;
            }
        }
    }

    public void PlaySound(MenuSoundIndex _index)
    {
        // With sound off the method returns before searching, and an index with no matching cue
        // plays nothing and raises no error.
        if (!SingletonMono<DataManager>.I.isSoundOn) return;
        for (int count = sounds.Length, i = 0; i < count; i++)
        {
            if (sounds[i].soundIndex == _index)
            {
                sounds[i].Play();
                break;
            }
        }
    }

    public void PlayMusic(MusicIndex _index)
    {
        // With music off currentMusic is not updated, so a later stop still targets the previously
        // played cue.
        if (!SingletonMono<DataManager>.I.isMusicOn) return;
        for (int count = musics.Length, i = 0; i < count; i++)
        {
            if (musics[i].musicIndex == _index)
            {
                musics[i].Play();
                // The previously recorded cue is not stopped here, so after switching, StopMusic
                // reaches only the cue recorded now.
                currentMusic = _index;
                break;
            }
        }
    }


    public void PlaySoundEffect(MenuSoundIndex _index)
    {
        if (!SingletonMono<DataManager>.I.isSoundOn) return;
        for (int count = sounds.Length, i = 0; i < count; i++)
        {
            if (sounds[i].soundIndex == _index)
            {
                sounds[i].Play();
                break;
            }
        }
    }

    public void PlayBackgroundMusic(MusicIndex _index)
    {
        if (!SingletonMono<DataManager>.I.isMusicOn) return;
        for (int count = musics.Length, i = 0; i < count; i++)
        {
            if (musics[i].musicIndex == _index)
            {
                musics[i].Play();
                currentMusic = _index;
                break;
            }
        }
    }

    public void StopCurrentMusic()
    {
        for (int musicCount = musics.Length, i = 0; i < musicCount; i++)
        {
            if (musics[i].musicIndex == currentMusic)
            {
                musics[i].Stop();
                break;
            }
        }
    }
}
