/*
 * Spawns the player character from equipment slot indices and restores it at a reachable spot
 * after despawn. The first Spawn loads a prefab chosen by the weapon's item type and combines it
 * with the armor indices. It then grounds the model at the cached pose and hands level, items and
 * weapon to its PlayerController. Later calls reactivate and revive that same object. Despawn
 * records the reappear point and moves the spawner there, so the next Spawn starts from it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	public class PlayerSpawner : PlayerBaseSpawner
	{
		/// <summary>
		/// Indexed by quest level minus one in PlayStartAnimation; an empty entry plays nothing for
		/// that level.
		/// </summary>
		public string[] start_animation = null;

		private int level = 0;

		private List<InventoryData> items = null;

		private Transform playerLight = null;

		public override GameObject Spawn()
		{
			if (spawned == null)
			{

				SDataItem item_data = SystemDataMgr.Instance.ItemMgr.Find(weapon);

				GameObject prefab = ResourcesMgr.LoadResource(Util.AppendString("Player/", item_data.Type, "/Player")) as GameObject;

				if (prefab != null)
				{
					// The prefab is deactivated before instancing, so the copy stays inactive
					// until combining and placement are done.
					prefab.SetActive(false);
					GameObject dummy = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					if (dummy != null)
					{
                        // Slot order in the array is upper, lower, head, gloves, boots, then cape.
                        // The cape is included only while capes are set visible.
                        if (GameCore.VisibleCape)
						{                            
							spawned = character.Combine(true, dummy, weapon, new int[] { upper, lower, head, gloves, boots, cape });
						}
						else
						{
							spawned = character.Combine(true, dummy, weapon, new int[] { upper, lower, head, gloves, boots});
						}
						
						cachedSpawnedTransform = spawned.transform;
						cachedSpawnedTransform.parent = null;
						cachedSpawnedTransform.position = Util.GetGroundContact(cachedPosition);
						cachedSpawnedTransform.rotation = cachedRotation;
						spawned.SetActive(true);
						PlayerController playerController = spawned.GetComponent<PlayerController>();
						if (playerController != null)
						{
							playerController.SetCharacterInfo(level);
							playerController.Spawner = this;

							// 이니셜라이징 된 상황에서는 캐릭터를 스폰해도 데이터가 채워져있기 때문에 이 아래 로직이 불필요하다
							if (GameCore.IsInitialized == false)
							{
								// The default list holds the weapon and five armor slots but no
								// cape. When the game is already initialized, items keeps whatever
								// SetItems stored, which may still be null.
								items = new List<InventoryData>();
								InventoryData weaponInven = new InventoryData();
								weaponInven.item_index = weapon;
								InventoryData helmetInven = new InventoryData();
								helmetInven.item_index = head;
								InventoryData upperInven = new InventoryData();
								upperInven.item_index = upper;
								InventoryData lowerInven = new InventoryData();
								lowerInven.item_index = lower;
								InventoryData handInven = new InventoryData();
								handInven.item_index = gloves;
								InventoryData bootsInven = new InventoryData();
								bootsInven.item_index = boots;

								items.Add(weaponInven);
								items.Add(helmetInven);
								items.Add(upperInven);
								items.Add(lowerInven);
								items.Add(handInven);
								items.Add(bootsInven);
							}

							playerController.SetData(items);
							playerController.SetWeapon(item_data);

							playerController.LoadAdditionalData();
						}
					}
					prefab = null;
				}
			}
			else
			{
				spawned.SetActive(true);
				cachedSpawnedTransform.parent = null;
				cachedSpawnedTransform.position = Util.GetGroundContact(cachedPosition);
				cachedSpawnedTransform.rotation = cachedRotation;

				PlayerController controller = spawned.GetComponent<PlayerController>();
				
				if (controller != null)
				{    				
				    controller.Revive();
				}
			}

			return spawned;
		}

		/// <summary>
		/// Keeps the given list itself as the controller's item list. Each entry's item index is
		/// resolved through the item manager to find which slot it fills.
		/// </summary>
		public void SetItems(List<InventoryData> invens)
		{
			items = invens;

			weapon = head = upper = lower = gloves = boots = cape = 0;
			for (int i = 0, count = items.Count; i < count; ++i)
			{
				InventoryData inven = items[i];
				SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(inven.item_index);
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

		public override void SetItems(List<SDataItem> items)
		{
			// Unlike the base version, this also records one inventory entry per item, including
			// items whose type fills no slot.
			this.items = new List<InventoryData>();

			weapon = head = upper = lower = gloves = boots = cape = 0;
			for (int i = 0, count = items.Count; i < count; ++i)
			{
				SDataItem item = items[i];
				InventoryData inven = new InventoryData();
				inven.item_index = item.Index;
				this.items.Add(inven);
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

		protected override void Update()
		{
			if (playerLight != null && cachedSpawnedTransform != null)
			{
				Vector3 pos = cachedSpawnedTransform.position;
				pos.y += 2.7f;
				playerLight.position = pos;
			}
		}

		public void PlayStartAnimation()
		{
			if (start_animation != null && start_animation.Length > 0)
			{
				// Quest level 1 reads the first entry, level 2 the second, and so on.
				string anim = start_animation[GM.QuestLevel - 1];
				if (anim != string.Empty)
				{
					PlayerController controller = spawned.GetComponent<PlayerController>();
					if (controller != null)
					{
						controller.CharacterAnimation.PlayAnimation(anim);
					}
				}
			}
		}

		public void SetLevel(int lv)
		{
			level = lv;
		}

		public override void Despawn()
		{
			// The downward ray starts 5 units above the character and reaches 20 units. From a
			// character at y = 3, it looks for the ground layer between y = 8 and y = -12.
			Vector3 start = cachedSpawnedTransform.position;
			start.y += 5;
			RaycastHit hit;
			int layerMask = 1 << LayerMask.NameToLayer("ground");
			if (Physics.Raycast(start, -Vector3.up, out hit, 20, layerMask))
			{
				Vector3 point = hit.point;
				point.y += 0.1f;
				cachedPosition = point;
			}
			else
			{
				PlayerController controller = spawned.GetComponent<PlayerController>();
				if (controller != null)
				{
					start = controller.StartFallingPoint;
				}

				// A y of float.MaxValue counts as no recorded falling point, so the current
				// position at height 0 is searched from instead.
				if (start.y == float.MaxValue)
				{
					start = cachedSpawnedTransform.position;
					start.y = 0;
				}

				Vector3 point = Util.GetClosestPointOnNavMesh(start, 100f);
				// The cached position changes only when the nav mesh search returned a point other
				// than the start. Otherwise the previous spawn position is kept.
				if (point != start)
				{
					point.y += 0.1f;
					cachedPosition = point;
				}
			}

			cachedRotation = cachedSpawnedTransform.rotation;

			// Moving the spawner to the reappear point first means base.Despawn parks the
			// character under it at that spot.
			cachedTransform.position = cachedPosition;

			base.Despawn();
		}
	}
}
