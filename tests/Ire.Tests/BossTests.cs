using System;
using IrePlayer;
using UnityEngine;
using Xunit;
using static Saves;

namespace Ire.Tests
{
    /// <summary>Quest_2_1's boss: the sleeping giant, its gauge, a groggy part break with its drop, its death ending the quest.</summary>
    public class BossTests
    {
        static void Until(Runner runner, Func<bool> done, params string[] commands)
        {
            for (int i = 0; i < 200 && !done(); i++) foreach (var c in commands) runner.Run(c);
            Assert.True(done(), runner.Run("screen"));
        }

        [Fact]
        public void TheGiantWokenByABlowFromBehind_ShowsItsGauge_GroggyGivesUpItsHeadWithItsDrop_AndItsDeathEndsTheQuest()
        {
            var runner = Continue();
            foreach (var c in new[] { "click m_btAct2", "click m_btOK", "wait 3", "key D 200", "wait 0.5" }) runner.Run(c);
            var giant = UnityEngine.Object.FindObjectOfType<BossController>();
            var game = UnityEngine.Object.FindObjectOfType<GameMgr>();
            Assert.Equal("Base Layer.Wait", giant.CharacterAnimation.GetCurrentStateName()); // asleep, its back to the player
            Assert.Contains("hit: Back Finish Player(Clone) -> Giant(Clone), -78, HP 1422/1500", runner.Run("key Keypad1") + runner.Run("wait 1.5"));
            var screen = runner.Run("screen");
            Assert.Contains("label HUD/StagePlay/BossGauge/m_labelName: Ashen Giant", screen);
            Assert.Contains("slider HUD/StagePlay/BossGauge/m_spriteHp/m_sliderHp \"HP\" 0.95", screen);
            Assert.Contains("slider HUD/StagePlay/BossGauge/m_sliderStability \"Stability\" 0.5", screen);

            // blows until it is groggy, then Pick by its head: the part attack breaks it and the head's box drops
            runner.Run("key Keypad0");
            Until(runner, () => game.Recorder.Drop_Items.ContainsKey(96101), "key Keypad1", "wait 0.13", "click m_controlPick");
            Assert.Equal(BodyParts.None, giant.GetComponentInChildren<BreakablePart>().part);

            // its death: its box drops, the hunted banner names it and the leave marker where it fell ends the quest
            Until(runner, () => !giant.HP.IsAlive, "key Keypad1", "wait 0.13");
            Until(runner, () => game.Recorder.Gem == 200 && runner.Run("screen").Contains("m_fsmHunted/Banner: Ashen Giant"), "wait 0.5");
            runner.Run("key W 6");
            runner.Run("click m_controlPick");
            Until(runner, () => runner.Run("screen").Contains("scenes: World\n"), "wait 0.5");
            Assert.Contains("UserQuestClear = {200011: 3, 200021: -1}", runner.Run("save"));
        }
    }
}
