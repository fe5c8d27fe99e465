/*
 * Ties a companion spawn to a pickable child marker. The marker is hidden at Start and shown by
 * OnIdle, and picking it spawns the companion in Encounter state.
 */
using UnityEngine;

namespace Ire
{
	public class QuestCompanionSpawner : CompanionSpawner
	{
		private PickerSpawnedController tombStone = null;

		void Start()
		{
			tombStone = GetComponentInChildren<PickerSpawnedController>();
			tombStone.Spawner = this;
			OnHide();
		}

		public void OnPicked()
		{
			Spawn();
			SetState(Spawner.State.Encounter);
		}

		public void OnHide()
		{
			tombStone.gameObject.SetActive(false);
		}

		public void OnIdle()
		{
			tombStone.gameObject.SetActive(true);
		}
	}
}
