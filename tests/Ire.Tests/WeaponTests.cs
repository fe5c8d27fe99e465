/*
 * Tests the weapon types whose classes have rules of their own, each in the first quest reached
 * from a save that holds the weapon. Enter lets Saves.Continue build the save with the weapon
 * generated, equipped and written, then opens act 1 and waits through loading. The tests press
 * keypad keys through the runner and read the animator state name, the rage, the guard and HP.
 * After Rage.FillRage a short wait comes before the skill key so the HUD sees the full rage.
 */
using System.Linq;
using IrePlayer;
using UnityEngine;
using Xunit;

namespace Ire.Tests
{
    /// <summary>The weapon types whose classes have rules of their own, played in the first quest from a save that holds the
    /// weapon: the lance's guard stance, the one-hand sword's rage, the tachi's parry.</summary>
    public class WeaponTests
    {
        static GameMgr Game => Object.FindObjectOfType<GameMgr>();
        /// <summary>
        /// The full name of the current animator state, such as "Base Layer.Parry".
        /// </summary>
        static string State(MoveController c) => c.CharacterAnimation.GetCurrentStateName();

        /// <summary>A save with the first quest cleared and <paramref name="weapon"/> equipped; its quest entered from the World.</summary>
        static PlayerController Enter(int weapon, out Runner runner)
        {
            // The callback runs before Continue saves the user data, so the equipped weapon is
            // part of the save.
            runner = Saves.Continue(() =>
            {
                Util.GenerateInvenItem(weapon, 1);
                var inventory = Player.Instance.InvenMgr;
                // The new item is found by the item table's type for that index, so its inventory
                // serial number can be equipped.
                inventory.EquipItem(inventory.GetTypeItem(SystemDataMgr.Instance.ItemMgr.Find(weapon).Type, weapon).inven_sn);
                Saves.SaveInventory();
            });
            // Act 1, OK, then four seconds for loading and the ready-go.
            foreach (var c in new[] { "click m_btAct1", "wait 1", "click m_btOK", "wait 4" }) runner.Run(c);
            return Game.LocalPlayer;
        }

        [Fact]
        public void TheLancesGuardIsAStanceTakenByAPress_WithItsOwnAttacksAndCharge_AndLeftByTheNextPress()
        {
            var player = Enter(43000, out var runner);
            var lance = player.CharacterAnimation;
            Input.SetKey(KeyCode.Keypad4, true); // held past the change: still one press
            runner.Run("wait 0.3");
            // A held key still counts as one press, so the stance changes once.
            Assert.Equal("Base Layer.Change_Stance", State(player));
            runner.Run("wait 1.2");
            Input.SetKey(KeyCode.Keypad4, false);
            // Once the change has played, the Stance parameter is 1 and the lance guards.
            Assert.Equal(1f, lance.animator.GetFloat("Stance"));
            Assert.True(lance.IsGuarding());
            runner.Run("key Keypad1");
            runner.Run("wait 0.2");
            // In the guard stance the attack key plays the guard's own pierce.
            Assert.Equal("Base Layer.Attack.Guard_Pierce_001", State(player));
            runner.Run("wait 1.5");
            player.Rage.FillRage();
            runner.Run("wait 0.1"); // the HUD sees the full rage
            runner.Run("key Keypad5");
            // With full rage the skill key starts the guard charge; a second press 0.9 s later
            // releases it at its second level.
            Assert.Equal("Base Layer.Guard_Charge", State(player));
            runner.Run("wait 0.9");
            runner.Run("key Keypad5"); // at its second level
            Assert.Equal("Base Layer.Guard_Skill2", State(player));

            runner.Run("wait 1.5");
            runner.Run("key Keypad4"); // the next press leaves the stance
            Assert.False(lance.IsGuarding());
            runner.Run("key Keypad1");
            runner.Run("wait 0.2");
            // Outside the stance the same key plays the normal pierce again.
            Assert.Equal("Base Layer.Attack.Normal_Pierce_001", State(player));
        }

        [Fact]
        public void TheSwordsSkillIsItsRage_WhoseOwnChainsRunWhileItLasts_AndARageAttackLeftAfterItRanOutEndsIt()
        {
            var player = Enter(18000, out var runner);
            player.Rage.FillRage();
            runner.Run("wait 0.1");
            runner.Run("key Keypad5");
            Assert.Equal("Base Layer.StartRage", State(player));
            // The skill key with full rage starts the rage itself.
            Assert.True(player.Rage.IsRaging());
            runner.Run("wait 1.2");
            runner.Run("key Keypad1");
            runner.Run("wait 0.2");
            // While raging, the attack key plays the rage chain instead of the normal one.
            Assert.Equal("Base Layer.Attack.RageAttack_01_1", State(player));

            // At 100 a second, 20 runs out after 0.2 s, well within the 0.8 s wait.
            player.Rage.rage = 20f; // drains at 100 a second
            runner.Run("wait 0.8");
            Assert.False(player.Rage.IsRaging());
            Assert.Equal("Base Layer.EndRage", State(player));
            runner.Run("wait 1.2");
            runner.Run("key Keypad1");
            runner.Run("wait 0.2");
            // After EndRage the attack key plays the normal chain again.
            Assert.Equal("Base Layer.Attack.Attack_01_1", State(player));
        }

        [Fact]
        public void TheTachisSkillIsItsParry_WhichTurnsABlowFromTheFrontIntoItsCounter()
        {
            var player = Enter(23000, out var runner);
            runner.Run("key W 220"); // to the key Mother, whose monster comes out
            MonsterController monster = null;
            // Polls up to 50 times at 0.2 s, about 10 seconds, for the first enemy to appear.
            for (int i = 0; i < 50 && (monster = Game.Enemies.FirstOrDefault()) == null; i++) runner.Run("wait 0.2");
            // The monster's AI is held so that only the blow applied below reaches the player.
            monster.behaviorTree.HoldAI();
            player.Rage.FillRage();
            runner.Run("wait 0.1");
            runner.Run("key Keypad5");
            Assert.Equal("Base Layer.Parry", State(player));
            runner.Run("wait 0.2");

            Vector3 blow = player.transform.position - monster.transform.position;
            // The blow points from the monster to the player, so facing along its reverse turns
            // the player toward the monster and the blow comes from the front.
            player.transform.forward = -blow.normalized;
            var claw = new Affect_Damage();
            claw.Init(monster, player, ActionType.Body, SystemDataMgr.Instance.MonsterAffectMgr.Find("Claw"), blow);
            // The damage is built and applied directly with the monster's Claw data, not left to
            // the monster's own attack.
            claw.Apply();
            // The parried blow leaves HP at its maximum.
            Assert.Equal(player.HP.maxHealth, player.HP.health);
            runner.Run("wait 0.3");
            Assert.Equal("Base Layer.Parry_Attack", State(player));
            runner.Run("wait 0.5");
            // The counter hits the monster.
            Assert.True(monster.HP.health < monster.HP.maxHealth);
        }

        [Fact]
        public void TheTachisStep_TakesADodgeQueuedLateInIt_AsASecondStep()
        {
            var player = Enter(23000, out var runner);
            var tachi = player.CharacterAnimation;
            runner.Run("key Keypad3");
            runner.Run("wait 0.1");
            Assert.Equal("Base Layer.Evade.BackStep", State(player));
            // Waits in 0.03 s steps, up to 40 of them, until the step has passed 75 % of its
            // animation.
            for (int i = 0; i < 40 && tachi.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.75f; i++) runner.Run("wait 0.03");
            runner.Run("key Keypad3"); // past 70 % of the step: the dodge chains
            runner.Run("wait 0.1");
            Assert.Equal("Base Layer.Evade.BackStep", State(player));
            // The step's time is back under half, so a new step started instead of the first one
            // ending.
            Assert.True(tachi.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f);
        }

        [Fact]
        public void ARageRunningOutInTheFourthRageAttack_LeavesItsEndToTheEndRageState()
        {
            var player = Enter(18000, out var runner);
            player.Rage.FillRage();
            runner.Run("wait 0.1");
            runner.Run("key Keypad5");
            runner.Run("wait 1.2");
            // The attack key is pressed every 0.13 s, up to 30 times, until the chain reaches its
            // fourth attack.
            for (int i = 0; i < 30 && State(player) != "Base Layer.Attack.RageAttack_01_4"; i++) { runner.Run("key Keypad1"); runner.Run("wait 0.13"); }
            Assert.Equal("Base Layer.Attack.RageAttack_01_4", State(player));
            // At 100 a second, 1 runs out within 0.01 s, inside the 0.05 s wait.
            player.Rage.rage = 1f;
            runner.Run("wait 0.05");
            Assert.False(player.Rage.IsRaging());
            // The fourth attack keeps playing after the rage has ended.
            Assert.Equal("Base Layer.Attack.RageAttack_01_4", State(player));
            // The private superArmor field is read by reflection; it is still set while that
            // attack finishes.
            Assert.True((bool)typeof(Status).GetField("superArmor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(player.Status));
        }
    }
}
