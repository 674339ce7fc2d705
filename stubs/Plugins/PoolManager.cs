// Stands in for PoolManager (PathologicalGames): named pools that spawn, reuse and despawn prefab instances.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    // One prefab's instances in a pool; spawned instances are active, despawned ones inactive and ready for reuse.
    [Serializable]
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        /// <summary>
        /// Ignored here, so no despawned instance is ever destroyed; PoolManager, with this set,
        /// destroys despawned instances beyond its cull limit.
        /// </summary>
        public bool cullDespawned;
        internal List<Transform> spawned = new List<Transform>();
        internal List<Transform> despawned = new List<Transform>();

        public PrefabPool()
        {
        }

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }
    }

    // A pool is named by poolName or else by its GameObject's name; prefabs come from _perPrefabPoolOptions,
    // CreatePrefabPool, the first Spawn of a prefab, or (Spawn by name) Resources.Load of that name.
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
        public Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();
        Dictionary<Transform, PrefabPool> owners = new Dictionary<Transform, PrefabPool>();

        void Awake()
        {
            if (poolName == "")
                poolName = gameObject.name;
            PoolManager.Pools[poolName] = this;
            foreach (PrefabPool prefabPool in _perPrefabPoolOptions)
                CreatePrefabPool(prefabPool);
        }

        void OnDestroy()
        {
            SpawnPool pool;
            if (PoolManager.Pools.TryGetValue(poolName, out pool) && pool == this)
                PoolManager.Pools.Remove(poolName);
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPools[prefabPool.prefab.name] = prefabPool;
            for (int i = prefabPool.despawned.Count; i < prefabPool.preloadAmount; i++)
            {
                Transform inst = NewInstance(prefabPool);
                inst.gameObject.SetActive(false);
                prefabPool.despawned.Add(inst);
            }
        }

        Transform NewInstance(PrefabPool prefabPool)
        {
            Transform inst = UnityEngine.Object.Instantiate(prefabPool.prefab.gameObject, transform).transform;
            inst.name = prefabPool.prefab.name;
            owners[inst] = prefabPool;
            return inst;
        }

        public Transform Spawn(string prefabName)
        {
            PrefabPool prefabPool;
            if (prefabPools.TryGetValue(prefabName, out prefabPool))
                return Spawn(prefabPool.prefab);
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
                throw new KeyNotFoundException("No prefab " + prefabName + " in pool " + poolName);
            return Spawn(prefab.transform);
        }

        // At the world origin, under the pool's transform, as PoolManager's Spawn(prefab) does.
        public Transform Spawn(Transform prefab)
        {
            PrefabPool prefabPool;
            if (!prefabPools.TryGetValue(prefab.name, out prefabPool))
                CreatePrefabPool(prefabPool = new PrefabPool(prefab) { preloadAmount = 0 });
            prefabPool.despawned.RemoveAll(t => t == null);
            Transform inst = prefabPool.despawned.Count > 0 ? prefabPool.despawned[0] : NewInstance(prefabPool);
            prefabPool.despawned.Remove(inst);
            prefabPool.spawned.Add(inst);
            inst.SetParent(transform);
            inst.position = Vector3.zero;
            inst.rotation = Quaternion.identity;
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public bool IsSpawned(Transform instance)
        {
            PrefabPool prefabPool;
            return owners.TryGetValue(instance, out prefabPool) && prefabPool.spawned.Contains(instance);
        }

        public void Despawn(Transform instance)
        {
            if (!IsSpawned(instance))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " is not spawned here");
                return;
            }
            PrefabPool prefabPool = owners[instance];
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            prefabPool.spawned.Remove(instance);
            prefabPool.despawned.Add(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform);
        }

        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnAfterSeconds(instance, seconds));
        }

        // Gives up if the instance is deactivated (despawned) while waiting, as PoolManager does.
        IEnumerator DespawnAfterSeconds(Transform instance, float seconds)
        {
            GameObject go = instance.gameObject;
            while (seconds > 0)
            {
                yield return null;
                if (!go.activeInHierarchy)
                    yield break;
                seconds -= Time.deltaTime;
            }
            Despawn(instance);
        }
    }
}
