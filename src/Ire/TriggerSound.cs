/*
 * Plays the sound named by the sound field through AudioController when OnPlaySound is invoked.
 */
using UnityEngine;

namespace Ire
{
	public class TriggerSound : MonoBehaviour
	{
		public string sound = string.Empty;

		public void OnPlaySound()
		{
			AudioController.Play(sound);
		}
	}
}
