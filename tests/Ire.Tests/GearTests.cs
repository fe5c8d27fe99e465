/*
 * Drives the World's inventory, character and forge screens through a Runner that takes text
 * commands (click, wait, key, screen, save) and answers in text, then checks the screen dump, the
 * save view and the saved keys. Each screen test starts from Continue, whose callback changes the
 * inventory or user data before SaveInventory writes it and the title's Continue loads it. Open
 * and Roll wrap two moves the screens need: reopening the side menu when a button is hidden, and
 * waiting after each slot-menu step so the roll can finish. The last test fills the skill and item
 * tables by hand and calls AbilityCalculator directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ire;
using IrePlayer;
using Xunit;
using static Saves;

/// <summary>The World's gear screens through the Player: inventory and equip, character abilities, the forge.</summary>
public class GearTests
{
    /// <summary>A save with the first quest cleared, its inventory changed by <paramref name="more"/>; then Continue.</summary>
    static Runner Continue(Action more = null) => Saves.Continue(() => { more?.Invoke(); SaveInventory(); });

    /// <summary>Opens a screen from the World's side menu (which stays open on the way back).</summary>
    static void Open(Runner runner, string button)
    {
        // A reply naming no active object means the side menu is closed, so it is opened with
        // m_btSliceMenu and the button is clicked again.
        if (runner.Run("click " + button).Contains("no active object")) { runner.Run("click m_btSliceMenu"); runner.Run("click " + button); }
        // The half second lets the screen finish opening before the caller reads it.
        runner.Run("wait 0.5");
    }

    /// <summary>Rolls the slot menu of a list screen: it takes no step while it still rolls.</summary>
    static void Roll(Runner runner, string button, int steps)
    {
        // Each click gets its own half-second wait, because a click made while the menu still
        // rolls is dropped; five steps therefore take five clicks and 2.5 s.
        for (int i = 0; i < steps; i++) { runner.Run("click " + button); runner.Run("wait 0.5"); }
    }


    [Fact]
    public void Inventory_ListsTheSlotsItems_EquipChangesTheStatus_GradeFilter_CapeToggleAndNewMarksAreSaved()
    {
        // Adds one of 58001 and one of 25051; the save view checked at the end shows both equipped
        // by the clicks below.
        var runner = Continue(() => { Util.GenerateInvenItem(58001, 1); Util.GenerateInvenItem(25051, 1); });
        Open(runner, "m_btInven");
        Assert.Contains("m_labelMenuTitle: Weapons", runner.Run("screen"));
        // One step right from Weapons reaches the Head slot, as the title check below confirms.
        Roll(runner, "m_btRightMenu", 1);
        runner.Run("click m_btInfo");
        // The equipped cap is listed first, so the second box is the other head item, the one
        // being compared.
        runner.Run("click m_gridItemLists/InvenItemBox(Clone)#2");
        var screen = runner.Run("screen");
        Assert.Contains("m_labelMenuTitle: Head", screen);
        Assert.Contains("InvenItemBox(Clone)/m_labelName: Leather Cap", screen); // equipped, listed first
        Assert.Contains("InvenItemBox(Clone)/m_labelGrade: Grade [00AE00]C[-]", screen);
        Assert.Contains("InvenItemStatBox(Clone)/m_labelValue: 12", screen);
        // While an unequipped item is selected, the defense shows the value it would give, in a
        // tint.
        Assert.Contains("Status8/m_labelValue: 38 color 0.3 0.72 0.7", screen); // defense with the helm, over the cap's 31

        runner.Run("click m_btEquip");
        // After equipping, the same 38 turns to the neutral colour because it is now the real
        // value.
        Assert.Contains("Status8/m_labelValue: 38 color 0.84 0.85 0.85", runner.Run("screen"));
        Assert.Equal(58001, Player.Instance.InvenMgr.GetEquippedItem(EquipSlot.Head).item_index);
        // One click narrows the list to grade D, which drops Iron Helm.
        runner.Run("click m_btGrade"); // grade D only
        screen = runner.Run("screen");
        Assert.Contains("m_btGrade \"Grade [C9C9C9]D[-]\"", screen);
        Assert.DoesNotContain("Iron Helm", screen);

        // Five more steps from Head reach the cape slot, where equipping shows the cape toggle
        // switched on.
        Roll(runner, "m_btRightMenu", 5);
        runner.Run("click m_btEquip");
        Assert.Contains("m_checkCape \"Show Cape\" on", runner.Run("screen"));
        runner.Run("click m_checkCape");
        // Going back to the World is what stores the cape toggle and the marks checked below.
        runner.Run("click Inventory/m_widget/m_btBack");
        Assert.Contains("state: World", runner.Run("screen"));
        var save = runner.Run("save");
        Assert.Contains("VisibleCapeMode = false", save);
        // The head item that was replaced stays in the inventory, now unequipped.
        Assert.Contains("58000 x1, ", save);
        Assert.Contains("58001 x1 (equipped), 25051 x1 (equipped)", save);
        // Deserializes the stored inventory bytes so mark_new can be read item by item, apart from
        // the live InvenMgr.
        var saved = (InventoryMgr)Util.ByteArrayToObject(Saved<byte[]>("UserInventory"));
        Assert.False(saved.GetEquippedItem(EquipSlot.Head).mark_new); // seen: left for another row
        Assert.True(saved.GetEquippedItem(EquipSlot.Cape).mark_new); // selected when the screen closed: cleared after the save
        Assert.False(Player.Instance.InvenMgr.GetEquippedItem(EquipSlot.Cape).mark_new);
        Assert.True(saved.GetTypeItem(ItemType.Revive, 95001).mark_new); // the expendables were never opened
    }
    [Fact]
    public void Character_SpendsPointsAtTheirCost_TabsOpenByLevel_ShowsThePassives_ResetRefundsFor100Shards()
    {
        // Writes experience and 18 unspent points before loading; the screen then shows level 10
        // with tab 1 open.
        var runner = Continue(() => { SaveDataMgr.WriteUserData("UserExp", 4500L); SaveDataMgr.WriteUserData("UserRemainPoints", 18); });
        Open(runner, "m_btCharacter");
        var screen = runner.Run("screen");
        Assert.Contains("m_labelRemainPoint: 18", screen);
        Assert.Contains("m_labelUnlock20: Tab 2 opens at Lv. 20", screen); // level 10: tab 1 is open
        Assert.DoesNotContain("m_labelUnlock10", screen);
        runner.Run("click AddMaxHP");
        // Four confirms cost 1 + 1 + 1 + 2 = 5 points, so 18 drops to 13 and the next level asks
        // for 2.
        for (int i = 0; i < 4; i++) runner.Run("click Character/m_widget/m_btConfirm"); // levels 1..3 cost 1, level 4 costs 2
        screen = runner.Run("screen");
        Assert.Contains("AddMaxHP/m_labelPoint: 4", screen);
        Assert.Contains("m_labelRemainPoint: 13", screen);
        // Level 4 gives +4%, so the next description reads +5%.
        Assert.Contains("m_labelNextDescription: Max HP +5%", screen);
        Assert.Contains("m_labelRequiredPoint: [4CB7B2]2[-]", screen);
        runner.Run("click AddRewardGold");
        // AddRewardGold sits on tab 2, which opens at Lv. 20, so Learn is disabled and nothing is
        // spent.
        Assert.Contains("m_btConfirm \"Learn\" (disabled)", runner.Run("screen")); // tab 2 is shut

        runner.Run("click m_btRightMenu");
        runner.Run("wait 0.5");
        screen = runner.Run("screen");
        // 680 × 1.04 = 707.2, shown as 707.
        Assert.Contains("Status1/m_labelValue: 707", screen); // 680 HP + 4%
        Assert.Contains("CharacterPassiveBox(Clone)/m_labelDescription: Max HP +4%", screen);
        runner.Run("click Character/m_widget/m_btBack");
        // The abilities list is stored on Back: seven entries, with AddMaxHP's 4 points in the
        // second.
        Assert.Equal(new List<int> { 0, 4, 0, 0, 0, 0, 0 }, Util.ByteArrayToObject(Saved<byte[]>("UserAbilities")));
        Assert.Equal(13, Saved<int>("UserRemainPoints"));

        Player.Instance.Memoryshard = 99;
        // The screen reopens on the passives page it was left at, so one left step returns to the
        // abilities.
        Open(runner, "m_btCharacter"); // on the page it was left at
        Roll(runner, "m_btLeftMenu", 1);
        runner.Run("click m_btReset");
        // The reset cost is shown as -100, with the player's 99 in brackets.
        Assert.Contains("m_labelValue: -100(99)", runner.Run("screen"));
        runner.Run("click PopupReset/m_widget/m_btConfirm");
        // With 99 shards the confirm is refused and the popup stays open.
        Assert.Contains("state: PopupReset", runner.Run("screen")); // refused
        runner.Run("click PopupReset/m_widget/m_btCancel");
        // Exactly 100 is enough: the reset refunds all 5 points (13 back to 18) and takes the
        // shards from 100 to 0.
        Player.Instance.Memoryshard = 100;
        runner.Run("click m_btReset");
        runner.Run("click PopupReset/m_widget/m_btConfirm");
        screen = runner.Run("screen");
        Assert.Contains("m_labelRemainPoint: 18", screen);
        Assert.Contains("AddMaxHP/m_labelPoint: 0", screen);
        Assert.Contains("PlayerInfo/MemoryShard: 0", screen);
        runner.Run("click Character/m_widget/m_btBack");
        Assert.Equal(new List<int> { 0, 0, 0, 0, 0, 0, 0 }, Util.ByteArrayToObject(Saved<byte[]>("UserAbilities")));
        Assert.Equal(18, Saved<int>("UserRemainPoints"));
        Assert.Equal(0, Saved<int>("UserMemoryshard"));
    }

    [Fact]
    public void ForgeReinforce_SpendsTheMaterialAndCoin_RaisesTheItemToItsNextForm_AndSaves()
    {
        // Three of 96001, the whetstones the forge asks for below.
        var runner = Continue(() => Util.GenerateInvenItem(96001, 3));
        Open(runner, "m_btForge");
        runner.Run("click m_btReinforce");
        runner.Run("wait 0.5");
        var screen = runner.Run("screen");
        Assert.Contains("m_labelMenuTitle: Reinforce | Weapons", screen);
        Assert.Contains("m_boxItemReinforce/m_labelName: Training Gauntlet +1", screen);
        Assert.Contains("m_boxItemRecipe/m_labelName: Whetstone", screen);
        Assert.Contains("m_labelValue: 30[4CB7B2](+15)[-]", screen); // attack and its gain
        // Reinforcing costs 80 coin, so the save's 100 coin drops to 20.
        runner.Run("click ForgeReinforce/m_widget/m_btReinforce");
        screen = runner.Run("screen");
        Assert.Contains("PlayerInfo/Coin: 20", screen);
        Assert.Contains("InvenItemBox(Clone)/m_labelName: Training Gauntlet +1", screen);
        Assert.Contains("m_btReinforce \"Reinforce\" (disabled)", screen); // the last step
        Assert.Equal(20, Saved<int>("keyUserCoin"));
        // The equipped weapon's index rises from 755000 to 755001, and 2 of the 3 whetstones are
        // spent, leaving 1.
        Assert.Contains("UserInventory = items 755001 x1 (equipped), ", runner.Run("save"));
        Assert.Contains("96001 x1", runner.Run("save"));
    }

    [Fact]
    public void ForgeDisassembleAndSell_TakeTheItemsGiveTheirRewardsAndCoin_AndSave()
    {
        // Adds the helm and three whetstones for the disassemble and sell screens.
        var runner = Continue(() => { Util.GenerateInvenItem(58001, 1); Util.GenerateInvenItem(96001, 3); });
        Open(runner, "m_btForge");
        runner.Run("click m_btDisassemble");
        Roll(runner, "ForgeDisassemble/m_widget/m_btRightMenu", 1);
        runner.Run("click m_gridItemLists/InvenItemBox(Clone)#2"); // the helm (the equipped cap can't be picked)
        var screen = runner.Run("screen");
        // Disassembling the helm pays 50 coin and gives two Armor Plates.
        Assert.Contains("m_labelCostTotal: 50", screen);
        Assert.Contains("m_gridResults/InvenItemBox(Clone)/m_labelName: Armor Plate", screen);
        Assert.Contains("m_gridResults/InvenItemBox(Clone)/m_labelAmount: 2", screen);
        runner.Run("click ForgeDisassemble/m_widget/m_btDisassemble");
        runner.Run("click PopupContinueDisassemble/m_widget/m_btConfirm");
        // 100 + 50 = 150 coin.
        Assert.Contains("PlayerInfo/Coin: 150", runner.Run("screen"));
        var save = runner.Run("save");
        Assert.DoesNotContain("58001", save);
        Assert.Contains("96101 x2", save);

        runner.Run("click ForgeDisassemble/m_widget/m_btBack");
        runner.Run("click m_btSell");
        Roll(runner, "ForgeSell/m_widget/m_btLeftMenu", 1); // the expendables: plates, whetstones, revive tickets
        runner.Run("click m_gridItemLists/InvenItemBox(Clone)#2");
        // Up raises the sell count from 1 to 2 before the count popup is confirmed.
        runner.Run("click m_btUp");
        runner.Run("click PopupSellCount/m_widget/m_btConfirm");
        Assert.Contains("m_labelCostTotal: 10", runner.Run("screen")); // 2 of 3 whetstones at 5
        runner.Run("click ForgeSell/m_widget/m_btSell");
        runner.Run("click PopupContinueSell/m_widget/m_btConfirm");
        // 150 + 10 = 160 coin, with one whetstone left of the three.
        Assert.Contains("PlayerInfo/Coin: 160", runner.Run("screen"));
        Assert.Equal(160, Saved<int>("keyUserCoin"));
        Assert.Contains("96001 x1", runner.Run("save"));
    }

    [Fact]
    public void PadConfirmOnAShutTabSpendsNoPoints()
    {
        // Only the remaining points are written, so the character stays at level 1, where both
        // tabs are shut.
        var runner = Continue(() => SaveDataMgr.WriteUserData("UserRemainPoints", 5)); // level 1: tabs 1 and 2 shut
        Open(runner, "m_btCharacter");
        runner.Run("click AddRewardGold");
        // Keypad1 confirms from the pad; on a shut tab it must spend nothing, the same as the
        // disabled Learn button.
        runner.Run("key Keypad1"); // A
        var screen = runner.Run("screen");
        Assert.Contains("m_labelRemainPoint: 5", screen);
        Assert.Contains("AddRewardGold/m_labelPoint: 0", screen);
    }

    [Fact]
    public void SellCheckAllLeavesTheKeyItems()
    {
        // 90001 is kept by the sell screen's check-all, while all the whetstones go.
        var runner = Continue(() => { Util.GenerateInvenItem(90001, 1); Util.GenerateInvenItem(96001, 3); });
        Open(runner, "m_btForge");
        runner.Run("click m_btSell");
        Roll(runner, "ForgeSell/m_widget/m_btLeftMenu", 1); // the expendables
        runner.Run("click m_checkAll");
        runner.Run("click ForgeSell/m_widget/m_btSell");
        runner.Run("click PopupContinueSell/m_widget/m_btConfirm");
        var save = runner.Run("save");
        Assert.DoesNotContain("96001", save);
        Assert.Contains("90001 x1", save);
    }

    // ---------------- the rules ----------------

    [Theory]
    [InlineData(1, 100, false)] // two whetstones needed (200 EXP of 100 each)
    [InlineData(2, 79, false)]  // at 40 coin each
    public void AReinforceNeedsTheMaterialsForItsUpgradeExpAndTheirPriceInCoin(int whetstones, int coin, bool allowed)
    {
        // The first case lacks a whetstone and the second lacks one coin, since 80 is needed; both
        // are refused.
        var runner = Continue(() => { Util.GenerateInvenItem(96001, whetstones); SaveDataMgr.WriteUserData("keyUserCoin", coin); });
        Open(runner, "m_btForge");
        runner.Run("click m_btReinforce");
        runner.Run("wait 0.5");
        var screen = runner.Run("screen");
        Assert.Contains("m_labelReinforceCost: 80", screen);
        // The owned amount is red (B74C4C) below the 2 needed and grey (D7D8D8) otherwise, shown
        // as owned/needed.
        Assert.Contains("m_boxItemRecipe/m_labelAmount: [" + (whetstones < 2 ? "B74C4C" : "D7D8D8") + "]" + whetstones + "[-]/[D7D8D8]2[-]", screen);
        // A refused click answers "is disabled"; the weapon and coin checks below confirm that
        // nothing changed.
        Assert.Equal(allowed, !runner.Run("click ForgeReinforce/m_widget/m_btReinforce").Contains("is disabled"));
        Assert.Equal(allowed ? 755001 : 755000, Player.Instance.InvenMgr.GetEquippedItem(EquipSlot.Weapons).item_index);
        Assert.Equal(allowed ? coin - 80 : coin, Player.Instance.Coin);
    }

    [Fact]
    public void TheSellCountStaysBetweenOneAndTheStack()
    {
        var runner = Continue(() => Util.GenerateInvenItem(96001, 3));
        Open(runner, "m_btForge");
        runner.Run("click m_btSell");
        Roll(runner, "ForgeSell/m_widget/m_btLeftMenu", 1);
        runner.Run("click m_gridItemLists/InvenItemBox(Clone)#1"); // the whetstones
        // Clicks a button, then reads the number after "m_labelCount: " up to the end of that line
        // in the screen dump.
        string Count(string click) { runner.Run("click " + click); return runner.Run("screen").Split("m_labelCount: ")[1].Split('\n')[0].Trim(); }
        // Down holds at 1, Up climbs to the stack of 3 and stops there, and Min and Max jump to 1
        // and 3.
        Assert.Equal("1", Count("m_btDown"));
        Assert.Equal("2", Count("m_btUp"));
        Assert.Equal("3", Count("m_btUp"));
        Assert.Equal("3", Count("m_btUp"));
        Assert.Equal("1", Count("m_btMin"));
        Assert.Equal("3", Count("m_btMax"));
    }

    [Theory]
    [InlineData(299, "[D7D8D8]299[-]/[D7D8D8]300[-]")]
    [InlineData(300, "[B74C4C]300[-]/[D7D8D8]300[-]")] // full: shown in red
    public void TheInventoryCountIsShownAgainstItsLimitOf300(int items, string shown)
    {
        // Adds single items until the count reaches the target; a save that already holds that
        // many gets none added.
        var runner = Continue(() => { while (Player.Instance.InvenMgr.InventoryCount < items) Util.GenerateInvenItem(58000, 1); });
        Open(runner, "m_btInven");
        Assert.Contains("m_labelTotalAmount: " + shown, runner.Run("screen"));
    }

    [Fact]
    public void AbilityCalculator_SumsTheItems_CapsEachSkillAtItsMax_AndAddsTheAbilityLevelsTimesTheirGrade()
    {
        // Starts from a fresh process state before the skill and item tables are filled by hand
        // below.
        ProcessState.Fresh();
        SDataSkill Skill(SkillType type, int grade, int min, int max)
        {
            var s = new SDataSkill { Type = type, Grade = grade, MinValue = min, MaxValue = max };
            // Each skill carries 100 in its own slot, so a result of 500 means five times that
            // value.
            s.Ability.SkillValues[(int)type] = 100;
            return s;
        }
        // Builds an item with fixed attack and defense and a number of AddMaxHP skill points.
        SDataItem Item(int index, float attack, float defense, int hpPoints) => new SDataItem
        {
            Index = index, Lookup = new SDataItemLookup { SkillPoints = new[] { new SDataItemLookup.SkillPoint { Type = SkillType.AddMaxHP, Value = hpPoints } } },
            Ability = new SDataItemAbility { Ability = new Ability { AttackPower = attack, DefensePower = defense } },
        };
        var hp = Skill(SkillType.AddMaxHP, 1, 2, 5);
        // AddMaxHP counts from 2 points up to 5; AddAttackPower has grade 2 and a range of 1 to
        // 10.
        SystemDataMgr.Instance.PlayerSkillMgr.Initialize(new[] { hp, Skill(SkillType.AddAttackPower, 2, 1, 10) });
        SystemDataMgr.Instance.ItemMgr.Initialize(new[] { Item(1, 30, 0, 4), Item(2, 0, 10, 3) });
        // Gives the player AddAttackPower at level 3 through the two parallel ability lists.
        Player.Instance.ListAbilities.Add(SkillType.AddAttackPower);
        Player.Instance.ListAbilityLevels.Add(3);

        // Sums two inventory entries: item 1 with a bonus attack of 5, and item 2.
        var a = AbilityCalculator.GetAbility(new List<InventoryData> { new InventoryData { item_index = 1, bonusattack = 5 }, new InventoryData { item_index = 2 } });
        Assert.Equal(35, a.AttackPower); // the item's and its bonus
        Assert.Equal(10, a.DefensePower);
        // 4 + 3 = 7 HP points, capped at 5, giving 5 × 100 = 500.
        Assert.Equal(500, a.GetSkillValue(SkillType.AddMaxHP)); // 4 + 3 points, capped at 5
        // Level 3 × grade 2 = 6, times 100 = 600.
        Assert.Equal(600, a.GetSkillValue(SkillType.AddAttackPower)); // level 3 x grade 2
        // 600 raises the 35 attack by 6%, to 37.1, compared to three decimals.
        Assert.Equal(35 * 1.06f, AbilityCalculator.GetAttackPower(a), 3);
        Assert.Null(AbilityCalculator.GetSkillAbility(hp, 1)); // below its least points
        Assert.Equal(500, AbilityCalculator.GetSkillAbility(hp, 9).GetSkillValue(SkillType.AddMaxHP));
    }
}
