// The start: a quest scene (the scene SDataQuest.Scene names): GameMgr with its PlayerSpawner, the ground, the main
// camera with CameraMan, one key Mother in its MotherGroup with its monster spawner, a checkpoint, a tip trigger, a
// battle-music trigger, companion points beside the road (a comrade of each weapon type) and, behind the start, the
// gate's cut scene and its trigger.
using Ire;
using UnityEngine;
using WellFired;
using static IrePlayer.SceneKit;

namespace IrePlayer
{
    public static class QuestScene
    {
        // along the road (the player starts at the origin, facing +z): a tip, the checkpoint, the battle music, the key Mother
        static readonly Vector3 Tip = new Vector3(0f, 0f, 4f), CheckPoint = new Vector3(0f, 0f, 10f), Music = new Vector3(0f, 0f, 20f),
            KeyMother = new Vector3(0f, 0f, 30f), Companion = new Vector3(-5f, 0f, 6f), Gate = new Vector3(0f, 0f, -6f);

        public static void Build()
        {
            var ground = Node("Ground");
            ground.layer = LayerMask.NameToLayer("ground");
            ground.tag = "Navigation";
            var box = ground.AddComponent<BoxCollider>();
            box.size = new Vector3(200f, 1f, 200f);
            box.center = new Vector3(0f, -0.5f, 0f);

            var cam = Node("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraMan>();

            var gm = Node("GameMgr");
            gm.tag = "GameManager";
            var mgr = gm.AddComponent<GameMgr>();
            mgr.questIndex = SystemDataMgr.Instance.QuestMgr.GetAllQuest().Find(q => q.Scene == gm.scene.name).Index;
            mgr.cutScenes = new[] { CutScene() };
            mgr.playerMaterial = new GameMgr.SkinMaterial();
            mgr.monsterMaterial = new GameMgr.SkinMaterial();
            mgr.playerSpawner = PlayerSpawner();

            var group = Node("MotherGroup").AddComponent<MotherGroup>();
            var key = Mother(group.transform, "Mother_Key", KeyMother, true);
            key.motherBGM = new BGM_Priority("BGM_Battle_01", 100);
            // the Mother's one monster: its spawner (a child of the Mother) spawns it when the player comes within attack distance
            var spawner = Node("MonsterSpawner", key.transform).AddComponent<MonsterSpawner>();
            spawner.transform.localPosition = new Vector3(0f, 0f, 3f);
            spawner.monster_index = new[] { 1001, 1001, 1001, 1001 };
            spawner.patrolPoints = new GameObject[0];
            key.InAttackDistance = new[] { Bind(spawner, "OnAttack") };
            if (gm.scene.name == "Quest_2_1") StageObjects.Build(mgr, group); // its stage objects, on a side road

            CheckPointAt(CheckPoint);
            var tip = Zone("TipTrigger", Tip, new Vector3(8f, 3f, 2f)).AddComponent<TipTrigger>();
            tip.localKey = "Tutorial_Text_010";
            var music = Zone("MusicTrigger", Music, new Vector3(8f, 3f, 4f)).AddComponent<Trigger>();
            music.InTrigger = new[] { Bind(key, "OnPlayBGM") };
            music.OutTrigger = new[] { Bind(key, "OnStopBGM") };
            NoEvents(music);

            CompanionPointAt(Companion, 5001);
            // three more beside the road, a comrade of another weapon type at each: blade, lance, dual
            CompanionPointAt(new Vector3(5f, 0f, 6f), 5002);
            CompanionPointAt(new Vector3(-5f, 0f, 14f), 5003);
            CompanionPointAt(new Vector3(5f, 0f, 14f), 5004);
            // walking back to the gate plays its cut scene (index 0), after which the player is put back at the road's start
            var gate = Zone("CutSceneTrigger", Gate, new Vector3(8f, 3f, 2f)).AddComponent<CutSceneTrigger>();
            gate.cutSceneIndex = 0;
            gate.warpTo = Node("GateWarp").transform;
            if (gm.scene.name == "Quest_2_1") BossStage.Build(); // act 2 ends on its boss
        }

        /// <summary>The gate's cut scene: a sequence of a few seconds whose actor "Player" the game dresses as the player.</summary>
        static USSequencer CutScene()
        {
            var seq = Node("CutScene_Gate").AddComponent<USSequencer>();
            seq.Duration = 4f;
            Prefabs.Actor(seq.transform);
            return seq;
        }

        /// <summary>A companion point: its picker's trigger offers the summon (its cost in memory shards) and shows the
        /// tombstone while the player is near; the spawner under the picker brings the NPC comrade <paramref name="npc"/>.</summary>
        static void CompanionPointAt(Vector3 pos, int npc)
        {
            var point = Node("CompanionPoint").AddComponent<PlayCompanionPoint>();
            point.transform.position = pos;
            point.m_cost = 60;
            var box = Node("Picker", point.transform).AddComponent<BoxCollider>();
            box.size = new Vector3(3f, 3f, 3f);
            var picker = box.gameObject.AddComponent<Picker>();
            picker.InTrigger = new[] { Bind(point, "OnEnablePick"), Bind(point, "OnIdle") };
            picker.OutTrigger = new[] { Bind(point, "OnDisablePick"), Bind(point, "OnHide") };
            NoEvents(picker);
            point.m_picker = picker;
            var spawner = Node("CompanionSpawner", picker.transform).AddComponent<QuestCompanionSpawner>();
            spawner.transform.localPosition = new Vector3(0f, 0f, 2f);
            spawner.companion = new[] { npc, npc, npc, npc };
            spawner.skinMaterial = new PlayerBaseSpawner.SkinMaterial();
            point.m_spawner = spawner;
            var tomb = Node("TombStone", spawner.transform);
            tomb.AddComponent<MeshRenderer>();
            tomb.AddComponent<HP>();
            tomb.AddComponent<PickerSpawnedController>();
        }

        static PlayerSpawner PlayerSpawner()
        {
            var s = Node("PlayerSpawner").AddComponent<PlayerSpawner>();
            s.start_animation = new string[0];
            s.skinMaterial = new PlayerBaseSpawner.SkinMaterial();
            // the gear used when the inventory has nothing equipped: the shipped default items
            s.weapon = 755000; s.head = 58000; s.upper = 63000; s.lower = 68000; s.gloves = 73000; s.boots = 78000; s.cape = 0;
            return s;
        }

        internal static Mother Mother(Transform parent, string name, Vector3 pos, bool isKey)
        {
            var go = Node(name, parent);
            go.transform.position = pos;
            var area = go.AddComponent<SphereCollider>();
            area.radius = 6f;
            area.isTrigger = true;
            var m = go.AddComponent<Mother>();
            m.is_key = isKey;
            m.ResetEvent = m.InAttackDistance = m.InDetectedDistance = m.OutDetectDistance = m.OnHelpFriend = m.OnDieFriend =
                m.Respawn = m.DestroySpawner = m.DestroyMother = new ComponentBinding[0];
            m.OnHelpNearFriend = new MonoBehaviour[0];
            m.respawn_count = 0;
            return m;
        }

        /// <summary>A checkpoint: its trigger shows the pick button and the reward box while the player is near.</summary>
        static PlayCheckPoint CheckPointAt(Vector3 pos)
        {
            var cp = Node("CheckPoint").AddComponent<PlayCheckPoint>();
            cp.transform.position = pos;
            var trigger = Node("Trigger", cp.transform).AddComponent<BoxCollider>();
            trigger.size = new Vector3(4f, 3f, 4f);
            var t = trigger.gameObject.AddComponent<Trigger>();
            t.eventDistance = 3f;
            t.InTrigger = new[] { Bind(cp, "OnEnablePick"), Bind(cp, "OnIdle") };
            t.OutTrigger = new[] { Bind(cp, "OnDisablePick"), Bind(cp, "OnHide") };
            NoEvents(t);
            cp.m_trigger = t;
            cp.m_itemSpawner = Node("ItemSpawner", t.transform).AddComponent<ItemSpawner>();
            cp.m_itemSpawner.dropItemTable = new[] { new DropData(), new DropData(), new DropData(), new DropData() };
            cp.m_itemSpawner.box = Node("TreasureBox", cp.transform, false);
            cp.m_spotPoint = Node("Spot", cp.transform).transform;
            cp.m_spotPoint.localPosition = new Vector3(0f, 0f, -1.5f);
            Zone("RespawnTrigger", pos, new Vector3(4f, 3f, 4f)).AddComponent<RespawnTrigger>(); // where the Checkpoint revive puts the player
            return cp;
        }

        /// <summary>A trigger volume with the editor renderer the zone scripts hide.</summary>
        internal static GameObject Zone(string name, Vector3 pos, Vector3 size)
        {
            var go = Node(name);
            go.transform.position = pos + Vector3.up * size.y * 0.5f;
            var c = go.AddComponent<BoxCollider>();
            c.size = size;
            c.isTrigger = true;
            go.AddComponent<MeshRenderer>();
            return go;
        }

        internal static ComponentBinding Bind(Component c, string method) => new ComponentBinding { component = c, method = method };

        static void NoEvents(Trigger t)
        {
            t.InTrigger = t.InTrigger ?? new ComponentBinding[0];
            t.OutTrigger = t.OutTrigger ?? new ComponentBinding[0];
            t.StayTrigger = t.EventInTrigger = t.EventOutTrigger = new ComponentBinding[0];
        }
    }
}
