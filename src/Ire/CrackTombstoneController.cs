/*
 * Breakable tombstone that hides itself and its spawned pieces on OnEnd; Useable runs Reset, which
 * reactivates and re-enables the renderer and sets a zero invincibility time.
 */
using UnityEngine;


namespace Ire
{
	public class CrackTombstoneController : BreakableController
	{
		protected override void Reset ()
		{
			this.gameObject.SetActive(true);
			GetComponent<Renderer>().enabled = true;
			base.Reset();
			if( hp != null )
			{
				hp.Invincible(0.0f);
			}
		}
		
		protected override void OnEnd ()
		{
			for (int i=0, iend=newGameObjects.Length; i<iend ; ++i)
			{
				newGameObjects[i].SetActive(false);
			}
			this.gameObject.SetActive(false);
		}
		
		public void Useable()
		{
			Reset();
		}
		
	}
}
