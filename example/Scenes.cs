using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// What each scene of the build holds: its root objects, from prefabs where an object has children.
    /// </summary>
    public static class Scenes
    {
        public static void Build(int index)
        {
            switch (index)
            {
                case 0:
                    new GameObject("BootGameManager").AddComponent<BootGameManager>();
                    // The menu backgrounds, ViewManager and DialogManager with their pools, the overlays: kept across
                    // scenes by GlobalData, so the main menu scene (2) holds nothing of its own.
                    Object.Instantiate(Resources.Load<GameObject>("UI/GlobalGUI")).name = "GlobalGUI";
                    GameObject data = new GameObject("GlobalData");
                    data.AddComponent<GlobalData>();
                    data.AddComponent<ConfigDataManager>();
                    data.AddComponent<DataManager>();
                    data.AddComponent<GameManager>();
                    AudioManager audio = data.AddComponent<AudioManager>();
                    audio.sounds = Enum.GetValues(typeof(MenuSoundIndex)).Cast<MenuSoundIndex>().Select(i => new SoundEffectCue
                        { soundIndex = i, clip = Resources.Load<AudioClip>("Sound/" + i), volume = 1, pitch = 1 }).ToArray();
                    audio.musics = Enum.GetValues(typeof(MusicIndex)).Cast<MusicIndex>().Select(i => new MusicCue
                        { musicIndex = i, clip = Resources.Load<AudioClip>("Music/" + i), volume = 1, pitch = 1 }).ToArray();
                    data.AddComponent<AdsManager>();
                    data.AddComponent<ShopManager>();
                    data.AddComponent<TrackingManager>();
                    data.AddComponent<DetectCheat>();
                    data.AddComponent<DetectLeaks>();
                    break;
                case 3:
                    BattleScene.Build();
                    break;
            }
        }
    }
}
