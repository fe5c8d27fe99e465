/*
 * Kills the target with a Blast destruction instead of dealing damage; CalculateDamage is left
 * empty so no values are computed.
 */
using UnityEngine;


namespace Ire
{
public class Affect_Fall : Affect_Damage {

	public Affect_Fall() {

	}

	public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir) {
		base.Init(creator, target, action_type, affect_data, attack_dir);
	}

	
	protected override void CalculateDamage() {
	}
	
	protected override void Act() {
		if(target != null) {
			target.HP.KillMySelf(DestructionType.Blast);
        }
    }
}
}
