/*
 * One-shot action registered with its creator under its action name while it is alive, and
 * unregistered in Destroy before the base cleanup.
 */
using UnityEngine;

// 고유 애니메이션 발동
namespace Ire
{
	public class BodyAction : OneAction {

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
