// The start: what the weapon types' models differ by, for the fighters Prefabs builds (Player/<Type>/Player and Comrade,
// and the weapon part Player/Parts/<Type>/<Type>_Default): per type its animation classes, its own states, the chains its
// attacks take, its evade steps, its guard, its hit box and hit window, and the hands that hold its weapon. A chain
// follows the combo labels the type's SetAttackCombo gives each state (a state labelled with a button is reached by that
// button), from the states that open a command window (StartCommand .. EndCommand) in its SetMecanim.
using System;
using Ire;

namespace IrePlayer
{
    /// <summary>One weapon type's data. Attack states are named without their "Attack." folder.</summary>
    public sealed class WeaponKind
    {
        public ItemType Type;
        /// <summary>Its player and comrade animation classes (null: src has none).</summary>
        public Type Player, Comrade;
        public string[] Attacks;
        /// <summary>Its other states (stances, rage, parry, the guard stance's charge and skills).</summary>
        public string[] Own = new string[0];
        /// <summary>{ from, on Attack1, on Attack2[, condition] }: from "Idle" a chain opens (from Idle and Run, when the
        /// condition holds: "Param", "!Param", "Param&lt;N" or "Param&gt;N"); from an attack it leads on from half-way.</summary>
        public string[][] Chains;
        /// <summary>{ state, the command that enters it from Idle and Run, its move "x,y,z"[, condition] }.</summary>
        public string[][] Steps;
        /// <summary>The state the guard command enters from Idle and Run; "GuardIdle" brings GuardRun.</summary>
        public string Guard = "GuardIdle";
        /// <summary>{ from, to, condition }: left from 0.9 of the state on when the condition holds.</summary>
        public string[][] Links = new string[0][];
        /// <summary>The dummy its actions strike from, its reach ahead, and the hit window of its attacks and skills.</summary>
        public string Hitbox;
        public float Reach = 1f, HitFrom = 0.3f, HitTo = 0.45f;
        public string[] Hands = { "R", "L" };
    }

    public static class WeaponPrefabs
    {
        static readonly string[][] FourSteps =
        {
            new[] { "Evade.ForwardStep", "ForwardStep", "0,0,6" }, new[] { "Evade.BackStep", "BackStep", "0,0,-6" },
            new[] { "Evade.LeftStep", "LeftStep", "-6,0,0" }, new[] { "Evade.RightStep", "RightStep", "6,0,0" },
        };

        static string[] Row(params string[] cells) => cells;

        public static readonly WeaponKind[] Kinds =
        {
            new WeaponKind
            {
                Type = ItemType.Gauntlet, Player = typeof(GauntletPlayerAnimation), Comrade = typeof(GauntletComradeAnimation), Hitbox = "Dummy_Fist",
                Attacks = new[] { "Right_Hook", "Left_BodyBlow", "Right_Straight", "Right_InstantImpact", "Right_BackSpinBlow", "Right_FinishUppercut",
                    "Double_Impact", "Right_Impact", "Left_Impact", "Left_Compression", "Left_ShoulderCharge", "Left_InstantImpact", "Jump_Impact", "Ground_Impact" },
                Chains = new[]
                {
                    Row("Idle", "Right_Hook", "Right_Impact"),
                    Row("Right_Hook", "Left_BodyBlow", "Right_InstantImpact"), Row("Left_BodyBlow", "Right_Straight", "Left_InstantImpact"),
                    Row("Right_InstantImpact", "Right_FinishUppercut", "Ground_Impact"), Row("Left_InstantImpact", "Left_Compression", "Jump_Impact"),
                    Row("Right_Impact", "Right_BackSpinBlow", "Left_Impact"), Row("Left_Impact", "Left_ShoulderCharge", "Double_Impact"),
                    Row("Right_BackSpinBlow", "Right_FinishUppercut", "Ground_Impact"), Row("Left_ShoulderCharge", "Left_Compression", "Jump_Impact"),
                    Row("Evade_Attack", "Left_BodyBlow", "Left_Impact"),
                },
                Steps = new[] { FourSteps[0], FourSteps[1] },
            },
            // sword and shield: two chains, the second turning to Attack1 at 02_4; a full rage starts the rage, whose own chains
            // run while "Raging" holds; a rage attack left after the rage ran out goes through EndRage
            new WeaponKind
            {
                Type = ItemType.OneHand, Player = typeof(OneHandPlayerAnimation), Hitbox = "Dummy_Sword", HitFrom = 0.25f,
                Attacks = new[] { "Attack_01_1", "Attack_01_2", "Attack_01_3", "Attack_02_1", "Attack_02_2", "Attack_02_3", "Attack_02_4", "Attack_02_5",
                    "RageAttack_01_1", "RageAttack_01_2", "RageAttack_01_3", "RageAttack_01_4", "RageAttack_02_1", "RageAttack_02_2", "RageAttack_02_3" },
                Own = new[] { "StartRage", "EndRage" },
                Chains = new[]
                {
                    Row("Idle", "Attack_01_1", "Attack_02_1", "!Raging"), Row("Idle", "RageAttack_01_1", "RageAttack_02_1", "Raging"),
                    Row("Attack_01_1", "Attack_01_2", null), Row("Attack_01_2", "Attack_01_3", null),
                    Row("Attack_02_1", "Attack_02_4", "Attack_02_2"), Row("Attack_02_2", "Attack_02_4", "Attack_02_3"), Row("Attack_02_4", "Attack_02_5", null),
                    Row("RageAttack_01_1", "RageAttack_01_2", null), Row("RageAttack_01_2", "RageAttack_01_3", null), Row("RageAttack_01_3", "RageAttack_01_4", null),
                    Row("RageAttack_02_1", null, "RageAttack_02_2"), Row("RageAttack_02_2", null, "RageAttack_02_3"),
                    Row("Evade_Attack", "Attack_01_2", "Attack_02_2"),
                },
                Steps = FourSteps,
                Links = Array.ConvertAll(new[] { "01_1", "01_2", "01_3", "01_4", "02_1", "02_2", "02_3" }, n => Row("Attack.RageAttack_" + n, "EndRage", "!Raging")),
            },
            // a comrade only: vertical cuts on Attack1, horizontal cuts on Attack2
            new WeaponKind
            {
                Type = ItemType.Blade, Comrade = typeof(BladeComradeAnimation), Hitbox = "Dummy_Blade", HitFrom = 0.25f, Hands = new[] { "R" },
                Attacks = new[] { "Vertical_Cut_01", "Vertical_Cut_02", "Vertical_Cut_03", "Vertical_Cut_04", "Vertical_Cut_05",
                    "Horizontal_Cut_01", "Horizontal_Cut_02", "Horizontal_Cut_03", "Horizontal_Cut_04", "Horizontal_Cut_05" },
                Chains = new[]
                {
                    Row("Idle", "Vertical_Cut_01", "Horizontal_Cut_01"),
                    Row("Vertical_Cut_01", "Vertical_Cut_02", null), Row("Vertical_Cut_02", "Vertical_Cut_03", null),
                    Row("Vertical_Cut_03", "Vertical_Cut_04", null), Row("Vertical_Cut_04", "Vertical_Cut_05", null),
                    Row("Horizontal_Cut_01", null, "Horizontal_Cut_02"), Row("Horizontal_Cut_02", null, "Horizontal_Cut_03"),
                    Row("Horizontal_Cut_03", null, "Horizontal_Cut_04"), Row("Horizontal_Cut_04", null, "Horizontal_Cut_05"),
                },
                Steps = new[] { FourSteps[0], FourSteps[1], Row("Evade.EvadeStep", "Evade", "0,0,-6") },
            },
            // lance and shield: the guard command turns to the guard stance (Change_Stance) and the class sets "Stance";
            // each stance has its own openers, steps, charge and skills
            new WeaponKind
            {
                Type = ItemType.Lance, Player = typeof(LancePlayerAnimation), Comrade = typeof(LanceComradeAnimation), Hitbox = "Dummy_Lance", Reach = 1.6f,
                HitFrom = 0.35f, HitTo = 0.5f, Guard = "Change_Stance",
                Attacks = new[] { "Normal_Pierce_001", "Normal_Pierce_002", "Normal_Pierce_003", "Normal_Pierce_004", "Normal_Pierce_005",
                    "Normal_Shield_001", "Normal_Shield_002", "Normal_Shield_003", "Guard_Pierce_001", "Guard_Pierce_002", "Guard_Pierce_003",
                    "Guard_Pierce_004", "Guard_Shield_001" },
                Own = new[] { "Guard_Charge", "Guard_Skill1", "Guard_Skill2", "Guard_Skill3" },
                Chains = new[]
                {
                    Row("Idle", "Normal_Pierce_001", "Normal_Shield_002", "Stance<1"), Row("Idle", "Guard_Pierce_001", "Guard_Shield_001", "Stance>0.99"),
                    Row("Normal_Pierce_001", "Normal_Pierce_002", null), Row("Normal_Pierce_002", "Normal_Pierce_003", null),
                    Row("Normal_Shield_002", "Normal_Pierce_004", "Normal_Shield_003"), Row("Normal_Shield_003", "Normal_Pierce_005", "Normal_Shield_001"),
                    Row("Guard_Pierce_001", "Guard_Pierce_002", null), Row("Guard_Pierce_002", "Guard_Pierce_003", "Guard_Pierce_004"),
                    Row("Guard_Shield_001", "Guard_Pierce_002", "Guard_Pierce_004"),
                    Row("Evade_Attack", "Normal_Pierce_002", "Normal_Shield_003"),
                },
                Steps = new[]
                {
                    Row("Evade.Normal_ForwardStep", "ForwardStep", "0,0,6", "Stance<1"), Row("Evade.Normal_BackStep", "BackStep", "0,0,-6", "Stance<1"),
                    Row("Evade.Normal_LeftStep", "LeftStep", "-6,0,0", "Stance<1"), Row("Evade.Normal_RightStep", "RightStep", "6,0,0", "Stance<1"),
                    Row("Evade.Guard_ForwardStep", "ForwardStep", "0,0,4", "Stance>0.99"), Row("Evade.Guard_BackStep", "BackStep", "0,0,-4", "Stance>0.99"),
                    Row("Evade.Guard_LeftStep", "LeftStep", "-4,0,0", "Stance>0.99"), Row("Evade.Guard_RightStep", "RightStep", "4,0,0", "Stance>0.99"),
                },
            },
            // two blades: two chains of seven, each crossing to the other button on its way
            new WeaponKind
            {
                Type = ItemType.Dual, Player = typeof(DualPlayerAnimation), Comrade = typeof(DualComradeAnimation), Hitbox = "Dummy_Dual", HitFrom = 0.2f, HitTo = 0.35f,
                Attacks = new[] { "1-1", "1-2", "1-3", "1-4", "1-5", "1-6", "1-7", "2-1", "2-2", "2-3", "2-4", "2-5", "2-6", "2-7" },
                Chains = new[]
                {
                    Row("Idle", "1-1", "2-1"),
                    Row("1-1", "1-2", "1-4"), Row("1-2", "1-3", "1-5"), Row("1-5", "1-6", null), Row("1-6", null, "1-7"),
                    Row("2-1", "2-4", "2-2"), Row("2-2", "2-5", "2-3"), Row("2-5", null, "2-6"), Row("2-6", "2-7", null),
                    Row("Evade_Attack", "1-2", "2-2"),
                },
                Steps = FourSteps,
            },
            // two hands on one hammer: each chain's second swing on Attack1 or Attack2, and a swing more after each
            new WeaponKind
            {
                Type = ItemType.Hammer, Player = typeof(HammerPlayerAnimation), Hitbox = "Dummy_Hammer", Reach = 1.3f, HitFrom = 0.4f, HitTo = 0.55f, Hands = new[] { "R" },
                Attacks = new[] { "Attack01_1", "Attack01_2", "Attack01_3", "Attack01_2_1", "Attack01_3_1", "Attack02_1", "Attack02_2", "Attack02_3", "Attack02_2_1", "Attack02_3_1" },
                Chains = new[]
                {
                    Row("Idle", "Attack01_1", "Attack02_1"),
                    Row("Attack01_1", "Attack01_2", "Attack01_3"), Row("Attack01_2", "Attack01_2_1", null), Row("Attack01_3", "Attack01_3_1", null),
                    Row("Attack02_1", "Attack02_3", "Attack02_2"), Row("Attack02_2", null, "Attack02_2_1"), Row("Attack02_3", null, "Attack02_3_1"),
                    Row("Evade_Attack", "Attack01_2", "Attack02_2"),
                },
                Steps = new[] { FourSteps[0], FourSteps[1] },
            },
            // a long sword: a tree of chains (_1 on Attack1, _2 on Attack2); a full rage starts the parry, whose counter
            // (Parry_Attack) strikes back at a parried blow
            new WeaponKind
            {
                Type = ItemType.Tachi, Player = typeof(TachiPlayerAnimation), Hitbox = "Dummy_Tachi", Reach = 1.3f, HitFrom = 0.2f, HitTo = 0.4f, Hands = new[] { "R" },
                Attacks = new[] { "Attack_01", "Attack_01_1", "Attack_01_1_1", "Attack_01_1_2", "Attack_01_2", "Attack_01_2_1", "Attack_01_2_1-1",
                    "Attack_02", "Attack_02_1", "Attack_02_1_1", "Attack_02_2", "Attack_02_2_1" },
                Own = new[] { "Parry" },
                Chains = new[]
                {
                    Row("Idle", "Attack_01", "Attack_02"),
                    Row("Attack_01", "Attack_01_1", "Attack_01_2"), Row("Attack_01_1", "Attack_01_1_1", "Attack_01_1_2"), Row("Attack_01_2", "Attack_01_2_1", null),
                    Row("Attack_01_2_1", null, "Attack_01_2_1-1"), Row("Attack_02", "Attack_02_1", "Attack_02_2"), Row("Attack_02_1", "Attack_02_1_1", null),
                    Row("Attack_02_2", null, "Attack_02_2_1"),
                    Row("Evade_Attack", "Attack_01_1", "Attack_02_2"),
                },
                Steps = FourSteps,
            },
        };

        /// <summary>The type an animation class serves.</summary>
        public static WeaponKind Of(Type animation) => Array.Find(Kinds, k => k.Player == animation || k.Comrade == animation);
    }
}
