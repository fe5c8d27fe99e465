/*
 * Invisible trigger that shows the tip keyed by localKey once when the Player enters and can fill
 * the local player's rage. Entering while the game is suspended or with an empty key does not set
 * isTriggered, so it can still fire later; Reset re-arms it.
 */
using UnityEngine;

namespace Ire
{
	public class TipTrigger : MonoBehaviour
	{
		public string localKey = string.Empty;
		public bool fillRage = false;
		
		private GameMgr gm;
		
		private bool isTriggered = false;
		
		private void Awake()
		{
			GetComponent<Renderer>().enabled = false;
		}
		
		private void Start()
		{
			gm = Util.GetGameManager();
		}

		public void Reset()
		{
			isTriggered = false;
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
			if (gm != null && gm.IsSuspend)
			{
				return;
			}
			if (localKey == string.Empty)
			{
				return;
			}
			if (gm != null)
			{
				gm.ShowTip(localKey, true);
				if (fillRage &&
				    gm.LocalPlayer != null)
				{
					gm.LocalPlayer.Rage.FillRage();
				}
			}
			isTriggered = true;
		}
	}
}
