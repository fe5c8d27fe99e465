/*
 * Spawns a companion NPC chosen per quest level, built from its equipment on a player body. Init
 * reads the NPC data, fills in name, level, equipment and items, then pools one hidden instance.
 * Init does not call the base Init; it sets the cached transform and the None state itself.
 * OnPicked moves to Attack and spawns, which places the instance, applies the NPC's buff and
 * starts combat at once. Death and end are reported to the parent Mother before the base handling
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class NPCSpawner : CompanionSpawner
	{
		public int[] npc = new int[4];
		
		private SDataNPC npc_data = null;

		private string npc_name = string.Empty;
		
		private int npc_level = 0;
		
		private Mother mother = null;
				
		public override void Init()
		{
			mother = GetComponentInParent<Mother>();
			
			GameMgr manager = Util.GetGameManager();
			
			// QuestLevel 1 reads npc[0]. A zero entry, or missing data below, removes this spawner
			// from Mother and destroys it.
			int index = npc[manager.QuestLevel - 1];

			if(index == 0)
			{
				mother.RemoveUnusedSpawner(this);
				DestroyImmediate(gameObject);
				
				return;
			}
			
			npc_data = SystemDataMgr.Instance.NPCMgr.Find(index);
			
			if(npc_data == null)
			{
				mother.RemoveUnusedSpawner(this);
				DestroyImmediate(gameObject);
				
				return;
			}
			
			npc_name = Util.LocalizedNameString(index.ToString());
			npc_level = npc_data.Level;
			
			weapon = npc_data.Weapon;
			head = npc_data.Head;
			upper = npc_data.Upper;
			lower = npc_data.Lower;
			gloves = npc_data.Gloves;
			boots = npc_data.Boots;
			// The cape slot is always 0, whatever the NPC data holds.
			cape = 0;
			
			// Each NPC item becomes an inventory entry with only its item index, appended to items
			// for SetCharacterInfo.
			List<SDataItem> npc_items = SystemDataMgr.Instance.NPCMgr.GetNPCItems(index);
			
			if(npc_items != null)
			{
				int count = npc_items.Count;
				
				for(int i=0; i<count; i++)
				{
					SDataItem item = npc_items[i];
					InventoryData inventory_item = new InventoryData();
					inventory_item.item_index = item.Index;
					
					items.Add (inventory_item);
				}
			}
			
			// Pooling places the instance at cachedPosition under cachedTransform, so the cache
			// must be filled first.
			SetCachedTransform();
			Pooling();
			SetState(Spawner.State.None);
		}
		
		public override GameObject Spawn()
		{
			// Reuses the instance pooled in Init and detaches it from the spawner.
			spawned.SetActive(true);
			
			cachedSpawnedTransform.parent = null;
			cachedSpawnedTransform.position = cachedPosition;
			cachedSpawnedTransform.rotation = cachedRotation;
			
			if(controller != null)
			{
				ComradeController monster = controller as ComradeController;
				
				monster.Spawner = this;

				// A buff is added only when the NPC data names one.
				if(npc_data.Buff != SkillType.None)
				{
					monster.AddBuff(SystemDataMgr.Instance.PlayerSkillMgr.FindBuff(npc_data.Buff));
				}
								
				monster.OnSpawned();
				
				// Combat starts on every spawn.
				monster.StartCombat();
			}
			
			return spawned;
		}
		
		protected override void Pooling()
		{
			SDataItem weapon_data = SystemDataMgr.Instance.ItemMgr.Find(weapon, false);
			
			GameObject original = ResourcesMgr.LoadResource("Player/" + weapon_data.Type + "/Comrade") as GameObject;
			GameObject player = Instantiate(original, Vector3.zero, Quaternion.identity) as GameObject;
			
			if(player != null)
			{
				// Same body and part order as CorruptSpawner, but on the Blue team and never
				// flagged as a boss.
				spawned = character.Combine(false, player, weapon, new int[]{upper, lower, head, gloves, boots, cape});
			}
			
			if(spawned != null)
			{
				spawned.SetActive(true);
				
				cachedSpawnedTransform = spawned.transform;
				cachedSpawnedTransform.parent = cachedTransform;
				cachedSpawnedTransform.position = cachedPosition;
				cachedSpawnedTransform.rotation = cachedRotation;
				
				// Set Comrade Controller.
				ComradeController comrade = spawned.GetComponent<ComradeController>();
				
				if(comrade != null)
				{
					controller = comrade;
					
					comrade.SetRimMaterial(mainColor, rimColor, rimPower, rimIntensity, intensity);
					comrade.SetCharacterInfo(false, npc_name, npc_level, items);
					comrade.LoadAdditionalData();
					
					comrade.TeamType = TeamType.Blue;
				}
				
				// Hidden until Spawn.
				spawned.SetActive(false);
			}
		}

		public override void OnSpawnedDie()
		{
			mother.DieSpawner(this);
			
			base.OnSpawnedDie();
		}

		public override void OnSpawnedEnd()
		{
			mother.EndSpawner(this);
			
			base.OnSpawnedEnd();
		}

		public void OnPicked()
		{
			// Picking always spawns in Attack, without checking the current state.
			SetState(Spawner.State.Attack);
			Spawn();
		}	
	}
}
