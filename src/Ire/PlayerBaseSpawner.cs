/*
 * Base for spawners that dress a character from equipment item indices. It keeps one index field
 * per slot, which SetItems fills, and a CombineCharacter that owns the combined model. Spawn
 * produces nothing at this level. OnDestroy releases the model through the combiner.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	public class PlayerBaseSpawner : Spawner
	{
		[System.Serializable]
		public class SkinMaterial
		{
			public Color32 mainColor = Color.white;
		}

		public Light directionLight = null;

		public SkinMaterial skinMaterial = null;

		public int weapon = 30000;
		public int upper = 60000;
		public int lower = 65000;
		public int head = 55000;
		public int gloves = 70000;
		public int boots = 75000;
		public int cape = 25000;

		protected CombineCharacter character = new CombineCharacter();

		public override void Init()
		{
			SetCachedTransform();
		}

		public override GameObject Spawn()
		{
			return null;
		}

		public override void OnSpawnedEnd()
		{
			// Despawning when the spawned object ends hands it back to the spawner through
			// Despawn.
			Despawn();
		}

		protected override void Update()
		{
		}

		public virtual void SetItems(List<SDataItem> items)
		{
			// Every slot is reset to 0 first, so a slot with no matching item stays 0. When two
			// items share a slot, the later one in the list wins.
			weapon = head = upper = lower = gloves = boots = cape = 0;
			for (int i = 0, count = items.Count; i < count; ++i)
			{
				SDataItem item = items[i];
				switch (item.Type)
				{
					case ItemType.Gauntlet:
					case ItemType.Blade:
					case ItemType.Lance:
					case ItemType.Dual:
					case ItemType.Hammer:
					case ItemType.Tachi:
					case ItemType.OneHand:
						weapon = item.Index;
						break;
					case ItemType.Head:
						head = item.Index;
						break;
					case ItemType.Upper:
						upper = item.Index;
						break;
					case ItemType.Lower:
						lower = item.Index;
						break;
					case ItemType.Gloves:
						gloves = item.Index;
						break;
					case ItemType.Boots:
						boots = item.Index;
						break;
					case ItemType.Cape:
						cape = item.Index;
						break;
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (spawned != null)
			{
				spawned = null;
				character.Despawn();
			}
		}
	}
}
