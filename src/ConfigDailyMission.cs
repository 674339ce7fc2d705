/*
 * Defines daily mission rows, each with a description, a target and a reward amount in a given
 * CurrencyType, and their table type.
 */
using System;

[Serializable]
public class ConfigDailyMissionRecord
{
    public int id;
    public string desciption;
    public int target;
    public int reward;
    public CurrencyType reward_type;
}

public class ConfigDailyMission : BNDataTable<ConfigDailyMissionRecord>
{
    
}
