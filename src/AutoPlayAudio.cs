/*
 * On spawn, plays the clip unless muted, then despawns after the longer of lifeTime and the clip
 * length; for example, with lifeTime 0.5 and a 2-second clip, it despawns at 2.
 */
using PathologicalGames;
using UnityEngine;

public class AutoPlayAudio : MonoBehaviour
{
    public AudioSource source;
    public float lifeTime;

    void OnSpawned(SpawnPool pool)
    {
        if (!InGameManager.I.isMute)
        {
            source.Play();
        }
        if (lifeTime < source.clip.length)
            pool.Despawn(transform, source.clip.length);
        else
            pool.Despawn(transform, lifeTime);
    }
}
