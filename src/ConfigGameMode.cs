/*
 * Defines game mode rows with reward, time limit, trainer image, rule text and an int difficulty,
 * and their table type.
 */
using System;
using UnityEngine;

[Serializable]
public class ConfigGameModeRecord
{
    public int id;
    public string name;
    public int reward;
    public int limit_time;
    public string trainer_img;
    public string rule;
    public int difficult;

    public GameDifficult GetGameDifficult()
    {
        // A C# enum cast keeps any int, so a number outside GameDifficult's members passes through
        // unchanged.
        return (GameDifficult) difficult;
    }
}

public class ConfigGameMode : BNDataTable<ConfigGameModeRecord>
{
}
