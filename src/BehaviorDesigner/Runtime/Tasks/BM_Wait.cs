/*
 * Stops the AI and succeeds once waitTimeMS has elapsed. The timer is built at awake, reset in
 * OnStart and OnReset, and advanced by Update. OnStart also sets isCancelableByPauseBehavior to
 * false, while OnPause and OnEnd do nothing.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks {
    [HelpURLAttribute("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=22")]
    [TaskIconAttribute("{SkinColor}WaitIcon.png")]
    public class BM_Wait : BM_ActionBase {
        public float waitTimeMS = 500;

        private BehaviorTimer tm;

        public BM_Wait():base() {
        }

	    public override void OnAwake() {
            base.OnAwake();
            // Built once, so changing waitTimeMS later has no effect until the task is awakened
            // again.
            tm = new BehaviorTimer(waitTimeMS);
	    }

        public override void OnStart() {
            isCancelableByPauseBehavior = false;
            aiController.Stop();

            tm.Reset();
            base.OnStart();	
        }
        public override void OnPause(bool paused) {

        }

        protected override TaskStatus Update() {
            return tm.Update(deltaTime) ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnReset() {
			tm.Reset();
        }

        public override void OnEnd() {
			
        }
    }
}
