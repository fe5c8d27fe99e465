/*
 * Spawns an enemy character built from player equipment instead of a monster prefab, chosen per
 * quest level from corrupt. Init resolves the NPC data and copies its equipment and item list. It
 * then runs the base monster setup, which calls Pooling to build one hidden character under this
 * spawner. Spawn reveals that same instance, hands it to the shared state logic in SpawnCoroutine
 * and returns it; Despawn hides and reparents it for reuse. Init must run before Spawn, because
 * corrupt_data and the pooled instance are only set there.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class CorruptSpawner : MonsterBaseSpawner
	{
		public bool isBoss;

		public int cape = 0;
						
		/// <summary>
		/// One NPC index per quest level: QuestLevel 1 reads corrupt[0]. A zero entry means nothing
		/// spawns at that level.
		/// </summary>
		[SerializeField]
		public int[] corrupt = new int[4];
		/// <summary>
		/// Default equipment indices. Init overwrites them from the NPC data before Pooling reads
		/// them.
		/// </summary>
		public int weapon = 30000;
		public int upper = 60000;
		public int lower = 65000;
		public int head = 55000;
		public int gloves = 70000;
		public int boots = 75000;
			
		public Color32 mainColor = Color.red;
		public Color32 rimColor = Color.red;
		public float rimPower = 3f;
		public float rimIntensity = 3f;
		public float intensity = 1f;

		protected CombineCharacter character = new CombineCharacter();
		
		private SDataNPC corrupt_data = null;
		
		protected string player_resource = string.Empty;
		
		protected List<InventoryData> items = new List<InventoryData>();
		
		public override void Init()
		{
			GameMgr manager = Util.GetGameManager();
			
			int index = corrupt[manager.QuestLevel - 1];
						
			// A zero index removes the whole Picker object when this spawner sits under one,
			// otherwise only this object. Returning before base.Init means nothing gets pooled.
			if(index == 0)
			{
				Picker picker = GetComponentInParent<Picker>();
				
				if(picker != null)
				{
					DestroyImmediate(picker.gameObject);
				}
				else
				{
					DestroyImmediate(gameObject);
				}
				
				return;
			}
			
			corrupt_data = SystemDataMgr.Instance.NPCMgr.Find(index);
			
			if(corrupt_data == null)
			{
				DestroyImmediate(gameObject);
				return;
			}
						
			weapon = corrupt_data.Weapon;
			head = corrupt_data.Head;
			upper = corrupt_data.Upper;
			lower = corrupt_data.Lower;
			gloves = corrupt_data.Gloves;
			boots = corrupt_data.Boots;
			// The cape slot is always 0 here, whatever the NPC data holds.
			cape = 0;
						
			// Each NPC item becomes an inventory entry carrying only its item index. The entries
			// are appended to items, which SetCharacterInfo receives in Pooling.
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
			
			// base.Init looks up mother, resets the state and calls Pooling, so the equipment
			// fields above must already be set.
			base.Init();
			
			// Must come after base.Init, because that is where mother is assigned.
			mother.Tribe = Tribe.Nightmare;
		}
		
		public override GameObject Spawn()
		{
			// No spawning once the game is ending; callers get null.
			if((GM.CurProcess == GameMgr.GameProcess.WaitEnd)
				|| (GM.CurProcess == GameMgr.GameProcess.End))
			{
				return null;
			}
			
			// base.Spawn activates the pooled instance, detaches it and grounds it at
			// targetPosition, or at cachedPosition when targetPosition is zero.
			base.Spawn ();
			
			// Picks up the MonsterController and starts the behaviour for the current state.
			SpawnCoroutine();
			
			if(controller != null)
			{
				// controller came from the pooled object's ComradeController, which was set in
				// Pooling.
				ComradeController monster = controller as ComradeController;
								
				monster.OnSpawned();
				
				monster.MonsterIndex = corrupt_data.Index;
			}
			
			StartCoroutine(Util.StartVibrate(0.5f, 0.5f, 1f));
			
			return spawned;
		}
		
		protected override void Pooling()
		{
			// The weapon's item type chooses the body prefab: a type T loads Player/T/Comrade.
			SDataItem weapon_data = SystemDataMgr.Instance.ItemMgr.Find(weapon, false);
			
			player_resource = Util.AppendString("Player/", weapon_data.Type, "/Comrade");
			
			GameObject original = ResourcesMgr.LoadResource(player_resource) as GameObject;
			GameObject player = Instantiate(original, Vector3.zero, Quaternion.identity) as GameObject;
			
			if(player != null)
			{
				// Parts go in the order upper, lower, head, gloves, boots, cape, the same order
				// NPCSpawner passes.
				spawned = character.Combine(false, player, weapon, new int[]{upper, lower, head, gloves, boots, cape});
				
				spawned.SetActive(true);
				
				cachedSpawnedTransform = spawned.transform;
				// While idle the instance sits at this spawner's origin; Spawn detaches it.
				cachedSpawnedTransform.parent = cachedTransform;
				cachedSpawnedTransform.localPosition = Vector3.zero;
				cachedSpawnedTransform.localRotation = Quaternion.identity;
				
				// Set Comrade Controller.
				ComradeController comrade = spawned.GetComponent<ComradeController>();
				
				if(comrade != null)
				{
					controller = comrade;
					
					comrade.SetRimMaterial(mainColor, rimColor, rimPower, rimIntensity, intensity);
					comrade.SetCharacterInfo(isBoss, Util.LocalizedNameString(corrupt_data.Index.ToString()), corrupt_data.Level, items);
					comrade.LoadAdditionalData();
					
					// Red team, where NPCSpawner uses Blue.
					comrade.TeamType = TeamType.Red;
				}
				
				// Stays hidden until Spawn.
				spawned.SetActive(false);
			}
			
			original = null;
		}	
		
		public override void Despawn()
		{
			// Puts the instance back under the spawner at its origin for reuse instead of
			// destroying it.
			Transform cachedSpawnedTransform = spawned.transform;
			cachedSpawnedTransform.parent = cachedTransform;
			cachedSpawnedTransform.localPosition = Vector3.zero;
			cachedSpawnedTransform.localRotation = Quaternion.identity;
			spawned.SetActive(false);
			// Clearing targetPosition makes the next Spawn fall back to cachedPosition.
			targetPosition = Vector3.zero;
			
			if(controller != null)
			{
				controller.OnDespawned();
			}
		}	
	} 
}
