/*
 * Plays battles to their end and checks result screens, rewards, revives, pause and survival runs.
 * Enter seeds Unity's random state before Play.EnterBattle; Win leaves the opponent 1 HP and fires
 * ki blasts, Lose leaves the player 1 HP and lets the AI finish, and both then wait 4 s so the
 * result view is showing when the screen is returned. The static properties look up the save,
 * GameManager and fighters on every access, since fighters exist only while a battle is loaded.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    public class EndOfMatchTests
    {
        static GameSaveData Save { get { return SingletonMono<DataManager>.I.saveData; } }
        static GameManager Game { get { return SingletonMono<GameManager>.I; } }
        static NpcControl Npc { get { return Object.FindObjectOfType<NpcControl>(); } }
        static PlayerControl P1 { get { return Object.FindObjectOfType<PlayerControl>(); } }

        static string Enter(string mode)
        {
            Random.InitState(1);
            return Play.EnterBattle(mode);
        }

        /// <summary>
        /// The opponent is left 1 HP and the player fires ki blasts until it falls; then the end of the fight runs.
        /// </summary>
        static string Win()
        {
            Npc.HP = 1;
            // Up to ten blasts half a second apart, stopping once the opponent dies.
            for (int i = 0; i < 10 && !Npc.isDead; i++)
            {
                Play.Do("hold KI");
                Play.Do("release KI");
                Play.Do("wait 0.5");
            }
            return Play.Do("wait 4");
        }

        /// <summary>
        /// The player is left 1 HP and the AI lands the last hit.
        /// </summary>
        static string Lose()
        {
            P1.HP = 1;
            // Gives the AI up to 30 s to land the final hit.
            for (int i = 0; i < 30 && !P1.isDead; i++)
                Play.Do("wait 1");
            return Play.Do("wait 4");
        }

        [Fact]
        public void WinOpensRewardWithTheModesZeniAndCountsTheTask()
        {
            Enter("BtnAdventure");
            string screen = Win();
            Assert.Contains("view RewardView", screen);
            Assert.Contains("LblTitle: YOU WIN | LblZeni: 0 | LblReward: x10", screen);
            // The battle HUD and pause button are gone once the reward view shows.
            Assert.DoesNotContain("P1Hub", screen);
            Assert.DoesNotContain("BTN_PAUSE", screen);
            Assert.True(Game.isWin);
            Assert.True(Npc.isDead);
            Assert.Same(P1.winState, P1.currentState);
            // An adventure win adds one to daily mission 2.
            Assert.Equal(1, SingletonMono<DataManager>.I.GetDailyMission(2).number);
        }

        [Fact]
        public void PerfectWinAddsTheBonusAndTheGoldBuffDoublesBoth()
        {
            Enter("BtnAdventure");
            Save.buffgold = true;
            // Huge HP keeps the player from being worn down, so the win is perfect.
            P1.HP = 100000;
            string screen = Win();
            Assert.True(Game.isPerfectWin);
            // With the gold buff the x10 reward reads x20 and the perfect-win bonus reads x10.
            Assert.Contains("LblReward: x20 | LblBonus: x10", screen);
        }

        [Fact]
        public void ClaimPaysOnceDoubledByAVideoThenTheModeMenu()
        {
            Enter("BtnAdventure");
            Win();
            Assert.Contains("LblMsg: Watch ads to x2 your reward (30 Zeni)!!", Play.Do("press BtnClaim"));
            Play.Do("press BtnOption");
            Assert.Contains("scene 2 | view SelectModeView", Play.Do("wait 2"));
            Assert.Equal(30, Save.zeni);
            // The video doubles the claim to 30 zeni and counts one view.
            Assert.Equal(1, Save.rewardVideoView);

            // No videos left today: Claim pays x1 at once.
            Save.rewardVideoView = 20;
            Play.Do("press BtnGo");
            Play.Do("press BtnFight");
            Play.Do("press BtnNext");
            Play.Do("wait 4");
            Win();
            // With no videos left, Claim pays the single 15 at once: 30 + 15 = 45.
            Assert.Contains("scene 2 | view SelectModeView", Play.Do("press BtnClaim"));
            Assert.Equal(45, Save.zeni);
        }

        [Fact]
        public void ReplayAndMainMenuPayNothing()
        {
            Enter("BtnAdventure");
            int npc = Game.npc;
            Win();
            Assert.Contains("view PrepareFightView", Play.Do("press BtnReplay"));
            Assert.Contains("scene 3 | view EmptyView", Play.Do("wait 5"));
            // An adventure replay brings a different opponent.
            Assert.NotEqual(npc, Game.npc);
            Assert.Contains("LblTitle: DEFEAT", Lose());
            Assert.Contains("scene 2 | view SelectModeView", Play.Do("press BtnMainMenu"));
            // Neither replay nor main menu claims, so zeni stays 0.
            Assert.Equal(0, Save.zeni);
        }

        [Fact]
        public void VersusReplayKeepsTheChosenOpponent()
        {
            Enter("BtnVersus");
            int npc = Game.npc;
            Win();
            Play.Do("press BtnReplay");
            Assert.Contains("scene 3 | view EmptyView", Play.Do("wait 5"));
            // A versus replay keeps the opponent picked before the fight.
            Assert.Equal(npc, Game.npc);
            Assert.Equal(0, Save.zeni);
        }

        [Fact]
        public void VideoReviveGivesHalfHpOnceThenTheButtonsHide()
        {
            Enter("BtnAdventure");
            string screen = Lose();
            Assert.Contains("LblTitle: DEFEAT", screen);
            Assert.Contains("buttons: BtnMainMenu, BtnReplay, BtnReborn, BtnRebornDiamond", screen);
            Assert.False(Game.isWin);

            screen = Play.Do("press BtnReborn");
            Assert.Contains("view EmptyView", screen);
            Assert.Contains("P1Hub: HP 50%", screen);
            Assert.Contains("BTN_PAUSE", screen);
            // The revive is counted, and after a second loss only the main menu and replay buttons
            // remain.
            Assert.Equal(1, SingletonMono<InGameManager>.I.RebornCounter);
            Assert.Contains("buttons: BtnMainMenu, BtnReplay", Lose());
            Assert.DoesNotContain("BtnReborn", Play.Do("wait 1"));
        }

        [Fact]
        public void DiamondReviveNeedsFiveDiamonds()
        {
            Enter("BtnAdventure");
            Lose();
            Assert.Contains("LblMsg: Don't have enought diamond!!", Play.Do("press BtnRebornDiamond"));
            Play.Do("press BtnOK");
            SingletonMono<DataManager>.I.AddDiamond(6);
            Assert.Contains("P1Hub: HP 50%", Play.Do("press BtnRebornDiamond"));
            // Reviving spends five diamonds: 6 - 5 = 1.
            Assert.Equal(1, Save.diamond);
        }

        [Fact]
        public void ReviveVideoNeedsVideosLeftAndAFinishedVideo()
        {
            Enter("BtnAdventure");
            Lose();
            Save.rewardVideoView = 20;
            // At 20 views the revive video is refused with a message.
            Assert.Contains("LblMsg: Ads not available! Please come back later!", Play.Do("press BtnReborn"));
            Play.Do("press BtnOK");
            Save.rewardVideoView = 0;
            FyberPlugin.Fyber.CutVideoShort = true;
            try
            {
                Assert.Contains("scene 2 | view SelectModeView", Play.Do("press BtnReborn"));
                // A cut-short video gives no revive, ends the run at the mode menu and counts no
                // view.
                Assert.Equal(0, Save.rewardVideoView);
            }
            finally
            {
                FyberPlugin.Fyber.CutVideoShort = false;
            }
        }

        [Fact]
        public void PauseStopsTimeAndResumeGoesOn()
        {
            Enter("BtnAdventure");
            Assert.Contains("view PauseView", Play.Do("press BTN_PAUSE"));
            Assert.Equal(0, Time.timeScale);
            Vector3 at = Npc.transform.position;
            Play.Do("wait 2");
            // With timeScale 0 the opponent does not move during two seconds of waiting.
            Assert.Equal(at, Npc.transform.position);
            Assert.Contains("view HelpView", Play.Do("press BtnHelp"));
            Assert.Contains("view PauseView", Play.Do("press BtnClose"));
            Assert.Contains("view EmptyView", Play.Do("press BtnResume"));
            Assert.Equal(1, Time.timeScale);

            Play.Do("press BTN_PAUSE");
            Assert.Contains("scene 2 | view SelectModeView", Play.Do("press BtnExit"));
            // Exiting from pause also restores normal time.
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void SurvivalKeepsHpAndEndsWithTheResultAfterTheFifthWin()
        {
            Enter("BtnSurvival");
            Game.BoostHp = true;
            for (int i = 0; i < 4; i++)
            {
                int npc = Game.npc;
                // A different HP each round, e.g. 497 on the fourth, shows the value carried over
                // rather than reset.
                P1.HP = 500 - i;
                Assert.Contains("view PrepareFightView", Win());
                Assert.NotEqual(npc, Game.npc);
                // The next fighter appears only after the prepare view, so the loop waits for it.
                while (P1 == null)
                    Play.Do("wait 0.1");
                Assert.Equal(500 - i, (int)P1.HP);
            }
            string screen = Win();
            // The fifth win ends the run with the result view and adds one to daily mission 3.
            Assert.Contains("LblTitle: RESULT | LblZeni: 0 | LblReward: x60", screen);
            Assert.Contains("buttons: BtnClaim, BtnReplay", screen);
            Assert.Equal(1, SingletonMono<DataManager>.I.GetDailyMission(3).number);
        }

        [Fact]
        public void SurvivalLossEndsTheRunAndReplayStartsWithoutTheOldBonus()
        {
            Enter("BtnSurvival");
            // Makes the run's first win perfect so it earns a bonus.
            P1.HP = 100000;
            Win();
            Play.Do("wait 4");
            string screen = Lose();
            Assert.Contains("LblTitle: RESULT | LblZeni: 0 | LblReward: x5 | LblBonus: x5", screen);

            Play.Do("press BtnReplay");
            Play.Do("wait 5");
            P1.HP = 500;
            Win();
            Play.Do("wait 4");
            // The replayed run's win is not perfect and the earlier bonus is gone, so the bonus
            // reads x0.
            Assert.Contains("LblReward: x5 | LblBonus: x0", Lose());
        }

        [Fact]
        public void BattleSoundsFollowTheSoundSetting()
        {
            Enter("BtnAdventure");
            Assert.False(SingletonMono<InGameManager>.I.isMute);
            Play.Do("press BTN_PAUSE");
            Play.Do("press BtnExit");
            Play.Do("press BtnBack");
            Play.Do("press BtnSetting");
            // Switches sound off in the settings before a new battle starts.
            Play.Do("press BtnSound");
            Play.Do("press BtnClose");
            Play.Do("press BtnStartGame");
            Play.Do("press BtnGo");
            Play.Do("press BtnFight");
            Play.Do("press BtnNext");
            Assert.Contains("scene 3", Play.Do("wait 4"));
            Assert.True(SingletonMono<InGameManager>.I.isMute);
        }
    }
}
