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

        public static string Do(string command)
        {
            return Example.Host.Do(command);
        }
    }
}
