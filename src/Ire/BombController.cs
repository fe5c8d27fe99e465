using UnityEngine;

namespace Ire
{
	/// <summary>
	/// An explosive drum; a monster it kills is recorded as a drum kill. It is a prop the
	/// player's blows set off: when it dies it blows up, and every monster within blastRadius
	/// takes its blast affect (a monster affect row).
	/// </summary>
	public class BombController : MonsterController
	{
		public float blastRadius = 4f;
		public string blastAffect = "Drum_Blast";

		/// <summary>
		/// The monsters' layers: the blast spares the player's side.
		/// </summary>
		public override int GetHostileLayers()
		{
			return 1 << LayerMask.NameToLayer("nightmare") |
				   1 << LayerMask.NameToLayer("fallen") |
				   1 << LayerMask.NameToLayer("giant");
		}

		public override void OnDie(Affect_Damage affect)
		{
			base.OnDie(affect);

			SDataAffect blast = GetAffect(blastAffect);
			if (blast == null)
				return;

			Collider[] hits = Physics.OverlapSphere(cachedTransform.position, blastRadius, GetHostileLayers());
			for (int i = 0; i < hits.Length; ++i)
			{
				MoveController target = hits[i].GetComponent<MoveController>();
				if (target == null || target == this || target.HP == null || !target.HP.IsAlive)
					continue;

				Affect_Damage damage = new Affect_Damage();
				damage.Init(this, target, ActionType.Enclose, blast, target.CachedTransform.position - cachedTransform.position);
				target.AddAffect(damage);
			}
		}
	}
}
