using System;
using Object = System.Object;

///FIGHTER
[Serializable]
public class ConfigFighterRecord
{
    public int id;
    public string name;
    public string skin_name;
    public string image;
    public string level_data;
    public int ai_level;
    public int unlock_price;
    public CurrencyType price_type;
    // Read only by PlayerProfile, an unused copy of GameSaveData for another fighter schema.
    public UnlockCondition unlockCondition;
    public int formType;
    public int type;

    /// <summary>
    /// Example: "1,2,3" gives {"1","2","3"}; entries are not trimmed, and an empty string gives one
    /// empty entry.
    /// </summary>
    public string[] GetLevelData()
    {
        return level_data.Split(separator: ',');
    }
}

[Serializable]
public class UnlockCondition
{
    public FormCondition conditionType;
}

public class ConfigFighter : BNDataTable<ConfigFighterRecord>
{
}
