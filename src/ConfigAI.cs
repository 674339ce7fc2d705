/*
 * Defines one row of AI tuning data and a table of those rows. The rows mix float distances, such
 * as melee_range, with int rates and a float action_delay. A caller can pull every row for one
 * difficulty.
 */
using System;
using System.Collections.Generic;
using Object = System.Object;

// AI
[Serializable]
public class ConfigAIRecord
{
    public int id;
    public int diffcult;

    public float melee_range;
    public float defend_move_range;
    public float strong_atk_range;
    public int defend_rate;
    public int counter_atk_rate;
    public int counter_strong_atk_rate;
    public int counter_counter_rate;
    public int counter_block_rate;
    public int block_counter_rate;
    public int melee_rate;
    public int atk_combo_rate;
    public int atk_strong_rate;
    public int counter_tate;
    public int stop_atk_rate;
    public int dash_counter_rate;
    public int dash_atk_combo_rate;
    public int dash_atk_strong_rate;
    public int dash_atk_counter_rate;
    // Skill Attack
    public int normal_skill_rate;
    public int super_skill_rate;
    public int charge_rate;
    public int transorm_rate;
    public float action_delay;
}

public class ConfigAI : BNDataTable<ConfigAIRecord>
{
    public List<ConfigAIRecord> GetAiLevel(int difficult)
    {
        // Returns every record whose diffcult equals the argument, in table order; when nothing
        // matches, FindAll gives an empty list, not null.
        return records.FindAll(s => s.diffcult == difficult);
    }
}
