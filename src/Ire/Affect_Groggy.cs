/*
 * Makes the target groggy for the affect data's HoldTime when acting, and releases it in Stop
 * after the base stop logic.
 */
using UnityEngine;


namespace Ire
{
public class Affect_Groggy : Affect {
	
	public Affect_Groggy() {

	}

	public override void Init(MoveController creator, MoveController target,ActionType action_type, SDataAffect affect_data, Vector3 attack_dir) {
		base.Init(creator, target, action_type, affect_data, attack_dir);
	}

	protected override void Act() {
		target.MakeGroggy(affectData.HoldTime);
	}
	
	public override void Stop() {
		base.Stop();
		target.ReleaseGroggy();
    }

}
}
