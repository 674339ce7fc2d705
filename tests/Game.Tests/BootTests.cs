using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootShowsTheMainMenu()
        {
            string screen = Play.Boot();
            Assert.Contains("scene 2 | view MenuView", screen);
        }
    }
}
