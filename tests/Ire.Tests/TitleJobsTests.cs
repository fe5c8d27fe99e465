/*
 * Tests of the title screen's jobs, clicked through the runner and checked through SceneMgr,
 * Player.Instance and the "save" dump. SaveDataMgr is static, so values written between two
 * StartAt calls on one folder are the ones the next start reads. SaveDataMgrTests checks the
 * write, save and load rules directly: a missing key loads false and a write is not read back
 * until it is saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ire;
using IrePlayer;
using Xunit;
using static Saves;

/// <summary>The title's jobs through the Player: new game, continue, options (restart, language), save and load.</summary>
public class TitleJobsTests
{
    [Fact]
    public void NewGame_WithoutASaveStartsTheFirstQuest_WithASaveAsksAndClearsIt()
    {
        // A fresh folder has no save, so New Game starts without asking.
        var dir = NewDir();
        var runner = StartAt(dir);
        runner.Run("click m_controlNew");
        Assert.Equal("StageLoading", SceneMgr.CurrentScene);
        // StageLoading is the current scene and Quest_1_1 is the scene it loads next.
        Assert.Equal("Quest_1_1", SceneMgr.GetAsyncScene());
        var save = runner.Run("save");
        // The new game's inventory holds two equipped starter items.
        Assert.Contains("UserInventory = items 755000 x1 (equipped), 63000 x1 (equipped)", save);
        Assert.Contains("CurQuestAct = 1", save);

        // The coins are raised before the restart so that the reset to 100 after the confirm shows
        // the old progress was deleted.
        SaveDataMgr.WriteUserData("keyUserCoin", 5000);
        SaveDataMgr.SaveUserData();
        runner = StartAt(dir);
        runner.Run("click m_controlNew");
        var screen = runner.Run("screen");
        // With a save present, New Game asks before deleting it.
        Assert.Contains("state: PopupContinueNew", screen);
        Assert.Contains("m_labelDescription: Your saved progress will be deleted. Start a new game?", screen);
        runner.Run("click m_btConfirm");
        Assert.Equal("StageLoading", SceneMgr.CurrentScene);
        // After the confirm the coins are back at 100.
        Assert.Contains("keyUserCoin = 100", runner.Run("save"));
    }

    [Fact]
    public void Continue_LoadsTheSavedProgressAndGoesToTheWorld()
    {
        var dir = NewDir();
        // New Game writes the starter save; the keys below overwrite some of its values.
        StartAt(dir).Run("click m_controlNew");
        SaveDataMgr.WriteUserData("keyUserCoin", 5000);
        SaveDataMgr.WriteUserData("UserGem", 42);
        SaveDataMgr.WriteUserData("UserQuestClear", Util.ObjectToByteArray(new Dictionary<long, int> { { 200011, 2 } }));
        SaveDataMgr.SaveUserData();

        var runner = StartAt(dir);
        // The trailing newline proves there is no " (disabled)" suffix, so Continue is enabled.
        Assert.Contains("m_controlContinue \"Continue\"\n", runner.Run("screen").Replace("\r", ""));
        runner.Run("click m_controlContinue");
        Assert.Equal("World", SceneMgr.CurrentScene);
        Assert.Equal(5000, Player.Instance.Coin);
        Assert.Equal(42, Player.Instance.Gem);
        // The saved clear rank 2 for key 200011 is loaded back as it was written.
        Assert.Equal(2, Player.Instance.DicQuestCleared[200011]);
        // The equipped weapon is the starter item that New Game saved as equipped.
        Assert.Equal(755000, Player.Instance.InvenMgr.GetEquippedItem(EquipSlot.Weapons).item_index);
    }

    [Fact]
    public void Options_ALanguageOrGraphicsChangeRestartsTheTitleInTheNewLanguage()
    {
        var runner = StartAt(NewDir());
        // Language and graphics both change here; the controls and sound changes only have to be
        // saved.
        foreach (var c in new[] { "click m_controlOption", "click Tab_Language", "click m_btKR", "click Tab_Graphics",
            "slide m_sliderGraphics 1", "slide m_sliderBGM 0.4", "click Tab_Controls", "click m_checkAutoRun", "slide m_sliderXAxis 0.8", "click m_btBack" })
            runner.Run(c);
        // Leaving the options after such a change opens the restart popup.
        Assert.Contains("state: PopupContinueOptionRestart", runner.Run("screen"));
        runner.Run("click m_btConfirm");
        runner.Run("wait 1");
        var screen = runner.Run("screen");
        Assert.Contains("state: Title", screen);
        // The age mark is shown only for Korean, so it proves the title restarted in the new
        // language.
        Assert.Contains("m_sprLimitAge: LimitAge", screen); // shown for Korean only
        runner.Run("key Escape");
        // The exit popup's title is now Korean, the same popup that shows "Exit Game" in English.
        Assert.Contains("m_labelTitle: 게임 종료", runner.Run("screen"));
        var save = runner.Run("save");
        // Picking KR saves OptionLanguage 1, and the graphics slider at 1 is saved as
        // GraphicsLevel 3.
        foreach (var line in new[] { "OptionLanguage = 1", "GraphicsLevel = 3", "OptionBGM = 0.4", "OptionAutoRun = false", "OptionXAxis = 0.8" })
            Assert.Contains(line, save);
    }

    [Fact]
    public void SaveAndLoad_ASecondStartReadsTheOptionsAndTheGameTheFirstWrote()
    {
        var dir = NewDir();
        var runner = StartAt(dir);
        // Option changes are made first, then New Game writes a game save on the same run.
        foreach (var c in new[] { "click m_controlOption", "click Tab_Controls", "click m_checkInvertCam", "slide m_sliderYAxis 0.2",
            "click Tab_Graphics", "slide m_sliderSFX 0.3", "click m_btBack", "click m_controlNew" })
            runner.Run(c);

        runner = StartAt(dir);
        // The game save from the first run makes Continue enabled.
        Assert.DoesNotContain("m_controlContinue \"Continue\" (disabled)", runner.Run("screen"));
        runner.Run("click m_controlOption");
        runner.Run("click Tab_Controls");
        var screen = runner.Run("screen");
        // The option values written by the first run are read back by the second start.
        Assert.Contains("m_checkInvertCam \"Invert Camera\" on", screen);
        Assert.Contains("m_sliderYAxis \"Camera Y\" 0.2", screen);
        runner.Run("click Tab_Graphics");
        Assert.Contains("m_sliderSFX \"Sound\" 0.3", runner.Run("screen"));
    }
}

/// <summary>SaveDataMgr's rules over the Easy Save 2 files.</summary>
public class SaveDataMgrTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own folder started fresh.
    /// </summary>
    public SaveDataMgrTests() { new Runner().Start(Path.Combine(Path.GetTempPath(), "ire-save-" + Guid.NewGuid().ToString("N"))); }

    [Fact]
    public void AMissingKeyReadsFalseAndTheDefault()
    {
        // A missing key loads false and leaves the out value at its default, 0.
        Assert.False(SaveDataMgr.LoadUserData("keyUserCoin", out int coin));
        Assert.Equal(0, coin);
        SaveDataMgr.WriteUserData("UserGem", 7);
        // Saving another key does not create this one.
        SaveDataMgr.SaveUserData();
        Assert.False(SaveDataMgr.LoadUserData("keyUserCoin", out coin));
        Assert.False(SaveDataMgr.ExistUserData("keyUserCoin"));
    }

    [Fact]
    public void AnOverwrittenValueReadsTheLastSavedOneAndKeepsTheOtherKeys()
    {
        SaveDataMgr.WriteUserData("keyUserCoin", 1);
        SaveDataMgr.WriteUserData("UserGem", 7);
        SaveDataMgr.SaveUserData();
        SaveDataMgr.WriteUserData("keyUserCoin", 2);
        Assert.True(SaveDataMgr.LoadUserData("keyUserCoin", out int coin));
        Assert.Equal(1, coin); // a write reaches the file only when saved
        SaveDataMgr.SaveUserData();
        Assert.True(SaveDataMgr.LoadUserData("keyUserCoin", out coin));
        Assert.Equal(2, coin);
        Assert.True(SaveDataMgr.LoadUserData("UserGem", out int gem));
        Assert.Equal(7, gem);
    }
}
