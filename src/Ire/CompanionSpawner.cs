/*
 * Turns one NPC entry into a companion character under a Picker. Init reads the NPC index from
 * companion[gm.QuestLevel - 1]: a zero index destroys the parent Picker, and a missing NPC entry
 * destroys this spawner. Otherwise it copies the NPC's equipment ids and item indexes into fields,
 * and Pooling builds one inactive character by combining a weapon-type prefab with those parts.
 * Unless the game is in WaitEnd or End, Spawn activates it on the ground at the cached position,
 * starts its ComradeController, runs Util.StartVibrate and enters Attack. OnDie and Broken end the
 * parent Picker, and OnSpawnedEnd sets End and despawns.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
public class CompanionSpawner : PlayerBaseSpawner
{
    SDataNPC companion_data;

    protected MonsterController controller;

    [SerializeField]
    public int[] companion = new int[4];

    public Color32 mainColor = Color.blue;
    public Color32 rimColor = Color.blue;
    public float rimPower = 3f;
    public float rimIntensity = 3f;
    public float intensity = 1F;

    protected List<InventoryData> items = new List<InventoryData>();

    public override void Init()
    {
        base.Init();

        GameMgr gm = Util.GetGameManager();
        // gm.QuestLevel must be 1 to 4 to stay within the four slots.
        int index = companion[gm.QuestLevel - 1];

        if (index == 0)
        {
            // A zero slot removes the whole parent Picker at once, not just this spawner, and Init
            // stops here.
            Picker picker = GetComponentInParent<Picker>();
            DestroyImmediate(picker.gameObject);
            return;
        }

        companion_data = SystemDataMgr.Instance.NPCMgr.Find(index);
        if (companion_data == null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        weapon = companion_data.Weapon;
        head = companion_data.Head;
        upper = companion_data.Upper;
        lower = companion_data.Lower;
        gloves = companion_data.Gloves;
        boots = companion_data.Boots;
        // Cape is forced to 0, so no cape id reaches Combine, whatever the NPC data holds.
        cape = 0;

        List<SDataItem> npc_items = SystemDataMgr.Instance.NPCMgr.GetNPCItems(index);
        if (npc_items != null)
        {
            for (int i = 0, c = npc_items.Count; i < c; ++i)
            {
                SDataItem item = npc_items[i];

                    InventoryData data = new InventoryData();
                    data.item_index = item.Index;

                    items.Add(data);
            }
        }

        Pooling();
        SetState(State.None);
    }

    public override GameObject Spawn()
    {
        // During WaitEnd or End nothing is shown and null is returned, so callers must allow a
        // null result.
        if (GM.CurProcess == GameMgr.GameProcess.WaitEnd ||
            GM.CurProcess == GameMgr.GameProcess.End)
            return null;

        spawned.SetActive(true);

        cachedSpawnedTransform.parent = null;
        cachedSpawnedTransform.position = Util.GetGroundContact(cachedPosition);
        cachedSpawnedTransform.rotation = cachedRotation;

        if (controller != null)
        {
            ComradeController cont = controller as ComradeController;
            cont.Spawner = this;
            cont.OnSpawned();
            cont.Encounter();
            cont.MonsterIndex = companion_data.Index;
        }

        StartCoroutine(Util.StartVibrate(0.5f, 0.5f, 1f));

        SetState(State.Attack);

        return spawned;
    }

    public override void OnDie()
    {
        Picker picker = GetComponentInParent<Picker>();
        if (picker != null)
        {
            picker.End();
        }
    }

    public override void OnSpawnedEnd()
    {
        SetState(State.End);

        Despawn();
    }

    public override void Despawn()
    {
        if (controller != null)
        {
            controller.OnDespawned();
        }

        base.Despawn();
    }

    public void Broken()
    {
        Picker picker = GetComponentInParent<Picker>();
        picker.End();
    }

    protected virtual void Pooling()
    {
        SDataItem sdata = SystemDataMgr.Instance.ItemMgr.Find(weapon);
        // The body prefab path comes from the weapon item's Type, so the weapon id copied in Init
        // also selects the prefab.
        GameObject prefab = ResourcesMgr.LoadResource("Player/" + sdata.Type + "/Comrade") as GameObject;
        GameObject clone = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

        if (clone != null)
        {
            // Parts are passed as upper, lower, head, gloves, boots, cape, which is not the order
            // of the field assignments in Init.
            spawned = character.Combine(false, clone
                          , weapon, new int[] { upper, lower, head, gloves, boots, cape }
                          );

            spawned.SetActive(true);

            cachedSpawnedTransform = spawned.transform;
            cachedSpawnedTransform.parent = cachedTransform;
            cachedSpawnedTransform.localPosition = Vector3.zero;
            cachedSpawnedTransform.localRotation = Quaternion.identity;

            ComradeController com_controller = spawned.GetComponent<ComradeController>();
            if (com_controller != null)
            {
                controller = com_controller;
                com_controller.SetRimMaterial(mainColor, rimColor, rimPower, rimIntensity, intensity);
                // The items argument is the list Init filled, so Pooling must run after the NPC
                // item copy.
                com_controller.SetCharacterInfo(false, Util.LocalizedNameString(companion_data.Index.ToString()), companion_data.Level, items);
                com_controller.LoadAdditionalData();
                com_controller.TeamType = TeamType.Blue;
            }

            spawned.SetActive(false);
        }
        prefab = null;
    }

    public void VisiblePicker ()
    {
    }
}
}
