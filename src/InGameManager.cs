using System.Collections;
using UnityEngine;

/// <summary>
/// Battle scene controller: builds the map and both fighters on start, then pauses, revives and
/// ends the fight.
/// </summary>
public class InGameManager : SingletonMono<InGameManager>
{
    public static int sMaxReborn = 1;
    [HideInInspector] public int RebornCounter;

    private PlayerControl player;
    private NpcControl npc;
    private int startHP;
    private bool isWin;

    public bool isMute
    {
        get
        {
            return !SingletonMono<DataManager>.I.isSoundOn;
        }
    }

    /// <summary>
    /// Runs after the scene's Awake calls, so the effect pool and the HUD already exist. The map
    /// comes first, because the fighters' move handlers find it in Awake.
    /// </summary>
    void Start()
    {
        GameManager gameManager = SingletonMono<GameManager>.I;
        ConfigBattleMapRecord map = ConfigDataManager.configBattleMap.records[gameManager.map];
        Instantiate(Resources.Load<GameObject>(string.Format(GameConfig.MAP_PATH, map.prefab)));

        player = Instantiate(Resources.Load<GameObject>(GameConfig.PLAYER_PREFAB_PATH)).GetComponent<PlayerControl>();
        npc = Instantiate(Resources.Load<GameObject>(GameConfig.NPC_PREFAB_PATH)).GetComponent<NpcControl>();
        player._opponent = npc;
        npc._opponent = player;

        ConfigFighterRecord p1 = ConfigDataManager.configFighter.records[gameManager.player];
        ConfigFighterRecord p2 = ConfigDataManager.configFighter.records[gameManager.npc];
        player.InitFighter(LoadLevelData(p1));
        npc.InitFighter(LoadLevelData(p2));
        startHP = player.HP;

        SingletonMono<CameraFxHandle>.I.SetP(player.transform, npc.transform);
        SingletonMono<InGameGUI>.I.p1Hub.SetAvatar(p1.image);
        SingletonMono<InGameGUI>.I.p2Hub.SetAvatar(p2.image);
        player.StartFight();
        npc.StartFight();
        SingletonMono<GlobalGUI>.I.loadBattle.HideLoadBattle();
    }

    /// <summary>
    /// One CharacterInfo per power level, named by the record's level_data.
    /// </summary>
    CharacterInfo[] LoadLevelData(ConfigFighterRecord record)
    {
        string[] levels = record.GetLevelData();
        CharacterInfo[] infos = new CharacterInfo[levels.Length];
        for (int i = 0; i < levels.Length; i++)
            infos[i] = Resources.Load<CharacterInfo>(string.Format(GameConfig.FIGHTER_CONFIG_PATH, levels[i]));
        return infos;
    }

    public void OnPause()
    {
        player.OnPause();
        npc.OnPause();
    }

    public void OnResume()
    {
        player.OnResume();
        npc.OnResume();
    }

    /// <summary>
    /// Back to the main scene, where GameManager opens its defaultViewIndex.
    /// </summary>
    public void ChangeScene()
    {
        ViewManager.BackEmptyWithView(ViewIndex.EmptyView, null, delegate {
            SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
        });
    }

    /// <summary>
    /// The player gets half HP back and the HUD returns; the winning NPC drops its task and
    /// fights on.
    /// </summary>
    public void Reborn()
    {
        RebornCounter++;
        player.Reborn();
        player.ChangeState(player.idleState);
        npc.aiControl.EndCurrentTask();
        SingletonMono<InGameGUI>.I.ShowAll();
    }

    /// <summary>
    /// A KO'd fighter that is hit again ends the battle again, so the pending end restarts
    /// instead of running twice.
    /// </summary>
    public void BattleEnd(bool isWin)
    {
        this.isWin = isWin;
        StopCoroutine("ShowReward");
        StartCoroutine("ShowReward");
    }

    IEnumerator ShowReward()
    {
        yield return new WaitForSeconds(3f);
        CheckPerfectWin();
        // A survival run ends with its RESULT (the run's bonus), even after the fifth win.
        if (SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL)
            SingletonMono<GameManager>.I.isWin = false;
        ViewManager.SwitchView(ViewIndex.RewardView);
    }

    /// <summary>
    /// Survival between fights: the HP left carries over to the next opponent.
    /// </summary>
    public void NextEnemy()
    {
        isWin = true;
        StopCoroutine("ShowNextEnemy");
        StartCoroutine("ShowNextEnemy");
    }

    IEnumerator ShowNextEnemy()
    {
        yield return new WaitForSeconds(3f);
        CheckPerfectWin();
        SingletonMono<GameManager>.I.currentHP = player.HP;
        SingletonMono<GameManager>.I.NextEnemy();
        ChangeScene();
    }

    /// <summary>
    /// A win without losing HP is perfect and adds the flat 5 bonus to the run's total.
    /// </summary>
    void CheckPerfectWin()
    {
        GameManager gameManager = SingletonMono<GameManager>.I;
        gameManager.isPerfectWin = isWin && player.HP >= startHP;
        if (gameManager.isPerfectWin)
            gameManager.totalBonus += 5;
    }
}
