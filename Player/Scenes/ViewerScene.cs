// The start: the "CharacterViewer" test scene: a CharacterSpawner (its data prefab, the monsters the Player registers
// and the comrade of each weapon type as its heroes), a MonsterDummySpawner and a PreviewDummySpawner, spawned at the
// start, whose Prev/Next buttons step their dummy through its states. Reached with `--scene CharacterViewer`; nothing
// in the game loads it.
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using Ire;
using UnityEngine;
using static IrePlayer.SceneKit;

namespace IrePlayer
{
    public static class ViewerScene
    {
        const string Bundles = "AssetBundle/Android/";

        /// <summary>The viewer at the origin; the monster dummy (the boss, row 2001: six states with events) to
        /// its right, the preview dummy (the default gear, CharacterSpawner's too) to its left.</summary>
        public static void Build()
        {
            var monsters = new[] { "Ghoul", "Drum", "Guardian" }.Select(m => Resources.Load<GameObject>("Monster/" + m)).ToArray();
            var boss = Resources.Load<GameObject>("Monster/Giant");
            GameObject Comrade(string type) => Resources.Load<GameObject>("Player/" + type + "/Comrade");

            var dummy = Node("MonsterDummySpawner");
            dummy.transform.position = new Vector3(4f, 0f, 0f);
            var monster = dummy.AddComponent<MonsterDummySpawner>();
            monster.monster_index = 2001;
            var preview = Node("PreviewDummySpawner");
            preview.transform.position = new Vector3(-4f, 0f, 0f);
            var hero = preview.AddComponent<PreviewDummySpawner>();
            Steps(monster, "m_btMonster");
            Steps(hero, "m_btPreview");

            // the scene's start (after the dummy spawners' own, before the viewer's): spawn both dummies, then point the Mecanim
            // event manager at the data of every character the scene shows (a dummy's Spawn points it at that dummy's alone)
            var events = monsters.Append(boss).Concat(new[] { "Gauntlet", "Blade", "Lance", "Dual" }.Select(Comrade))
                .Select(go => go.GetComponent<MoveController>().mecanimEventData).ToArray();
            var fsm = Node("Setup").AddComponent<PlayMakerFSM>();
            fsm.AddState("Spawn", new Call { call = () => monster.Spawn() }, new Call { call = () => hero.Spawn() },
                new Call { call = () => MecanimEventManager.SetEventDataSource(events) });

            var go = Node("CharacterSpawner", null, false);
            go.AddComponent<MeshRenderer>(); // the marker mesh, hidden at start
            var viewer = go.AddComponent<CharacterSpawner>();
            viewer.systemDataPrefabAll = Prefab("Prefabs/SystemDataPrefabAll", DataPrefab);
            viewer.normalMonsters = monsters;
            viewer.bossMonsters = new[] { boss };
            // the viewer keeps a hero only if it is a ComradeController (a MonsterController it can spawn): a comrade prefab
            viewer.gauntletPlayer = Comrade("Gauntlet");
            viewer.bladePlayer = Comrade("Blade");
            viewer.lancePlayer = Comrade("Lance");
            viewer.dualPlayer = Comrade("Dual");
            go.SetActive(true);
        }

        /// <summary>Prev and Next buttons under a dummy spawner's name: PrevAni and NextAni.</summary>
        static void Steps(MonoBehaviour spawner, string name)
        {
            var panel = Node(name).transform;
            foreach (var step in new[] { "Prev", "Next" })
                Button(panel, name + step, step).m_button.onClick.Add(new EventDelegate(spawner, step + "Ani"));
        }

        /// <summary>The data prefab: ComSDataPrefabList over the shipped data assets (the localize of English).</summary>
        static GameObject DataPrefab()
        {
            var l = new GameObject("SystemDataPrefabAll").AddComponent<ComSDataPrefabList>();
            const string D = "defaultdata.telrenix/", G = "gamedata.telrenix/";
            l.player = Asset<SystemData_Player>(D + "SystemData_Player");
            l.playerSkill = Asset<SystemData_Skill>(D + "SystemData_PlayerSkill");
            l.monster = Asset<SystemData_Monster>(D + "SystemData_Monster");
            l.item = Asset<SystemData_Item>(D + "SystemData_Item");
            l.popup = Asset<SystemData_Popup>(D + "SystemData_Popup");
            l.quest = Asset<SystemData_Quest>(D + "SystemData_Quest");
            l.boxdrop = Asset<SystemData_BoxDrop>(D + "SystemData_BoxDrop");
            l.playerAction = Asset<SystemData_PlayerAction>(G + "SystemData_PlayerAction");
            l.playerAffect = Asset<SystemData_PlayerAffect>(G + "SystemData_PlayerAffect");
            l.npc = Asset<SystemData_NPC>(G + "SystemData_NPC");
            l.monsterAction = Asset<SystemData_MonsterAction>(G + "SystemData_MonsterAction");
            l.monsterAffect = Asset<SystemData_MonsterAffect>(G + "SystemData_MonsterAffect");
            l.comboattack = Asset<SystemData_ComboAttack>(G + "SystemData_ComboAttack");
            l.localize = Asset<SystemData_Localize>("localize.en/SystemData_Localize_EN");
            return l.gameObject;
        }

        static T Asset<T>(string path) where T : ScriptableObject
        {
            var a = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, Bundles + path + ".json")), a);
            return a;
        }

        /// <summary>PlayMaker's call-method action.</summary>
        sealed class Call : FsmStateAction
        {
            public System.Action call;
            public override void OnEnter() { call(); Finish(); }
        }
    }
}
