/*
 * Fights, the revive screen and the stage rules are tested by driving a headless game through a
 * Runner that takes text commands (wait, key, click, touch, screen, save) and returns text;
 * assertions read that text or the live objects found in the scene. Each test builds its own
 * runner: NewGame starts a fresh one and begins the first quest, Fight then walks it up the road
 * until the monster is close, and Until polls a condition by repeating a command. The rule tests
 * skip input and build Affect_Damage objects by hand, reaching private fields and methods through
 * reflection, while the monster's AI is held so it cannot change the numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IrePlayer;
using UnityEngine;
using Xunit;

namespace Ire.Tests
{
    /// <summary>Stage play: the fight with the key Mother's monster, its drop and the quest's end, death and the revive
    /// screen, and the rules they rest on (damage, abnormal counters, rank, box drops, the monster's target search).</summary>
    public class CombatTests
    {
        /// <summary>
        /// Looked up on every use, so after a scene change it finds the current GameMgr, or null
        /// when there is none.
        /// </summary>
        static GameMgr Game => UnityEngine.Object.FindObjectOfType<GameMgr>();
        /// <summary>
        /// The first enemy of the current game, or null when no game or no enemy exists yet; Fight
        /// and the checkpoint test depend on that null.
        /// </summary>
        static MonsterController Monster => Game?.Enemies.FirstOrDefault();

        /// <summary>A new game: the first quest, played.</summary>
        static Runner NewGame()
        {
            var runner = new Runner();
            // Each runner gets its own directory under the temp path, named by a new Guid, so
            // tests never share saves.
            runner.Start(Path.Combine(Path.GetTempPath(), "ire-combat-" + Guid.NewGuid().ToString("N")));
            // Waits on the title, starts a new game with the New button, then waits for the quest
            // stage to load.
            foreach (var c in new[] { "wait 1", "click m_controlNew", "wait 6" }) runner.Run(c);
            return runner;
        }

        /// <summary>A new game, walked up the road to the key Mother until its monster stands close.</summary>
        static Runner Fight()
        {
            var runner = NewGame();
            runner.Run("key W 200");
            // Holding W alone may stop short, so it keeps waiting until the monster exists and
            // stands within 2.5 units.
            Until(runner, () => Monster != null && Monster.GetTargetDistance() < 2.5f);
            return runner;
        }

        /// <summary>
        /// Checks done before each try and runs the command up to tries times; with the defaults
        /// that is at most 200 waits of 0.2. The final assert passes the screen dump as its
        /// message, so a failure shows what was on screen.
        /// </summary>
        static void Until(Runner runner, Func<bool> done, string command = "wait 0.2", int tries = 200)
        {
            for (int i = 0; i < tries && !done(); i++) runner.Run(command);
            Assert.True(done(), runner.Run("screen"));
        }

        /// <summary>
        /// Sums item_count over all revive-type items; a null collection counts as 0 stones.
        /// </summary>
        static int ReviveStones => Player.Instance.InvenMgr.GetTypeItems(ItemType.Revive)?.Values.Sum(d => d.item_count) ?? 0;

        [Fact]
        public void AFightKillsTheMonster_ItsDropIsPickedUp_AndTheLeaveMarkerEndsTheQuestWithItsRank()
        {
            var runner = Fight();
            var player = Game.LocalPlayer;
            var monster = Monster;
            runner.Run("key Keypad0"); // aim: the lock makes the monster the player's target
            Assert.Same(monster, player.TargetController);
            bool stunned = false, superCombo = false;
            // Up to 120 attacks spaced 0.13 apart; the flags record whether the monster was ever
            // seen stunned and the player ever in a super combo, and the assert after the loop
            // needs both during this one fight.
            for (int i = 0; i < 120 && monster.HP.IsAlive; i++)
            {
                runner.Run("key Keypad1");
                runner.Run("wait 0.13");
                stunned |= monster.CharacterAnimation.GetCurrentStateName() == "Base Layer.Stun";
                superCombo |= player.IsSuperCombo();
            }
            Assert.False(monster.HP.IsAlive);
            Assert.True(stunned && superCombo);
            // Waits until the recorder holds some gold or any dropped item, at most 20 waits of
            // half a second.
            Until(runner, () => Game.Recorder.Gold + Game.Recorder.Drop_Items.Count > 0, "wait 0.5", 20);
            Assert.Contains("label HUD/StagePlay/m_gridToss/TossInfo(Clone): [C9C9C9]", runner.Run("screen"));
            Until(runner, () => runner.Run("screen").Contains("label HUD/StagePlay/m_fsmHunted/Banner: Shadow Defeated"), "wait 0.5", 10);

            // back along the road to the leave marker, steering the stick by the camera, then Pick
            var marker = GameObject.Find("LeaveMarker(Clone)").transform;
            // Stops once the Pick button shows, after at most 12 drags.
            for (int i = 0; i < 12 && !runner.Run("screen").Contains("m_controlPick"); i++)
            {
                Transform cam = Camera.main.transform;
                Vector3 to = marker.position - player.transform.position, right = cam.right, forward = cam.forward;
                // Flattening all three vectors to the ground keeps the camera's tilt out of the
                // stick direction.
                to.y = right.y = forward.y = 0f;
                // The direction to the marker in camera terms: x along the camera's right, y along
                // its forward, each from -1 to 1.
                float x = Vector3.Dot(to.normalized, right.normalized), y = Vector3.Dot(to.normalized, forward.normalized);
                // Drags from (200, 200) by 100 pixels times that direction; the last argument
                // grows with distance, 12 per unit plus 5, capped at 150, so at 5 units away it is
                // 65.
                runner.Run($"touch 200 200 {200 + x * 100:0} {200 + y * 100:0} {Math.Min(150, (int)(to.magnitude * 12) + 5)}");
            }
            runner.Run("click m_controlPick");
            Until(runner, () => runner.Run("screen").Contains("scenes: World\n"), "wait 0.5", 20);
            var saves = runner.Run("save");
            Assert.Contains("CurQuestSuccess = QuestRecorder rank S", saves);
            // The first quest's key 200011 is saved as cleared with -1 here, the value it also has
            // in the boss test's save.
            Assert.Contains("UserQuestClear = {200011: -1}", saves);
        }

        [Fact]
        public void ATapOnTheAttackButtonNearTheMonsterPlaysAnAttackThatHitsIt()
        {
            var runner = Fight();
            runner.Run("click m_controlAttack1");
            runner.Run("wait 0.1");
            // After 0.1 the player is already in an attack substate, but the damage may land
            // later, so HP is polled up to ten times.
            Assert.StartsWith("Base Layer.Attack.", Game.LocalPlayer.CharacterAnimation.GetCurrentStateName());
            Until(runner, () => Monster.HP.health < Monster.HP.maxHealth, "wait 0.1", 10);
        }

        [Fact]
        public void PotionAndSkillKeys_APotionOnlyBelowFullHp_TheSkillOnlyWithFullRage()
        {
            var runner = Fight();
            var player = Game.LocalPlayer;
            // At full HP the potion is refused; 0.6 is past the half second after which a taken
            // potion would already show 4.
            runner.Run("key KeypadEnter"); // full HP: refused (a potion taken shows 4 by 0.5 s)
            runner.Run("wait 0.6");
            Assert.Contains("m_labelPotionCount: 5", runner.Run("screen"));
            // Waits for the monster to hurt the player, then freezes its AI so no further hit
            // undoes the full-HP check below.
            Until(runner, () => player.HP.health < player.HP.maxHealth, "wait 0.1");
            Monster.behaviorTree.HoldAI();
            Until(runner, () => player.CharacterAnimation.IsNeutral(), "wait 0.1");
            runner.Run("key KeypadEnter");
            // The potion counts as taken only once HP is back at its maximum, polled up to 12
            // times a quarter second.
            Until(runner, () => player.HP.health == player.HP.maxHealth, "wait 0.25", 12);
            Assert.Contains("m_labelPotionCount: 4", runner.Run("screen"));

            runner.Run("key Keypad5"); // no rage: refused
            runner.Run("wait 0.3");
            Assert.Equal("Base Layer.Idle", player.CharacterAnimation.GetCurrentStateName());
            // Fills the rage directly so the second Keypad5 press is allowed and enters Charge.
            player.Rage.FillRage();
            runner.Run("wait 0.1");
            runner.Run("key Keypad5");
            runner.Run("wait 0.3");
            Assert.Equal("Base Layer.Charge", player.CharacterAnimation.GetCurrentStateName());
            // Polls up to eight times until rage drops below its maximum.
            Until(runner, () => player.Rage.rage < player.Rage.maxRage, "wait 0.25", 8); // the skill spends the rage
        }

        [Fact]
        public void TheCompanionPointRefusesTooFewShards_ForItsCostSummonsTheComrade_WhoGoesToTheCampAndFightsItsMonster()
        {
            var runner = NewGame();
            // One shard below the point's cost of 60, so the Pick below must leave the shards
            // untouched and summon no comrade.
            Player.Instance.Memoryshard = 59;
            runner.Run("key W 40");
            runner.Run("key A 35"); // beside the road, to the companion point (cost 60)
            var screen = runner.Run("screen");
            // The cost label's color tag differs between too few shards (59 here) and enough (60
            // below).
            Assert.Contains("label HUD/StagePlay/m_labelSummonCost: [B74C4C]60[-]", screen);
            runner.Run("click m_controlPick");
            screen = runner.Run("screen");
            Assert.DoesNotContain("comrade:", screen);
            Assert.Contains("button HUD/StagePlay/m_controlPick \"Pick\"", screen);
            Assert.Equal(59, Player.Instance.Memoryshard);

            Player.Instance.Memoryshard = 60;
            // Stepping right and back left brings the player onto the point again after the shards
            // change.
            runner.Run("key D 35");
            runner.Run("key A 35");
            Assert.Contains("label HUD/StagePlay/m_labelSummonCost: [D9AC1A]60[-]", runner.Run("screen"));
            runner.Run("click m_controlPick");
            screen = runner.Run("screen");
            Assert.Contains("comrade: Wandering Knight (-5.0, 0.0, 8.0) Base Layer.Encounter, HP 500/500", screen);
            Assert.Contains("label HUD/StagePlay/MonsterGauge/m_labelName: Wandering Knight", screen);
            Assert.DoesNotContain("m_controlPick", screen);
            // The saved shard count is 0 once the 60-shard cost has been paid.
            Assert.Equal(0, Saves.Saved<int>("UserMemoryshard"));

            // it heads for the key Mother; when the player brings out its monster, the comrade strikes it
            var comrade = Game.Players.OfType<ComradeController>().Single();
            // The comrade must reach (0, 0, 30) within two units before the player moves on.
            Until(runner, () => (comrade.transform.position - new Vector3(0f, 0f, 30f)).magnitude < 2f, "wait 0.5", 30);
            runner.Run("key D 35");
            runner.Run("key W 150");
            // Passes only when the comrade targets the live monster and that monster has lost some
            // HP.
            Until(runner, () => Monster != null && comrade.TargetController == Monster && Monster.HP.health < Monster.HP.maxHealth, "wait 0.5", 40);
        }

        [Fact]
        public void AtZeroHpTheReviveScreenRevivesWithAStone_RestartsAtTheCheckpoint_OrExits()
        {
            var runner = Fight();
            // Nothing fights back, so the monster wears the player down until the revive state
            // shows, at most 60 waits of a second.
            Until(runner, () => runner.Run("screen").Contains("state: StageRevive"), "wait 1", 60);
            Assert.Contains("label HUD/StageRevive/m_widget/m_labelDescription: You have perished.\nRevive here with a revive stone? You have 3.", runner.Run("screen"));
            runner.Run("click m_btRevive");
            var player = Game.LocalPlayer;
            Assert.Contains("state: StagePlay", runner.Run("screen"));
            Assert.Equal(player.HP.maxHealth, player.HP.health);
            // Reviving spends one of the three stones and counts one death.
            Assert.Equal(2, ReviveStones);
            Assert.Equal(1, Player.Instance.DiedCount);

            Until(runner, () => runner.Run("screen").Contains("state: StageRevive"), "wait 1", 60);
            runner.Run("click m_btCheckpoint"); // back at the checkpoint passed on the way (its RespawnTrigger), the Mother reset
            runner.Run("wait 0.5");
            // The checkpoint revive puts the player, alive, within half a unit of (0, 0, 10); the
            // monster is gone and no stone is spent.
            Assert.True(player.HP.IsAlive && (player.transform.position - new Vector3(0f, 0f, 10f)).magnitude < 0.5f);
            Assert.Null(Monster);
            Assert.Equal(2, ReviveStones);

            runner.Run("key W 200");
            Until(runner, () => runner.Run("screen").Contains("state: StageRevive"), "wait 1", 60);
            runner.Run("click m_btExit"); // the first quest, never cleared: back to the title
            Until(runner, () => runner.Run("screen").Contains("scenes: Title"), "wait 0.5", 20);
            // Leaving an uncleared first quest records rank None.
            Assert.Contains("CurQuestSuccess = QuestRecorder rank None", runner.Run("save"));
        }

        [Fact]
        public void HitsFollowTheDamageEvadeGuardAndAbnormalRules_AndTheRankFollowsTimeAndPotions()
        {
            var runner = Fight();
            var player = Game.LocalPlayer;
            var monster = Monster;
            monster.behaviorTree.HoldAI();
            // All rates are 10000, which the asserted damages below treat as a factor of one.
            var data = new SDataAffect { Type = AffectType.Damage, AttackRate = 10000, ElementRate = 10000, AbnormalRate = 10000, GuardAttackLevel = 3,
                NormalAttackLevel = 1, Defensible = true, NumDot = 1, EffectName = "", EffectDummyName = "" };
            // Applies the hit, then refills the target's HP so every hit starts from full health
            // and none kills.
            Affect_Damage Hit(MoveController from, MoveController to, Vector3 dir)
            {
                var hit = new Affect_Damage();
                hit.Init(from, to, ActionType.Body, data, dir);
                hit.Apply();
                to.HP.health = to.HP.maxHealth;
                return hit;
            }
            // elementType and abnormalType are private, so they are set by reflection to switch
            // the attacker's element and abnormal.
            var element = typeof(MoveController).GetField("elementType", BindingFlags.Instance | BindingFlags.NonPublic);
            var abnormal = typeof(MoveController).GetField("abnormalType", BindingFlags.Instance | BindingFlags.NonPublic);
            Vector3 toMonster = monster.transform.position - player.transform.position;
            // Zero critical rate and abnormal power keep the first hits plain; zero monster
            // defence leaves only the minimum tenth taken off.
            player.Ability.AttackPower = 100; player.Ability.AbnormalPower = 0; player.Ability.CriticalRate = 0;
            monster.Ability.DefensePower = 0;
            float attack = player.GetAttackPower() * 0.9f; // its skill bonus included, less the least defence

            // defence takes at least a tenth; an element adds its power less the target's resist (at most 95 % of it)
            Assert.Equal(Mathf.Floor(attack), Hit(player, monster, toMonster).GetPhysicalDamage());
            element.SetValue(player, ElementType.Fire);
            player.Ability.ElementPower = 50;
            // Element power 50 adds 45 here; with the resist at 100000 the cap leaves 5 % of 50,
            // so 2.5 is added below.
            Assert.Equal(Mathf.Floor(attack + 45f), Hit(player, monster, toMonster).GetPhysicalDamage());
            monster.Ability.FireResist = 100000;
            Assert.Equal(Mathf.Floor(attack + 2.5f), Hit(player, monster, toMonster).GetPhysicalDamage());
            element.SetValue(player, ElementType.None);
            // a critical hit adds 30 %
            player.Ability.CriticalRate = 10000;
            var critical = Hit(player, monster, toMonster);
            Assert.True(critical.IsCritical());
            // With the rate at 10000 every hit is critical, and 1.3 times the attack is floored.
            Assert.Equal(Mathf.Floor(attack * 1.3f), critical.GetPhysicalDamage());
            player.Ability.CriticalRate = 0;

            // the abnormal counter (the monster's stun resist, 100) falls by each hit's abnormal damage; below zero it
            // turns into the stun and refills; a counter of 0 (its weak resist) is off
            abnormal.SetValue(player, AbnormalType.Stun);
            player.Ability.AbnormalPower = 50;
            var stun = monster.Status.GetAbnormal(AbnormalType.Stun);
            // Counter trace with power 50: 100 falls to 50, then to 0, which does not trigger; the
            // third hit takes it below zero, the stun starts and the counter refills to 100.
            Hit(player, monster, toMonster); Hit(player, monster, toMonster);
            Assert.Equal(0f, stun.CurValue);
            Assert.False(stun.IsActivate);
            Hit(player, monster, toMonster);
            Assert.True(stun.IsActivate);
            Assert.Equal(100f, stun.CurValue);
            runner.Run("wait 0.2");
            Assert.Equal("Base Layer.Stun", monster.CharacterAnimation.GetCurrentStateName());
            abnormal.SetValue(player, AbnormalType.Weak);
            Hit(player, monster, toMonster);
            // The weak counter is 0, so even a hit with the Weak abnormal leaves it off.
            Assert.False(monster.Status.GetAbnormal(AbnormalType.Weak).IsActivate);

            // an evade (a back step) is invincible for a moment: a hit then is evaded and does nothing
            monster.Ability.AttackPower = 100;
            runner.Run("key Keypad3");
            // Back step on Keypad3; the hit is made only once the player is invincible.
            Until(runner, () => player.HP.IsInvincible, "wait 0.05", 20);
            Assert.Equal("Base Layer.Evade.BackStep", player.CharacterAnimation.GetCurrentStateName());
            var evaded = Hit(monster, player, -toMonster);
            Assert.True(evaded.IsEvaded());
            Assert.Equal(0f, evaded.GetPhysicalDamage());
            // The guard part needs the evade over and the player neutral again.
            Until(runner, () => !player.HP.IsInvincible && player.CharacterAnimation.IsNeutral());

            // a guard (the weapon's level 2) turns a level-3 hit from the front into level 1 (5 %); from the back it is not guarded
            Input.SetKey(KeyCode.Keypad4, true);
            runner.Run("wait 0.3");
            Assert.Equal("Base Layer.GuardIdle", player.CharacterAnimation.GetCurrentStateName());
            // Facing the monster makes a hit along -toMonster come from the front; the hit along
            // toMonster comes from behind.
            player.transform.forward = toMonster.normalized;
            var front = Hit(monster, player, -toMonster);
            Assert.True(front.IsGuarded());
            Assert.Equal(1, front.GetGuardLevel());
            // Guard level 1 keeps 5 % of 90, 4.5, floored to 4; unguarded from the back the full
            // 90 lands.
            Assert.Equal(4f, front.GetPhysicalDamage());
            var back = Hit(monster, player, toMonster);
            Assert.False(back.IsGuarded());
            Assert.Equal(90f, back.GetPhysicalDamage());
            Input.SetKey(KeyCode.Keypad4, false);

            // the rank: S within the limit time (600 s) and without potions, A with a potion, B past the limit
            var play = UnityEngine.Object.FindObjectOfType<HUDState_StagePlay>();
            // GetCurrentRank is private, so it is called by reflection on the live HUD state.
            QuestRank Rank() => (QuestRank)typeof(HUDState_StagePlay).GetMethod("GetCurrentRank", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(play, null);
            Game.Recorder.PlaySecond = 100;
            Assert.Equal(QuestRank.S, Rank());
            Game.Recorder.OnUsePortion();
            Assert.Equal(QuestRank.A, Rank());
            // 600 seconds, exactly the limit, already counts as past it and gives B, the potion
            // still counted.
            Game.Recorder.PlaySecond = 600;
            Assert.Equal(QuestRank.B, Rank());
        }

        [Fact]
        public void TheMonstersBrainTakesAsEnemiesTheLiveTargetableControllersOfHostileLayersWithinTheDistance()
        {
            Fight();
            var player = Game.LocalPlayer;
            var brain = Monster.behaviorTree;
            float distance = Util.GetDistanceBetweenController(Monster, player);
            // The search radius decides it: 0.1 beyond the exact distance finds the player, 0.1
            // short finds nobody.
            Assert.Equal(new MoveController[] { player }, brain.SearchAllEnemies(distance + 0.1f));
            Assert.Empty(brain.SearchAllEnemies(distance - 0.1f));
            Assert.Same(player, brain.ChangeClosesTarget(10f));
            Assert.True(brain.SearchTargetController());
            Assert.Same(player, Monster.TargetController);
            // On the monster's own layer the player is no longer hostile, and with zero health it
            // is no longer alive; either removes it from the search.
            player.gameObject.layer = LayerMask.NameToLayer("fallen"); // the monster's own tribe
            Assert.Empty(brain.SearchAllEnemies(10f));
            player.gameObject.layer = LayerMask.NameToLayer("player");
            player.HP.health = 0;
            Assert.Empty(brain.SearchAllEnemies(10f));
        }

        [Fact]
        public void ABoxDropRollsOneRowByItsRangeOrNothing()
        {
            // One drop row for a box: the reward applies when the roll falls between
            // ProbabilityStart and ProbabilityEnd.
            SDataBoxDrop Row(int box, int from, int to, int item) => new SDataBoxDrop { BoxIndex = box, RewardIndex = item, RewardAmount = 1, ProbabilityStart = from, ProbabilityEnd = to };
            var boxes = new SDataBoxDropMgr();
            // Box 7's two rows cover 1 to 9999, split about 70 to 30; box 8 covers only 1 to 5000,
            // so roughly half its rolls drop nothing.
            boxes.Initialize(new[] { Row(7, 1, 7000, 200000), Row(7, 7001, 9999, 95001), Row(8, 1, 5000, 200002) });
            Assert.Equal(2, boxes.Find(7).Count);
            Assert.Null(boxes.Find(9));
            Assert.Null(boxes.Drop(9));
            // A fixed seed keeps the 2000 rolls the same from run to run.
            UnityEngine.Random.InitState(1);
            var full = Enumerable.Range(0, 2000).Select(_ => boxes.Drop(7)).ToList();
            Assert.DoesNotContain(null, full);
            // About 70 % of 2000 is 1400, hence the range 1300 to 1500; box 8's nulls should be
            // near 1000.
            Assert.InRange(full.Count(d => d.RewardIndex == 200000), 1300, 1500);
            var half = Enumerable.Range(0, 2000).Select(_ => boxes.Drop(8)).ToList();
            Assert.InRange(half.Count(d => d == null), 900, 1100);
        }

        [Fact]
        public void AWeakerHitOrGuardReaction_DoesNotReplaceAStrongerOneThatIsPlaying()
        {
            var runner = Fight();
            var player = Game.LocalPlayer;
            var monster = Monster;
            monster.behaviorTree.HoldAI();
            Vector3 toMonster = monster.transform.position - player.transform.position;
            // Unlike the other test's helper, this one only initialises the hit and never applies
            // it, so no HP changes; only the reaction animation is tested.
            Affect_Damage Hit(MoveController from, MoveController to, Vector3 dir, int level)
            {
                var hit = new Affect_Damage();
                hit.Init(from, to, ActionType.Body, new SDataAffect { Type = AffectType.Damage, AttackRate = 100, GuardAttackLevel = level,
                    NormalAttackLevel = 1, Defensible = true, NumDot = 1, EffectName = "", EffectDummyName = "" }, dir);
                return hit;
            }
            // A level-2 reaction is started first, then a level-1 one 0.05 later; the monster
            // stays in Hit2.
            monster.CharacterAnimation.Hit(Hit(player, monster, toMonster, 1), 2, false);
            runner.Run("wait 0.05");
            monster.CharacterAnimation.Hit(Hit(player, monster, toMonster, 1), 1, false);
            runner.Run("wait 0.05");
            Assert.Equal("Base Layer.Hit.Hit2", monster.CharacterAnimation.GetCurrentStateName());

            // a guarded hit of level 2 plays Defense2, which a level-1 one then leaves playing
            Affect_Damage Guarded(int level)
            {
                var hit = Hit(monster, player, -toMonster, 1);
                // tryGuard and guardLevel are private; setting them makes the hit count as guarded
                // without the player really guarding.
                typeof(Affect_Damage).GetField("tryGuard", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hit, 1);
                typeof(Affect_Damage).GetField("guardLevel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hit, level);
                return hit;
            }
            player.CharacterAnimation.Hit(Guarded(2), 0, false);
            runner.Run("wait 0.05");
            player.CharacterAnimation.Hit(Guarded(1), 0, false);
            runner.Run("wait 0.05");
            Assert.Equal("Base Layer.Defense.Defense2", player.CharacterAnimation.GetCurrentStateName());
        }

        [Fact]
        public void WhileAiming_AStrafeTurnedStraightIntoAForwardRunBlendsPurelyForward()
        {
            var runner = Fight();
            var player = Game.LocalPlayer;
            Monster.behaviorTree.HoldAI();
            // Keypad0 locks aim, then D is held as a strafe and W is pressed as D is released.
            runner.Run("key Keypad0");
            Assert.True(player.IsAiming());
            Input.SetKey(KeyCode.D, true);
            runner.Run("wait 0.2");
            Input.SetKey(KeyCode.W, true);
            Input.SetKey(KeyCode.D, false);
            runner.Run("wait 0.2");
            Input.SetKey(KeyCode.W, false);
            // runAniTo must end as pure forward, (0, 1), with no sideways part left from the
            // strafe.
            Assert.Equal(new Vector2(0, 1), player.CharacterAnimation.runAniTo);
        }
    }
}
