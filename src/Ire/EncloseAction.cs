using UnityEngine;

// 몸에 붙어 다니므로 action 바운드에 타격되지만 몸에는 영향을 끼치지 않는 action
namespace Ire
{
	public class EncloseAction : StickyAction {
		/// <summary>
		/// Adds nothing to StickyAction; its behaviour comes from the action data.
		/// </summary>
		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);
		}
    }
}
