/*
 * Spawns one monster by index and lets its animator states be stepped through one at a time. Start
 * loads the prefab. Spawn instantiates a new copy, reads the state list for animator layer 0 and
 * plays the first state. NextAni and PrevAni cycle through that list with wraparound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Ire
{
	public class MonsterDummySpawner : Spawner
	{
		public int monster_index;
		
		protected GameObject monster_prefab = null;
		
		private MonsterController controller = null;
	
		private List<int> states = null;
		
		private int stateIndex = 0;
		
		public void Start()
		{
			Init();
		}
		
		public override void Init()
		{
			if(monster_index > 0)
			{
				SDataMonster monster_data = SystemDataMgr.Instance.MonsterMgr.Find(monster_index);
				
				if(monster_data != null)
				{
					monster_prefab = ResourcesMgr.LoadResource("Monster/" + monster_data.Resource) as GameObject;
				}
			}
		}
		
		public override GameObject Spawn()
		{
			// Each call makes a new instance; Despawn destroys it.
			spawned = Instantiate(monster_prefab, transform.position, transform.rotation) as GameObject;
			spawned.SetActive(true);
			
			controller = spawned.GetComponent<MonsterController>();
			
			// Registers this monster's event data with MecanimEventManager.
			MecanimEventManager.SetEventDataSource(controller.mecanimEventData);
			
			controller.CharacterAnimation.Reset();
				
			Transform shadow = Util.FindRecursively(spawned.transform, "Shadow");
			
			if(shadow != null)
			{
				// The shadow is hidden, not destroyed.
				shadow.gameObject.SetActive(false);
			}
			
			controller.MonsterIndex = monster_index;
			controller.LoadAdditionalData();
						
			MecanimEventEmitter MEmitter = controller.GetComponentInChildren<MecanimEventEmitter>();
			// Reads the states of layer 0 in the emitter's animator controller; stateIndex
			// restarts at the first.
			states = MecanimEventManager.GetStates(MEmitter.animatorController.GetInstanceID(), 0);
			stateIndex = 0;
			
			PlayAni();
			
			return spawned;
		}
		
		public override void Despawn()
		{
			Destroy(spawned);
		}
		
		public void NextAni()
		{
			stateIndex ++;
			
			// Wraps to the start: with 3 states, index 2 steps to 0.
			if(stateIndex >= states.Count)
			{
				stateIndex = 0;
			}
			
			PlayAni();
		}
		
		public void PrevAni()
		{
			stateIndex --;
			
			// Wraps to the end: with 3 states, index 0 steps back to 2.
			if(stateIndex < 0)
			{
				stateIndex = states.Count - 1;
			}
			
			PlayAni();
		}
		
		public void PlayAni()
		{
			Animator anim = controller.CharacterAnimation.animator;
			
			anim.Play(states[stateIndex], 0);
			
			string name = MecanimStates.GetStateName(states[stateIndex]);
			
			// Names containing Stun put the character in stun; any other state releases it.
			if(name.Contains("Stun"))
			{
				controller.CharacterAnimation.Stun();
			}
			else
			{
				controller.CharacterAnimation.ReleaseStun();
			}
			
			// A state whose name contains Run gets a forward run command; others get no command.
			if(name.Contains("Run"))
			{
				controller.CharacterAnimation.SetCommand(Vector3.forward, Command.Run);
			}
			else
			{
				controller.CharacterAnimation.SetCommand(Vector3.zero, Command.None);
			}
		}
	}
}
