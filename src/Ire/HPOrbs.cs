/*
 * Orb group that, after base removal bookkeeping, hands each picked orb's share to the target's HP
 * handler.
 */
using UnityEngine;

namespace Ire
{
	public class HPOrbs : Orbs
	{
		#region Functions

		/// <summary>
		/// 줏었을 때
		/// </summary>
		/// <param name="orb"></param>
		public override void OnPickup(Orb orb)
		{
			base.OnPickup(orb);

			if(targetController != null)
			{
				targetController.OnHPOrbPickup(amount_per_orb);
			}
		}
		#endregion
	}
}
