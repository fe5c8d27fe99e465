/*
 * Prepares one pooled actor per spawner and shows it on demand. Init picks a monster index from
 * actor_index by GM.QuestLevel and loads that monster's prefab. If nothing loads, it removes the
 * spawner; otherwise Pooling builds one inactive instance. Spawn later activates, detaches and
 * grounds that instance and starts its ActorController, and OnPicked calls Spawn and then moves to
 * the Encounter state.
 */
using UnityEngine;

namespace Ire
{
public class ActorSpawner : MonsterBaseSpawner
{
    protected GameObject actor_prefab;

    string npc_name = string.Empty;
    int level;

    public int[] actor_index = new int[4];

    public override void Init()
    {
        mother = GetComponentInParent<Mother>();

        // GM.QuestLevel must be 1 to 4 to stay inside the four slots; a zero entry means no actor
        // for that level.
        int index = actor_index[GM.QuestLevel - 1];
        SDataMonster sdata = null;

        if (index != 0)
        {
            sdata = SystemDataMgr.Instance.MonsterMgr.Find(index);
            if (sdata != null)
            {
                npc_name = Util.LocalizedNameString(index.ToString());
                level = sdata.Level;

                actor_prefab = ResourcesMgr.LoadResource("Monster/" + sdata.Resource) as GameObject;
            }
        }


        // A null prefab here means a zero index, a missing monster entry or a failed load; the
        // spawner unregisters from Mother and destroys itself, and the rest of Init is skipped.
        if (actor_prefab == null)
        {
            mother = GetComponentInParent<Mother>();
            mother.RemoveUnusedSpawner(this);

            Destroy(gameObject);
            return;
        }

        SetCachedTransform();
        Pooling();
        SetState(State.None);
    }

    protected override void OnDestroy()
    {
        Debug.Log("OnDestroy");

        actor_prefab = null;

        base.OnDestroy();

        Debug.Log("OnDestroy");
    }

    public override GameObject Spawn()
    {
        spawned.SetActive(true);

        cachedSpawnedTransform.parent = null;
        // A targetPosition of exactly Vector3.zero counts as unset, so the spawner's cached
        // position is used instead; either point is then dropped to the ground.
        cachedSpawnedTransform.position = Util.GetGroundContact((targetPosition != Vector3.zero) ? targetPosition : cachedPosition);
        cachedSpawnedTransform.rotation = cachedRotation;

        if (controller != null)
        {
            ActorController actor = controller as ActorController;
            actor.Spawner = this;
            actor.MonsterIndex = actor_index[GM.QuestLevel - 1];

            actor.OnSpawned();
            actor.StartCombat();
        }

        return spawned;
    }

    protected override void Pooling()
    {
        spawned = Instantiate(actor_prefab) as GameObject;

        spawned.SetActive(true);

        actor_prefab = null;

        ActorController actor = spawned.GetComponent<ActorController>();
        if (actor != null)
        {
            controller = actor;
            
            actor.SetCharacterInfo(npc_name, level);
            actor.LoadAdditionalData();
            actor.TeamType = TeamType.Blue;
        }

        cachedSpawnedTransform = spawned.transform;
        cachedSpawnedTransform.parent = cachedTransform;
        cachedSpawnedTransform.localPosition = Vector3.zero;
        cachedSpawnedTransform.localRotation = Quaternion.identity;
        // The instance stays inactive and parented at the spawner's origin until Spawn activates
        // and detaches it.
        spawned.SetActive(false);
    }

    public void OnPicked()
    {
        Spawn();
        SetState(State.Encounter);
    }
}
}
