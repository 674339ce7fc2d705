using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    public class AITests : IDisposable
    {
        static GameManager Game { get { return SingletonMono<GameManager>.I; } }
        static NpcControl Npc { get { return Object.FindObjectOfType<NpcControl>(); } }
        static PlayerControl P1 { get { return Object.FindObjectOfType<PlayerControl>(); } }
        static float Distance { get { return Vector3.Distance(Npc.transform.position, P1.transform.position); } }

        /// <summary>
        /// The input stand-in outlives a test, so let go of what a failed test may still hold.
        /// </summary>
        public void Dispose()
        {
            foreach (string button in new[] { "ATK", "KI", "CHARGE" })
                ControlFreak2.CF2Input.SetButton(button, false);
        }

        static void Enter(string mode, int difficulty, int seed)
        {
            Random.InitState(seed);
            Play.EnterBattle(mode, difficulty);
        }

        static void Press(string button, bool down)
        {
            ControlFreak2.CF2Input.SetButton(button, down);
        }

        /// <summary>
        /// Runs the fight a frame at a time for up to that many seconds (until the npc is dead), calling act
        /// before each frame, and returns the npc's state then and every state it entered, in order.
        /// </summary>
        static List<BasicState> Watch(float seconds, Action<int> act = null)
        {
            var seen = new List<BasicState> { Npc.currentState };
            for (int f = 0; f < seconds * 30 && !Npc.isDead; f++)
            {
                if (act != null)
                    act(f);
                EngineHost.Step();
                if (seen[seen.Count - 1] != Npc.currentState)
                    seen.Add(Npc.currentState);
            }
            return seen;
        }

        /// <summary>
        /// Waits until the npc moves or charges (the states that read the player's alerts) with the player
        /// idle and, if asked, near.
        /// </summary>
        static void WaitForAlertableNpc(float range = 1000f)
        {
            for (int i = 0; i < 900; i++)
            {
                if ((Npc.currentState == Npc.moveState || Npc.currentState == Npc.chargeEnergyState)
                    && P1.currentState == P1.idleState && Distance < range)
                    return;
                EngineHost.Step();
            }
            throw new Exception("the npc never moved or charged near an idle player");
        }

        [Fact]
        public void EachDifficultyReadsItsRowAndAHarderRowStrikesSooner()
        {
            float[] waits = new float[3];
            for (int d = 0; d < 3; d++)
            {
                Enter("BtnVersus", d, 1);
                ConfigAIRecord row = ConfigDataManager.configAI.GetRecord(Game.GetEnemyAILevel());
                Assert.Equal(d, row.diffcult);
                // In range with a melee task, the npc stands for the row's action delay before it strikes.
                int run = 0, longest = 0;
                Watch(15f, f => {
                    run = Npc.currentState == Npc.idleState && Npc.aiControl.currentTask != TaskIndex.None ? run + 1 : 0;
                    longest = Math.Max(longest, run);
                });
                waits[d] = longest / 30f;
                Assert.InRange(waits[d], row.action_delay, row.action_delay + 0.1f);
            }
            Assert.True(waits[0] > waits[1] && waits[1] > waits[2]);
        }

        [Fact]
        public void FightsWithItsWholeKitAndClosesToEachTasksRange()
        {
            Enter("BtnAdventure", 1, 2);
            ConfigAIRecord row = ConfigDataManager.configAI.GetRecord(Game.GetEnemyAILevel());
            BasicState last = Npc.currentState;
            var reached = new List<float>();
            var skin = Npc.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
            bool moveClip = false;
            var seen = Watch(30f, f => {
                moveClip |= Npc.currentState == Npc.moveState && skin.AnimationName.StartsWith("Move_");
                // A move toward a task ends within that task's range.
                if (last == Npc.moveState && Npc.currentState == Npc.atkComboState[0])
                    reached.Add(Distance - row.melee_range);
                if (last == Npc.moveState && Npc.currentState == Npc.superMoveState)
                    reached.Add(Distance - row.strong_atk_range);
                last = Npc.currentState;
            });
            NpcControl npc = Npc;
            foreach (BasicState state in new BasicState[] { npc.moveState, npc.atkComboState[0], npc.atkComboState[3], npc.counterState,
                npc.chargeEnergyState, npc.dashState, npc.normalMoveState, npc.superMoveState, npc.ultimateMoveState, npc.winState })
                Assert.Contains(state, seen);
            Assert.True(npc.isMaxPowerLevel);
            Assert.True(moveClip);
            Assert.NotEmpty(reached);
            Assert.All(reached, over => Assert.True(over < 0f));
            Assert.True(P1.isDead);
        }

        [Fact]
        public void BlocksThePlayersKiBlastAndCombo()
        {
            Enter("BtnVersus", 2, 3);
            WaitForAlertableNpc();
            int hp = Npc.HP;
            float ki = P1.KI;
            var seen = Watch(1f, f => Press("KI", f == 0));
            Assert.Same(Npc.blockState, seen[1]);
            Assert.Same(Npc.blockState, Npc.currentState);
            Assert.True(P1.KI < ki);
            Assert.Equal(hp, (int)Npc.HP);

            Enter("BtnVersus", 2, 3);
            WaitForAlertableNpc(80f);
            hp = Npc.HP;
            int blockedHp = 0;
            seen = Watch(1f, f => {
                Press("ATK", f % 4 == 0);
                if (Npc.currentState == Npc.blockState)
                    blockedHp = Npc.HP;
            });
            Assert.Same(Npc.blockState, seen[1]);
            Assert.Equal(hp, blockedHp);
        }

        [Fact]
        public void AnswersThePlayersUltimateWithABlockADashOrItsOwnBeam()
        {
            Action<int> ultimate = f => { Press("CHARGE", f < 2); Press("KI", f == 1); };
            Enter("BtnVersus", 2, 12);
            WaitForAlertableNpc();
            Assert.Same(Npc.blockState, Watch(0.2f, ultimate)[1]);

            Enter("BtnVersus", 2, 3);
            WaitForAlertableNpc();
            int hp = P1.HP;
            Assert.Same(Npc.dashState, Watch(1f, ultimate)[1]);
            Assert.True(P1.HP < hp);
            Assert.NotSame(P1.ultimateMoveState, P1.currentState);

            // Its own beam meets the player's; the npc pushes and the player, who does not, loses the clash.
            Enter("BtnVersus", 2, 14);
            WaitForAlertableNpc();
            hp = P1.HP;
            int npcHp = Npc.HP;
            bool clash = false;
            var seen = Watch(4f, f => { ultimate(f); clash |= InGameGUI.I.pushBtn.activeSelf; });
            Assert.Equal(new BasicState[] { Npc.idleState, Npc.ultimateMoveState }, seen.GetRange(1, 2));
            Assert.True(clash);
            Assert.Equal(npcHp, (int)Npc.HP);
            Assert.True(P1.HP <= hp - P1.GetHitData(HitDataIndexName.ULTIMATE_MOVE_LOSE).dame);
        }

        [Fact]
        public void HitsPutItInItsHitStatesDropItsTaskAndItFallsAtZeroHp()
        {
            Enter("BtnVersus", 0, 2);
            bool taskKept = false, pushed = false;
            BasicState before = null;
            Vector3 at = Vector3.zero;
            var seen = Watch(60f, f => {
                Press("ATK", f % 4 == 0);
                taskKept |= (Npc.currentState == Npc.hitNormalState || Npc.currentState == Npc.hitHardState)
                    && Npc.aiControl.currentTask != TaskIndex.None;
                // A push hit moves the npc away while it stays in the state.
                pushed |= before == Npc.hitNormalState && Npc.currentState == before && Npc.transform.position != at;
                before = Npc.currentState;
                at = Npc.transform.position;
            });
            NpcControl npc = Npc;
            Assert.Contains(npc.hitNormalState, seen);
            Assert.Contains(npc.hitHardState, seen);
            Assert.False(taskKept);
            Assert.True(pushed);
            // Out of a hit the npc only recovers, is hit again or falls: no pending move pulls it out.
            var after = new BasicState[] { npc.idleState, npc.hitNormalState, npc.hitHardState, npc.deadState };
            bool recovered = false;
            for (int i = 1; i < seen.Count; i++)
                if (seen[i - 1] == npc.hitNormalState || seen[i - 1] == npc.hitHardState)
                {
                    Assert.Contains(seen[i], after);
                    recovered |= seen[i] == npc.idleState;
                }
            Assert.True(recovered);
            Assert.Same(npc.deadState, npc.currentState);
            Assert.True(npc.HP <= 0);
            Play.Do("wait 2");
            Assert.Same(npc.deadState, npc.currentState);
            Assert.True(npc.moveHandler.isGrounded);
        }

        [Fact]
        public void BlockSoaksNormalAndHardHitsButNotABrokenOne()
        {
            Enter("BtnVersus", 2, 3);
            WaitForAlertableNpc();
            Watch(0.1f, f => Press("KI", f == 0));
            Assert.Same(Npc.blockState, Npc.currentState);
            int hp = Npc.HP;
            var hit = new HitData { hitType = HitType.Normal, dame = 30, pushForce = 60, friction = 8, stunTime = 0.4f, moveTime = 0.1f };
            Npc.OnGetHit(hit, Npc.transform.position);
            hit.hitType = HitType.Hard;
            Npc.OnGetHit(hit, Npc.transform.position);
            Assert.Same(Npc.blockState, Npc.currentState);
            Assert.Equal(hp, (int)Npc.HP);
            hit.hitType = HitType.Broken;
            Npc.OnGetHit(hit, Npc.transform.position);
            Assert.Same(Npc.hitNormalState, Npc.currentState);
            Assert.Equal(hp - 30, (int)Npc.HP);
            Assert.Contains(Npc.idleState, Watch(1f));
        }

        [Fact]
        public void TrainingDummyStaysIdleAndTakesNoDamage()
        {
            Enter("BtnTraining", 0, 1);
            float ki = Npc.KI;
            var seen = Watch(10f, f => Press("ATK", f % 4 == 0));
            NpcControl npc = Npc;
            Assert.Contains(npc.hitHardState, seen);
            Assert.All(seen, state => Assert.Contains(state, new BasicState[] { npc.idleState, npc.hitNormalState, npc.hitHardState }));
            Assert.Equal(npc.currentPowerData.maxHP, (int)npc.HP);
            Assert.Equal(ki, (float)npc.KI);
            Assert.Equal(TaskIndex.None, npc.aiControl.currentTask);
        }
    }
}
