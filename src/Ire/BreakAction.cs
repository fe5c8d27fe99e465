/*
 * When created, reports a part hit on the target using the creator's PartAttackTo and then
 * destroys itself. Like BackAction, it skips the base Init, so it has no hit area or layers.
 */
using UnityEngine;

// 장식품이나 파괴 가능한 몹에게만 쓸 수 있는 물리
namespace Ire
{
	public class BreakAction : OneAction {
		MoveController target;

		public override void Init(MoveController creator, MoveController target, SDataAction action_data) {
			this.creator = creator;
			this.target = target;

			actionData = action_data;

			StartAct();
		}

        protected override void Act() {
            if (target != null && target.HP != null)
            {
				target.OnPart_Hit(creator.PartAttackTo);
            }
										
			Destroy();
		}
    }
}
