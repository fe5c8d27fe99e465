/*
 * Treasure box spawner. Init rolls this round's drops. The box appears at once unless its Trigger
 * has a nonzero eventDistance, in which case OnIdle shows it later. Picking the box ends the
 * spawner, plays the box animation and drops the rolled items at the spawner's position.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class ItemSpawner : ItemBaseSpawner 
	{
		public int groups;
		
		/// <summary>
		/// One drop row per play round: round 1 reads row 0.
		/// </summary>
		public DropData[] dropItemTable = new DropData[4];
		
		// Prefab
		public GameObject box;
		
		private Animation anim;
		
		public string onPickedAudio = string.Empty;
		
		private void CreateDropData()
		{
			if(dropItemTable == null || dropItemTable.Length == 0)
				return;
		
			int play_round = Player.Instance.PlayRounds;
			int drop_index = dropItemTable[play_round - 1].index;
			int set_amount = dropItemTable[play_round - 1].count;
			
			// An index of zero or less means this round drops nothing.
			if(drop_index <= 0)
				return;
						
			int tableSize = SystemDataMgr.Instance.BoxDropMgr.Find(drop_index).Count;
			// A count of 0 means a random number of rolls: with 3 table entries, Random.Range(1,
			// 4) gives 1 to 3. Rolls whose reward index is -1 add nothing, so fewer items can
			// result.
			int dropAmount = set_amount == 0 ? Random.Range(1, tableSize + 1) : set_amount;
			
			List<DropData> data = new List<DropData>();
			
			for(int i=0; i<dropAmount; i++)
			{
				SDataBoxDrop dropItem = SystemDataMgr.Instance.BoxDropMgr.Drop(drop_index);
				
				if(dropItem != null && dropItem.RewardIndex != -1)
				{	
					DropData item = new DropData();
					item.index = dropItem.RewardIndex;
					item.count = dropItem.RewardAmount;
					
					data.Add(item);
				}
			}
			
			SetDropItems(data.ToArray());
						
			data.Clear();
			data = null;
		}
		
		public override void Init()
		{
			// Drops are rolled before the checks below, which test whether any exist.
			CreateDropData();
		
			base.Init();
			
			Trigger trigger = GetComponentInParent<Trigger>();
			
			// With eventDistance 0 the box shows immediately, or the whole trigger is removed when
			// there is nothing to drop.
			if(trigger.eventDistance == 0.0f)
			{
				if(drop_items != null && drop_items.Length != 0)
				{
					Spawn();
				}
				else
				{
					Destroy(trigger.gameObject);
				}
			}
		}
				
		public override GameObject Spawn()
		{
			if(spawned == null)
			{
				// The box is instantiated once and reused on later spawns.
				spawned = Instantiate(box) as GameObject;
			}
			
			anim = spawned.GetComponent<Animation>();
			
			return base.Spawn();
		}
		
		public void OnPicked()
		{
			if(spawned != null)
			{
				// The End state makes a second pick do nothing.
				if(curState != Spawner.State.End)
				{
					SetState(Spawner.State.End);
					
					if(anim != null)
					{
						anim.Play();
					}
					
					OnDie();
				}
			}
		}
		
		public override void OnDie()
		{
			Trigger trigger = GetComponentInParent<Trigger>();
			
			if(trigger.eventDistance == 0)
			{
				trigger.End();
			}

			ItemDrop();
			
			// 판독 시스템.
			GM.Recorder.OnOpenTresureBox();
		}
		
		public override void ItemDrop()
		{
			// The pick sound plays even when nothing drops.
			if(onPickedAudio != string.Empty)
			{
				AudioController.Play(onPickedAudio);
			}
			
			if(drop_items == null || drop_items.Length == 0)
				return;
			
			DropItem drop = DropItem.CreateObject(cachedPosition);
			
			drop.Init(drop_items);
			
			base.ItemDrop();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			box = null;
		}
	}
}
