// The start: the prefabs the code loads by path (Resources.Register): the player of the starting weapon type with
// its body, animator and parts, the equipment parts, the drop item, and the HUD's toss and caption notices.
using System;
using Ire;
using UnityEngine;
using static IrePlayer.SceneKit;

namespace IrePlayer
{
    public static class Prefabs
    {
        public const string TossInfo = "Prefabs/TossInfo", Caption = "Prefabs/Caption";

        /// <summary>The body bones the parts bind to (armour by bone name, the weapon's mounts by bone name).</summary>
        static readonly string[] Bones = { "Bip001 Pelvis", "Bip001 Spine", "Bip001 Head", "Bip001 L Hand", "Bip001 R Hand", "Bip001 Footsteps" };

        public static void Register()
        {
            Resources.Register("Player/Gauntlet/Player", () => Player<GauntletPlayerAnimation>(GauntletStates));
            Resources.Register("Player/Parts/Gauntlet/Gauntlet_Default", () => Weapon("Gauntlet_Default"));
            foreach (var part in new[] { "Head", "Upper", "Lower", "Gloves", "Boots" })
                Resources.Register("Player/Parts/" + part + "/" + part + "_Default", () => Part(part + "_Default"));
            Resources.Register("Entity/DropItem", DropItemPrefab);
            Resources.Register(TossInfo, () => Toss("TossInfo"));
            Resources.Register(Caption, () => Toss("Caption"));
        }

        // ---------------- the player ----------------
        /// <summary>Looping states; every other state plays once and goes back to Idle (Die and the fatal holds stay).</summary>
        static readonly string[] Loops = { "Idle", "Run", "GuardIdle", "GuardRun", "Falling", "Stun", "Wait", "Fatal_Hold1", "Fatal_Hold2" };
        static readonly string[] Stays = { "Die", "Mission_Success", "Mission_Fail" };

        /// <summary>The states CharacterAnimation, PlayerAnimation and GauntletPlayerAnimation name (Idle first: the default state).</summary>
        static readonly string[] GauntletStates =
        {
            "Idle", "Run", "Summon", "Wait", "Encounter", "Gesture", "Pray", "UsePortion", "Revive", "Falling", "Stun", "Die", "WakeUp",
            "Hit.Hit1", "Hit.Hit2", "Hit.Hit3", "Hit.Explode", "Back_Attack", "Back_Hold", "Back_Release", "Back_Hit", "Parry_Attack",
            "Mission_Success", "Mission_Fail", "Charge", "Skill1", "Skill2", "Skill3", "Part_Attack",
            "StartFatal1", "StartFatal2", "Fatal1", "Fatal2", "Fatal_Hold1", "Fatal_Hit1", "Fatal_Hold2", "Fatal_Hit2", "Fatal_Attack1", "Fatal_Attack2",
            "Defense.Defense0", "Defense.Defense1", "Defense.Defense2", "Defense.Defense3", "Defense.Defense4",
            "GuardIdle", "GuardRun", "Evade.ForwardStep", "Evade.BackStep",
            "Attack.Evade_Attack", "Attack.Right_Hook", "Attack.Left_BodyBlow", "Attack.Right_Straight", "Attack.Right_InstantImpact",
            "Attack.Right_BackSpinBlow", "Attack.Right_FinishUppercut", "Attack.Double_Impact", "Attack.Right_Impact", "Attack.Left_Impact",
            "Attack.Left_Compression", "Attack.Left_ShoulderCharge", "Attack.Left_InstantImpact", "Attack.Jump_Impact", "Attack.Ground_Impact",
        };

        static RuntimeAnimatorController Controller(string name, string[] states)
        {
            var c = new RuntimeAnimatorController { name = name };
            foreach (var s in states)
            {
                bool loop = Array.IndexOf(Loops, s) >= 0, stay = Array.IndexOf(Stays, s) >= 0;
                c.AddState(s, s == "Encounter" ? 2f : 1f, loop, loop || stay ? null : "Idle").nextTransition = 0.1f;
            }
            return c;
        }

        /// <summary>Player/&lt;Type&gt;/Player: the controller with its parts, the weapon's animation class on the Animator, bones and dummies.</summary>
        static GameObject Player<TAnim>(string[] states) where TAnim : PlayerAnimation
        {
            var go = new GameObject("Player");
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = Controller(typeof(TAnim).Name, states);
            go.AddComponent<PlayerController>(); // brings Rage, Status, Stamina, HP and the CharacterController
            go.GetComponent<Status>().abnormalStatus = Array.ConvertAll(new[] { AbnormalType.Stun, AbnormalType.Weak, AbnormalType.Poison, AbnormalType.Explosion },
                a => new Status.AbnormalStatus { Type = a });
            var anim = go.AddComponent<TAnim>();
            anim.animator = animator;
            anim.particlePrefabs = new Transform[0];
            anim.elementParticlePrefabs = new string[0];
            var emitter = go.AddComponent<MecanimEventEmitter>();
            emitter.animator = animator;
            emitter.animatorController = animator.runtimeAnimatorController;
            var bip = Node("Bip001", go.transform).transform;
            foreach (var b in Bones) Node(b, bip);
            Add<Dummy>("Center", go.transform).transform.localPosition = new Vector3(0f, 1f, 0f);
            return go;
        }

        /// <summary>Player/Parts/&lt;Type&gt;/&lt;Prefab&gt; of a weapon: one mount per hand bone, each holding the weapon model.</summary>
        static GameObject Weapon(string name)
        {
            var go = new GameObject(name);
            Node("Weapon_R", Node("Bip001 R Hand", go.transform).transform).AddComponent<MeshRenderer>();
            Node("Weapon_L", Node("Bip001 L Hand", go.transform).transform).AddComponent<MeshRenderer>();
            return go;
        }

        /// <summary>An armour part: a skinned mesh bound to bones named as the body's.</summary>
        static GameObject Part(string name)
        {
            var go = new GameObject(name);
            var root = Node("Bip001", go.transform).transform;
            var skin = Add<SkinnedMeshRenderer>(name, go.transform);
            skin.sharedMesh = new Mesh { name = name };
            skin.rootBone = root;
            skin.bones = new[] { root, Node("Bip001 Spine", root).transform };
            return go;
        }

        static GameObject DropItemPrefab()
        {
            var d = new GameObject("DropItem").AddComponent<DropItem>();
            d.idle_particle = Add<ParticleSystem>("Idle", d.transform);
            d.pick_particle = Add<ParticleSystem>("Pick", d.transform);
            return d.gameObject;
        }

        static GameObject Toss(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<PlayTossInfo>().m_labelTossInfo = go.AddComponent<UILabel>();
            return go;
        }
    }
}
