using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Job 1: the first scene loads the save and moves on to the World scene, where a first
        /// start asks for the player's name.
        /// </summary>
        [Fact]
        public void FirstSceneRunsThroughToTheWorld()
        {
            using (var game = new TestGame().Start())
            {
                Assert.Equal("World", game.Scene);
                Assert.NotNull(TestGame.Active<UnityEngine.UI.InputField>("NameInput"));
            }
        }
    }
}
