// The start: the boss's prefab (Resources.Register), Monster/Giant of monster row 2001: the monster body with a
// BossController, its animator states, transitions and Mecanim events, its breakable head and tail, the dummies its
// actions start from, and its behaviour tree.
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Ire;
using UnityEngine;
using static IrePlayer.SceneKit;

namespace IrePlayer
{
    public static class BossPrefabs
    {
        public static void Register() => Resources.Register("Monster/Giant", Giant);

        /// <summary>The giant: asleep in Wait, a stomp on Attack1 and a spit on Attack2, a roar, a tail sweep, a throw and an orb
        /// played by its brain, dazed in Groggy. Each attack state fires its action (Body, Shot, Gesture, Enclose, Throw then
        /// Floor where it lands, Homming) from its dummy.</summary>
        static GameObject Giant()
        {
            var c = Prefabs.Controller("GiantAnimation", new[] { "Idle", "Run", "Wait", "Roar", "Attack1", "Sweep", "Attack2", "Throw", "Orb", "Groggy",
                "Hit.Hit1", "Hit.Hit2", "Hit.Hit3", "Hit.Explode", "Stun", "WakeUp", "Die", "Encounter", "Back_Hold", "Back_Release", "Back_Hit" });
            foreach (var s in c.states)
                if (s.name == "Roar" || s.name == "Attack1" || s.name == "Sweep" || s.name == "Throw") s.length = 1.5f;
                else if (s.name == "Groggy") { s.loop = true; s.next = null; }
            foreach (var from in new[] { "Idle", "Run" })
            {
                Prefabs.OnCommand(c, from, "Attack1", Command.Attack1);
                Prefabs.OnCommand(c, from, "Attack2", Command.Attack2);
            }
            Prefabs.OnCommand(c, "Idle", "Run", Command.Run);
            c.AddTransition("Run", "Idle", "Command", AnimatorConditionMode.NotEqual, (int)Command.Run);

            var giant = Prefabs.MonsterBody<BossController>("Giant", c, Brain(), 4f, 1f);
            giant.speedRun = 3f;
            giant.speedWalk = 1.5f;
            var body = giant.GetComponent<CharacterController>();
            body.radius = 1.2f;
            body.height = 4f;
            void Ev(string state, float t, string fn, string action) => giant.mecanimEventData.AddEvent(c, 0, "Base Layer." + state, new MecanimEvent(fn, t, action));
            Ev("Attack1", 0.45f, "StartBodyAction", "Stomp");
            Ev("Attack1", 0.6f, "EndBodyAction", "Stomp");
            Ev("Sweep", 0.3f, "PlayAction", "Sweep"); // its tail round it twice
            Ev("Attack2", 0.5f, "PlayAction", "Spit");
            Ev("Throw", 0.5f, "PlayAction", "Boulder"); // lands as the Quake
            Ev("Orb", 0.5f, "PlayAction", "Orb");
            Ev("Roar", 0.3f, "PlayAction", "Roar");

            var model = giant.transform.GetChild(0);
            foreach (var (name, part, at) in new[] { ("Part_Head", BodyParts.Head, new Vector3(0f, 3.8f, 0.8f)), ("Part_Tail", BodyParts.Tail, new Vector3(0f, 1.5f, -2.5f)) })
            {
                var p = Add<BreakablePart>(name, model);
                p.part = part;
                p.transform.localPosition = at;
            }
            Prefabs.HitBox(model, "Dummy_Foot", new Vector3(0f, 0.5f, 2f), 1.5f);
            Prefabs.HitBox(model, "Dummy_Sweep", new Vector3(0f, 1f, -1f), 3f);
            Prefabs.HitBox(model, "Dummy_Mouth", new Vector3(0f, 3.5f, 1.5f), 0.4f);
            Prefabs.HitBox(model, "Dummy_Hand", new Vector3(1f, 3.5f, 0.5f), 0.6f);
            Prefabs.HitBox(model, "Dummy_Orb", new Vector3(0f, 2.5f, 1.5f), 0.5f);
            Prefabs.HitBox(model, "Dummy_Roar", new Vector3(0f, 1f, 0f), 4f);
            Prefabs.HitBox(model, "Dummy_Quake", Vector3.zero, 2.5f);
            return giant.gameObject;
        }

        /// <summary>The giant's brain, of the project's BM tasks: it roars, turning to its target; near, the melee tree it
        /// references steps to face the target, stomps or sweeps its tail (at random) and pauses; far, it picks at random (not
        /// the same twice running) a spit, a thrown boulder or a homing orb; then half the times it backs away (weaving) for a
        /// second.</summary>
        static Task Brain()
        {
            var stomp = new BM_Sequence();
            stomp.AddChild(new BM_MoveTo { weavingWidth = 0.5f });
            var blow = new BM_RandomSelector();
            blow.AddChild(new BM_SetCommand { command = Command.Attack1 });
            blow.AddChild(new BM_PlayAni { ani_state = "Sweep" });
            stomp.AddChild(blow);
            stomp.AddChild(new BM_Wait { waitTimeMS = 1200 });
            var melee = ScriptableObject.CreateInstance<ExternalBehavior>();
            melee.RootTask = stomp;

            var ranged = new BM_RandomSelector();
            ranged.AddChild(new BM_SetCommand { command = Command.Attack2 });
            ranged.AddChild(new BM_PlayAni { ani_state = "Throw" });
            ranged.AddChild(new BM_PlayAni { ani_state = "Orb" });

            var near = new BM_If1 { Needs = NeedsNumeric.TARGET_DISTANCE, Compare = NeedsCompare.LESS_OR_EQUAL, value = 4f };
            near.AddChild(new BehaviorTreeReference { externalBehaviors = new[] { melee } });
            near.AddChild(ranged);

            var backOff = new BM_Parallel();
            backOff.AddChild(new BM_Weaving { maxTimeMS = 2000, loopCount = 1, weavingWidth = 3f, remainMinTargetDistance = 0f });
            backOff.AddChild(new BM_Wait { waitTimeMS = 1000 });
            var sometimes = new BM_Random { value = 0.5f };
            sometimes.AddChild(backOff);

            var root = new BM_Sequence();
            root.AddChild(new BM_PlayState { ani_state = "Roar", isGazeTarget = true, gazeSpeed = 180f });
            root.AddChild(near);
            root.AddChild(sometimes);
            return root;
        }
    }
}
