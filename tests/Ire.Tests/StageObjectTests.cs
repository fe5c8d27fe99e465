/*
 * Plays the second quest's side road, moving the player by keys or by setting its transform, and
 * reads props, doors, spawners and enemies through the GameMgr found in the scene. Enter loads the
 * save and walks the World map into act 2's quest; Until repeats a command, by default a short
 * wait, until a condition holds, and fails with the screen dump when the tries run out. The
 * checkpoint tests fall into the Pit to reach StageRevive, then check what the checkpoint restores
 * or stops.
 */
using System;
using System.Linq;
using IrePlayer;
using UnityEngine;
using Xunit;

namespace Ire.Tests
{
    /// <summary>The second quest's side road (StageObjects): its props and doors, and the spawners of allies, rivals and waves.</summary>
    public class StageObjectTests
    {
        /// <summary>
        /// Looked up on each use, so it always finds the GameMgr of the quest now loaded.
        /// </summary>
        static GameMgr Game => UnityEngine.Object.FindObjectOfType<GameMgr>();
        /// <summary>
        /// The last enemy with that name, so a freshly spawned one is found; null when there is
        /// none.
        /// </summary>
        static MonsterController Enemy(string name) => Game.Enemies.LastOrDefault(m => m.name == name);

        /// <summary>Act 2's quest (Quest_2_1), entered from the World map.</summary>
        static Runner Enter()
        {
            var runner = Saves.Continue();
            // Opens act 2, confirms, and waits a total of 7 s for the quest to load.
            foreach (var c in new[] { "click m_btAct2", "wait 1", "click m_btOK", "wait 6" }) runner.Run(c);
            return runner;
        }

        /// <summary>
        /// Tries up to 100 times by default, checking before each run of the command.
        /// </summary>
        static void Until(Runner runner, Func<bool> done, string command = "wait 0.2", int tries = 100)
        {
            for (int i = 0; i < tries && !done(); i++) runner.Run(command);
            // The failure message is the screen dump at the moment the tries ran out.
            Assert.True(done(), runner.Run("screen"));
        }

        [Fact]
        public void TheTombstoneBreaksAndHides_TheBrokenSealStonesMotherOpensTheDoor_TheDrumBlowsUpAMonster_ThePitKills_TheCheckpointResetsDoorAndTombstone()
        {
            var runner = Enter();
            var tomb = UnityEngine.Object.FindObjectOfType<CrackTombstoneController>();
            var door = UnityEngine.Object.FindObjectOfType<DoorController>().GetComponent<Collider>();
            // Walks north and then east by holding keys, up to the tombstone.
            runner.Run("key W 92");
            runner.Run("key D 50"); // east along the side road, up to the tombstone
            // Attacks with Keypad1 until the broken tombstone hides itself.
            Until(runner, () => !tomb.gameObject.activeSelf, "key Keypad1");
            runner.Run("key D 80");
            var stone = Enemy("SealStone(Clone)");
            // Keeps attacking the seal stone until it dies; its collider is switched off on death.
            Until(runner, () => !stone.HP.IsAlive, "key Keypad1");
            Assert.False(stone.GetComponent<Collider>().enabled);
            Assert.True(door.enabled);
            Until(runner, () => !door.enabled); // once the stone has crumbled, its Mother ends
            // The door keeps its wall layer; only its collider is switched off.
            Assert.Equal(LayerMask.NameToLayer("wall"), door.gameObject.layer);

            runner.Run("key D 40"); // through the door, up to the drum, its monster waiting beside it
            Until(runner, () => Enemy("Ghoul(Clone)") != null);
            var monster = Enemy("Ghoul(Clone)");
            Until(runner, () => !monster.HP.IsAlive, "key Keypad1", 30);
            Assert.False(Enemy("Drum(Clone)").HP.IsAlive);
            Assert.NotEmpty(Exploder.FragmentPool.Instance.GetActiveFragments()); // the blast broke its body with GameMgr's Explosive

            // Drops the player into the Pit and polls up to 20 × 0.5 s for the revive screen.
            Game.LocalPlayer.transform.position = GameObject.Find("Pit").transform.position;
            Until(runner, () => runner.Run("screen").Contains("state: StageRevive"), "wait 0.5", 20);
            runner.Run("click m_btCheckpoint");
            // The checkpoint shuts the door again and brings the tombstone back at full health.
            Assert.True(door.enabled && tomb.gameObject.activeSelf && tomb.HP.health == tomb.HP.maxHealth);
        }

        [Fact]
        public void TheNpcJoinsWithItsBuff_TheActorStrikesTheRivalClone_WhoseKillIsRecorded_AndTheUnlimitedCampSendsWave_AfterWave()
        {
            var runner = Enter();
            var player = Game.LocalPlayer;
            // 120 s of invincibility keeps the fights below from ending the run.
            player.HP.Invincible(120f);
            player.transform.position = new Vector3(16f, 0f, 16f); // past the door, by the allies' camp
            // Waits until two allies have joined the player.
            Until(runner, () => Game.Players.Count == 3);
            var npc = Game.Players.OfType<ComradeController>().Single();
            Assert.Equal(SkillType.AddAttackPower, npc.Buffs.Single().GetSkllType()); // PlayerSkillMgr.FindBuff
            Assert.Equal("Shrine Guardian", Game.Players.OfType<ActorController>().Single().characterName);

            // Holding the npc's AI leaves only the actor to strike, so the damage checked below is
            // the actor's.
            npc.behaviorTree.HoldAI(); // the actor alone strikes the rival
            player.transform.position = new Vector3(16f, 0f, 19.5f);
            Until(runner, () => Enemy("Comrade(Clone)") != null);
            var rival = Enemy("Comrade(Clone)");
            Assert.Equal(TeamType.Red, rival.TeamType);
            Until(runner, () => rival.HP.health < rival.HP.maxHealth, "wait 0.5", 40);
            // The npc fights again and helps finish the rival, polling up to 60 × 0.5 s.
            npc.behaviorTree.ResumeAI();
            Until(runner, () => !rival.HP.IsAlive, "wait 0.5", 60);
            Assert.Contains(5101L, Game.Recorder.KillCorrupts);

            player.transform.position = new Vector3(18.6f, 0f, 26f);
            // Waits up to 30 × 0.5 s for two monsters from the unlimited spawner, sent 6 s apart.
            Until(runner, () => Game.Enemies.Count(m => m.Spawner is UnlimitedMonsterSpawner) == 2, "wait 0.5", 30); // 6 s apart
        }

        [Fact]
        public void AfterTheCheckpoint_TheSealStoneComesBack_BreaksAgain_AndItsMotherOpensTheDoorAgain()
        {
            var runner = Enter();
            var door = UnityEngine.Object.FindObjectOfType<DoorController>().GetComponent<Collider>();
            var player = Game.LocalPlayer;
            // Stands west of the stone until it spawns, then steps close and faces east to hit it.
            player.transform.position = new Vector3(9f, 0f, 13f); // before the seal stone
            Until(runner, () => Enemy("SealStone(Clone)") != null);
            var stone = Enemy("SealStone(Clone)");
            player.transform.position = new Vector3(10.8f, 0f, 13f);
            player.transform.forward = Vector3.right;
            Until(runner, () => !stone.HP.IsAlive, "key Keypad1");
            Until(runner, () => !door.enabled);

            player.transform.position = GameObject.Find("Pit").transform.position;
            Until(runner, () => runner.Run("screen").Contains("state: StageRevive"), "wait 0.5", 20);
            runner.Run("click m_btCheckpoint");
            Assert.True(door.enabled);
            player.transform.position = new Vector3(9f, 0f, 13f);
            // Walking back makes the stone come back alive and active after the checkpoint.
            Until(runner, () => stone.HP.IsAlive && stone.gameObject.activeSelf);
            player.transform.position = new Vector3(10.8f, 0f, 13f);
            player.transform.forward = Vector3.right;
            Until(runner, () => !stone.HP.IsAlive, "key Keypad1");
            Until(runner, () => !door.enabled);
        }

        [Fact]
        public void TheCheckpointStopsTheUnlimitedCamp_ItsNextWaveNeverComes()
        {
            var runner = Enter();
            var wave = GameObject.Find("Mother_Wave").GetComponent<Mother>();
            Game.LocalPlayer.transform.position = new Vector3(18.6f, 0f, 26f);
            // Respawn means the first monster is out and the timer for the next is running.
            Until(runner, () => wave.CurState == Mother.State.Respawn); // its first monster sent, the next due in 6 s
            Game.LocalPlayer.transform.position = GameObject.Find("Pit").transform.position;
            Until(runner, () => runner.Run("screen").Contains("state: StageRevive"), "wait 0.5", 20);
            runner.Run("click m_btCheckpoint");
            // Counts the wave's monsters after the checkpoint, before the wait.
            int sent = Game.Enemies.Count(m => m.Spawner is UnlimitedMonsterSpawner);
            // 13 s spans two 6 s intervals, so a running camp would have sent more.
            runner.Run("wait 13");
            Assert.Equal(Mother.State.Idle, wave.CurState);
            Assert.Equal(sent, Game.Enemies.Count(m => m.Spawner is UnlimitedMonsterSpawner));
        }

        [Fact]
        public void TheGauntletComradesRightHookHandsItsNextMoveBackToItsAi()
        {
            var runner = Enter();
            // Gives 60 memory shards before the companion is picked.
            Player.Instance.Memoryshard = 60;
            runner.Run("key W 40");
            runner.Run("key A 35"); // to the gauntlet companion point
            runner.Run("click m_controlPick");
            var comrade = Game.Players.OfType<ComradeController>().Single();
            Game.LocalPlayer.HP.Invincible(120f);
            Game.LocalPlayer.transform.position = new Vector3(0f, 0f, 25f); // the road's camp sends its monster
            Until(runner, () => Game.Enemies.Any(m => m.name == "Ghoul(Clone)"));
            // Puts the comrade 1.5 units beside the ghoul so it starts attacking at once.
            comrade.transform.position = Enemy("Ghoul(Clone)").transform.position + new Vector3(1.5f, 0f, 0f);
            var seen = new System.Collections.Generic.List<string>();
            // Samples every 0.1 s for up to 20 s, stopping after three Right_Hook states.
            for (int i = 0; i < 200 && seen.Count(s => s == "Base Layer.Attack.Right_Hook") < 3; i++)
            {
                runner.Run("wait 0.1");
                var state = comrade.CharacterAnimation.GetCurrentStateName();
                // Records only changes of state, so consecutive entries show what followed what.
                if (seen.Count == 0 || seen[seen.Count - 1] != state) seen.Add(state);
            }
            Assert.True(seen.Count(s => s == "Base Layer.Attack.Right_Hook") >= 3, string.Join(", ", seen));
            for (int i = 0; i + 1 < seen.Count; i++) // no chained Left_BodyBlow on a command left over from before the hook
                Assert.False(seen[i] == "Base Layer.Attack.Right_Hook" && seen[i + 1] == "Base Layer.Attack.Left_BodyBlow", string.Join(", ", seen));
        }
    }
}
