/*
 * Shows an equipped companion model for preview and steps through its animator states. Spawn
 * builds the model once and strips its weapon trails and shadow. It then collects the layer-0
 * state list of the model's animator controller and plays the first state. NextAni and PrevAni
 * move through that list with wraparound, and PlayAni sets stun and run to match each state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	public class PreviewDummySpawner : DummySpawner
	{
		private ComradeController controller = null;

		private List<int> states = null;

		private int stateIndex = 0;

		protected override void Awake()
		{
			base.Awake();
			// Init runs from Awake, so the spawn pose is cached without outside setup.
			Init();
		}
		public override GameObject Spawn()
		{
			if (spawned != null)
				return spawned;

			SDataItem item_data = SystemDataMgr.Instance.ItemMgr.Find(weapon);
			GameObject prefab = ResourcesMgr.LoadResource(Util.AppendString("Player/", item_data.Type, "/Comrade")) as GameObject;
			GameObject dummy = Instantiate(prefab, cachedPosition, cachedRotation) as GameObject;

			if (dummy != null)
			{
				spawned = character.Combine(true, dummy, weapon, new int[] { upper, lower, head, gloves, boots, cape });

				spawned.SetActive(true);
				RemoveWeaponTrail(spawned.transform);

				controller = spawned.GetComponent<ComradeController>();

				MecanimEventManager.SetEventDataSource(controller.mecanimEventData);

				controller.CharacterAnimation.Reset();

				Transform shadow = Util.FindRecursively(spawned.transform, "Shadow");
				if (shadow != null)
					shadow.gameObject.SetActive(false);

				controller.LoadAdditionalData();

				MecanimEventEmitter emitter = controller.GetComponentInChildren<MecanimEventEmitter>();
				states = MecanimEventManager.GetStates(emitter.animatorController.GetInstanceID(), 0);
				stateIndex = 0;
				PlayAni();
			}

			prefab = null;
			return spawned;
		}

		/// <summary>
		/// Looks up the right and left weapon bones by name and destroys any MeleeWeaponTrail
		/// object under them.
		/// </summary>
		private void RemoveWeaponTrail(Transform dummy)
		{
			Transform weapon = Util.FindRecursively(dummy, "Weapon_R");
			if (weapon != null)
			{
				MeleeWeaponTrail trail = weapon.GetComponentInChildren<MeleeWeaponTrail>();
				if (trail != null)
				{
					Destroy(trail.gameObject);
				}
			}

			weapon = Util.FindRecursively(dummy, "Weapon_L");
			if (weapon != null)
			{
				MeleeWeaponTrail trail = weapon.GetComponentInChildren<MeleeWeaponTrail>();
				if (trail != null)
				{
					Destroy(trail.gameObject);
				}
			}
		}

		public override void Despawn()
		{
			if (spawned != null)
			{
				// The preview object is destroyed rather than parked under the spawner, so the
				// next Spawn builds a new one.
				Destroy(spawned);
				spawned = null;
				character.Despawn();
			}
		}

		public void NextAni()
		{
			++stateIndex;
			// With 5 states, index 4 advances to 0; PrevAni likewise turns 0 into 4.
			if (stateIndex >= states.Count)
			{
				stateIndex = 0;
			}
			PlayAni();
		}

		public void PrevAni()
		{
			--stateIndex;
			if (stateIndex < 0)
			{
				stateIndex = states.Count - 1;
			}
			PlayAni();
		}

		public void PlayAni()
		{
			Animator animator = controller.CharacterAnimation.animator;
			animator.Play(states[stateIndex], 0);
			string name = MecanimStates.GetStateName(states[stateIndex]);
			// A state name containing Stun holds the stun pose, and one containing Run issues a
			// forward run command. Any other name clears both.
			if (name.Contains("Stun"))
			{
				controller.CharacterAnimation.Stun();
			}
			else
			{
				controller.CharacterAnimation.ReleaseStun();
			}

			if (name.Contains("Run"))
			{
				controller.CharacterAnimation.SetCommand(Vector3.forward, Ire.Command.Run);
			}
			else
			{
				controller.CharacterAnimation.SetCommand(Vector3.zero, Ire.Command.None);
			}
		}
	}
}
