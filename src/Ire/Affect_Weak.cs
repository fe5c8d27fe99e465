/*
 * Changes the target's attack and element power by WeakRate ten-thousandths of their current
 * values. Act builds a pooled Ability and passes it to Remove. Stop passes the same object to Add,
 * refunds it and deactivates the Weak abnormal.
 */
using UnityEngine;


namespace Ire
{
public class Affect_Weak : Affect {

	private Ability weaken;

	public Affect_Weak() {

	}

	public override void Init(MoveController creator, MoveController target,ActionType action_type, SDataAffect affect_data, Vector3 attack_dir){
		weaken = null;
		base.Init(creator,target, action_type, affect_data, attack_dir);
	}

	protected override void Act() {
		weaken = AbilityCalculator.GetAbilityVariable();
		
		// Example: WeakRate 2000 on attack power 1000 gives an amount of 200.
		float weakenRate = affectData.WeakRate * 0.0001f;
		weaken.AttackPower = target.Ability.AttackPower * weakenRate;
		weaken.ElementPower = target.Ability.ElementPower * weakenRate;
		
		target.Ability.Remove(weaken);
	}
	

	public override void Stop() {
		base.Stop();
		target.Ability.Add(weaken);
		AbilityCalculator.RefundAbilityVariable(weaken);

		if(target.Status != null) {
			Abnormal item = target.Status.GetAbnormal(AbnormalType.Weak);
			if (item != null) {
				item.DeActivate();
			}
		}
	}

}
}
