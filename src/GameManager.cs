/*
 * Tracks the current match setup and run progress for the fight modes: the player's fighter, the
 * opponent, the map, difficulty, boosts and a survival bonus. OnPlay and the reset methods pick an
 * opponent through Npc, which also chooses an AI level, and they set defaultViewIndex. Whenever
 * the main scene loads, OnSceneLoaded opens that view, so the reset methods decide where the game
 * returns after a fight. winNpc holds the opponents beaten in the current run; it excludes them
 * from selection and drives survival rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameManager : SingletonMono<GameManager>
{

    [HideInInspector] public int player;
    [HideInInspector] public int npc;
    [HideInInspector] public int map;

    [HideInInspector] public int currentHP;
    [HideInInspector] public bool isWin = false;
    [HideInInspector] public bool isPerfectWin = false;
    [HideInInspector] public bool BoostPower = false;
    public bool BoostHp = false;
    public bool BoostKi = false;

    [HideInInspector] public GameMode gameMode;
    [HideInInspector] public GameDifficult gameDifficult;

    [HideInInspector] public ObscuredInt totalBonus = 0;

    /// <summary>
    /// Holds the id of the chosen AI level record, not a fighter index; GetEnemyAILevel returns it.
    /// </summary>
    private int npcId;
    private List<int> winNpc;

    [HideInInspector] public ViewIndex defaultViewIndex;
    public void Init(Action _callback)
    {
        defaultViewIndex = ViewIndex.MenuView;
        if (_callback != null)
            _callback();
    }

    private void Awake()
    {
        // Created here rather than in Init, so the list exists before any scene-load callback or
        // match reset uses it.
        winNpc = new List<int>();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnSceneLoaded(Scene _scene, LoadSceneMode _loadMode)
    {
        if (_scene.buildIndex == SceneIndex.MainScene)
        {
            ViewManager.SwitchView(defaultViewIndex, () => SingletonMono<GlobalGUI>.I.loadMainMenu.HideBackground());
        }
    }

    /// <summary>
    /// Training picks no opponent, leaving npc and AI level as they were, and clears the boosts,
    /// since it skips the booster dialog.
    /// </summary>
    public void OnPlay()
    {
        switch (gameMode)
        {
            case GameMode.ARCADE:
                Npc();
                break;
            case GameMode.VERSUS:
                AIVersus();
                break;
            case GameMode.SURVIVAL:
                Npc();
                break;
            case GameMode.TRANING:
                BoostPower = false;
                BoostHp = false;
                BoostKi = false;
                break;
            default:
                break;
        }
        ViewManager.SwitchView(ViewIndex.PrepareFightView);
    }

    public void RandomMap()
    {
        map = UnityEngine.Random.Range(0, ConfigDataManager.configBattleMap.records.Count);
    }
    public void PlayerWin()
    {
    }

    public void PlayerLose()
    {
    }

    public void NextEnemy()
    {
        // The beaten opponent is recorded before choosing again, so Npc cannot pick it for the
        // next fight.
        winNpc.Add(npc);
        Npc();
        RandomMap();
        defaultViewIndex = ViewIndex.PrepareFightView;
    }

    public void ResetNewMatch()
    {
        currentHP = 0;
        totalBonus = 0;
        winNpc.Clear();
        Npc();
        RandomMap();
        defaultViewIndex = ViewIndex.PrepareFightView;
    }
    public void ResetVersusMatch()
    {
        currentHP = 0;
        winNpc.Clear();
        defaultViewIndex = ViewIndex.PrepareFightView;
    }

    public void ClearToMenu()
    {
        currentHP = 0;
        totalBonus = 0;
        winNpc.Clear();
        defaultViewIndex = ViewIndex.SelectModeView;
    }

    private void AIVersus()
    {
        // Picks a random record among those for the current difficulty; Random.Range with ints
        // excludes the upper bound, so the index stays inside the list.
        var ailevel = ConfigDataManager.configAI.GetAiLevel((int)gameDifficult);
        int randomlevel = UnityEngine.Random.Range(0, ailevel.Count);
        npcId = ailevel[randomlevel].id;
    }

    private void Npc()
    {

        // Candidates are every fighter index except the player's own and those already beaten:
        // with 6 fighters, player 0 and winNpc holding 2, the pick is from 1, 3, 4 and 5.
        int count = ConfigDataManager.configFighter.records.Count;
        List<int> remainPlayer = new List<int>();
        for (int i = 0; i < count; ++i)
        {
            if (i == player)
                continue;
            if (winNpc.Contains(i))
                continue;
            remainPlayer.Add(i);
        }
        int rand = UnityEngine.Random.Range(0, remainPlayer.Count);
        if (rand >= remainPlayer.Count)
        {
            rand = remainPlayer.Count - 1;
        }
        if (rand < 0)
        {
            rand = 0;
        }
        npc = remainPlayer[rand];
        // Every opponent pick also rolls a new AI level.
        AIVersus();

    }

    public bool CheckEndSurvivalMode()
    {
        // Checked before the current win is recorded, so the run ends with the fifth win.
        if (winNpc.Count == 4)
        {
            return true;
        }
        return false;
    }

    public int GetZenieReward()
    {
        int gameModeIndex = (int)gameMode;
        int difficultIndex = (int)gameDifficult;
        // Records are laid out four per difficulty, so difficulty 1 with mode index 2 reads record
        // 6.
        int configIndex = difficultIndex * 4 + gameModeIndex;
        var record = ConfigDataManager.configGameMode.GetRecord(configIndex);
        if (gameMode == GameMode.SURVIVAL)
        {
            int reward = 0;
            int count = winNpc.Count;
            // Survival pays by beaten count: with a reward of 100, 1 win gives 50 through integer
            // division, 2 wins give 200, 4 wins give 600, and 0 wins give nothing.
            if (count > 2)
            {
                reward = (2 * count - 2) * record.reward;
            }
            else if (count == 2)
            {
                reward = record.reward * 2;
            }
            else if (count == 1)
            {
                reward = record.reward / 2;
            }
            return reward;
        }
        else
        {
            return record.reward;
        }
    }

    public int GetEnemyAILevel()
    {
        return npcId;
    }
}
