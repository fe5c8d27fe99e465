/*
 * Deals ExplosionRate ten-thousandths of the target's max health, skipping the base formula's
 * parry, guard and critical steps. When stopped, it deactivates the target's Explosion abnormal.
 */
using UnityEngine;


namespace Ire
{
public class Affect_Explosion : Affect_Damage {

	public Affect_Explosion() {

	}

	public override void Init(MoveController creator, MoveController target,ActionType action_type, SDataAffect affect_data, Vector3 attack_dir) {
		base.Init(creator, target, action_type, affect_data, attack_dir);
	}
	
	protected override void CalculateDamage() {
		float playerHP = target.HP.maxHealth;
		// Example: 20000 max health with ExplosionRate 500 gives 1000 damage, which also sets
		// groggy.
		physicalDamage = playerHP * affectData.ExplosionRate * 0.0001f;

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
			Abnormal item = target.Status.GetAbnormal(AbnormalType.Explosion);
			if (item != null) {
				item.DeActivate();
			}
        }
    }

}
}
