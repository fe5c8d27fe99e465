/*
 * Repeats Act on a timer: Init splits HoldTime into NumDot intervals and starts at once. Each Act
 * opens a new victim window, closes it after one Time.maximumDeltaTime and schedules the next Act.
 */
using UnityEngine;

namespace Ire {
	// Act() 를 반복으로 실행해야 하는 경우는 hold_TimePerDot 이 계속 사용되므로 별도로 선언하지 않았다
    // :: 굳이 별도로 작성하지 않음
    public class DotAction : ActionBase
    {
        protected int dotCount;
		protected float hold_TimePerDot;
		protected float oneActionHoldTime;

		public override void Init(MoveController creator, MoveController target, SDataAction action_data) {
			base.Init(creator, target, action_data);

			oneActionHoldTime = Time.maximumDeltaTime;
			if (action_data.HoldTime > 0.0f) {
				dotCount = action_data.NumDot;
				hold_TimePerDot = action_data.HoldTime / dotCount;
			} else {
				dotCount = 1;
				hold_TimePerDot = 0.0f;
			}

			StartAct();
		}

		/// <summary>
		/// Trace with NumDot 3 and HoldTime 3: Acts at 0, 1 and 2 s leave dotCount at 2, 1 and 0,
		/// and the fourth Act reaches -1 and destroys. With HoldTime 0, a second Act follows after
		/// maximumDeltaTime and destroys.
		/// </summary>
		protected override void Act() {
			base.Act();

			dotCount--;
			if (dotCount < 0){
				Destroy();
			} else if (hold_TimePerDot > 0.0f) {
				Invoke ("StopAct", oneActionHoldTime);
				Invoke ("Act", hold_TimePerDot);
			} else {
				Invoke ("Act", oneActionHoldTime);
			}
		}
	}
}
