// The start: the boss of Quest_2_1, which QuestScene.Build adds to that scene: the giant's lair east of the start, a key
// Mother whose trigger brings the giant asleep through its BossSpawner and whose attack distance (or a blow) wakes it;
// the road's Mother is an ordinary camp here. A hit log prints each hit an action lands.
using System;
using System.Collections.Generic;
using Ire;
using UnityEngine;
using static IrePlayer.SceneKit;

namespace IrePlayer
{
    public static class BossStage
    {
        /// <summary>The lair: the player walking east from the start comes on the giant's back.</summary>
        static readonly Vector3 Lair = new Vector3(24f, 0f, 0f);

        public static void Build()
        {
            GameObject.Find("Mother_Key").GetComponent<Mother>().is_key = false; // the quest ends on the giant
            var lair = QuestScene.Mother(UnityEngine.Object.FindObjectOfType<MotherGroup>().transform, "Mother_Boss", Lair, true);
            lair.GetComponent<SphereCollider>().radius = 10f;
            lair.attack_distance = 0.5f;
            var spawner = Node("BossSpawner", lair.transform).AddComponent<BossSpawner>();
            spawner.transform.rotation = Quaternion.LookRotation(Vector3.right); // asleep, its back to the start
            spawner.monster_index = new[] { 2001, 2001, 2001, 2001 };
            spawner.patrolPoints = new GameObject[0];
            lair.InDetectedDistance = new[] { QuestScene.Bind(spawner, "OnWait") };
            lair.InAttackDistance = new[] { QuestScene.Bind(spawner, "OnAttack") };
            Node("HitLog").AddComponent<HitLog>();
        }

        /// <summary>The run's record of the actions' hits: a line for each damage the player or a monster takes and lives
        /// through ("hit: TYPE AFFECT ATTACKER -> TARGET"), from the damage events the HUD's gauges take too.</summary>
        sealed class HitLog : MonoBehaviour
        {
            readonly Dictionary<MonsterController, Action<Affect_Damage, Ability>> m_hooks = new Dictionary<MonsterController, Action<Affect_Damage, Ability>>();
            PlayerController m_player;

            void LateUpdate() // after the HUD's Update, which may hook its gauge anew
            {
                var gm = Util.GetGameManager();
                if (gm == null || gm.LocalPlayer == null) return;
                if (m_player == null) { m_player = gm.LocalPlayer; m_player.OnEventDamage += (a, _) => Print(a, m_player); }
                foreach (var m in gm.Enemies)
                {
                    if (m.OnEventDamageGauge == null) continue; // the HUD's gauge hooks it first
                    if (!m_hooks.TryGetValue(m, out var hook)) m_hooks[m] = hook = (a, _) => Print(a, m);
                    if (Array.IndexOf(m.OnEventDamageGauge.GetInvocationList(), hook) < 0) m.OnEventDamageGauge += hook;
                }
            }

            static void Print(Affect_Damage a, MoveController to) => UnityEngine.Debug.Log("hit: " + a.GetActionType() + " " + a.Name + " " + a.Creator.name + " -> " + to.name
                + (a.IsEvaded() ? " (evaded)" : ", -" + Mathf.Floor(a.GetPhysicalDamage()) + ", HP " + Mathf.Ceil(to.HP.health) + "/" + to.HP.maxHealth));
        }
    }
}
