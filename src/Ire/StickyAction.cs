using UnityEngine;

// 위치 고정, 액션 이펙트 영역을 타격하면 일정드론 데미지를 여러번 준다
namespace Ire
{
    public class StickyAction : DotAction
    {
		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
			base.Init(creator, target, action_data);

            // With no hold time the action is unparented so it stays where it was spawned.
            if (hold_TimePerDot == 0.0f)
            {
                cachedTransform.parent = null;
            }
        }
    }
}
