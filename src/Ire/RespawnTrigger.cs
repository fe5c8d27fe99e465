/*
 * Invisible trigger that, when an object tagged Player first enters, saves its own position and
 * rotation as the respawn point through GameMgr.
 */
using UnityEngine;

namespace Ire
{
	public class RespawnTrigger : MonoBehaviour
	{
		private GameMgr gm;

		private Transform cachedTransform;

		private bool isTriggered = false;
		
		private void Awake()
		{
			cachedTransform = transform;
			GetComponent<Renderer>().enabled = false;
		}
		
		private void Start()
		{
			gm = Util.GetGameManager();
		}

		private void OnTriggerEnter(Collider other)
		{
			if (isTriggered)
			{
				return;
			}
			if (!other.CompareTag("Player"))
			{
				return;
			}
			if (gm != null)
			{
				gm.SetRespawnPoint(cachedTransform.position, cachedTransform.rotation);
				gm.SaveLastRecovery();
			}
			// Set even when gm is null, so the trigger fires at most once.
			isTriggered = true;
		}
	}
}
