using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game through the example's own scene setup on a fresh save of its own.
    /// </summary>
    public static class Play
    {
        public static string Boot()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            Example.Host.Start();
            return Example.Host.Screen();
        }

        /// <summary>
        /// Boots (or restarts on the same save) to the menu and closes the starter pack offer it pops up on every
        /// boot but a process's first.
        /// </summary>
        public static string Menu(bool restart = false)
        {
            if (restart)
                Example.Host.Start();
            string screen = restart ? Example.Host.Screen() : Boot();
            return screen.Contains("dialog BuyStarterPackDialog") ? Do("press BtnClose") : screen;
        }

        public static string Do(string command)
        {
            return Example.Host.Do(command);
        }

        /// <summary>
        /// Boots and enters a fight through the menus as a player does: the mode's button ("BtnAdventure",
        /// "BtnSurvival", "BtnVersus", "BtnTraining"), the preselected fighters, no booster. Returns the battle's screen.
        /// difficulty: how many times to press BtnDifficulty (EASY, then MEDIUM, HARD).
        /// </summary>
        public static string EnterBattle(string mode, int difficulty = 0)
        {
            Menu();
            Do("press BtnStartGame");
            Do("press " + mode);
            for (int i = 0; i < difficulty; i++)
                Do("press BtnDifficulty");
            Do("press BtnGo");
            if (mode == "BtnVersus" || mode == "BtnTraining")
            {
                Do("press BtnP1Done");
                Do("press CharacterItem(Clone)#2");
                Do("press BtnP2Done");
            }
            else
                Do("press BtnFight");
            Do("press BtnNext");
            return Do("wait 4");
        }
    }
}
