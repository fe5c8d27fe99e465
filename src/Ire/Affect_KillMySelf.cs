/*
 * A damage affect whose calculation always gives zero physical damage, while the inherited Act
 * still reports the hit to the target.
 */
using UnityEngine;


namespace Ire
{
public class Affect_KillMySelf : Affect_Damage {

	public Affect_KillMySelf() {

	}

	public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir) {
		base.Init(creator, target, action_type, affect_data, attack_dir);
	}

	
	protected override void CalculateDamage() {
		physicalDamage = 0;
	}
	
}
}
