/*
 * Moves the AI one step sideways to its left while it keeps facing a live target, and succeeds
 * once it reaches that point or its timer runs out. OnAwake builds the timeout timer, and OnStart
 * resets it and clears the stored point. FixedUpdate advances the timer each tick, picks a point
 * through WhereToGo when none is stored, and sends one MoveTo order for that point. OnEnd clears
 * the stored point so the next run starts fresh.
 */
using Ire;
using System;

namespace BehaviorDesigner.Runtime.Tasks {

    [HelpURLAttribute("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=22")]
    public class BM_MoveTo : BM_ActionBase {
        public int maxTimeMS = 3000;
        public float weavingWidth = 1f;
        public bool isGuarding = false;

        /// <summary>
        /// Null means no point has been chosen yet, and FixedUpdate then picks one and orders the
        /// move.
        /// </summary>
        private Nullable<UnityEngine.Vector3> movePoint;
        private BehaviorTimer overTimer;

        public BM_MoveTo():base() { }

        public override void OnAwake() {
            base.OnAwake();
            // The timer is built once from maxTimeMS, so changing that field later has no effect
            // until the task is awakened again.
            overTimer = new BehaviorTimer(maxTimeMS);
        }

        public override void OnStart() {
            overTimer.Reset();

            movePoint = null;

            base.OnStart();
        }
        protected override TaskStatus FixedUpdate(float deltaTime) {
            // The timer advances before any early return, so ticks with weaving disabled still
            // count toward the timeout.
            overTimer.Update(deltaTime);
            if (!aiController.enableWeaving) {
                return TaskStatus.Failure;
            }
            
            if (aiController.TargetController != null && aiController.TargetController.HP.IsAlive) {
                aiController.LookTarget();

                if (movePoint != null) {
                    // Arrival ignores height: with the point at (3,5,0) and the AI at (3.05,0,0),
                    // the flat distance is 0.05, which is under 0.1, so the task succeeds.
                    if (Distance2D(movePoint.Value, transform.position) <= 0.1f || overTimer.IsOver()) {
                        movePoint = null;
                        return TaskStatus.Success;
                    }
                }

                if (movePoint == null ) {
                	MoveInfo info = WhereToGo();
                    movePoint = info.pos;
                    // Guarding halves the speed (4 becomes 2) and replaces the chosen command with
                    // Guard.
                    aiController.MoveTo(movePoint.Value, info.runAni,  isGuarding ? info.speed * 0.5f : info.speed, 1f,false, isGuarding ? Command.Guard : info.cmd); 
                }

                return TaskStatus.Running;
            }

            // A missing or dead target ends the task as Success rather than Failure.
            return TaskStatus.Success;
        }

        private bool IsThereAnyone(UnityEngine.Vector3 pos)
        {
            return false;
        }
        private MoveInfo WhereToGo() {
            UnityEngine.Vector3 forward = aiController.CachedTransform.forward.normalized;
            UnityEngine.Vector3 currentPos = aiController.CachedTransform.position;
            // Rotating forward by 270 degrees about the up axis gives the AI's left. With forward
            // (0,0,1) and width 1, the point lands at currentPos + (-1,0,0).
            UnityEngine.Vector3 newPos = currentPos + (UnityEngine.Quaternion.AngleAxis(270, new UnityEngine.Vector3(0, 1, 0)) * forward).normalized * weavingWidth;
            
            MoveInfo info = new MoveInfo();
            info.cmd = Command.Run;
            info.speed = aiController.speedWalk;
            info.runAni = new UnityEngine.Vector2(-1,-1);
            info.pos = newPos;

            return info;
        }
        private float Distance2D(UnityEngine.Vector3 pos1, UnityEngine.Vector3 pos2) {
            // Vector3 is a struct, so zeroing y changes only these copies and leaves the caller's
            // vectors untouched.
            pos1.y = 0;
            pos2.y = 0;

            return UnityEngine.Vector3.Distance(pos1, pos2);
        }

        public override void OnEnd() {
            movePoint = null;
        }
    }
}
