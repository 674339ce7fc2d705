/*
 * Drives the menu screens end to end through Play, which boots the game on a fresh save and
 * returns each screen as text after a command such as a button press, a key or a wait. Each test
 * reads and edits the live save and game state through the DataManager and GameManager singletons,
 * then checks both the screen text and the stored values. Play.Menu(true) restarts on the same
 * save, so tests use it to check what survives a reload. The singletons and the save are shared
 * process state, so the assembly runs its tests one at a time.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Evaluated on every access, so each read goes to whichever DataManager instance is live
        /// at that moment, including after a restart.
        /// </summary>
        static GameSaveData Save { get { return SingletonMono<DataManager>.I.saveData; } }
        static GameManager Game { get { return SingletonMono<GameManager>.I; } }


        [Fact]
        public void DailyLoginPaysOnceADay()
        {
            Play.Menu();
            // On a fresh save the first press opens the reward dialog and pays at once: zeni goes
            // from 0 to 15.
            Assert.Contains("dialog DailyLoginDialog", Play.Do("press BtnDailyLogin"));
            Assert.Equal(15, Save.zeni);
            // After OK the dialog closes and the menu no longer reports a claimable login.
            Assert.DoesNotContain("CAN CLAIM", Play.Do("press BtnOK"));
            Assert.Null(DialogManager.CurrentDialog());

            // "dialog -" means no dialog is open: a second press on the same day shows nothing and
            // the balance stays at 15.
            Assert.Contains("dialog -", Play.Do("press BtnDailyLogin"));
            Assert.Equal(15, Save.zeni);

            // Stores a day of month that differs from today's, so the next press counts as a new
            // day: 5 becomes 6, 28 becomes 1 and 31 becomes 4. The result stays within 1 to 28,
            // which every month has.
            Save.dayLogin = DateTime.Now.Day % 28 + 1;
            Assert.Contains("dialog DailyLoginDialog", Play.Do("press BtnDailyLogin"));
            // The second claim adds another 15: 15 + 15 = 30.
            Assert.Equal(30, Save.zeni);
        }

        [Fact]
        public void NewDayResetsTasksAndPaysDiamondsWhileBonusDaysRemain()
        {
            Play.Menu();
            // Two bonus days are left, and task 1 gets one step so that the reset on a new day can
            // be seen later.
            Save.dailyDiamondRemain = 2;
            SingletonMono<DataManager>.I.UpdateDailyMission(1, 1);
            // Restarting on the same day shows no reward dialog, pays no diamonds and keeps the
            // task count.
            Assert.Contains("dialog -", Play.Menu(true));
            Assert.Equal(0, Save.diamond);
            Assert.Equal(1, Save.dailyTask[1].number);

            // The last login is moved back one day and saved, so the restart below treats this
            // boot as a new day.
            Save.lastLogin = DateTime.Now.AddDays(-1);
            SingletonMono<DataManager>.I.SaveGameData();
            // The new day pays 25 diamonds, counts the bonus down from 2 to 1 and clears task 1's
            // progress.
            Assert.Contains("LblMsg: You earned 25 diamond! Bonus remmains 1 days!", Play.Menu(true));
            Assert.Equal(25, Save.diamond);
            Assert.Equal(0, SingletonMono<DataManager>.I.GetDailyMission(1).number);

            // With no bonus days left, even a three-day gap pays nothing, yet the login date still
            // moves to today.
            Save.dailyDiamondRemain = 0;
            Save.lastLogin = DateTime.Now.AddDays(-3);
            SingletonMono<DataManager>.I.SaveGameData();
            Assert.DoesNotContain("You earned", Play.Menu(true));
            Assert.Equal(25, Save.diamond);
            Assert.Equal(DateTime.Today, Save.lastLogin.Date);
        }

        [Fact]
        public void DailyTasksCountClaimOnceAndPayTheirCurrency()
        {
            Play.Menu();
            // The panel is looked up before the first press. Each press of BtnDailyMission slides
            // it between x = 210 and x = -210.
            RectTransform panel = Object.FindObjectOfType<DailyTaskPanel>().GetComponent<RectTransform>();
            Play.Do("press BtnDailyMission");
            Assert.Equal(-210f, panel.anchoredPosition.x);
            Play.Do("press BtnDailyMission");
            Assert.Equal(210f, panel.anchoredPosition.x);

            // Task 1 gets two steps and tasks 3 and 2 get one each. The Settings round trip then
            // redraws the menu so that the progress label reflects them.
            SingletonMono<DataManager>.I.UpdateDailyMission(1, 2);
            SingletonMono<DataManager>.I.UpdateDailyMission(3, 1);
            SingletonMono<DataManager>.I.UpdateDailyMission(2, 1);
            Play.Do("press BtnSetting");
            Assert.Contains("PROGRESS: 2/2", Play.Do("press BtnClose"));

            // Task 1 pays 20 zeni and task 3 pays 5 diamonds, starting from 0 of each on the fresh
            // save.
            Play.Do("press Task1/BtnClaim");
            Assert.Equal(20, Save.zeni);
            string screen = Play.Do("press Task3/BtnClaim");
            Assert.Equal(5, Save.diamond);
            Assert.Contains("LblClaim: CLAIMED", screen);
            Assert.Contains("PROGRESS: 2/3", screen);
            // A claimed task's claim button leaves the screen, so pressing it by name finds
            // nothing.
            Assert.Contains("no button", Play.Do("press Task1/BtnClaim"));

            // Taps that reach a claimed or an unfinished task pay nothing.
            DailyTaskItem[] tasks = Object.FindObjectOfType<DailyTaskPanel>().dailyTaskList;
            tasks[0].BTN_CLAIM.onClick.Invoke();
            tasks[1].BTN_CLAIM.onClick.Invoke();
            // Zeni stays at the 20 paid by the earlier claim.
            Assert.Equal(20, Save.zeni);
            Assert.False(Save.dailyTask[2].isClaimed);
        }

        [Fact]
        public void DoubledTasksShowAndPayTwice()
        {
            Play.Menu();
            // Set before the task update and the Settings round trip, so the redrawn menu shows
            // the doubled reward label.
            Save.doubleDailyTaskReward = true;
            SingletonMono<DataManager>.I.UpdateDailyMission(4, 1);
            Play.Do("press BtnSetting");
            Assert.Contains("LblReward: x40", Play.Do("press BtnClose"));
            // Claiming task 4 with the flag set takes zeni from 0 to 20.
            Play.Do("press Task4/BtnClaim");
            Assert.Equal(20, Save.zeni);
        }

        [Fact]
        public void SettingsTogglesSurviveARestartAndCreditsReturn()
        {
            Play.Menu();
            Play.Do("press BtnSetting");
            // Sound starts ON on a fresh save, so one press turns it OFF. Music is pressed twice
            // to come back to ON.
            Assert.Contains("LblSound: OFF | LblMusic: ON", Play.Do("press BtnSound"));
            Assert.Contains("LblSound: OFF | LblMusic: OFF", Play.Do("press BtnMusic"));
            Assert.Contains("LblSound: OFF | LblMusic: ON", Play.Do("press BtnMusic"));

            // After a restart on the same save, the Settings view shows the same toggles.
            Play.Menu(true);
            Assert.Contains("LblSound: OFF | LblMusic: ON", Play.Do("press BtnSetting"));
            // Credit opens on top of Settings, and each Close steps back one view.
            Assert.Contains("view CreditView", Play.Do("press BtnCredit"));
            Assert.Contains("view SettingView", Play.Do("press BtnClose"));
            Assert.Contains("view MenuView", Play.Do("press BtnClose"));
            // The menu is the new root: nothing to go back to.
            Assert.Empty(ViewManager.stackView);
        }

        [Fact]
        public void TutorialPagesWrapBothWays()
        {
            Play.Menu();
            // There are three pages: Previous from page 1 wraps to page 3, and Next from page 3
            // wraps to page 1.
            Assert.Contains("LblStep: TUTORIAL 1/3", Play.Do("press BtnHowToPlay"));
            Assert.Contains("LblStep: TUTORIAL 3/3", Play.Do("press BtnPrevious"));
            Assert.Contains("LblStep: TUTORIAL 1/3", Play.Do("press BtnNext"));
            Assert.Contains("LblStep: TUTORIAL 2/3", Play.Do("press BtnNext"));
            Assert.Contains("view MenuView", Play.Do("press BtnBack"));
        }

        [Fact]
        public void EscapeAsksToQuitOnlyOnTheMenu()
        {
            Play.Menu();
            // On the menu, Escape opens the exit dialog, and Cancel closes it without a quit
            // request.
            Assert.Contains("dialog ExitGameDialog", Play.Do("key Escape"));
            Assert.Contains("dialog -", Play.Do("press BtnCancel"));
            Assert.False(EngineHost.QuitRequested);
            Play.Do("key Escape");
            // Confirming with OK sets EngineHost.QuitRequested.
            Play.Do("press BtnOK");
            Assert.True(EngineHost.QuitRequested);

            // After a fresh boot, Escape on the Settings view opens no dialog.
            Play.Menu();
            Play.Do("press BtnSetting");
            Assert.Contains("dialog -", Play.Do("key Escape"));
        }

        [Fact]
        public void ModesShowTheirRowAndLeadToTheirChoice()
        {
            Play.Menu();
            // The start view preselects versus at EASY. The difficulty is one setting shared by
            // all modes, and each mode's reward label follows it: adventure shows 10 at EASY and
            // 30 at HARD, survival shows ??? and training shows 0.
            Assert.Contains("LblModeName: VERSUS MODE | LblReward: x 8 | LblDifficult: DIFFICULTY: EASY", Play.Do("press BtnStartGame"));
            Assert.Contains("LblModeName: ADVENTURE MODE | LblReward: x 10", Play.Do("press BtnAdventure"));
            Assert.Contains("LblModeName: SURVIVAL MODE | LblReward: x???", Play.Do("press BtnSurvival"));
            Assert.Contains("LblReward: x??? | LblDifficult: DIFFICULTY: MEDIUM | LblRule: Beat 5 opponents", Play.Do("press BtnDifficulty"));
            Assert.Contains("LblModeName: TRAINING MODE | LblReward: x 0", Play.Do("press BtnTraining"));
            // The second press moves MEDIUM to HARD while training is selected, and adventure then
            // shows HARD.
            Play.Do("press BtnDifficulty");
            Assert.Contains("LblModeName: ADVENTURE MODE | LblReward: x 30 | LblDifficult: DIFFICULTY: HARD", Play.Do("press BtnAdventure"));
            // The third press wraps HARD back to EASY, and the next press leaves MEDIUM selected
            // for the Go below.
            Assert.Contains("LblReward: x 10 | LblDifficult: DIFFICULTY: EASY", Play.Do("press BtnDifficulty"));
            Play.Do("press BtnDifficulty");

            // Adventure opens ArcadeView under GameMode.ARCADE. Survival also opens ArcadeView,
            // while training and versus open VersusView.
            Assert.Contains("view ArcadeView", Play.Do("press BtnGo"));
            Assert.Equal(GameMode.ARCADE, Game.gameMode);
            Assert.Equal(GameDifficult.MEDIUM, Game.gameDifficult);
            Play.Do("press BtnBack");
            Play.Do("press BtnSurvival");
            Assert.Contains("view ArcadeView", Play.Do("press BtnGo"));
            Play.Do("press BtnBack");
            Play.Do("press BtnTraining");
            Assert.Contains("view VersusView", Play.Do("press BtnGo"));
            Play.Do("press BtnBack");
            Play.Do("press BtnVersus");
            Assert.Contains("view VersusView", Play.Do("press BtnGo"));
            Assert.Equal(GameMode.VERSUS, Game.gameMode);

            // The chosen MEDIUM survives a restart on the same save.
            Play.Menu(true);
            Assert.Contains("DIFFICULTY: MEDIUM", Play.Do("press BtnStartGame"));
        }

        [Fact]
        public void ArcadePicksUnlockedFightersAndStages()
        {
            Play.Menu();
            Play.Do("press BtnStartGame");
            Play.Do("press BtnAdventure");
            Play.Do("press BtnGo");
            Play.Do("press BtnChangeStage");
            Play.Do("press BtnBack");
            Play.Do("press BtnGo");
            ArcadeView arcade = Object.FindObjectOfType<ArcadeView>();
            // The arcade view starts on the "hit" skin. Item #2 switches it to "jiren" and records
            // hero index 1, so the item numbers here run one above the hero index.
            Assert.Equal("hit", arcade.charImage.Skeleton.Skin.Name);
            Play.Do("press CharacterItem(Clone)#2");
            Assert.Equal("jiren", arcade.charImage.Skeleton.Skin.Name);
            Assert.Equal(1, Save.lastHeroChoose);

            // Change Stage toggles between DESERT (map 1) and CITY (map 0).
            Assert.Contains("LblStage: DESERT", Play.Do("press BtnChangeStage"));
            Assert.Equal(1, Game.map);
            Assert.Contains("LblStage: CITY", Play.Do("press BtnChangeStage"));
            Assert.Equal(0, Game.map);

            // Item #3 is a locked fighter: its message dialog appears, Back closes only the
            // dialog, and the shown fighter stays jiren.
            Assert.Contains("LblMsg: This warrior hasn't unlocked!!", Play.Do("press CharacterItem(Clone)#3"));
            Assert.Contains("view ArcadeView | dialog -", Play.Do("press BtnBack"));
            Assert.Equal("jiren", arcade.charImage.Skeleton.Skin.Name);

            // Leaving and re-entering the view keeps jiren, and Fight opens the booster dialog
            // with player 1.
            Play.Do("press BtnBack");
            Play.Do("press BtnGo");
            Assert.Equal("jiren", Object.FindObjectOfType<ArcadeView>().charImage.Skeleton.Skin.Name);
            Assert.Contains("dialog BoosterDialog", Play.Do("press BtnFight"));
            Assert.Equal(1, Game.player);

            // From a locked fighter's message, the Option button leads to the shop.
            Play.Do("press BtnBack");
            Play.Do("press CharacterItem(Clone)#3");
            Assert.Contains("view ShopView", Play.Do("press BtnOption"));
        }

        [Fact]
        public void VersusPicksBothSidesAndStepsBack()
        {
            Play.Menu();
            Play.Do("press BtnStartGame");
            Play.Do("press BtnTraining");
            Play.Do("press BtnGo");
            Play.Do("press BtnChangeStage");
            Play.Do("press BtnBack");
            Play.Do("press BtnGo");
            VersusView versus = Object.FindObjectOfType<VersusView>();
            // P2 starts as jiren. Until BtnP1Done is pressed, items pick P1 (#5 gives new_saiyan);
            // after it, they pick P2 (#1 gives hit).
            Assert.Equal("jiren", versus.P2Image.Skeleton.Skin.Name);
            Play.Do("press CharacterItem(Clone)#5");
            Assert.Equal("new_saiyan", versus.P1Image.Skeleton.Skin.Name);
            Assert.Contains("BtnP2Done", Play.Do("press BtnP1Done"));
            Play.Do("press CharacterItem(Clone)#1");
            Assert.Equal("hit", versus.P2Image.Skeleton.Skin.Name);
            Assert.Equal("new_saiyan", versus.P1Image.Skeleton.Skin.Name);
            Assert.Contains("LblStage: DESERT", Play.Do("press BtnChangeStage"));
            Assert.Equal(1, Game.map);

            // Back from the P2 step returns to the P1 step without clearing P2, so #2 now changes
            // only P1.
            Assert.Contains("BtnP1Done", Play.Do("press BtnBack"));
            Play.Do("press CharacterItem(Clone)#2");
            Assert.Equal("hit", versus.P2Image.Skeleton.Skin.Name);
            Play.Do("press BtnP1Done");
            Play.Do("press CharacterItem(Clone)#5");
            // Finishing P2 opens the fight preparation. Items #2 and #5 map to player 1 and npc 4,
            // one below the item number.
            Assert.Contains("view PrepareFightView | dialog -", Play.Do("press BtnP2Done"));
            Assert.Equal(1, Game.player);
            Assert.Equal(4, Game.npc);
            Assert.Equal(1, Save.lastHeroChoose);
        }

        [Fact]
        public void BoostersSpendTheSavedStockAndTheFightBegins()
        {
            Play.Menu();
            // The save holds two power boosts, one HP boost and none of the third kind, which the
            // dialog offers by video instead.
            Save.boostPower = 2;
            Save.boostHp = 1;
            Play.Do("press BtnStartGame");
            Play.Do("press BtnSurvival");
            Play.Do("press BtnGo");
            Assert.Contains("LblRemain: Remain: 2 | LblUse: USE | LblRemain: Remain: 1 | LblUse: USE | LblRemain: Remain: 0 | LblUse: WATCH ADS", Play.Do("press BtnFight"));
            // The first press uses one power boost. A second press still shows USED, so the choice
            // stays made.
            Play.Do("press BtnPower");
            Assert.Contains("LblUse: USED", Play.Do("press BtnPower"));
            // With no Ki stock, the press opens an option dialog, and Back returns to the booster
            // dialog.
            Assert.Contains("dialog MessageWithOptionDialog", Play.Do("press BtnKi"));
            Assert.Contains("dialog BoosterDialog", Play.Do("press BtnBack"));

            // Next spends only the chosen boost: power goes from 2 to 1, HP stays at 1, and the
            // game flags match the choices.
            Assert.Contains("view PrepareFightView", Play.Do("press BtnNext"));
            Assert.True(Game.BoostPower);
            Assert.False(Game.BoostHp);
            Assert.False(Game.BoostKi);
            Assert.Equal(1, Save.boostPower);
            Assert.Equal(1, Save.boostHp);
            Assert.NotEqual(Game.player, Game.npc);
            // The enemy AI level equals the numeric difficulty, and the P2 image uses the npc's
            // skin from the fighter config.
            Assert.Equal((int)Game.gameDifficult, Game.GetEnemyAILevel());
            PrepareFightView prepare = Object.FindObjectOfType<PrepareFightView>();
            Assert.Equal("hit", prepare.p1Image.Skeleton.Skin.Name);
            Assert.Equal(ConfigDataManager.configFighter.records[Game.npc].skin_name, prepare.p2Image.Skeleton.Skin.Name);

            // After four seconds the fight scene loads, and the spent boost stays spent after a
            // restart.
            Assert.Contains("scene 3", Play.Do("wait 4"));
            Play.Menu(true);
            Assert.Equal(1, Save.boostPower);
        }

        [Fact]
        public void OpponentIsNeverThePlayerOutsideVersus()
        {
            Play.Menu();
            Game.gameDifficult = GameDifficult.HARD;
            // Twenty seeded rounds alternate between arcade and survival, each starting with npc
            // equal to player, and OnPlay must pick someone else. At HARD the AI level is 2.
            for (int seed = 0; seed < 20; seed++)
            {
                UnityEngine.Random.InitState(seed);
                Game.player = seed % 13;
                Game.npc = Game.player;
                Game.gameMode = seed % 2 == 0 ? GameMode.ARCADE : GameMode.SURVIVAL;
                Game.OnPlay();
                Assert.NotEqual(Game.player, Game.npc);
                Assert.Equal(2, Game.GetEnemyAILevel());
            }
            // In versus, OnPlay keeps the npc chosen in the view.
            Game.gameMode = GameMode.VERSUS;
            Game.npc = 7;
            Game.OnPlay();
            Assert.Equal(7, Game.npc);
        }

        [Fact]
        public void UnlockSplashAndPoorComboOffersOpen()
        {
            Play.Menu();
            // Npc 3 decides which fighter the unlock splash shows, and one second of waiting lets
            // the view set its image.
            Game.npc = 3;
            ViewManager.SwitchView(ViewIndex.UnlockFighterView);
            Play.Do("wait 1");
            Assert.Equal("UI/Intro/champa_u6", Object.FindObjectOfType<UnlockFighterView>().newFighterImage.sprite.name);
            Assert.Contains("view ArcadeView", Play.Do("press BtnOK"));

            // The first poor combo dialog shows its time limit after one second, and both dialogs
            // close with BtnClose.
            DialogManager.Show(DialogIndex.BuyPoorComboPack1Dialog);
            Assert.Contains("LblLimit: Limit time: ", Play.Do("wait 1"));
            Assert.Contains("dialog -", Play.Do("press BtnClose"));
            DialogManager.Show(DialogIndex.BuyPoorComboPack2Dialog);
            Assert.Contains("dialog BuyPoorComboPack2Dialog", Play.Do("wait 1"));
            Assert.Contains("dialog -", Play.Do("press BtnClose"));
        }
    }
}
