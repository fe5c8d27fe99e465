/*
 * Tests the character viewer scene started straight from the runner. The left and right arrows
 * cycle through 8 characters and the up and down arrows through the current character's animator
 * states, both wrapping at the ends. The labels print "name  index/count", and the screen also
 * prints the spawned character's state.
 */
using IrePlayer;
using Xunit;

namespace Ire.Tests
{
    /// <summary>The character viewer test scene.</summary>
    public class ViewerTests
    {
        [Fact]
        public void ArrowsCycleTheCharactersAndTheirStatesWithWrap()
        {
            var runner = new Runner();
            runner.Start(Saves.NewDir(), "CharacterViewer");
            var screen = runner.Run("screen");
            Assert.Contains("gui Label: Ghoul  1/8", screen);
            // The first character has a single state.
            Assert.Contains("gui Label: Base Layer.Attack1  1/1", screen);
            runner.Run("key LeftArrow"); // from the first to the last: the dual comrade
            Assert.Contains("gui Label: DualPlayer  8/8", runner.Run("screen"));
            runner.Run("key RightArrow"); // and back to the first
            Assert.Contains("gui Label: Ghoul  1/8", runner.Run("screen"));

            runner.Run("key LeftArrow");
            // Down from state 1 wraps to the last state, 27.
            runner.Run("key DownArrow"); // from the first state to the last
            screen = runner.Run("screen");
            Assert.Contains("gui Label: Base Layer.UsePortion  27/27", screen);
            Assert.Contains("character: DualPlayer(Clone) (0.0, 0.0, 0.0) Base Layer.UsePortion", screen);
            runner.Run("key UpArrow");
            // Up from 27 wraps to 1, and the second Up moves to 2.
            runner.Run("key UpArrow");
            screen = runner.Run("screen");
            Assert.Contains("gui Label: Base Layer.Charge  2/27", screen);
            Assert.Contains("character: DualPlayer(Clone) (0.0, 0.0, 0.0) Base Layer.Charge", screen);
        }
    }
}
