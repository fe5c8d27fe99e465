/*
 * Raises the target's attack, element and abnormal power by AttackRate ten-thousandths of their
 * current values, using a pooled Ability. Stop removes that same object and refunds it, so it
 * relies on Act having run.
 */
using UnityEngine;


namespace Ire
{
public class Affect_PowerUp : Affect {

	private Ability powerUp;

	public Affect_PowerUp() {

	}

	public override void Init(MoveController creator, MoveController target,ActionType action_type, SDataAffect affect_data, Vector3 attack_dir){
		powerUp = null;

		base.Init(creator,target, action_type, affect_data, attack_dir);
	}
	
	protected override void Act() {
		powerUp = AbilityCalculator.GetAbilityVariable();
		
		// Example: AttackRate 1000 on attack power 800 adds 80.
		float recoverRate = affectData.AttackRate * 0.0001f;
		powerUp.AttackPower = target.Ability.AttackPower * recoverRate;
		powerUp.ElementPower = target.Ability.ElementPower * recoverRate;
		powerUp.AbnormalPower = target.Ability.AbnormalPower * recoverRate;

		target.Ability.Add(powerUp);
	}
	
	public override void Stop() {
		base.Stop();
		target.Ability.Remove(powerUp);
		AbilityCalculator.RefundAbilityVariable(powerUp);
	}

}
}
