/*
 * Each act deals PoisonRate ten-thousandths of the target's max health, so 300 against 10000 HP
 * deals 30, and groggy is derived from it. Stop deactivates the target's Poison abnormal.
 */
using UnityEngine;


namespace Ire
{
public class Affect_Poison : Affect_Damage {

	public Affect_Poison() {

	}

	public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir) {
		base.Init(creator, target, action_type, affect_data, attack_dir);
	}

	
	protected override void CalculateDamage() {
		// Defense, guard and critical from the base formula play no part here.
		physicalDamage = target.HP.maxHealth * affectData.PoisonRate * 0.0001f;

		CalculateGroggy(physicalDamage);

	}


	protected override void Act() {
		if(target != null) {
			CalculateDamage();
			target.OnDamage(this);
		}
	}
	
	public override void Stop() {
		base.Stop();
		if(target.Status != null) {
			Abnormal item = target.Status.GetAbnormal(AbnormalType.Poison);
			if (item != null) {
				item.DeActivate();
			}
		}
	}

}
}
