/*
 * Stuns the target for HoldTime when acting. Stop releases the stun after the base stop logic and
 * deactivates the Stun abnormal.
 */
using UnityEngine;


namespace Ire
{
public class Affect_Stun : Affect {

	public Affect_Stun() {

	}

	public override void Init(MoveController creator, MoveController target,ActionType action_type, SDataAffect affect_data, Vector3 attack_dir){
		base.Init(creator,target, action_type, affect_data, attack_dir);
	}
	
	protected override void Act() {
		target.MakeStun(affectData.HoldTime);
	}
	
	public override void Stop() {
		base.Stop();

		target.ReleaseStun();
		// Deactivation is skipped when the target has no Status.
		if(target.Status != null) {
			Abnormal item = target.Status.GetAbnormal(AbnormalType.Stun);
			if (item != null) {
				item.DeActivate();
			}										
		}
	}
}
}
