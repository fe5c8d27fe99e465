/*
 * Tests of the world map's jobs: markers, stage cards and loading, results, the altar and the next
 * round. Most tests start from a Saves.Continue save with act 1 cleared and then click through the
 * runner, while the result tests write what a finished stage leaves and load WorldLoading with
 * World themselves. Checks read the screen text, Player.Instance and keys read back through Saved.
 * The theory builds one WorldStageInfo by hand to test the lock rule, and the last test checks the
 * round cap on a bare Player.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ire;
using IrePlayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Saves;

/// <summary>The world map's jobs through the Player: map, stage select and loading, stage result, altar, next round.</summary>
public class WorldTests
{
    /// <summary>
    /// Only writes the serialized dictionary; the caller still has to call SaveUserData.
    /// </summary>
    static void Clears(Dictionary<long, int> clears) => SaveDataMgr.WriteUserData("UserQuestClear", Util.ObjectToByteArray(clears));


    [Fact]
    public void WorldMap_MarkersFollowTheClears_CursorOpensAnAct_MenuOpensScreens_BackAsksToExit()
    {
        var runner = Continue();
        var screen = runner.Run("screen");
        Assert.Contains("state: World", screen);
        Assert.Contains("PlayerInfo/Coin: 100", screen);
        Assert.Contains("PlayerInfo/Gem: 10", screen);
        Assert.Contains("PlayerInfo/MemoryShard: 100", screen);
        // Act 1's clear changes its marker sprite and opens act 2, which shows the alarm until it
        // is cleared.
        Assert.Contains("Act1/m_btAct1: BrokenMainquest", screen); // cleared
        Assert.Contains("Act2/m_btAct2: Sidequest", screen);       // opened by it, not yet cleared
        Assert.Contains("Act2/m_sprAlram: Alarm", screen);

        runner.Run("click m_btSliceMenu");
        runner.Run("click m_btInven");
        Assert.Contains("state: Inventory", runner.Run("screen"));
        runner.Run("click Inventory/m_widget/m_btBack");
        Assert.Contains("state: World", runner.Run("screen"));
        runner.Run("click m_btCloseMenu");

        // D moves the pad cursor onto act 2, and Keypad1 opens the act under it.
        runner.Run("key D 9"); // the pad cursor onto act 2
        runner.Run("key Keypad1");
        screen = runner.Run("screen");
        Assert.Contains("state: WorldStage", screen);
        Assert.Contains("m_labelQuestTitle: Ashen Shrine", screen);
        runner.Run("click m_btCancel");
        runner.Run("key Escape");
        // Cancel closes the card, and Escape on the map then asks to exit.
        Assert.Contains("state: PopupContinueExit", runner.Run("screen"));
    }

    [Fact]
    public void R2FirstOnTheMap_SelectsTheActAfterTheLastOne()
    {
        var runner = Continue();
        // With no last act saved, KeypadEnter must not throw.
        Assert.DoesNotContain("Exception", runner.Run("key KeypadEnter"));
        // The selected act's button is scaled to 1.2.
        Assert.Equal(Vector3.one * 1.2f, GameObject.Find("m_btAct1").transform.localScale); // no last act saved: act 1
    }

    [Fact]
    public void StageSelect_ShowsTheQuestCard_RefusesAFullInventory_ElseLoadsTheQuestThroughStageLoading()
    {
        var runner = Continue(() =>
        {
            while (Player.Instance.InvenMgr.InventoryCount < GameCore.m_totalInventory) Util.GenerateInvenItem(58000, 1);
            SaveInventory();
        });
        runner.Run("click m_btAct2");
        runner.Run("wait 1");
        var screen = runner.Run("screen");
        Assert.Contains("m_labelDescription: Hunt the giant that sleeps in the shrine.", screen);
        Assert.Contains("Time/Value: 15m", screen);
        Assert.Contains("EXP/Value: 150", screen);
        Assert.Contains("Gold/Value: 150", screen);
        Assert.Contains("m_labelStartLevel: Lv. 2", screen);
        Assert.Contains("m_gridStartReward/ItemReward(Clone)/m_sprItem: Icon_Revive_Ticket", screen);
        // The act has no clear yet, so no star is shown on its card.
        Assert.DoesNotContain("m_gridStartStar/Star1", screen); // not cleared yet

        runner.Run("click m_btOK");
        screen = runner.Run("screen");
        // OK with a full inventory is refused with an error popup, and no loading starts.
        Assert.Contains("state: PopupConfirmErrorStart", screen);
        Assert.Contains("Your inventory is full", screen);
        runner.Run("click PopupConfirmErrorStart/m_widget/m_btConfirm");

        // Removing the head items frees space, so the next OK is accepted.
        Player.Instance.InvenMgr.RemoveItemType(ItemType.Head);
        runner.Run("click m_btOK");
        runner.Run("wait 0.5");
        // Three captures are joined so that the 30 % loading step is caught in one of them.
        var progress = runner.Run("screen") + runner.Run("screen") + runner.Run("screen");
        Assert.Contains("scenes: StageLoading", progress);
        Assert.Contains("m_labelPercentage: 30%", progress);
        Assert.True(SystemDataMgr.Instance.IsInitialized); // the gamedata bundle
        runner.Run("wait 1");
        Assert.Equal("Quest_2_1", SceneMgr.CurrentScene);
        Assert.Contains("scenes: Quest_2_1 HUD_TypeDefault", runner.Run("screen"));
        // The quest being started is saved as act 2, level 0.
        Assert.Equal(2, Saved<int>("CurQuestAct")); // act 2's first quest
        Assert.Equal(0, Saved<int>("CurQuestLevel"));
    }

    [Fact]
    public void StageResult_ShowsRankRewardsAndDrops_ConfirmSavesAndOpensTheNextAct()
    {
        var runner = StartAt(NewDir());
        // what the stage leaves when its quest is won, before it returns through WorldLoading
        SaveDataMgr.WriteUserData("CurQuestAct", 1);
        SaveDataMgr.WriteUserData("CurQuestLevel", 0);
        // -1 marks a quest that was played but not cleared.
        Clears(new Dictionary<long, int> { { 200011, -1 } });
        // Rank A, 420 s of play and 50 gold in the run's record.
        var record = new QuestRecorder(null) { Rank = QuestRank.A, PlaySecond = 420, Gold = 50 };
        record.PickupDropItems(new[] { new DropData { index = 95001, count = 2 } });
        SaveDataMgr.WriteUserData("CurQuestSuccess", Util.ObjectToByteArray(record));
        SaveDataMgr.SaveUserData();
        // WorldLoading then World, the same way a finished stage returns.
        SceneMgr.LoadAsyncAddScene("WorldLoading", "World");
        runner.Run("wait 2");

        var screen = runner.Run("screen");
        Assert.Contains("state: WorldStage", screen);
        Assert.Contains("m_labelQuestTitle: Gate Cleared", screen);
        Assert.Contains("m_gridResultStar/Star2/Star: Star", screen);
        // Star2 is shown but Star3 is not, so rank A gives two stars.
        Assert.DoesNotContain("m_gridResultStar/Star3", screen);
        Assert.Contains("m_gridResultInfo/EXP/Value: 100", screen);
        Assert.Contains("m_gridResultInfo/Gold/Value: 150", screen);
        // 420 s of play is shown as 7m inside the [4CB7B2]...[-] color markup.
        Assert.Contains("m_labelPlayTime: [4CB7B2]7m[-](10m)", screen);
        Assert.Contains("ItemReward(Clone)/m_sprItem: Icon_MemoryShard", screen); // the first-clear box
        Assert.Contains("ItemReward(Clone)/m_sprItem: Icon_Key_Seal", screen);

        runner.Run("click m_btConfirm");
        // The confirm raises the clear entry from -1 to 2.
        Assert.Equal(2, ((Dictionary<long, int>)Util.ByteArrayToObject(Saved<byte[]>("UserQuestClear")))[200011]);
        Assert.Equal(250, Saved<int>("keyUserCoin"));
        Assert.Equal(130, Saved<int>("UserMemoryshard"));
        Assert.Equal(100L, Saved<long>("UserExp"));
        Assert.Contains("90001 x1", runner.Run("save"));
        // The record is deleted once confirmed, so the result is shown only once.
        Assert.False(SaveDataMgr.ExistUserData("CurQuestSuccess"));

        runner.Run("click PopupConfirmGuideStat/m_widget/m_btConfirm"); // level 2
        screen = runner.Run("screen");
        Assert.Contains("state: World", screen);
        Assert.Contains("Act2/m_sprAlram: Alarm", screen);
        // Back on the map act 2 is open with its alarm and the player shows level 2.
        Assert.Contains("PlayerInfo/Level: Lv. 2", screen);
    }

    [Fact]
    public void Altar_RefusesBelowThirtyShards_ElseSpendsThemAndStartsTheStage()
    {
        var runner = Continue(() => SaveDataMgr.WriteUserData("UserMemoryshard", 29));
        runner.Run("click m_btAct2");
        runner.Run("click m_btAltar");
        var screen = runner.Run("screen");
        // The cost and the current shards are shown as -30(29); 29 is below 30, so Offer is
        // disabled.
        Assert.Contains("m_labelValue: -30(29)", screen);
        Assert.Contains("PopupAltar/m_widget/m_btConfirm \"Offer\" (disabled)", screen);
        // Clicking the disabled button only reports it.
        Assert.Contains("is disabled", runner.Run("click PopupAltar/m_widget/m_btConfirm"));
        runner.Run("click PopupAltar/m_widget/m_btCancel");

        // One more shard makes exactly 30, enough for the offer.
        Player.Instance.AddMemoryshard(1);
        runner.Run("click m_btAltar");
        runner.Run("click PopupAltar/m_widget/m_btConfirm");
        Assert.True(Player.Instance.IsAltar);
        // The offer spends all 30 shards and is saved at once.
        Assert.Equal(0, Saved<int>("UserMemoryshard"));
        runner.Run("wait 1.5");
        Assert.Equal("Quest_2_1", SceneMgr.GetAsyncScene()); // through StageLoading
    }

    [Fact]
    public void Altar_APressDuringTheWaitBeforeTheStageSpendsNoMoreShards()
    {
        var runner = Continue(() => SaveDataMgr.WriteUserData("UserMemoryshard", 60));
        runner.Run("click m_btAct2");
        runner.Run("click m_btAltar");
        runner.Run("click PopupAltar/m_widget/m_btConfirm");
        runner.Run("key Keypad1"); // A again while the popup fades out
        runner.Run("wait 1.5");
        // Starting from 60, one offer leaves 30, so the second press during the fade spent
        // nothing.
        Assert.Equal(30, Saved<int>("UserMemoryshard"));
    }

    [Fact]
    public void NextRound_WhenEveryMainActIsCleared_RaisesTheRoundResetsClearsDropsKeyItemsAndReloads()
    {
        // The item added here must be gone after the next round.
        var runner = Continue(() => { Util.GenerateInvenItem(90001, 1); SaveInventory(); });
        runner.Run("click m_btClearRound");
        Assert.Contains("m_labelTitle: Next Cycle", runner.Run("screen"));
        runner.Run("click PopupContinueNextRounds/m_widget/m_btConfirm");
        // The confirm reloads the map through WorldLoading.
        Assert.Contains("scenes: WorldLoading", runner.Run("screen"));
        runner.Run("wait 1");

        var screen = runner.Run("screen");
        Assert.Contains("state: World", screen);
        Assert.Contains("PlayerInfo/Round: 2", screen);
        Assert.Contains("Act1/m_btAct1: Mainquest", screen);
        // With the clears deleted, act 1 is open and not cleared, and act 2 is locked again.
        Assert.Contains("Act2/m_btAct2: Lock_Mainquest", screen);
        Assert.Equal(2, Saved<int>("UserPlayRounds"));
        Assert.False(SaveDataMgr.ExistUserData("UserQuestClear"));
        Assert.DoesNotContain("90001", runner.Run("save"));
    }

    // ---------------- the rules ----------------

    [Theory]
    [InlineData(0, null, false)]     // no prerequisite
    [InlineData(20001, null, true)]  // prerequisite never played
    [InlineData(20001, -1, true)]    // played, not cleared
    [InlineData(20001, 0, false)]    // cleared (any rank)
    public void AnActOpensOnlyWhenItsQuestsPrevIndexIsCleared(int prevIndex, int? prevRecord, bool locked)
    {
        HeadlessLoop.Reset();
        // The open effect's prefab is registered so the act can load it when it opens.
        Resources.Register("Particle/UI/UI_LeteGift_01", () => new GameObject("UI_LeteGift_01")); // the open effect
        var info = new GameObject("Act2").AddComponent<WorldStageInfo>();
        info.m_button = SceneKit.Button(info.transform, "m_btAct2");
        info.m_sprQuest = info.m_button.GetComponent<UISprite>();
        info.m_sprAlram = SceneKit.Add<UISprite>("m_sprAlram", info.transform);
        info.m_sprComplete = SceneKit.Add<UISprite>("m_sprComplete", info.transform);
        // A sub quest whose lock depends only on PrevIndex.
        info.m_listQuest.Add(new SDataQuest { Index = 20002, QuestLevel = 1, QuestType = QuestType.Sub, PrevIndex = prevIndex });
        Player.Instance.DicQuestCleared.Clear();
        // The clear key is PrevIndex * 10 + 1, so 20001 is stored under 200011.
        if (prevRecord.HasValue) Player.Instance.DicQuestCleared[prevIndex * 10L + 1] = prevRecord.Value;

        Assert.False(info.CheckOpenArea()); // open or not, the act itself is not cleared
        Assert.Equal(locked, info.m_IsLock);
        // A locked act's button collider is disabled, and an open act's is enabled.
        Assert.Equal(!locked, info.m_button.GetComponent<Collider>().enabled);
        Assert.Equal(locked ? "Lock_Mainquest" : "Sidequest", info.m_sprQuest.spriteName);
        // The alarm is shown only on an open act.
        Assert.Equal(!locked, info.m_sprAlram.gameObject.activeSelf);
    }

    [Fact]
    public void AFailedQuestsResultShowsTheFailViewWithoutStars_AndConfirmLeavesItUncleared()
    {
        var runner = StartAt(NewDir());
        // what quitting a stage leaves: the run's record (rank None) and a -1 clear entry
        SaveDataMgr.WriteUserData("CurQuestAct", 1);
        SaveDataMgr.WriteUserData("CurQuestLevel", 0);
        Clears(new Dictionary<long, int> { { 200011, -1 } });
        // Rank None is what a quit run leaves as its record.
        SaveDataMgr.WriteUserData("CurQuestSuccess", Util.ObjectToByteArray(new QuestRecorder(null) { Rank = QuestRank.None }));
        SaveDataMgr.SaveUserData();
        SceneMgr.LoadAsyncAddScene("WorldLoading", "World");
        runner.Run("wait 2");
        var screen = runner.Run("screen");
        Assert.DoesNotContain("m_gridResultStar/Star1/Star: Star", screen);
        // The fail view is shown, and no star is.
        Assert.Contains("m_widgetResultFail/Failed", screen);
        runner.Run("click m_btConfirm");
        // Confirming a failed result keeps the entry at -1, so the quest stays uncleared.
        Assert.Equal(-1, ((Dictionary<long, int>)Util.ByteArrayToObject(Saved<byte[]>("UserQuestClear")))[200011]);
    }

    [Fact]
    public void ThePlayedRoundIsCappedAtFour()
    {
        const int rounds = 5, played = 4; // rounds past 4 play as round 4
        // The round set here is kept as given, while PlayRounds gives 4 for it.
        var player = new Player { VisableRounds = rounds };
        Assert.Equal(rounds, player.VisableRounds);
        Assert.Equal(played, player.PlayRounds);
        player.VisableRounds = 100; // out of range: ignored
        Assert.Equal(rounds, player.VisableRounds);
    }
}
