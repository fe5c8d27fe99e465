using UnityEngine;

// 위치 고정, 액션 이펙트 영역을 타격하면 데미지
namespace Ire
{
	/// <summary>
	/// Starts acting right after Init; ending it is left to subclasses.
	/// </summary>
	public class OneAction : ActionBase
	{
		public override void Init(MoveController creator, MoveController target, SDataAction action_data) {
			base.Init(creator, target, action_data);

			StartAct();
		}
    }
}
