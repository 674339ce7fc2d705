/*
 * Drives full fights through Play.EnterBattle and input commands such as "hold" and "release",
 * then checks fighter states, HP, KI and the HUD text. Enter seeds UnityEngine.Random with 1
 * before each battle, so every test meets the same random sequence. Approach and WaitFor poll step
 * by step in bounded loops, so a case that never happens ends in a failed assertion instead of a
 * hang. The static properties look up the fighters, save and GameManager on each use, since
 * fighters exist only once a battle has loaded, and Dispose releases every button and axis these
 * tests touch.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    public class BattleTests : IDisposable
    {
        static GameSaveData Save { get { return SingletonMono<DataManager>.I.saveData; } }
        static GameManager Game { get { return SingletonMono<GameManager>.I; } }
        static NpcControl Npc { get { return Object.FindObjectOfType<NpcControl>(); } }
        static PlayerControl P1 { get { return Object.FindObjectOfType<PlayerControl>(); } }

        /// <summary>
        /// The input stand-in outlives a test, so let go of what a failed test may still hold.
        /// </summary>
        public void Dispose()
        {
            // These are all the buttons the tests in this class hold; one left down by a failed
            // test would carry into the next battle.
            foreach (string button in new[] { "ATK", "KI", "TELEPORT", "BLOCK", "CHARGE", "SCREEN_TAB" })
                ControlFreak2.CF2Input.SetButton(button, false);
            ControlFreak2.CF2Input.SetAxis("Horizontal", 0f);
            ControlFreak2.CF2Input.SetAxis("Vertical", 0f);
        }

        static string Enter(string mode)
        {
            // Seeded before the battle loads so the opponent's choices repeat from run to run.
            Random.InitState(1);
            return Play.EnterBattle(mode);
        }

        static string Tap(string button)
        {
            // Hold and release are separate steps, so the button is down for exactly one step; the
            // screen after the release is returned.
            Play.Do("hold " + button);
            return Play.Do("release " + button);
        }

        /// <summary>
        /// Horizontal gap only; height differences are ignored.
        /// </summary>
        static float Distance { get { return Mathf.Abs(Npc.transform.position.x - P1.transform.position.x); } }

        /// <summary>
        /// Walks the player toward the opponent until they stand at most that far apart.
        /// </summary>
        static void Approach(float distance)
        {
            // Steers toward the opponent's side each step, e.g. opponent at x 100 and player at x
            // -100 gives "hold Horizontal 1"; capped at 300 steps.
            for (int i = 0; i < 300 && Distance > distance; i++)
                Play.Do("hold Horizontal " + (Npc.transform.position.x > P1.transform.position.x ? 1 : -1));
            // Released so the stick does not keep walking into the next command.
            Play.Do("release Horizontal");
        }

        /// <summary>
        /// Waits up to the given seconds, a frame at a time, until the condition holds.
        /// </summary>
        static bool WaitFor(Func<bool> condition, float seconds)
        {
            // The poll count is seconds × 30, e.g. 0.5 gives 15 waits of 0.01; the final check
            // means a condition met on the last wait still returns true.
            for (int i = 0; i < seconds * 30 && !condition(); i++)
                Play.Do("wait 0.01");
            return condition();
        }

        [Fact]
        public void BattleLoadsFightersFacingEachOtherWithFullHudsAndTheCameraFollows()
        {
            string screen = Enter("BtnTraining");
            // Scene 3 is the battle scene, and the progress label and loading panel must already
            // be gone.
            Assert.StartsWith("scene 3", screen);
            Assert.DoesNotContain("LblProgress", screen);
            Assert.False(SingletonMono<GlobalGUI>.I.loadBattle.gameObject.activeSelf);
            Assert.Contains("P1Hub: HP 100% KI 50%", screen);
            Assert.Contains("P2Hub: HP 100% KI 50%", screen);
            Assert.NotNull(GameObject.FindGameObjectWithTag("MAP"));
            // Each HUD avatar comes from the image of that fighter's record in the fighter config.
            Assert.Equal("UI/MenuAvatar/" + ConfigDataManager.configFighter.records[Game.player].image, InGameGUI.I.p1Hub.IMG_AVATAR.sprite.name);
            Assert.Equal("UI/MenuAvatar/" + ConfigDataManager.configFighter.records[Game.npc].image, InGameGUI.I.p2Hub.IMG_AVATAR.sprite.name);
            Assert.True(P1.transform.position.x < Npc.transform.position.x);
            Assert.True(P1.isFacingRight);
            Assert.False(Npc.isFacingRight);
            Assert.Same(P1.idleState, P1.currentState);

            // Walking right for a second should drag the camera with the player while keeping it
            // between the two fighters.
            Transform camera = Camera.main.transform;
            float before = camera.position.x;
            Play.Do("hold Horizontal");
            Play.Do("wait 1");
            Play.Do("release Horizontal");
            Play.Do("wait 1");
            Assert.True(camera.position.x > before);
            Assert.InRange(camera.position.x, P1.transform.position.x, Npc.transform.position.x);
        }

        [Fact]
        public void StickMovesOnBothAxesInsideTheMap()
        {
            Enter("BtnTraining");
            Play.Do("hold Horizontal -1");
            Play.Do("wait 4");
            Assert.Same(P1.moveState, P1.currentState);
            Play.Do("hold Vertical 1");
            Play.Do("release Horizontal");
            Play.Do("wait 3");
            Play.Do("release Vertical");
            Assert.Same(P1.idleState, P1.currentState);
            // Map x -400..400, y 0..300; the body is 24 x 48.
            Assert.Equal(new Vector2(-388f, 276f), (Vector2)P1.transform.position);
            Assert.False(P1.moveHandler.isGrounded);

            Play.Do("hold Vertical -1");
            Play.Do("wait 3");
            Play.Do("release Vertical");
            // Back on the floor the centre rests half a body high, 0 + 24 = 24, and the fighter
            // counts as grounded.
            Assert.Equal(24f, P1.transform.position.y);
            Assert.True(P1.moveHandler.isGrounded);
        }

        [Fact]
        public void FourStepComboHitsAndGivesKiAndTrainingTakesNoHp()
        {
            Enter("BtnTraining");
            // Close enough for the melee combo to reach.
            Approach(40f);
            for (int i = 0; i < 4; i++)
            {
                Tap("ATK");
                Assert.Same(P1.atkComboState[i], P1.currentState);
                Play.Do("wait 0.25");
                // The first three hits are normal hits and the fourth is a hard hit.
                Assert.Equal(i < 3 ? StateID.HitNormalStateID : StateID.HitHardStateID, Npc.stateID);
            }
            string screen = Play.Do("wait 1");
            Assert.Same(P1.idleState, P1.currentState);
            // Four landed hits raise KI from 50 to 70, while the training opponent keeps its full
            // 1000 HP.
            Assert.Equal(70f, (float)P1.KI);
            Assert.Contains("P1Hub: HP 100% KI 70%", screen);
            Assert.Contains("P2Hub: HP 100% KI 50%", screen);
            Assert.Equal(1000, (int)Npc.HP);
        }

        [Fact]
        public void ComboHitsLowerTheOpponentsHpOnItsHud()
        {
            Enter("BtnVersus");
            int hp = 0;
            // hp starts at 0 so the first pass always runs; the loop stops once a tap brings the
            // HP below its value before that tap, or after 20 tries.
            for (int i = 0; i < 20 && Npc.HP >= hp; i++)
            {
                Approach(40f);
                hp = Npc.HP;
                Tap("ATK");
                Play.Do("wait 0.3");
            }
            // One combo hit costs exactly 25 HP.
            Assert.Equal(hp - 25, (int)Npc.HP);
            // The expected HUD text is HP over currentPowerData.maxHP as a whole-number percent.
            Assert.Contains(string.Format("P2Hub: HP {0:0}%", 100f * Npc.HP / Npc.currentPowerData.maxHP), Example.Host.Screen());
        }

        [Fact]
        public void BlockTakesNoDamageWhileHeld()
        {
            Enter("BtnVersus");
            Play.Do("hold BLOCK");
            int hp = P1.HP;
            bool attacked = false;
            for (int i = 0; i < 200; i++)
            {
                Play.Do("wait 0.1");
                // Records that the opponent really attacked from within reach at least once during
                // the 20 s of blocking, so the unchanged HP proves the block held.
                attacked |= Npc.stateID == StateID.AtkComboStateID && Distance < 45f;
                Assert.Same(P1.blockState, P1.currentState);
            }
            Play.Do("release BLOCK");
            Assert.True(attacked);
            Assert.Equal(hp, (int)P1.HP);
            Assert.Same(P1.idleState, P1.currentState);
        }

        [Fact]
        public void ChargingFillsKiWithAnAuraAndAtMaxTransforms()
        {
            Enter("BtnTraining");
            Play.Do("hold CHARGE");
            Play.Do("wait 0.5");
            Assert.Same(P1.chargeEnergyState, P1.currentState);
            // The aura sprite is active only while charging.
            Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), s => s.name == "Aura" && s.gameObject.activeInHierarchy);
            string screen = Play.Do("wait 2");
            Assert.Contains("P1Hub: HP 100% KI 100%", screen);
            Play.Do("release CHARGE");
            // Releasing at full KI leaves the first form's skin; holding charge again at full KI
            // transforms.
            Assert.Equal("power_1", P1.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().skeleton.Skin.Name);

            Play.Do("hold CHARGE");
            Assert.Equal("power_2", P1.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().skeleton.Skin.Name);
            // The transformation sets HP to 1300, resets KI to 50 and swaps in the Fighter_2 power
            // data.
            Assert.Equal(1300, (int)P1.HP);
            Assert.Equal(50f, (float)P1.KI);
            Assert.Same(P1.currentPowerData, Resources.Load<CharacterInfo>("CharacterInfo/Fighter_2"));
            screen = Play.Do("wait 4");
            Play.Do("release CHARGE");
            // Charging again refills KI; the range allows a small overshoot above 100.
            Assert.InRange((float)P1.KI, 100f, 101f);
            Assert.Contains("P1Hub: HP 100% KI 100%", screen);
        }

        [Fact]
        public void CounterFromChargeStrikesBackAndFiresItsKi()
        {
            Enter("BtnVersus");
            // Waits up to 10 s for the AI to come within melee reach.
            Assert.True(WaitFor(() => Distance < 45f, 10f));
            int hp = P1.HP, npcHp = Npc.HP;
            Play.Do("hold CHARGE");
            Play.Do("hold BLOCK");
            // Charge held, then a block tapped inside it, enters the counter state.
            Play.Do("release BLOCK");
            Play.Do("release CHARGE");
            Assert.Same(P1.counterState, P1.currentState);
            // Forces an attack into the waiting counter instead of waiting for the AI.
            Npc.ChangeState(Npc.atkComboState[0]);
            // COUNTER (50) when the attack lands, then the counter ki blast (COUNTER_ATK, 30).
            Assert.True(WaitFor(() => Npc.HP == npcHp - 50, 0.5f));
            Assert.Equal(StateID.HitHardStateID, Npc.stateID);
            Assert.True(WaitFor(() => Object.FindObjectsOfType<CounterKi>().Any(k => k.gameObject.activeInHierarchy), 0.5f));
            Assert.True(WaitFor(() => Npc.HP == npcHp - 80, 2f));
            // The player takes no damage from the countered attack.
            Assert.Equal(hp, (int)P1.HP);
        }

        [Fact]
        public void TeleportStrikesOnlyWhenTheOpponentIsOpen()
        {
            Enter("BtnTraining");
            Tap("TELEPORT");
            // Teleport does nothing while the opponent is not open, and costs no KI.
            Assert.Same(P1.idleState, P1.currentState);
            Assert.Equal(50f, (float)P1.KI);

            Approach(40f);
            for (int i = 0; i < 4; i++)
            {
                Tap("ATK");
                Play.Do("wait 0.25");
            }
            Play.Do("wait 0.3");
            Assert.True(Npc.canBeDashAtk);
            Tap("TELEPORT");
            Assert.Same(P1.dashState, P1.currentState);
            // The combo raised KI to 70 and the teleport spends 20, back to 50.
            Assert.Equal(50f, (float)P1.KI);
            // The dash appears 20 from the opponent and its strike knocks it away.
            Assert.True(WaitFor(() => Vector2.Distance(P1.transform.position, Npc.transform.position) <= 21f, 0.5f));
            Assert.True(WaitFor(() => Vector2.Distance(P1.transform.position, Npc.transform.position) > 40f, 0.5f));
            Assert.Equal(StateID.HitHardStateID, Npc.stateID);
        }

        [Fact]
        public void KiBlastCostsKiAndHits()
        {
            Enter("BtnTraining");
            string screen = Tap("KI");
            // A ki blast costs 10 KI, 50 down to 40, and the fighter enters the normal move state
            // while firing.
            Assert.Same(P1.normalMoveState, P1.currentState);
            Assert.Contains("P1Hub: HP 100% KI 40%", screen);
            Play.Do("wait 0.2");
            Assert.Contains(Object.FindObjectsOfType<KiBlast>(), k => k.gameObject.activeInHierarchy);
            Assert.True(WaitFor(() => Npc.stateID == StateID.HitNormalStateID, 1f));
        }

        [Fact]
        public void MovesWithoutTheirKiDoNotStart()
        {
            Enter("BtnTraining");
            // Below the blast's 10 KI the tap leaves the fighter idle.
            P1.KI = 9;
            Tap("KI");
            Assert.Same(P1.idleState, P1.currentState);

            // One short of 50: charge with KI would start the ultimate, so the fighter stays
            // charging.
            P1.KI = 49;
            Play.Do("hold CHARGE");
            Tap("KI");
            Assert.Same(P1.chargeEnergyState, P1.currentState);
            Play.Do("release CHARGE");
            Play.Do("wait 0.5");

            // One short of the teleport's 20 KI, so even an open opponent cannot be struck and KI
            // stays 19.
            P1.KI = 19;
            Npc.canBeDashAtk = true;
            Tap("TELEPORT");
            Assert.Same(P1.idleState, P1.currentState);
            Assert.Equal(19f, (float)P1.KI);
        }

        [Fact]
        public void SuperDashFromChargeStrikesAfterItsPush()
        {
            Enter("BtnTraining");
            Play.Do("hold Horizontal");
            // A short walk right first; charge with an attack then starts the super move.
            Play.Do("wait 0.6");
            Play.Do("release Horizontal");
            Play.Do("hold CHARGE");
            Tap("ATK");
            Play.Do("release CHARGE");
            Assert.Same(P1.superMoveState, P1.currentState);
            Assert.True(WaitFor(() => Npc.stateID == StateID.HitNormalStateID, 0.5f));
            // The push lands as a normal hit and the strike after it as a hard hit.
            Assert.True(WaitFor(() => Npc.stateID == StateID.HitHardStateID, 0.5f));
        }

        [Fact]
        public void UltimateBeamFromChargeWinsTheClashWithScreenTaps()
        {
            Enter("BtnTraining");
            Play.Do("hold CHARGE");
            Tap("KI");
            Play.Do("release CHARGE");
            Assert.Same(P1.ultimateMoveState, P1.currentState);
            // The ultimate spends all 50 KI the fighter had.
            Assert.Equal(0f, (float)P1.KI);
            // The opponent is given full KI and forced into its own ultimate to start the beam
            // clash.
            Npc.KI = 100;
            Npc.ChangeState(Npc.ultimateMoveState);
            Assert.True(WaitFor(() => InGameGUI.I.pushBtn.activeSelf, 2f));
            Assert.Contains("LBL_PUSH: TAP", Example.Host.Screen());
            for (int i = 0; i < 5; i++)
                Tap("SCREEN_TAB");
            Assert.True(WaitFor(() => Npc.stateID == StateID.HitHardStateID, 2f));
            Assert.False(InGameGUI.I.pushBtn.activeSelf);
            Assert.True(WaitFor(() => P1.currentState == P1.idleState, 4f));
        }

        [Fact]
        public void HitsPutThePlayerInTheirHitStateAndLowerHp()
        {
            Enter("BtnVersus");
            // The beam's repeated hits are broken hits: they stun and hurt through a block.
            Assert.True(WaitFor(() => P1.currentState == P1.idleState, 5f));
            // The block is held on purpose to show the beam's hits get through it.
            Play.Do("hold BLOCK");
            int hp = P1.HP;
            Npc.KI = 100;
            Npc.ChangeState(Npc.ultimateMoveState);
            Assert.True(WaitFor(() => P1.stateID == StateID.HitNormalStateID, 3f));
            Play.Do("release BLOCK");
            Assert.True(P1.HP < hp);

            hp = P1.HP;
            // After the stun a hard hit follows and lowers HP again.
            Assert.True(WaitFor(() => P1.stateID == StateID.HitHardStateID, 5f));
            Assert.True(P1.HP < hp);
            Assert.True(WaitFor(() => P1.currentState == P1.idleState, 5f));
            hp = P1.HP;
            // Allows up to 30 s for the AI to land another normal hit on its own.
            Assert.True(WaitFor(() => P1.stateID == StateID.HitNormalStateID, 30f));
            Assert.True(P1.HP < hp);
        }

        [Fact]
        public void DyingInTheAirKnocksThePlayerBackUntilItLands()
        {
            Enter("BtnTraining");
            Play.Do("hold Vertical");
            // Holding up for a second leaves the player in the air facing right.
            Play.Do("wait 1");
            Play.Do("release Vertical");
            Assert.True(P1.isFacingRight);
            float x = P1.transform.position.x;
            // Setting HP to 0 puts the fighter in the dead state at once.
            P1.HP = 0;
            Assert.Same(P1.deadState, P1.currentState);
            Assert.True(WaitFor(() => InGameGUI.I.startShowDeadOne, 3f));
            // The knock-back carries the fighter more than 50 away from the side it faces.
            Assert.True(P1.transform.position.x < x - 50f);
        }

        [Fact]
        public void BoostersGiveHpKiAndDamage()
        {
            Play.Menu();
            // One of each booster in the save so all three can be picked in the prepare view.
            Save.boostPower = Save.boostHp = Save.boostKi = 1;
            Play.Do("press BtnStartGame");
            Play.Do("press BtnVersus");
            Play.Do("press BtnGo");
            Play.Do("press BtnP1Done");
            Play.Do("press BtnP2Done");
            Play.Do("press BtnPower");
            Play.Do("press BtnHp");
            Play.Do("press BtnKi");
            Play.Do("press BtnNext");
            Assert.True(WaitFor(() => P1 != null, 5f));
            Assert.Contains("P1Hub: HP 100% KI 100%", Example.Host.Screen());
            // The HP booster lifts HP to 1500, 1000 plus half, and the KI booster starts KI at
            // full.
            Assert.Equal(1500, (int)P1.HP);
            // Using the boosters spends all three from the save.
            Assert.Equal(0, Save.boostPower + Save.boostHp + Save.boostKi);

            // A ki blast (30) hurts 39.
            for (int i = 0; i < 10 && Npc.HP == 1000; i++)
            {
                Tap("KI");
                Play.Do("wait 1");
            }
            // 39 from a 30 blast is 30 % more, the power booster's share.
            Assert.Equal(1000 - 39, (int)Npc.HP);

            // A training match after it starts with no boost.
            Play.Do("press BTN_PAUSE");
            Play.Do("press BtnExit");
            Play.Do("press BtnTraining");
            Play.Do("press BtnGo");
            Play.Do("press BtnP1Done");
            Play.Do("press BtnP2Done");
            Assert.Contains("P1Hub: HP 100% KI 50%", Play.Do("wait 4"));
            // Boosters spent earlier do not carry into the next match.
            Assert.Equal(1000, (int)P1.HP);
        }
    }
}
