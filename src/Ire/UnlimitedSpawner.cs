/*
 * Item-dropping spawner that only caches its pose at Init, with no ground snap. It drops its items
 * at the spawned object's position when any are set.
 */
using UnityEngine;

namespace Ire
{

    public class UnlimitedSpawner : ItemBaseSpawner
    {
        public override void Init()
        {
            SetCachedTransform();
        }

        public override void ItemDrop()
        {

            if (drop_items == null || drop_items.Length == 0)
            {
                return;
            }
            DropItem drop = DropItem.CreateObject(cachedSpawnedTransform.position);

            drop.Init(drop_items);
        }

    }
}
