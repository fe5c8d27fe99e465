/*
 * When the affect has an effect object carrying HPOrbs, detaches that effect from its parent. It
 * then hands the effect the target, an orb count and a total heal amount.
 */
using UnityEngine;


namespace Ire
{
public class Affect_HPRecover : Affect {

	public Affect_HPRecover() {

	}

	public override void Init(MoveController creator, MoveController target,ActionType action_type, SDataAffect affect_data, Vector3 attack_dir) {
		base.Init(creator, target, action_type, affect_data, attack_dir);
	}

	protected override void Act() {
		if (effect != null) {
			effectTransform.parent = null;

			HPOrbs orbs = effect.GetComponent<HPOrbs>();
			if (orbs != null) {
				// AttackRate is in ten-thousandths of max health: 2500 heals 25%, spread over
				// ceil(2.5) = 3 orbs.
				float amount = (affectData.AttackRate) * 0.0001f;
				float taegetTotalHP = target.HP.maxHealth * amount;
				int orbCount = Mathf.CeilToInt(amount * 10);
				orbs.Init(target, orbCount, taegetTotalHP);
			}

		}
	}
	
	public override void Stop() {
		// These timing fields are cleared before base.Stop runs.
		dotCount			= -1;
		remainTime			= 0;
		hold_TimePerDot		= 0;
		base.Stop();
	}

}
}
