/*
 * Manages a set of Sound objects, one per SoundData entry, each playing through its own
 * AudioSource on a new GameObject. InitAudio or CreateAudioSources must run first: it reads the
 * sound setting from DataManager, and when sound is off it returns before building the array and
 * marks the component muted. Every other method checks isMuted first and returns if it is set.
 * Play, stop and fade calls find the first Sound whose soundData.soundIndex matches the argument;
 * pause and resume calls ignore their argument and act on every Sound.
 */
using UnityEngine;

public class AudioHandle : MonoBehaviour
{
    /// <summary>
    /// One Sound per SoundData entry, in the same order as the list given at setup. It stays null
    /// until a setup call runs with sound on, so any other call made before setup throws.
    /// </summary>
    private Sound[] sounds;
    /// <summary>
    /// Read from DataManager only inside the two setup methods; a later change to the sound setting
    /// is not picked up until setup runs again.
    /// </summary>
    private bool isMuted;

    /// <summary>
    /// The index argument is not used: every Sound is resumed. PauseSound, PauseAllSounds and
    /// ResumeAllSounds work the same way.
    /// </summary>
    public void ResumeSound(SoundIndex _index)
    {
        if (isMuted)
        {
            return;
        }

        int count = sounds.Length;
        for (int i = 0; i < count; i++)
        {
            sounds[i].Resume();
        }
    }

    public void InitAudio(SoundData[] _soundList)
    {
        // When muted, the method returns before sounds is allocated. Every other method also
        // returns on isMuted, so they never reach the missing array in that case.
        isMuted = !SingletonMono<DataManager>.I.isSoundOn;
        if (isMuted)
        {
            return;
        }

        int count = _soundList.Length;
        sounds = new Sound[count];
        for (int i = 0; i < count; ++i)
        {
            sounds[i] = new Sound(_soundList[i]);

            // The name joins this object's name, "_sound_" and the position, for example
            // "Enemy_sound_0". The new GameObject is created at the scene root and is not parented
            // here, so it does not follow this object or get destroyed along with it.
            var go = new GameObject(gameObject.name + "_sound_" + i);
            sounds[i].SetSource(go.AddComponent<AudioSource>());
        }
    }

    /// <summary>
    /// Same effect as StopSoundSmooth.
    /// </summary>
    public void FadeOutSound(SoundIndex _index)
    {
        if (isMuted)
        {
            return;
        }

        var count = sounds.Length;
        for (int i = 0; i < count; i++)
        {
            // Only the first match is used. If two entries share a soundIndex, the later one is
            // never reached; if no entry matches, nothing happens.
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].StopSmooth();
                return;
            }
        }
    }

    public void PlaySound(SoundIndex _index)
    {
        if (isMuted)
        {
            return;
        }

        int count = sounds.Length;
        for (int i = 0; i < count; i++)
        {
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].Play();
                return;
            }
        }
    }

    public void StopSound(SoundIndex _index)
    {
        if (isMuted)
        {
            return;
        }

        int count = sounds.Length;
        for (int i = 0; i < count; i++)
        {
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].Stop();
                return;
            }
        }
    }

    public void StopSoundSmooth(SoundIndex _index)
    {
        if (isMuted)
        {
            return;
        }

        int count = sounds.Length;
        for (int i = 0; i < count; i++)
        {
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].StopSmooth();
                return;
            }
        }
    }

    /// <summary>
    /// Same body as InitAudio. Calling either again replaces the array with new Sounds and new
    /// GameObjects, and leaves the earlier GameObjects in the scene.
    /// </summary>
    public void CreateAudioSources(SoundData[] _soundList)
    {
        isMuted = !SingletonMono<DataManager>.I.isSoundOn;
        if (isMuted)
        {
            return;
        }

        int count = _soundList.Length;
        sounds = new Sound[count];
        for (int i = 0; i < count; ++i)
        {
            sounds[i] = new Sound(_soundList[i]);

            var go = new GameObject(gameObject.name + "_sound_" + i);
            sounds[i].SetSource(go.AddComponent<AudioSource>());
        }
    }

    public void PauseSound(SoundIndex _index)
    {
        if (isMuted)
        {
            return;
        }

        int count = sounds.Length;
        for (int i = 0; i < count; i++)
        {
            sounds[i].Pause();
        }
    }

    /// <summary>
    /// Entries are matched by position, not by soundIndex, and the existing AudioSources are kept.
    /// A list longer than sounds throws IndexOutOfRangeException; a shorter list leaves the
    /// remaining Sounds unchanged. LoadAudio has the same body.
    /// </summary>
    public void UpdateSoundData(SoundData[] _soundList)
    {
        if (isMuted)
        {
            return;
        }

        int count = _soundList.Length;
        for (int i = 0; i < count; i++)
        {
            sounds[i].SetSoundData(_soundList[i]);
        }
    }

    /// <summary>
    /// Same as PlaySound; HaltSound likewise matches StopSound.
    /// </summary>
    public void StartSound(SoundIndex _index)
    {
        if (isMuted)
        {
            return;
        }

        int count = sounds.Length;
        for (int i = 0; i < count; i++)
        {
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].Play();
                return;
            }
        }
    }

    public void HaltSound(SoundIndex _index)
    {
        if (isMuted)
        {
            return;
        }

        int count = sounds.Length;
        for (int i = 0; i < count; i++)
        {
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].Stop();
                return;
            }
        }
    }

    public void LoadAudio(SoundData[] _soundList)
    {
        if (isMuted)
        {
            return;
        }

        int count = _soundList.Length;
        for (int i = 0; i < count; i++)
        {
            sounds[i].SetSoundData(_soundList[i]);
        }
    }

    public void PauseAllSounds(SoundIndex _index)
    {
        if (isMuted)
        {
            return;
        }

        int count = sounds.Length;
        for (int i = 0; i < count; i++)
        {
            sounds[i].Pause();
        }
    }

    public void ResumeAllSounds(SoundIndex _index)
    {
        if (isMuted)
        {
            return;
        }

        int count = sounds.Length;
        for (int i = 0; i < count; i++)
        {
            sounds[i].Resume();
        }
    }
}//end class AudioHandle
