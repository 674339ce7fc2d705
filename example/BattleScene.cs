using PathologicalGames;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The battle scene's roots: the HUD, the camera, the effect pool (the fighters add their prefabs to it) and
    /// InGameManager, whose Start loads the map and the fighters.
    /// </summary>
    public static class BattleScene
    {
        public static void Build()
        {
            Spawn("Battle/InGameGUI");
            Spawn("Battle/BattleCamera");
            new GameObject(GameConfig.EFFECT_POOL_NAME).AddComponent<SpawnPool>();
            new GameObject("InGameManager").AddComponent<InGameManager>();
        }

        static void Spawn(string path)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            Object.Instantiate(prefab).name = prefab.name;
        }
    }
}
