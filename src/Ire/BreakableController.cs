using UnityEngine;

namespace Ire
{
	/// <summary>
	/// A breakable object (a tombstone, a marker) that attacks can target on the "breakable"
	/// layer. When it dies the intact model gives way to its broken pieces, and at the end the
	/// object leaves play, the pieces staying behind; Reset brings the intact object back with
	/// full health.
	/// </summary>
	public class BreakableController : MoveController
	{
		/// <summary>
		/// The broken pieces, shown in place of the object once it breaks.
		/// </summary>
		[SerializeField]
		protected GameObject[] newGameObjects = new GameObject[0];

		protected override void Reset()
		{
			ShowBroken(false);
			base.Reset();
			this.gameObject.layer = LayerMask.NameToLayer("breakable");
			if (hp != null)
			{
				hp.Reset();
			}
		}

		public override void OnDie(Affect_Damage affect)
		{
			ShowBroken(true);
			base.OnDie(affect);
		}

		// Hidden, not destroyed: its spawner may still show, hide or reset it.
		protected override void OnEnd()
		{
			this.gameObject.SetActive(false);
		}

		protected void ShowBroken(bool broken)
		{
			Renderer intact = GetComponent<Renderer>();
			if (intact != null)
			{
				intact.enabled = !broken;
			}
			for (int i = 0, iend = newGameObjects.Length; i < iend; ++i)
			{
				if (newGameObjects[i] != null)
				{
					newGameObjects[i].SetActive(broken);
				}
			}
		}
	}
}
