// The start: the prefabs the code loads by path (Resources.Register): the player and the comrade of each weapon type
// whose animation class src has, with their model (animator controller: states, transitions and Mecanim events, built
// alike from the type's data in WeaponPrefabs), dummies and weapon parts, the equipment parts, the quest's monster and
// the comrade with their behaviour trees, the drop item, the potion's healing orbs, the leave marker and the HUD's notices.
using System;
using System.Collections.Generic;
using System.Globalization;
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
            foreach (var kind in WeaponPrefabs.Kinds) // the other weapon types
                if (kind.Type != ItemType.Gauntlet) Register(kind);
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

        /// <summary>A weapon type's player and comrade (where src has its class) and its weapon part.</summary>
        static void Register(WeaponKind k)
        {
            string dir = "Player/" + k.Type + "/";
            if (k.Player != null) Resources.Register(dir + "Player", () => Fighter(k, typeof(PlayerController), k.Player, "Player", null));
            if (k.Comrade != null) Resources.Register(dir + "Comrade", () => Fighter(k, typeof(ComradeController), k.Comrade, "Comrade", Comrade));
            Resources.Register("Player/Parts/" + k.Type + "/" + k.Type + "_Default", () => Weapon(k.Type + "_Default", k.Hands));
        }

        // ---------------- the player ----------------
        /// <summary>Looping states; every other state plays once and goes back to Idle (Die and the fatal holds stay).</summary>
        static readonly string[] Loops = { "Idle", "Run", "GuardIdle", "GuardRun", "Falling", "Stun", "Wait", "Fatal_Hold1", "Fatal_Hold2", "Back_Hold" };
        static readonly string[] Stays = { "Die", "Mission_Success", "Mission_Fail" };
        /// <summary>States of 1.5 s: the charges (their three levels) and the parry.</summary>
        static readonly string[] Long = { "Charge", "Guard_Charge", "Parry" };

        /// <summary>The states CharacterAnimation, PlayerAnimation and ComradeAnimation name (Idle first: the default state); each
        /// weapon type adds its guard, steps, attacks and states of its own.</summary>
        static readonly string[] SharedStates =
        {
            "Idle", "Run", "Summon", "Wait", "Encounter", "Gesture", "Pray", "UsePortion", "Revive", "Falling", "Stun", "Die", "WakeUp",
            "Hit.Hit1", "Hit.Hit2", "Hit.Hit3", "Hit.Explode", "Back_Attack", "Back_Hold", "Back_Release", "Back_Hit", "Parry_Attack",
            "Mission_Success", "Mission_Fail", "Charge", "Skill1", "Skill2", "Skill3", "Part_Attack",
            "StartFatal1", "StartFatal2", "Fatal1", "Fatal2", "Fatal_Hold1", "Fatal_Hit1", "Fatal_Hold2", "Fatal_Hit2", "Fatal_Attack1", "Fatal_Attack2",
            "Defense.Defense0", "Defense.Defense1", "Defense.Defense2", "Defense.Defense3", "Defense.Defense4", "Attack.Evade_Attack",
        };

        static string[] States(WeaponKind k)
        {
            var states = new List<string>(SharedStates) { k.Guard };
            if (k.Guard == "GuardIdle") states.Add("GuardRun");
            foreach (var step in k.Steps) states.Add(step[0]);
            foreach (var a in k.Attacks) states.Add("Attack." + a);
            states.AddRange(k.Own);
            return states.ToArray();
        }

        internal static RuntimeAnimatorController Controller(string name, string[] states)
        {
            var c = new RuntimeAnimatorController { name = name };
            foreach (var s in states)
            {
                bool loop = Array.IndexOf(Loops, s) >= 0, stay = Array.IndexOf(Stays, s) >= 0;
                c.AddState(s, s == "Encounter" ? 2f : Array.IndexOf(Long, s) >= 0 ? 1.5f : 1f, loop, loop || stay ? null : "Idle").nextTransition = 0.1f;
            }
            c.AddTransition("Stun", "Idle", "Stun", Mode.IfNot, 0f, 0.1f);
            return c;
        }

        internal static AnimatorControllerTransition OnCommand(RuntimeAnimatorController c, string from, string to, Command cmd, float exitTime = -1f)
            => c.AddTransition(from, to, "Command", Mode.Equals, (int)cmd, exitTime);

        /// <summary>A condition of the weapon data: "Param" (true), "!Param" (false), "Param&lt;N" or "Param&gt;N".</summary>
        static (Mode, float, string) Condition(string s)
        {
            var p = s.TrimStart('!').Split('<', '>');
            var mode = s.Contains('<') ? Mode.Less : s.Contains('>') ? Mode.Greater : s[0] == '!' ? Mode.IfNot : Mode.If;
            return (mode, p.Length > 1 ? float.Parse(p[1], CultureInfo.InvariantCulture) : 0f, p[0]);
        }

        static void When(AnimatorControllerTransition t, string condition)
        {
            if (condition == null) return;
            var (mode, threshold, parameter) = Condition(condition);
            t.AddCondition(mode, threshold, parameter);
        }

        /// <summary>The transitions the animation classes rely on: commands out of the neutral states (the chains' openers,
        /// the guard, the steps), guard held while its command stands, run and guard-run by speed, the attack chains, the
        /// attack after an evade, and the type's links.</summary>
        static void Transitions(RuntimeAnimatorController c, WeaponKind k)
        {
            string At(string[] row, int i) => row.Length > i ? row[i] : null;
            foreach (var from in new[] { "Idle", "Run" })
            {
                foreach (var ch in Array.FindAll(k.Chains, ch => ch[0] == "Idle"))
                {
                    When(OnCommand(c, from, "Attack." + ch[1], Command.Attack1), At(ch, 3));
                    When(OnCommand(c, from, "Attack." + ch[2], Command.Attack2), At(ch, 3));
                }
                OnCommand(c, from, k.Guard, Command.Guard);
                foreach (var step in k.Steps) When(OnCommand(c, from, step[0], (Command)Enum.Parse(typeof(Command), step[1])), At(step, 3));
            }
            c.AddTransition("Idle", "Run", "Speed", Mode.Greater, 1f);
            c.AddTransition("Run", "Idle", "Speed", Mode.Less, 1f);
            if (k.Guard == "GuardIdle")
            {
                c.AddTransition("GuardIdle", "GuardRun", "Speed", Mode.Greater, 1f);
                c.AddTransition("GuardRun", "GuardIdle", "Speed", Mode.Less, 1f);
                foreach (var g in new[] { "GuardIdle", "GuardRun" }) c.AddTransition(g, "Idle", "Command", Mode.NotEqual, (int)Command.Guard);
            }
            foreach (var ch in Array.FindAll(k.Chains, ch => ch[0] != "Idle"))
            {
                if (ch[1] != null) OnCommand(c, "Attack." + ch[0], "Attack." + ch[1], Command.Attack1, 0.5f);
                if (ch[2] != null) OnCommand(c, "Attack." + ch[0], "Attack." + ch[2], Command.Attack2, 0.5f);
            }
            foreach (var step in k.Steps)
                foreach (var cmd in new[] { Command.Attack1, Command.Attack2 }) OnCommand(c, step[0], "Attack.Evade_Attack", cmd, 0.5f);
            foreach (var link in k.Links)
            {
                var (mode, threshold, parameter) = Condition(link[2]);
                c.AddTransition(link[0], link[1], parameter, mode, threshold, 0.9f);
            }
        }

        /// <summary>The Mecanim event data of a weapon type (which receiver fires at which time of which state): each attack,
        /// skill and counter opens its hit box (the action of its name) over the type's hit window and an attack spends
        /// stamina, an evade steps, is invincible and spends stamina, a charge counts its levels, the parry takes its
        /// stance, the potion heals, a back attack and a part attack strike and end.</summary>
        static void Events(MecanimEventData data, UnityEngine.Object controller, WeaponKind k, string[] states)
        {
            void Ev(string state, float t, string fn, object p = null) => data.AddEvent(controller, 0, "Base Layer." + state, new MecanimEvent(fn, t, p));
            foreach (var s in states)
            {
                string action = s.Substring(s.IndexOf('.') + 1);
                if (s.StartsWith("Attack.") || action.Contains("Skill") || s == "Parry_Attack")
                {
                    Ev(s, k.HitFrom, "StartBodyAction", action);
                    Ev(s, k.HitTo, "EndBodyAction", action);
                    if (s.StartsWith("Attack.")) Ev(s, 0.1f, "ResumeStamina", 10);
                }
                if (s == "Charge" || s == "Guard_Charge")
                    for (int i = 1; i <= 3; i++) Ev(s, 0.25f * i, "SetChargeCount", i);
                if (s == "Parry") Ev(s, 0.05f, "PlayAction", "Parry");
            }
            foreach (var step in k.Steps)
            {
                Ev(step[0], 0.05f, "Move", step[2]);
                Ev(step[0], 0.05f, "PlayAction", "Evade");
                Ev(step[0], 0.05f, "ResumeStamina", 20);
                Ev(step[0], 0.5f, "Move", "0,0,0");
            }
            Ev("Back_Attack", 0.5f, "PlayAction", "Back_Blow"); // the blow from behind, then the hold ends
            Ev("Back_Attack", 0.9f, "EndBack_Attack");
            Ev("Part_Attack", 0.3f, "PlayAction", "Part_Break"); // two blows on a held part, then it breaks
            Ev("Part_Attack", 0.6f, "PlayAction", "Part_Break");
            Ev("Part_Attack", 0.9f, "EndPart_Attack");
            Ev("UsePortion", 0.5f, "RecoverHP");
        }

        static GameObject Fighter<TCtrl, TAnim>(string name, Action<GameObject, RuntimeAnimatorController> brain) where TCtrl : MoveController where TAnim : CharacterAnimation
            => Fighter(WeaponPrefabs.Of(typeof(TAnim)), typeof(TCtrl), typeof(TAnim), name, brain);

        /// <summary>Player/&lt;Type&gt;/Player or Comrade: the controller (HP, status, stamina, decay; the player's rage) with its model
        /// as child 0 (the Animator, the weapon's animation class and the Mecanim event emitter, the bones and the dummies the
        /// actions start from). A comrade gets its brain first (the AI controller finds it when it wakes).</summary>
        static GameObject Fighter(WeaponKind kind, Type ctrl, Type animation, string name, Action<GameObject, RuntimeAnimatorController> brain)
        {
            var go = new GameObject(name);
            var model = Node("Model", go.transform);
            var animator = model.AddComponent<Animator>();
            var states = States(kind);
            var controller = Controller(animation.Name, states);
            Transitions(controller, kind);
            animator.runtimeAnimatorController = controller;
            brain?.Invoke(go, controller);
            var fighter = (MoveController)go.AddComponent(ctrl); // brings Status, HP, Stamina, the CharacterController (the player's Rage)
            Animate(fighter, animator, animation, 1f);
            Events(fighter.mecanimEventData, controller, kind, states);
            Skeleton(model.transform);
            Add<Dummy>("Center", model.transform).transform.localPosition = new Vector3(0f, 1f, 0f);
            HitBox(model.transform, kind.Hitbox, new Vector3(0f, 1f, kind.Reach), 1f);
            HitBox(model.transform, "Dummy_Self", new Vector3(0f, 1f, 0f), 0.5f);
            return go;
        }

        /// <summary>A body's animated model: the abnormal statuses and the decay on the body, the animation class and the
        /// Mecanim event emitter over the Animator's controller on the model, the body's Mecanim event data.</summary>
        static void Animate(MoveController body, Animator animator, Type animation, float decay)
        {
            var go = body.gameObject;
            go.GetComponent<Status>().abnormalStatus = Abnormals();
            Decay(go, decay);
            var anim = (CharacterAnimation)animator.gameObject.AddComponent(animation);
            anim.animator = animator;
            anim.particlePrefabs = new Transform[0];
            anim.elementParticlePrefabs = new string[0];
            var emitter = animator.gameObject.AddComponent<MecanimEventEmitter>();
            emitter.animator = animator;
            emitter.animatorController = animator.runtimeAnimatorController;
            body.mecanimEventData = go.AddComponent<MecanimEventData>();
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

        /// <summary>Player/Parts/&lt;Type&gt;/&lt;Prefab&gt; of a weapon: one mount per hand bone that holds it (both by default),
        /// each holding the weapon model.</summary>
        static GameObject Weapon(string name, string[] hands = null)
        {
            var go = new GameObject(name);
            foreach (var hand in hands ?? new[] { "R", "L" })
                Node("Weapon_" + hand, Node("Bip001 " + hand + " Hand", go.transform).transform).AddComponent<MeshRenderer>();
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
            Animate(monster, animator, typeof(MonsterAnimation), decay);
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
