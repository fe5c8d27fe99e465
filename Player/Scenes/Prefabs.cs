// The start: the prefabs the code loads by path (Resources.Register): the player of the starting weapon type and the comrade
// of that type with their model (animator controller: states, transitions and Mecanim events), dummies and parts, the
// equipment parts, the quest's monster and the comrade with their behaviour trees, the drop item, the potion's healing
// orbs, the leave marker and the HUD's notices.
using System;
using BehaviorDesigner.Runtime.Tasks;
using Ire;
using UnityEngine;
using static IrePlayer.SceneKit;
using Mode = UnityEngine.AnimatorConditionMode;

namespace IrePlayer
{
    public static class Prefabs
    {
        public const string TossInfo = "Prefabs/TossInfo", Caption = "Prefabs/Caption", LeaveMarker = "Prefabs/LeaveMarker";

        /// <summary>The body bones the parts bind to (armour by bone name, the weapon's mounts by bone name).</summary>
        static readonly string[] Bones = { "Bip001 Pelvis", "Bip001 Spine", "Bip001 Head", "Bip001 L Hand", "Bip001 R Hand", "Bip001 Footsteps" };

        public static void Register()
        {
            Resources.Register("Player/Gauntlet/Player", () => Fighter<PlayerController, GauntletPlayerAnimation>("Player", null));
            Resources.Register("Player/Gauntlet/Comrade", () => Fighter<ComradeController, GauntletComradeAnimation>("Comrade", Comrade));
            Resources.Register("Player/Parts/Gauntlet/Gauntlet_Default", () => Weapon("Gauntlet_Default"));
            foreach (var part in new[] { "Head", "Upper", "Lower", "Gloves", "Boots" })
                Resources.Register("Player/Parts/" + part + "/" + part + "_Default", () => Part(part + "_Default"));
            foreach (var cape in new[] { "Cape_Warding1", "Cape_Warding2" }) // the capes the inventory can equip
                Resources.Register("Player/Parts/Cape/" + cape, () => Part(cape));
            Resources.Register("Monster/Ghoul", () => Monster<MonsterController>("Ghoul"));
            BossPrefabs.Register();
            Resources.Register("Entity/DropItem", DropItemPrefab);
            Resources.Register("AffectEffect/HPRecover", HealingOrbs);
            Resources.Register(LeaveMarker, () => { var go = new GameObject("LeaveMarker"); Add<ParticleSystem>("Light", go.transform); return go; });
            Effects("UI_SuccessCombo_01", "UI_Add_ComboGauge_01"); // the super combo's effects
            Resources.Register(TossInfo, () => Toss("TossInfo"));
            Resources.Register(Caption, () => Toss("Caption"));
            StageObjectPrefabs.Register();
        }

        // ---------------- the player ----------------
        /// <summary>Looping states; every other state plays once and goes back to Idle (Die and the fatal holds stay).</summary>
        static readonly string[] Loops = { "Idle", "Run", "GuardIdle", "GuardRun", "Falling", "Stun", "Wait", "Fatal_Hold1", "Fatal_Hold2", "Back_Hold" };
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

        /// <summary>The gauntlet's chains: from an attack, Attack1 leads to the second state and Attack2 to the third
        /// (the combo labels GauntletPlayerAnimation.SetAttackCombo gives each state), taken from half-way on.</summary>
        static readonly string[][] GauntletChains =
        {
            new[] { "Right_Hook", "Left_BodyBlow", "Right_InstantImpact" }, new[] { "Left_BodyBlow", "Right_Straight", "Left_InstantImpact" },
            new[] { "Right_InstantImpact", "Right_FinishUppercut", "Ground_Impact" }, new[] { "Left_InstantImpact", "Left_Compression", "Jump_Impact" },
            new[] { "Right_Impact", "Right_BackSpinBlow", "Left_Impact" }, new[] { "Left_Impact", "Left_ShoulderCharge", "Double_Impact" },
            new[] { "Right_BackSpinBlow", "Right_FinishUppercut", "Ground_Impact" }, new[] { "Left_ShoulderCharge", "Left_Compression", "Jump_Impact" },
            new[] { "Evade_Attack", "Left_BodyBlow", "Left_Impact" },
        };

        internal static RuntimeAnimatorController Controller(string name, string[] states)
        {
            var c = new RuntimeAnimatorController { name = name };
            foreach (var s in states)
            {
                bool loop = Array.IndexOf(Loops, s) >= 0, stay = Array.IndexOf(Stays, s) >= 0;
                c.AddState(s, s == "Encounter" ? 2f : s == "Charge" ? 1.5f : 1f, loop, loop || stay ? null : "Idle").nextTransition = 0.1f;
            }
            c.AddTransition("Stun", "Idle", "Stun", Mode.IfNot, 0f, 0.1f);
            return c;
        }

        internal static void OnCommand(RuntimeAnimatorController c, string from, string to, Command cmd, float exitTime = -1f)
            => c.AddTransition(from, to, "Command", Mode.Equals, (int)cmd, exitTime);

        /// <summary>The transitions the gauntlet's animation classes rely on: commands out of the neutral states, guard
        /// held while its command stands, run and guard-run by speed, the attack chains and the attack after an evade.</summary>
        static void GauntletTransitions(RuntimeAnimatorController c)
        {
            foreach (var from in new[] { "Idle", "Run" })
            {
                OnCommand(c, from, "Attack.Right_Hook", Command.Attack1);
                OnCommand(c, from, "Attack.Right_Impact", Command.Attack2);
                OnCommand(c, from, "GuardIdle", Command.Guard);
                OnCommand(c, from, "Evade.ForwardStep", Command.ForwardStep);
                OnCommand(c, from, "Evade.BackStep", Command.BackStep);
            }
            c.AddTransition("Idle", "Run", "Speed", Mode.Greater, 1f);
            c.AddTransition("Run", "Idle", "Speed", Mode.Less, 1f);
            c.AddTransition("GuardIdle", "GuardRun", "Speed", Mode.Greater, 1f);
            c.AddTransition("GuardRun", "GuardIdle", "Speed", Mode.Less, 1f);
            foreach (var g in new[] { "GuardIdle", "GuardRun" }) c.AddTransition(g, "Idle", "Command", Mode.NotEqual, (int)Command.Guard);
            foreach (var ch in GauntletChains)
            {
                OnCommand(c, "Attack." + ch[0], "Attack." + ch[1], Command.Attack1, 0.5f);
                OnCommand(c, "Attack." + ch[0], "Attack." + ch[2], Command.Attack2, 0.5f);
            }
            foreach (var step in new[] { "Evade.ForwardStep", "Evade.BackStep" })
                foreach (var cmd in new[] { Command.Attack1, Command.Attack2 }) OnCommand(c, step, "Attack.Evade_Attack", cmd, 0.5f);
        }

        /// <summary>The Mecanim event data of the gauntlet (which receiver fires at which time of which state): each attack opens
        /// its hit box (the action of its name) for a moment and spends stamina, an evade steps, is invincible and spends
        /// stamina, the charge counts its levels, a skill strikes, the potion heals, a back attack and a part attack strike
        /// and end.</summary>
        static void GauntletEvents(MecanimEventData data, UnityEngine.Object controller)
        {
            void Ev(string state, float t, string fn, object p = null) => data.AddEvent(controller, 0, "Base Layer." + state, new MecanimEvent(fn, t, p));
            foreach (var s in GauntletStates)
            {
                if (!s.StartsWith("Attack.") && !s.StartsWith("Skill")) continue;
                string action = s.Substring(s.IndexOf('.') + 1);
                Ev(s, 0.3f, "StartBodyAction", action);
                Ev(s, 0.45f, "EndBodyAction", action);
                if (s.StartsWith("Attack.")) Ev(s, 0.1f, "ResumeStamina", 10);
            }
            foreach (var (step, dir) in new[] { ("Evade.ForwardStep", "0,0,6"), ("Evade.BackStep", "0,0,-6") })
            {
                Ev(step, 0.05f, "Move", dir);
                Ev(step, 0.05f, "PlayAction", "Evade");
                Ev(step, 0.05f, "ResumeStamina", 20);
                Ev(step, 0.5f, "Move", "0,0,0");
            }
            for (int i = 1; i <= 3; i++) Ev("Charge", 0.25f * i, "SetChargeCount", i);
            Ev("Back_Attack", 0.5f, "PlayAction", "Back_Blow"); // the blow from behind, then the hold ends
            Ev("Back_Attack", 0.9f, "EndBack_Attack");
            Ev("Part_Attack", 0.3f, "PlayAction", "Part_Break"); // two blows on a held part, then it breaks
            Ev("Part_Attack", 0.6f, "PlayAction", "Part_Break");
            Ev("Part_Attack", 0.9f, "EndPart_Attack");
            Ev("UsePortion", 0.5f, "RecoverHP");
        }

        /// <summary>Player/&lt;Type&gt;/Player or Comrade: the controller (HP, status, stamina, decay; the player's rage) with its model
        /// as child 0 (the Animator, the weapon's animation class and the Mecanim event emitter, the bones and the dummies the
        /// actions start from). A comrade gets its brain first (the AI controller finds it when it wakes).</summary>
        static GameObject Fighter<TCtrl, TAnim>(string name, Action<GameObject, RuntimeAnimatorController> brain) where TCtrl : MoveController where TAnim : CharacterAnimation
        {
            var go = new GameObject(name);
            var model = Node("Model", go.transform);
            var animator = model.AddComponent<Animator>();
            var controller = Controller(typeof(TAnim).Name, GauntletStates);
            GauntletTransitions(controller);
            animator.runtimeAnimatorController = controller;
            brain?.Invoke(go, controller);
            var fighter = go.AddComponent<TCtrl>(); // brings Status, HP, Stamina, the CharacterController (the player's Rage)
            go.GetComponent<Status>().abnormalStatus = Abnormals();
            Decay(go, 1f);
            var anim = model.AddComponent<TAnim>();
            anim.animator = animator;
            anim.particlePrefabs = new Transform[0];
            anim.elementParticlePrefabs = new string[0];
            var emitter = model.AddComponent<MecanimEventEmitter>();
            emitter.animator = animator;
            emitter.animatorController = controller;
            fighter.mecanimEventData = go.AddComponent<MecanimEventData>();
            GauntletEvents(fighter.mecanimEventData, controller);
            Skeleton(model.transform);
            Add<Dummy>("Center", model.transform).transform.localPosition = new Vector3(0f, 1f, 0f);
            HitBox(model.transform, "Dummy_Fist", new Vector3(0f, 1f, 1f), 1f);
            HitBox(model.transform, "Dummy_Self", new Vector3(0f, 1f, 0f), 0.5f);
            return go;
        }

        static void Skeleton(Transform model)
        {
            var bip = Node("Bip001", model).transform;
            foreach (var b in Bones) Node(b, bip);
        }

        /// <summary>A comrade's brain and legs: its behaviour tree, a navigation agent, a run on the AI's Run command (as a
        /// monster's), and the point its HP gauge hangs from.</summary>
        static void Comrade(GameObject go, RuntimeAnimatorController c)
        {
            go.AddComponent<BM_BehaviorTree>().RootTask = Tree(new BM_Patrol { isPlayer = true });
            go.AddComponent<UnityEngine.NavMeshAgent>();
            OnCommand(c, "Idle", "Run", Command.Run);
            Node("HPGauge_Dummy", go.transform.GetChild(0)).transform.localPosition = new Vector3(0f, 2.2f, 0f);
        }

        /// <summary>A cut scene's actor: a body with its Animator and bones, dressed in the player's gear by the game (SetPlayerToActor).</summary>
        public static GameObject Actor(Transform parent)
        {
            var go = Node("Player", parent);
            go.AddComponent<Animator>();
            Skeleton(go.transform);
            return go;
        }

        static Status.AbnormalStatus[] Abnormals() => Array.ConvertAll(new[] { AbnormalType.Stun, AbnormalType.Weak, AbnormalType.Poison, AbnormalType.Explosion },
            a => new Status.AbnormalStatus { Type = a });

        /// <summary>The dissolve that ends a death: a renderer to dissolve and the shader it swaps in.</summary>
        static void Decay(GameObject go, float delay)
        {
            var decay = go.AddComponent<Decay>();
            decay.dissolveShader = Shader.Find("Dissolve");
            decay.dissolveDelay = delay;
            Node("Body", go.transform.GetChild(0)).AddComponent<MeshRenderer>();
        }

        /// <summary>A dummy an action clones: its trigger volume hits while the action acts (Projectile turns it on).</summary>
        internal static void HitBox(Transform parent, string name, Vector3 at, float radius)
        {
            var p = Add<Projectile>(name, parent);
            p.transform.localPosition = at;
            p.gameObject.AddComponent<SphereCollider>().radius = radius;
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

        // ---------------- the monster ----------------
        /// <summary>Monster/Ghoul (the Resource of the shipped monster row) and the monsters built like it with another
        /// controller T: the monster's body with its claw, its brain looking around until it finds a target.</summary>
        internal static GameObject Monster<T>(string name) where T : MonsterController
        {
            var c = Controller("GhoulAnimation", new[] { "Idle", "Run", "Look", "Attack1", "Hit.Hit1", "Hit.Hit2", "Hit.Hit3", "Hit.Explode", "Stun", "WakeUp",
                "Die", "Encounter", "Wait", "Back_Hold", "Back_Release", "Back_Hit" });
            c.states.Find(s => s.name == "Attack1").length = 1.2f;
            foreach (var from in new[] { "Idle", "Run" }) OnCommand(c, from, "Attack1", Command.Attack1);
            OnCommand(c, "Idle", "Run", Command.Run);
            c.AddTransition("Run", "Idle", "Command", Mode.NotEqual, (int)Command.Run);
            var monster = MonsterBody<T>(name, c, Tree(new BM_PlayState { ani_state = "Look", ExitWhenEnemyFound = true }), 2f, 0.5f);
            monster.speedRun = 4f;
            monster.speedWalk = 2f;
            monster.mecanimEventData.AddEvent(c, 0, "Base Layer.Attack1", new MecanimEvent("StartBodyAction", 0.4f, "Claw"));
            monster.mecanimEventData.AddEvent(c, 0, "Base Layer.Attack1", new MecanimEvent("EndBodyAction", 0.55f, "Claw"));
            HitBox(monster.transform.GetChild(0), "Dummy_Claw", new Vector3(0f, 1f, 1.2f), 1f);
            return monster.gameObject;
        }

        /// <summary>A monster's body: tagged Monster, its controller T (HP, status, character controller), a navigation agent,
        /// the behaviour tree, a decay, and its model as child 0 (Animator with the controller's states and transitions,
        /// MonsterAnimation, the Mecanim event emitter), the centre and the HP gauge point for its height.</summary>
        internal static T MonsterBody<T>(string name, RuntimeAnimatorController c, Task brain, float height, float decay) where T : MonsterController
        {
            var go = new GameObject(name) { tag = "Monster" };
            var model = Node("Model", go.transform);
            var animator = model.AddComponent<Animator>();
            animator.runtimeAnimatorController = c;
            var tree = go.AddComponent<BM_BehaviorTree>();
            tree.RootTask = brain;
            go.AddComponent<UnityEngine.NavMeshAgent>();
            var monster = go.AddComponent<T>();
            go.GetComponent<Status>().abnormalStatus = Abnormals();
            Decay(go, decay);
            var anim = model.AddComponent<MonsterAnimation>();
            anim.animator = animator;
            anim.particlePrefabs = new Transform[0];
            anim.elementParticlePrefabs = new string[0];
            var emitter = model.AddComponent<MecanimEventEmitter>();
            emitter.animator = animator;
            emitter.animatorController = c;
            monster.mecanimEventData = go.AddComponent<MecanimEventData>();
            Add<Dummy>("Center", model.transform).transform.localPosition = new Vector3(0f, height * 0.5f, 0f);
            Node("HPGauge_Dummy", model.transform).transform.localPosition = new Vector3(0f, height + 0.2f, 0f);
            return monster;
        }

        /// <summary>A brain built from the project's BM tasks: find a target (the monster looks around, a state of its own,
        /// searching by hostility and distance; a comrade heads for the camps, the Mothers, taking an enemy it finds on the
        /// way), when it is far run round to its back, when it is near side-step to face it, attack and pause; the tree
        /// restarts when done.</summary>
        static Task Tree(Task search)
        {
            var root = new BM_Sequence();
            root.AddChild(search);
            var far = new BM_If { Needs = NeedsNumeric.TARGET_DISTANCE, Compare = NeedsCompare.BIGGER, value = 2.5f };
            far.AddChild(new BM_TakeBack());
            var near = new BM_If { Needs = NeedsNumeric.TARGET_DISTANCE, Compare = NeedsCompare.LESS_OR_EQUAL, value = 2.5f };
            var attack = new BM_Sequence();
            attack.AddChild(new BM_MoveTo { weavingWidth = 0.5f }); // a side step that turns it to face the target
            attack.AddChild(new BM_SetCommand { command = Command.Attack1 });
            attack.AddChild(new BM_Wait { waitTimeMS = 1500 });
            near.AddChild(attack);
            root.AddChild(far);
            root.AddChild(near);
            return root;
        }

        // ---------------- entities ----------------
        static GameObject DropItemPrefab()
        {
            var d = new GameObject("DropItem").AddComponent<DropItem>();
            d.idle_particle = Add<ParticleSystem>("Idle", d.transform);
            d.pick_particle = Add<ParticleSystem>("Pick", d.transform);
            return d.gameObject;
        }

        /// <summary>AffectEffect/HPRecover: the potion's orbs (child 0 is the orb the group copies), each healing a share when picked.</summary>
        static GameObject HealingOrbs()
        {
            var go = new GameObject("HPRecover");
            go.AddComponent<HPOrbs>();
            Add<Orb>("Orb", go.transform);
            return go;
        }

        static GameObject Toss(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<PlayTossInfo>().m_labelTossInfo = go.AddComponent<UILabel>();
            return go;
        }
    }
}
