using UnityEngine;

// 위치 고정, 액션 이펙트 영역을 타격하면 일정드론 데미지를 여러번 준다
// :: DotAffect 와 헷깔리지 않도록 주의
namespace Ire
{
	/// <summary>
	/// Adds nothing to DotAction; FloorAction builds ground-placed repeated hits on it.
	/// </summary>
	public class AloneAction : DotAction
	{
		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);
        }
    }
}
