/*
 * Sticky repeating action registered with its creator under its action name while it is alive, and
 * unregistered in Destroy before the base cleanup.
 */
using UnityEngine;

// 고정 타점에 대한 동작
namespace Ire
{
	public class GestureAction : StickyAction {

		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);

			creator.AddAniAction(actionData.Name, this);
		}

        public override void Destroy()
		{
			creator.RemoveAniAction(actionData.Name);

			base.Destroy();
		}
    }
}
