/*
 * While active, grants the target a Parry value of 1 through a pooled Ability. Act adds it, and
 * Stop removes the same object and refunds it to the pool.
 */
using UnityEngine;


namespace Ire
{
public class Affect_Parry : Affect {

	private Ability parry;

	public Affect_Parry() {

	}

	public override void Init(MoveController creator, MoveController target,ActionType action_type, SDataAffect affect_data, Vector3 attack_dir){
		parry = null;

		base.Init(creator,target, action_type, affect_data, attack_dir);
	}
	
	protected override void Act() {
		parry = AbilityCalculator.GetAbilityVariable();
		parry.Parry = 1.0f;
		target.Ability.Add(parry);
		
	}
	
	public override void Stop() {
		base.Stop();
		target.Ability.Remove(parry);
		AbilityCalculator.RefundAbilityVariable(parry);
	}

}
}
