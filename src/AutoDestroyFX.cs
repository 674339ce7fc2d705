/*
 * Despawns this object back to its spawning pool lifeTime seconds after each spawn.
 */
using PathologicalGames;
using UnityEngine;

public class AutoDestroyFX : MonoBehaviour
{

    public float lifeTime = 1f;

    void OnSpawned(SpawnPool pool)
    {
        pool.Despawn(this.transform, lifeTime);
    }
}
