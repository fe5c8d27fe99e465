/*
 * Runs the AI around its current target through four points on a circle. It stops once the
 * target's facing and the direction from the next point to the AI are at least minAngleExit apart,
 * or once the target is lost. OnStart stops the AI and builds naviTable through SetPatrolTarget,
 * and FixedUpdate takes a new point on arrival or sends the run order again. runFail mirrors the
 * points to the other side, and Update flips it when the 1000 ms timer made with each new point
 * expires. startPoint is recorded on the first run only.
 */
using Ire;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks {
    [HelpURLAttribute("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=22")]
    [TaskIconAttribute("{SkinColor}TaskGuardIcon.png")]
    public class BM_TakeBack : BM_ActionBase {
        public bool isPlayer = false;

        public float minAngleExit = 180f;

        private Queue<Vector3> naviTable;
        private Nullable<UnityEngine.Vector3> movePoint;
        private Nullable<UnityEngine.Vector3> startPoint;
        private BehaviorTimer maxTimeTimer;
        /// <summary>
        /// Selects the rotation sign, +1 or -1, for the next SetPatrolTarget call.
        /// </summary>
        private bool runFail = false;

        public BM_TakeBack():base() { }

        public override void OnStart() {
            aiController.Stop();
            SetPatrolTarget();
            movePoint = null;
            maxTimeTimer = null;

            // Only the first run records its position; later runs keep it.
            startPoint = startPoint == null ? this.transform.position : startPoint;
            base.OnStart();
        }

        private void SetPatrolTarget() {
            MoveController target = aiController.TargetController;
            if (target == null) {
                return;
            }

            var point = new Vector3[4];
            // Points from the target to the AI. It is turned about the up axis by 45, 90, 135 and
            // 200 degrees, times the sign, then normalized and scaled by length.
            Vector3 fromPlayerToTarget = this.transform.position - target.CachedTransform.position;
            int addV = runFail ? -1 : 1;
            CharacterController cc = target.GetComponentInChildren<CharacterController>();
            // Three times the CharacterController radius, or 5 without one. With the target at the
            // origin, the AI at (4,0,0) and radius 0.5, the first point is about (1.06,0,-1.06)
            // and the second is (0,0,-1.5).
            float length = cc != null ? cc.radius * 3f : 5f; 
            var point1 = target.CachedTransform.position + (Quaternion.AngleAxis(45 * addV, new Vector3(0, 1, 0)) * fromPlayerToTarget).normalized * length;
            var point2 = target.CachedTransform.position + (Quaternion.AngleAxis(90 * addV, new Vector3(0, 1, 0)) * fromPlayerToTarget).normalized * length;
            var point3 = target.CachedTransform.position + (Quaternion.AngleAxis(135 * addV, new Vector3(0, 1, 0)) * fromPlayerToTarget).normalized * length;
            var point5 = target.CachedTransform.position + (Quaternion.AngleAxis(200 * addV, new Vector3(0, 1, 0)) * fromPlayerToTarget).normalized * length;
            point[0] = point1;
            point[1] = point2;
            point[2] = point3;
            point[3] = point5;

            // Rebuilt on every start; a missing target leaves the previous queue in place.
            naviTable = new Queue<Vector3>(point);
        }

        private bool Continue() {
            return !IsExitAngle();
                
        }

        protected override TaskStatus ReturnSuccess() {
            return base.ReturnSuccess();
        }

        protected override bool ReturnRunning() {
            return base.ReturnRunning();
        }

        protected override TaskStatus Update() {
            if (maxTimeTimer != null) {
                if (maxTimeTimer.Update(deltaTime)) {
                    runFail = !runFail;
                    return TaskStatus.Success;
                }
            }

            return TaskStatus.Success;
        }
        protected override TaskStatus FixedUpdate(float deltaTime) {

            // Leaving the neutral state fails the task.
            if (!behaviorTree.IsNeutral()) {
                return TaskStatus.Failure;
            }

            if (Continue()) {
                if (movePoint == null || isArrive()) {
                    // Once all four points are used, the task fails.
                    if (naviTable.Count == 0) {
                        return TaskStatus.Failure;
                    }
                    movePoint = naviTable.Dequeue();
                    aiController.MoveTo(movePoint.Value, new UnityEngine.Vector2(0, 1), aiController.speedRun, 2f, true, Command.Run);
                    // Each new point gets a fresh 1000 ms timer, which Update uses to flip
                    // runFail.
                    maxTimeTimer = new BehaviorTimer(1000f);
                } else {
                    // The run order is sent again every tick toward the same point.
                    aiController.MoveTo(movePoint.Value, new UnityEngine.Vector2(0, 1), aiController.speedRun, 2f, true, Command.Run);
                }
                return TaskStatus.Running;
            }
            return TaskStatus.Success;
        }


        private bool IsExitAngle() {
            // Losing the target counts as exiting.
            if (aiController.TargetController == null) {
                return true;
            }
            if (movePoint == null) {
                return false;
            }
            // Example with minAngleExit 90: the target faces (0,0,1), the AI is at the origin and
            // the point is at (0,0,2). The direction is (0,0,-1), the angle is 180, and the task
            // exits. Vector3.Angle never exceeds 180, so the default of 180 exits only when the
            // two directions are exactly opposite.
            var targetPos = (aiController.CachedTransform.position - movePoint.Value).normalized;
            float interAngle = Vector3.Angle(aiController.TargetController.CachedTransform.forward, targetPos);
    
            return interAngle >= minAngleExit;
        }


        private bool isArrive() {
            var p1 = new Vector3(transform.position.x, 0, transform.position.z);
            var p2 = new Vector3(movePoint.Value.x, 0, movePoint.Value.z);
            float dist = UnityEngine.Vector3.Distance(p1, p2);
            // Flat distance threshold of 0.5.
            return movePoint != null && dist <= 0.5f ? true : false;
        }
        public override void OnEnd() {
            // Turns the AI toward its target as the task ends.
            aiController.LookTarget();
            base.OnEnd();
        }
    }
}
