/*
 * Drives the World's black market, in-app store, achievement paths and cloud options through the
 * Runner. Continue seeds the gem count, lets a test change more user data before the title's
 * Continue loads the save, and hands back the log printed on the way. Buy chains the offer click,
 * Buy and the confirm popup and returns all three replies, so a refusal shows up as "is disabled"
 * in that text. The achievement test calls AchievementMgr on its own and swaps Console.Out to
 * capture what each OnLevelUp call prints.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ire;
using IrePlayer;
using UnityEngine.Purchasing;
using Xunit;
using static Saves;

/// <summary>The World's shops, store, achievements, cloud save and analytics, through the Player.</summary>
public class ShopTests
{
    /// <summary>A save with the first quest cleared and <paramref name="gems"/>, changed by <paramref name="more"/>;
    /// then the title's Continue.</summary>
    static Runner Continue(int gems, out string log, Action more = null) =>
        Saves.Continue(out log, () => { SaveDataMgr.WriteUserData("UserGem", gems); more?.Invoke(); });

    static string Buy(Runner runner, string offer) => runner.Run("click " + offer) + runner.Run("click m_btBuy") + runner.Run("click PopupContinueBuy/m_widget/m_btConfirm");

    [Fact]
    public void BlackMarket_ShowsTheOffers_BuyingTakesTheGemsGivesTheCurrencyOrItemAndSaves_TooFewGemsIsRefused()
    {
        // 3700 gems pays for the cape and the shards but leaves too few for Offer4.
        var runner = Continue(3700, out _);
        runner.Run("click m_btSliceMenu");
        runner.Run("click m_btBlackMarket");
        var screen = runner.Run("screen");
        Assert.Contains("Offer1/m_labelValue: 20", screen);
        Assert.Contains("Offer1/m_labelPrice: 200 Gems", screen);
        Assert.Contains("Offer4/m_sprValueIcon: Icon_Gold", screen);
        Assert.Contains("Offer4/m_labelPrice: 1500 Gems", screen);
        Assert.Contains("Offer8/m_labelPrice: 3000 Gems", screen);
        Assert.Contains("m_labelDesciption: 20 memory shards.", screen); // the first offer is selected

        Buy(runner, "Offer6"); // the cape, an item
        screen = runner.Run("screen");
        Assert.Contains("state: PopupInBox", screen);
        Assert.Contains("PopupInBox/m_widget/m_sprIcon: Icon_Cape_Warding1", screen);
        Assert.Contains("25051 x1", runner.Run("save"));
        // 3700 − 2500 = 1200 gems after the cape.
        Assert.Equal(1200, Saved<int>("UserGem"));
        runner.Run("click PopupInBox/m_widget/m_btConfirm");

        var log = Buy(runner, "Offer2"); // 150 memory shards, a currency
        Assert.Contains("[Analytics] puchase_blackmarket {player_level=1, total_play_time=", log);
        Assert.Contains("item_index=200002}", log);
        Assert.Contains("PopupInBox/m_widget/m_labelValue: +150", runner.Run("screen"));
        runner.Run("click PopupInBox/m_widget/m_btConfirm");
        // 1200 − 1000 = 200 gems, so this offer cost 1000.
        Assert.Contains("PlayerInfo/Gem: 200", runner.Run("screen"));
        Assert.Equal(200, Saved<int>("UserGem"));
        // The save held 100 shards, and the 150 bought make 250.
        Assert.Equal(250, Saved<int>("UserMemoryshard"));

        // 200 gems is short of the 1500 asked, so Buy is refused; the confirm popup is then
        // cancelled.
        Assert.Contains("is disabled", Buy(runner, "Offer4")); // 1500 gems
        runner.Run("click PopupContinueBuy/m_widget/m_btCancel");
        Assert.Contains("state: ShopBlackMarket", runner.Run("screen"));
        Assert.Equal(200, Player.Instance.Gem);
        // Neither the gems nor the 100 coin changed after the refusal.
        Assert.Equal(100, Player.Instance.Coin);
    }

    [Fact]
    public void InappStore_ShowsThePacksWithTheirPrices_AnUnpaidPurchaseReachesTheReceiverAsAFailure_OnlyATestsPaidAnswerAddsAndSavesTheGems()
    {
        var runner = Continue(10, out _);
        runner.Run("click m_btShop");
        var screen = runner.Run("screen");
        Assert.Contains("state: ShopInapp", screen);
        Assert.Contains("GemPack1/m_labelValue: 500", screen);
        Assert.Contains("GemPack1/m_labelPrice: $0.99", screen);
        Assert.Contains("GemPack4/m_labelPrice: $9.99", screen);
        // Without the test flag, StandInStore declines the purchase with PaymentDeclined.
        var log = runner.Run("click m_btBuy"); // 500 gems
        Assert.Contains(": not paid (PaymentDeclined)", log);
        Assert.DoesNotContain("m_sprWaitBackFade", runner.Run("screen")); // the receiver got -1
        Assert.Equal(10, Saved<int>("UserGem"));
        // The finally resets the static flag so later tests see declines again, even if the click
        // throws.
        try
        {
            StandInStore.AnswerPaidForTests = true;
            runner.Run("click m_btBuy");
        }
        finally { StandInStore.AnswerPaidForTests = false; }
        screen = runner.Run("screen");
        Assert.Contains("state: PopupInBox", screen);
        Assert.Contains("PopupInBox/m_widget/m_labelValue: +500", screen);
        // 10 + 500 = 510 gems, now saved.
        Assert.Equal(510, Saved<int>("UserGem"));
    }

    [Fact]
    public void Achievements_SignInAndLevelUpTakeTheNotConnectedPaths_TheOptionsShowTheButton()
    {
        // Seeds act 2 as current, with its quest won at rank A, so the load opens on the result
        // screen instead of the World.
        var runner = Continue(10, out var log, () =>
        {
            SaveDataMgr.WriteUserData("UserExp", 900L); // act 2's quest won: +150 EXP
            SaveDataMgr.WriteUserData("CurQuestAct", 2);
            SaveDataMgr.WriteUserData("UserQuestClear", Util.ObjectToByteArray(new Dictionary<long, int> { { 200011, 3 }, { 200021, -1 } }));
            SaveDataMgr.WriteUserData("CurQuestSuccess", Util.ObjectToByteArray(new QuestRecorder(null) { Rank = QuestRank.A }));
        });
        Assert.Contains("[GooglePlayConnection] Connect: not connected", log); // the title's TryConnectSNS
        Assert.Contains("[GooglePlayManager] LoadAchievements: not connected", log);
        Assert.Contains("[Analytics] clear_allquest {player_level=4, total_play_time=", log);
        Assert.Contains("state: WorldStage", runner.Run("screen")); // the result
        // Confirming the result adds the EXP that takes the player to level 5; the unlock for it
        // takes the not-connected path.
        log = runner.Run("click m_btConfirm");
        Assert.Contains("[GooglePlayManager] UnlockAchievement ACHIEVEMENT_ID_LEVEL_5: not connected", log);
        Assert.Equal(5, Player.Instance.Level);
        runner.Run("wait 1");

        // The Game Center button appears only on the Options screen and is gone again after Back.
        Assert.DoesNotContain("m_btGameCenter", runner.Run("screen"));
        runner.Run("click m_btSliceMenu");
        runner.Run("click m_btOption");
        Assert.Contains("sprite HUD/m_btGameCenter: googleplay", runner.Run("screen"));
        Assert.Contains("[GooglePlayManager] ShowAchievementsUI: not connected", runner.Run("click m_btGameCenter"));
        runner.Run("click Option/m_widget/m_btBack");
        Assert.DoesNotContain("m_btGameCenter", runner.Run("screen"));
    }

    [Fact]
    public void ALevelUpUnlocksTheLowestAchievementReachedOncePerCall()
    {
        // Resets the achievement state, so the first call starts from the lowest achievement.
        AchievementMgr.Init();
        var log = new List<string>();
        var prev = Console.Out;
        try
        {
            // Three calls at level 12: the first unlocks level 5, the second level 10, the third
            // prints nothing.
            for (int i = 0; i < 3; i++)
            {
                var sw = new StringWriter();
                // Each call gets its own StringWriter, so each log entry holds one call's output.
                Console.SetOut(sw);
                AchievementMgr.OnLevelUp(12);
                log.Add(sw.ToString());
            }
        }
        finally { Console.SetOut(prev); }
        Assert.Contains("UnlockAchievement ACHIEVEMENT_ID_LEVEL_5:", log[0]);
        Assert.Contains("UnlockAchievement ACHIEVEMENT_ID_LEVEL_10:", log[1]);
        Assert.Equal("", log[2]); // level 20 not reached
    }

    [Fact]
    public void CloudSave_TheOptionButtonsReachCloudMgr_NotConnected_NothingIsLoadedOrLost()
    {
        var runner = Continue(10, out _);
        var save = runner.Run("save");
        runner.Run("click m_btSliceMenu");
        runner.Run("click m_btOption");
        runner.Run("click Tab_Cloud");
        // Load and upload go the same way: the confirm popup stays open and Cancel returns to
        // Options.
        foreach (var button in new[] { "m_btiCloudLoad", "m_btiCloudUpload" })
        {
            runner.Run("click " + button);
            Assert.Contains("state: PopupContinueIcloud", runner.Run("screen"));
            var log = runner.Run("click PopupContinueIcloud/m_widget/m_btConfirm");
            Assert.DoesNotContain("[GooglePlaySavedGamesManager]", log); // CloudMgr stops at CanUseCloud
            Assert.Contains("state: PopupContinueIcloud", runner.Run("screen"));
            runner.Run("click PopupContinueIcloud/m_widget/m_btCancel");
            Assert.Contains("state: Option", runner.Run("screen"));
        }
        Assert.False(CloudMgr.CanUseCloud());
        runner.Run("click Option/m_widget/m_btBack");
        Assert.Contains("state: World", runner.Run("screen"));
        // Compares the save view from "UserData:" on, with the play-time and save-time lines
        // removed, before and after the cloud clicks.
        Assert.Equal(Lines(save, "UserData:"), Lines(runner.Run("save"), "UserData:"));
    }

    /// <summary>The save view from <paramref name="from"/> on, without the tags every save stamps.</summary>
    static string Lines(string save, string from) => string.Join("\n", Array.FindAll(save.Substring(save.IndexOf(from)).Split('\n'),
        l => !l.Contains("UserPlayTime") && !l.Contains("UserSaveTime")));
}
