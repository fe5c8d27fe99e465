/*
 * Tests that a fresh save folder opens the title with its version and menu, with Continue
 * disabled, and that Escape followed by Confirm quits and ends the runner.
 */
using System;
using System.IO;
using IrePlayer;
using Xunit;

public class TitleTests
{
    [Fact]
    public void TitleShowsVersionAndMenu_EscapeThenConfirmQuits()
    {
        var runner = new Runner();
        runner.Start(Path.Combine(Path.GetTempPath(), "ire-title-" + Guid.NewGuid().ToString("N")));
        runner.Run("wait 1");

        var screen = runner.Run("screen");
        Assert.Contains("state: Title", screen);
        Assert.Contains("m_labelVersion: v1.0.0", screen);
        Assert.Contains("m_controlContinue \"Continue\" (disabled)", screen); // no save yet
        Assert.Contains("m_controlNew \"New Game\"", screen);
        Assert.Contains("m_controlOption \"Options\"", screen);

        runner.Run("key Escape");
        screen = runner.Run("screen");
        Assert.Contains("state: PopupContinueExit", screen);
        Assert.Contains("m_labelTitle: Exit Game", screen);

        // The confirm's output reports the call to Application.Quit.
        Assert.Contains("Application.Quit", runner.Run("click m_btConfirm"));
        Assert.True(runner.Ended);
    }
}
