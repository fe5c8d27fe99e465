/*
 * Applies its affect straight to the given target when created, with no hit area. Init skips the
 * base setup, so there is no layer mask, projectile, cached transform or back-attack pairing, and
 * Act destroys the action at once.
 */
using UnityEngine;

// 무조건 타겟에 데미지 발생, 위치 이동 없음, 데미지 발생 영역 없음
namespace Ire
{
	public class BackAction : OneAction {
		MoveController target;

		public override void Init(MoveController creator, MoveController target, SDataAction action_data) {
			this.creator = creator;
			this.target = target;

			actionData = action_data;

			StartAct();
		}

        protected override void Act()
		{
			if (target != null && target.HP != null && target.HP.IsAlive)
			{
				Affect affect = CreateAffect(actionData, target);
				if (affect != null)
				{
					target.AddAffect(affect);
				}
			}

			Destroy();
		}
    }
}
