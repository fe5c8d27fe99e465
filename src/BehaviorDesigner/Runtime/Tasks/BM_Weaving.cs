/*
 * Walks the AI in steps to points found by Util.GetMovablePoint behind it, turning every tick to
 * face its target. SetMovePoint uses up one of _loopCount steps, stores the result in where and
 * orders the walk. Update picks the next step on arrival or when overTimer fires, and succeeds
 * when steps run out or the target distance leaves the allowed band. A zero where.pos means no
 * point: Update then fails, and OnPause does not resume.
 */
using Ire;
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks {

    [HelpURLAttribute("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=22")]
    [TaskIconAttribute("{SkinColor}WaitIcon.png")]
    public class BM_Weaving : BM_ActionBase {
        public int maxTimeMS = 10000;
        public int loopCount = 2;
        public bool isLoopRandomIntheSet = false;
        public float weavingWidth = 3f;
        public bool isGuarding = false;
        public bool isLance = false;
        public float remainMinTargetDistance = 2f;
        public float remainMaxTargetDistance = 20f;

        private BehaviorTimer overTimer;

        /// <summary>
        /// A zero position means no step is stored.
        /// </summary>
        private MoveInfo where = new MoveInfo();
        private int _loopCount;
        public BM_Weaving() : base() { }

        public override void OnAwake() {
            base.OnAwake();
            overTimer = new BehaviorTimer(maxTimeMS);
        }

        public override void OnStart() {
			overTimer.Reset ();

            // With the random option, Random.Range(0, 2) returns 0 or 1, so loopCount 2 gives 2 or
            // 1 steps.
            _loopCount = loopCount - (isLoopRandomIntheSet ? UnityEngine.Random.Range(0, loopCount) : 0);
            SetMovePoint();

            base.OnStart();
        }

        public override void OnPause(bool paused) {
            // On unpause, the walk to the stored point is sent again only if the tree is neutral
            // and the AI can move.
            if (!paused && where.pos != Vector3.zero && behaviorTree.IsNeutral() && behaviorTree.IsMovable()) {
                aiController.MoveTo(where.pos, where.runAni, aiController.speedWalk, 1f, false, where.cmd);
            }
            base.OnPause(paused);
        }
        protected override TaskStatus ReturnSuccess() {
            // An AI that cannot move is stopped and the task succeeds.
            if (!behaviorTree.IsMovable()) {
                aiController.Stop();
                return TaskStatus.Success;
            }
            return base.ReturnSuccess();
        }

        protected override TaskStatus Update() {
            if (!aiController.enableWeaving) {
                return TaskStatus.Failure;
            }

            if (aiController.TargetController == null) {
                return TaskStatus.Failure;
            }

            if (where.pos == Vector3.zero) {
                return TaskStatus.Failure;
            }

            float distance = aiController.GetTargetDistance();
            // With the defaults 2 and 20, a distance of 1.5 or 25 ends the task with Success.
            if (distance < remainMinTargetDistance || distance > remainMaxTargetDistance) {
                return TaskStatus.Success;
            }

            if (aiController.TargetController.HP.IsAlive) {
				// Because of short-circuiting, overTimer does not advance on ticks where the AI
				// has arrived.
				if (isArrive() || overTimer.Update(deltaTime)) {
					if (!this.SetMovePoint()) {
						return TaskStatus.Success;
					}
				}

                // Rotates by the whole angle at once, so the AI snaps to face the target every
                // tick rather than turning gradually.
                float tAngle = behaviorTree.Angle(aiController.CachedTransform.forward, aiController.TargetController.CachedTransform.position - aiController.CachedTransform.position);
                aiController.CachedTransform.Rotate(0, tAngle, 0);
                if (isGuarding) {
                    // While guarding, the guard command is sent again along the new facing every
                    // tick.
                    aiController.SetCommand(aiController.CachedTransform.forward, where.cmd, false);
                }
                return TaskStatus.Running;
            }

            // A dead target stops the AI and fails the task.
            aiController.Stop();
            return TaskStatus.Failure;
        }


        private float GetSpeed(float speedRun) {
            if (aiController.CharacterAnimation is LanceComradeAnimation || aiController.CharacterAnimation is LancePlayerAnimation) {
                float stanceState = animator.GetFloat("Stance");
                if (stanceState == 1) {
                    return speedRun * 0.5f;
                }
                return speedRun;
            }
            else {
                if (isGuarding) {
                    return speedRun * 0.5f;
                }
                return speedRun;
            }

        }

        private bool IsThereAnyone(UnityEngine.Vector3 pos)
        {
            return false;
        }
        private bool SetMovePoint() {
            // No steps left, so the caller ends the task.
            if (_loopCount <= 0) {
                return false;
            }

            _loopCount--;

            where = WhereToGo();
            // A zero position from the search means no movable point was found.
            if (where.pos == Vector3.zero) {
                return false;
            }

            aiController.MoveTo(where.pos, where.runAni, aiController.speedWalk, 1f, false, where.cmd);

            return true;
        }
        private MoveInfo WhereToGo() {
            // The command is Guard when guarding and None otherwise, and a lance forces Run.
            Command cmd = isGuarding ? Command.Guard : Command.None;
			MoveInfo info = new MoveInfo();
			info.cmd = cmd;
			info.speed = aiController.speedWalk;
            info.runAni = new UnityEngine.Vector2(-1,0);
            // The search distance is weavingWidth minus the AI radius, so width 3 and radius 0.5
            // give 2.5.
            info.pos = Util.GetMovablePoint(aiController.CachedTransform.position, -aiController.CachedTransform.forward, 90f, 30f, weavingWidth - aiController.GetRadius());

            if (isLance) {
                info.cmd = Command.Run;
            }

            return info;
        }
        private bool isArrive() {

            var p1 = new Vector3(transform.position.x, 0, transform.position.z);
            var p2 = new Vector3(where.pos.x, 0, where.pos.z);
            float dist = UnityEngine.Vector3.Distance(p1, p2);
            // Flat distance threshold of 0.5, ignoring height.
            return dist <= 0.5f;
        }
        public override void OnEnd() {
            aiController.Stop();
            base.OnEnd();
            // The stored step is cleared only while a target still exists; otherwise it is kept.
            if (aiController.TargetController != null)
            {
                where = default(MoveInfo);
            }
        }
    }
}
