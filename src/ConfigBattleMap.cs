/*
 * Defines battle map rows, each with an id, a name and a prefab string, and their table type.
 */
using System;
using UnityEngine;

[Serializable]
public class ConfigBattleMapRecord
{
    public int id;
    public string name;
    public string prefab;
}

public class ConfigBattleMap : BNDataTable<ConfigBattleMapRecord>
{
    
}
