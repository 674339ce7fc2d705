/*
 * A serializable stage row. GetLevelData splits level_data on the letter 'D', so "1D2D3" gives
 * three entries.
 */
using System;
using UnityEngine;

[Serializable]
public class StageRecord
{
    public int id;
    public string name;
    public string skin_name;
    public string image;
    public string level_data;
    public int ai_level;
    public int unlock_price;
    public CurrencyType price_type;

    public string[] GetLevelData()
    {
        return level_data.Split('D');
    }
}
