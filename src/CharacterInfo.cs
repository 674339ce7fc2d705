/*
 * Serializable data classes describe a fighter's attacks, counters, dashes, hits, effects and
 * sounds, and CharacterInfo, a ScriptableObject asset, gathers them in one place. The
 * [System.Serializable] attribute lets Unity store these nested classes inside the asset and show
 * them in the Inspector. SoundData is the type that AudioHandle turns into Sound objects.
 */
using UnityEngine;

/// <summary>
/// Each element of CharacterInfo.atkData holds one entry. atkSound is a SoundIndex, the same key
/// that AudioHandle's lookups compare against SoundData.soundIndex.
/// </summary>
[System.Serializable]
public class AtkStateData
{
    public float spdMax;
    public float friction;//ma sat
    public SoundIndex atkSound;
    public float moveTime;//tg ap dung sat
    public float endTime;//tg het

    public float changeTime;//tg chuyen sang state tiep
}

[System.Serializable]
public class ChargeEnergyData
{
    public float recoverySpd;
    public float waitTime;
    public float tranformTime;
}

[System.Serializable]
public class CommonParticleEffect
{
    public Transform prefab;
    public Vector3 offset;
}

[System.Serializable]
public class CounterStateData
{
    public float spd;
    public float moveTime;
    public float friction;
    public float endTime;
    public float counterTime;

    /// <summary>
    /// These are arrays, so a counter can spawn several projectiles and effects, unlike
    /// NormalMoveData, which holds one of each.
    /// </summary>
    public Projectile[] projectile;
    public ParticleEffect[] particleFx;
}

[System.Serializable]
public class DashStateData
{
    public float waitTime;
    public float changeTime;
    public float endTime;
    public float kiCost;
}

[System.Serializable]
public class GuardStateData
{
    public SoundIndex hitSound;
    public Transform hitPrefab;
}

[System.Serializable]
public class HitData
{
    /// <summary>
    /// Each hit entry carries its own HitDataIndexName tag alongside its damage, push and stun
    /// values.
    /// </summary>
    public HitDataIndexName index;
    public HitType hitType;
    public HitDirection hitDirection;
    public int dame;

    public Transform hitFx;
    public SoundIndex hitSound;

    public float pushForce;
    public float friction;

    public float stunTime;
    public float moveTime;

    public bool canCounter;
    public bool canBreakBlock;
}

[System.Serializable]
public class NormalMoveData
{
    public Projectile projectile;
    public ParticleEffect particleFx;
    public float endTime;
    public float kiCost;
}

[System.Serializable]
public class ParticleEffect
{
    public Transform prefab;
    public float timeCreate;

    public Vector3 offset;
    public bool isAutoDestroy;
}

/// <summary>
/// Projectile has the same fields as ParticleEffect. Because they are separate types, a value of
/// one cannot be assigned where the other is expected.
/// </summary>
[System.Serializable]
public class Projectile
{
    public Transform prefab;
    public float timeCreate;

    public Vector3 offset;
    public bool isAutoDestroy;
}

[System.Serializable]
public class SoundData
{
    public SoundIndex soundIndex;
    public AudioClip clip;
    public bool isLoop;
    /// <summary>
    /// Range only limits the Inspector slider; values set from code are not clamped. The defaults
    /// of 0.7 volume and 1 pitch apply to newly created entries.
    /// </summary>
    [Range(0f, 1f)]
    public float volume = .7f;
    [Range(0.5f, 1.5f)]
    public float pitch = 1f;
}

[System.Serializable]
public class SuperMoveData
{
    public SoundIndex pushSound;
    public SoundIndex atkSound;
    public float moveTime;
    public float endMoveTime;
    public float endAtkTime;
    public float spdMax;
    public float friction;//ma sat
}

[System.Serializable]
public class UltimateMoveData
{
    public Projectile projectile;
    public ParticleEffect[] prepareFx;
    public ParticleEffect[] auraFx;
    public float endTime;

    public float chargeEnergyTime;

    public float pushSpeed;
    public float kiCost;
}

/// <summary>
/// As a ScriptableObject asset, its values are shared by everything that references the same asset,
/// so changing a field at runtime changes it for all of them.
/// </summary>
public class CharacterInfo : ScriptableObject
{
    //---- BASE INFO-----//
    public string fighterName;
    public string animatorController;

    public int maxHP;
    public int def;
    public float maxKI;
    public Vector2 moveSpd;
    public Color kiColor;
    public Color ghostColor;

    public NormalMoveData normalMoveData;
    public UltimateMoveData ultimateMoveData;
    public SuperMoveData superMoveData;

    public ChargeEnergyData chargeEnergyData;

    public AtkStateData[] atkData;

    public CounterStateData counterStateData;
    public DashStateData dashStateData;

    public HitData[] hitDataList;

    /// <summary>
    /// This has the SoundData[] shape that AudioHandle.InitAudio and CreateAudioSources take.
    /// </summary>
    public SoundData[] soundData;
}
