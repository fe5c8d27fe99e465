/*
 * Raises the target's defense and four elemental resists by DefenseRate, in ten-thousandths, of
 * their current values. Act takes a pooled Ability, fills it and adds it to the target. Stop
 * removes that same object and refunds it to the pool, so it relies on Act having run first.
 */
using UnityEngine;


namespace Ire
{
public class Affect_DefenseUp : Affect {

	private Ability defenseUp;
	
	public Affect_DefenseUp() {

	}

	public override void Init(MoveController creator, MoveController target,ActionType action_type, SDataAffect affect_data, Vector3 attack_dir){
		defenseUp = null;

		base.Init(creator,target, action_type, affect_data, attack_dir);
	}
	
	protected override void Act() {
		defenseUp = AbilityCalculator.GetAbilityVariable();
		
		float defenseRecoverRate = affectData.DefenseRate * 0.0001f;
		// The bonus scales with the current value: DefenseRate 2000 on defense 500 adds 100.
		defenseUp.DefensePower = target.Ability.DefensePower * defenseRecoverRate;
		
		defenseUp.FireResist = target.Ability.FireResist * defenseRecoverRate;
		defenseUp.WindResist = target.Ability.WindResist * defenseRecoverRate;
		defenseUp.ElectronicResist = target.Ability.ElectronicResist * defenseRecoverRate;
		defenseUp.DarknessResist = target.Ability.DarknessResist * defenseRecoverRate;
		
		target.Ability.Add(defenseUp);
		
	}
	
	public override void Stop() {
		base.Stop();
		target.Ability.Remove(defenseUp);
		AbilityCalculator.RefundAbilityVariable(defenseUp);
	}

}
}
