using UnityEngine;

namespace Ire
{
public class BossSpawner : MonsterSpawner
{
    DropData[] head_items;
    DropData[] chest_items;
    DropData[] tail_items;

    DropData[] items;

    public DropData[] Items { get { return items; } }

    /// <summary>
    /// Drops the loot list for the body part that broke. Parts with no case drop nothing. The drop
    /// appears at the spawner's cached position and not at pos.
    /// </summary>
    public override void DropBodyParts(BodyParts parts, Vector3 pos)
    {
        switch (parts)
        {
            case BodyParts.Head:
                items = head_items;
                break;
            case BodyParts.Chest:
                items = chest_items;
                break;
            case BodyParts.Tail:
                items = tail_items;
                break;
            default:
                return;
        }

        if (items == null || items.Length == 0)
        {
            return;
        }

        DropItem drop = DropItem.CreateObject(cachedPosition);
        drop.Init(items);
    }

    public void SetBossDropData(DropData[] head, DropData[] chest, DropData[] tail)
    {
        head_items = head;
        chest_items = chest;
        tail_items = tail;
    }
}
}
