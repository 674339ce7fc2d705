/*
 * A serializable reward row. Its difficulty is stored as an int and cast to GameDifficult
 * unchecked, so values outside the enum pass through unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardRecord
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
        return ((GameDifficult)difficult);
    }
}
