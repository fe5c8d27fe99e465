// The start: the second quest's stage objects, on a side road east of the road (x 6..22, z 13..28): a tombstone on the way,
// the seal stone whose Mother opens the door behind it, the drum beside a waiting monster, the rival clone, the allies (an
// NPC with a buff and an actor), the camp of the unlimited spawner and the pit; and GameMgr's Explosive.
using Ire;
using UnityEngine;
using static IrePlayer.QuestScene;
using static IrePlayer.SceneKit;

namespace IrePlayer
{
    public static class StageObjects
    {
        static readonly Vector3 Tomb = new Vector3(6f, 0f, 13f), Seal = new Vector3(10f, 0f, 13f), Door = new Vector3(14f, 0f, 13f),
            Drum = new Vector3(18f, 0f, 13f), Allies = new Vector3(16f, 0f, 18f), Rival = new Vector3(16f, 0f, 22f),
            Wave = new Vector3(20f, 0f, 27f), Pit = new Vector3(22f, 0f, 20f);

        public static void Build(GameMgr mgr, MotherGroup group)
        {
            mgr.explosivePrefab = Resources.Load<Transform>(StageObjectPrefabs.Explosive);

            var tomb = Tombstone(Tomb);
            // the seal stone appears when the player comes near; once broken, its Mother's end opens the door, and its reset
            // (the revive screen's Checkpoint) makes the tombstone usable again
            var seal = Camp(group, "Mother_Seal", Seal);
            var stone = Node("SealStoneSpawner", seal.transform).AddComponent<SealStoneSpawner>();
            stone.transform.localPosition = new Vector3(2f, 0f, 0f);
            stone.prefab = Resources.Load<GameObject>(StageObjectPrefabs.SealStone);
            Set(stone, "index", 1101);
            seal.InAttackDistance = new[] { Bind(stone, "OnSpawn") };
            seal.DestroyMother = new[] { Bind(DoorAt(Door), "OnOpen") };
            seal.ResetEvent = new[] { Bind(tomb, "Useable") };
            // walls round the area behind the door (west, north of the door; south; east; north), so the door is its only way in
            foreach (var (at, size) in new[] { (new Vector3(14f, 0f, 23f), new Vector3(1f, 3f, 16f)), (new Vector3(20f, 0f, 11f), new Vector3(13f, 3f, 1f)),
                (new Vector3(26f, 0f, 21f), new Vector3(1f, 3f, 21f)), (new Vector3(20f, 0f, 31f), new Vector3(13f, 3f, 1f)) })
            {
                var wall = Node("Wall");
                wall.layer = LayerMask.NameToLayer("wall");
                wall.transform.position = at;
                wall.AddComponent<BoxCollider>().size = size;
            }

            // the drum and the monster waiting beside it
            var drum = Camp(group, "Mother_Drum", Drum);
            drum.InAttackDistance = new[] { Bind(Spawner(drum, new Vector3(-1f, 0f, 0f), 1102), "OnWait"), Bind(Spawner(drum, new Vector3(1.5f, 0f, 1f), 1001), "OnWait") };

            var allies = Camp(group, "Mother_Allies", Allies);
            var npc = Node("NPCSpawner", allies.transform).AddComponent<NPCSpawner>();
            npc.transform.localPosition = new Vector3(-2f, 0f, 0f);
            npc.npc = new[] { 5005, 5005, 5005, 5005 };
            npc.skinMaterial = new PlayerBaseSpawner.SkinMaterial();
            var actor = Node("ActorSpawner", allies.transform).AddComponent<ActorSpawner>();
            actor.transform.localPosition = new Vector3(2f, 0f, 0f);
            actor.actor_index = new[] { 1201, 1201, 1201, 1201 };
            allies.InAttackDistance = new[] { Bind(npc, "OnPicked"), Bind(actor, "OnPicked") };

            var rival = Camp(group, "Mother_Rival", Rival);
            var corrupt = Node("CorruptSpawner", rival.transform).AddComponent<CorruptSpawner>();
            corrupt.transform.localPosition = new Vector3(0f, 0f, 2f);
            corrupt.corrupt = new[] { 5101, 5101, 5101, 5101 };
            corrupt.patrolPoints = new GameObject[0];
            rival.InAttackDistance = new[] { Bind(corrupt, "OnAttack") };

            // a camp that sends a monster every 6 s for as long as it is active (its waves repeat: respawn_count -1)
            var wave = Camp(group, "Mother_Wave", Wave);
            wave.respawn_count = -1;
            wave.respawn_time = 6f;
            var unlimited = Node("UnlimitedMonsterSpawner", wave.transform).AddComponent<UnlimitedMonsterSpawner>();
            unlimited.transform.localPosition = new Vector3(1f, 0f, 1f);
            unlimited.monster_index = new[] { 1001, 1001, 1001, 1001 };
            wave.InAttackDistance = new[] { Bind(unlimited, "OnAttack") };

            Zone("Pit", Pit, new Vector3(3f, 2f, 3f)).AddComponent<DeathController>();
        }

        /// <summary>A camp's Mother (not a key): its trigger of radius 3, its attack within 3.</summary>
        static Mother Camp(MotherGroup group, string name, Vector3 pos)
        {
            var m = Mother(group.transform, name, pos, false);
            m.GetComponent<SphereCollider>().radius = 3f;
            m.attack_distance = 2f;
            return m;
        }

        static MonsterSpawner Spawner(Mother m, Vector3 at, int monster)
        {
            var s = Node("MonsterSpawner", m.transform).AddComponent<MonsterSpawner>();
            s.transform.localPosition = at;
            s.monster_index = new[] { monster, monster, monster, monster };
            s.patrolPoints = new GameObject[0];
            return s;
        }

        /// <summary>A closed door (a wall across the side road) with the particles it plays as it opens and closes.</summary>
        static DoorController DoorAt(Vector3 pos)
        {
            var door = Node("Door").AddComponent<DoorController>();
            door.transform.position = pos;
            door.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 3f, 4f);
            door.gameObject.AddComponent<MeshRenderer>();
            door.start_state = DoorController.State.Close;
            door.open_particle = Add<ParticleSystem>("OpenParticle", door.transform);
            door.close_particle = Add<ParticleSystem>("CloseParticle", door.transform);
            return door;
        }

        /// <summary>A breakable tombstone: its solid body and renderer, its HP, and the broken pieces it shows when it breaks.</summary>
        static CrackTombstoneController Tombstone(Vector3 pos)
        {
            var go = Node("CrackTombstone");
            go.transform.position = pos;
            var box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(1f, 2f, 1f);
            box.center = Vector3.up;
            go.AddComponent<MeshRenderer>();
            go.AddComponent<HP>().maxHealth = 60f;
            var tomb = go.AddComponent<CrackTombstoneController>();
            var pieces = Node("Pieces", go.transform, false);
            pieces.AddComponent<MeshRenderer>();
            Set(tomb, "newGameObjects", new[] { pieces });
            return tomb;
        }
    }
}
