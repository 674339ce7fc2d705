/*
 * Loads five ScriptableObject tables from Resources/DataTable into static fields, one after
 * another inside a coroutine, then invokes the callback. The fields are static, so other code
 * reads the tables through the class without an instance. Init and StartLoadingConfigs start the
 * same routine.
 */
using System;
using System.Collections;
using UnityEngine;


public class ConfigDataManager : SingletonMono<ConfigDataManager>
{
    public static ConfigBattleMap configBattleMap;
    public static ConfigFighter configFighter;
    public static ConfigAI configAI;
    public static ConfigGameMode configGameMode;
    public static ConfigDailyMission configDailyMission;

    public void Init(Action callBack)
    {
        StartCoroutine(ConfigLoadRoutine(callBack));
    }

    IEnumerator ConfigLoadRoutine(Action callBack)
    {
        configBattleMap = Resources.Load("DataTable/ConfigBattleMap", typeof(ScriptableObject)) as ConfigBattleMap;
        // Resources.Load returns synchronously and is not retried, so if the asset is missing or
        // has another type the cast gives null. The loop then yields every frame without end, and
        // the callback never runs.
        while (configBattleMap == null)
            yield return null;

        configFighter = Resources.Load("DataTable/ConfigFighter", typeof(ScriptableObject)) as ConfigFighter;
        while (configFighter == null)
            yield return null;

        configAI = Resources.Load("DataTable/ConfigAI", typeof(ScriptableObject)) as ConfigAI;
        while (configAI == null)
            yield return null;

        configGameMode = Resources.Load("DataTable/ConfigGameMode", typeof(ScriptableObject)) as ConfigGameMode;
        while (configGameMode == null)
            yield return null;

        configDailyMission = Resources.Load("DataTable/ConfigDailyMission", typeof(ScriptableObject)) as ConfigDailyMission;
        while (configDailyMission == null)
            yield return null;

        // A null callback is allowed, and the tables are still loaded.
        if (callBack != null) callBack();
        yield return null;
    }
    public void StartLoadingConfigs(Action callBack)
    {
        StartCoroutine(ConfigLoadRoutine(callBack));
    }
}
