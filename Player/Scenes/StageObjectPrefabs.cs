// The start: the prefabs of the second quest's stage objects (StageObjects): the seal stone, the explosive drum and the
// allied actor (monster bodies of Prefabs.Monster with their own controllers), and the Explosive GameMgr clones.
using Exploder;
using Ire;
using UnityEngine;

namespace IrePlayer
{
    public static class StageObjectPrefabs
    {
        public const string SealStone = "Stage/SealStone", Explosive = "Stage/Explosive";

        public static void Register()
        {
            Resources.Register(SealStone, SealStoneBody);
            Resources.Register("Monster/Drum", Drum);
            Resources.Register("Monster/Guardian", () => Prefabs.Monster<ActorController>("Guardian"));
            Resources.Register(Explosive, ExplosivePrefab);
        }

        /// <summary>The seal stone: a body that never acts (its tree off) whose stone mesh (on the model's body) the shatter splits.</summary>
        static GameObject SealStoneBody()
        {
            var go = Prefabs.Monster<SealStoneController>("SealStone");
            go.GetComponent<BM_BehaviorTree>().enabled = false;
            var cube = new Vector3[8];
            for (int i = 0; i < 8; i++) cube[i] = new Vector3(i & 1, (i >> 1) & 1, (i >> 2) & 1) - new Vector3(0.5f, 0f, 0.5f);
            go.transform.Find("Model/Body").gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "SealStone", vertices = cube };
            return go;
        }

        /// <summary>The drum: a prop on the breakable layer (the player's blows hit it, no monster's), its tree off.</summary>
        static GameObject Drum()
        {
            var go = Prefabs.Monster<BombController>("Drum");
            go.layer = LayerMask.NameToLayer("breakable");
            go.GetComponent<BM_BehaviorTree>().enabled = false;
            return go;
        }

        /// <summary>GameMgr.explosivePrefab: the Exploder that breaks a body killed by a blast, a cut or a slash, its fragments gone after 2 s.</summary>
        static GameObject ExplosivePrefab()
        {
            var go = new GameObject("Explosive");
            var exploder = go.AddComponent<ExploderObject>();
            exploder.DeactivateOptions = DeactivateOptions.Timeout;
            exploder.DeactivateTimeout = 2f;
            go.AddComponent<Explosive>();
            return go;
        }
    }
}
