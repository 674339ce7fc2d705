/*
 * Boots to the menu with a free casino spin, then restarts through Example.Host.Start and expects
 * the same zeni and unlocked characters.
 */
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootShowsTheMainMenuAndARestartFindsTheSameSave()
        {
            string screen = Play.Menu();
            Assert.Contains("scene 2 | view MenuView", screen);
            Assert.Contains("LblCasinoTime: FREE SPIN", screen);

            Play.Do("press BtnDailyLogin");
            Play.Do("press BtnOK");
            Assert.Equal(15, DataManager.I.zeni);
            // Copied before the restart so the comparison uses the values as they were.
            string[] unlocked = DataManager.I.saveData.unlockCharacter.ToArray();
            Example.Host.Start();
            Assert.Equal(15, DataManager.I.zeni);
            Assert.Equal(unlocked, DataManager.I.saveData.unlockCharacter);
        }
    }
}
