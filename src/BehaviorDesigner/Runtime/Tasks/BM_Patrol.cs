/*
 * Runs the AI through a queue of patrol objects. The queue comes from aiController.patrolPoints
 * or, for a player, from every enabled Mother that has a valid path and no NPCSpawner child,
 * sorted by navigation distance. SetPatrolTarget fills naviTable, and NextTarget takes the next
 * usable object into targetObject, targetMother and movePoint and orders a run there. FixedUpdate
 * checks arrival and moves on to the next stop. Non-player patrols copy the objects back into the
 * queue once it empties. Player patrols end after the last stop, and when one reaches a Mother in
 * Detect or Attack they stop and wait for a nearby target.
 */
using Ire;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks {

    [HelpURLAttribute("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=22")]
    [TaskIconAttribute("{SkinColor}TaskGuardIcon.png")]
    public class BM_Patrol : BM_ActionBase {
        public bool IsPatrolMode = false;
        public bool isFollowEnd = false;
        public bool isPlayer = false;
        public float BreakTargetDistance = 1.0f;
        /// <summary>
        /// Filled by SetPatrolTarget, and also the source from which non-player patrols refill
        /// naviTable.
        /// </summary>
        public GameObject[] PatrolTargetObjects = null;

        /// <summary>
        /// Remaining stops in visiting order; each NextTarget call removes at least one.
        /// </summary>
        private Queue<GameObject> naviTable;

        /// <summary>
        /// Position of the current stop, or null once the queue is exhausted.
        /// </summary>
        private Nullable<UnityEngine.Vector3> movePoint;

        private GameObject targetObject;
        /// <summary>
        /// Set only for players; its CurState decides whether a stop is skipped, waited at or
        /// abandoned.
        /// </summary>
        private Mother targetMother;

        /// <summary>
        /// Runs for 1000 ms for players and 2000 ms for others; NextTarget resets it whenever it
        /// picks a stop.
        /// </summary>
        private BehaviorTimer moveTimer;

        private bool isPlayerWait; // 플레이어의 경우 타겟 오브젝트를 오버하면 이 모드로 전환되는데, 이체크는 오버타겟의 재초기화를 막아줌 
        /// <summary>
        /// When set, ReturnSuccess stops the AI and reports Success; OnEnd clears it.
        /// </summary>
        private bool isReturn;

        public BM_Patrol() : base() { }

        public override void OnAwake() {
            base.OnAwake();
            if (isPlayer) {
                moveTimer = new BehaviorTimer(1000);
                // A player builds its queue once here, while a non-player builds it in OnStart and
                // only when no target is found.
                SetPatrolTarget();
            } else {
                moveTimer = new BehaviorTimer(2000);
            }

        }
        public override void OnStart() {

            if (isPlayer) {
                MoveController target = behaviorTree.ChangeClosesTarget(10f);
                if (target != null) {
                    aiController.SetTargetController(target);
                    isReturn = true;
                }
            } else {
                if (aiController.SearchTargetController()) {
                    // When a target is found, the queue is left as it is and the target's object
                    // becomes targetObject.
                    targetObject = aiController.TargetController.gameObject;
                } else {
                    SetPatrolTarget();
                }
            }
            moveTimer.Reset();

            // If the tree is not neutral or the AI cannot move, the run is marked to return at
            // once.
            if (!behaviorTree.IsNeutral() || !behaviorTree.IsMovable()) {
                isReturn = true;
            }
            else if (isPlayer) {
                // A player resumes its current stop only while that stop's Mother is Idle or
                // Detect. Otherwise it moves on, and with neither a next stop nor a target it
                // stops and returns.
                if (targetObject == null || targetMother == null || (targetMother.CurState != Mother.State.Idle && targetMother.CurState != Mother.State.Detect)) {
                    if (!NextTarget() && !aiController.SearchTargetController()) {
                        behaviorTree.aiController.Stop();
                        isReturn = true;
                    }
                } else {
                    if (aiController.SearchTargetController()) {
                        isReturn = true;
                    } else {
                        // Sends the run order again toward the kept movePoint.
                        moveContinue();
                    }
                }
            }
            else {
                // A non-player with no current stop and an empty queue clears its command and
                // returns.
                if (targetObject == null && !NextTarget()) {
                    aiController.SetCommand(Vector3.zero, Command.None, false);
                    isReturn = true;
                }
            }
            base.OnStart();
        }

        private void SetPatrolTarget() {
            // Configured patrol points take priority over the scene search.
            if (aiController.patrolPoints != null && aiController.patrolPoints.Length > 0) {
                PatrolTargetObjects = aiController.patrolPoints;
            } else {

                if (isPlayer) {
                    // Scene search example: of three Mothers, one disabled and one with an
                    // NPCSpawner child, a single entry is left; the sort then puts the nearest by
                    // navigation distance first.
                    var findedList = UnityEngine.Object.FindObjectsOfType<Mother>().ToList().FindAll(x => {
                        return x.enabled && x.IsValidPath() && x.GetComponentInChildren<NPCSpawner>() == null;
                    }).Select(x => x.gameObject);

                    PatrolTargetObjects = findedList.OrderBy(x => {
                        float ret = Util.GetNavigationDistance(aiController.CachedTransform.position, x.transform.position);
                        return ret;
                    }).ToArray();
                }
            }

            // Patrol mode is switched on even when nothing was found; in that case naviTable keeps
            // its previous value.
            IsPatrolMode = true;
            if (PatrolTargetObjects != null && PatrolTargetObjects.Length > 0) {
                naviTable = new Queue<GameObject>(PatrolTargetObjects);
            }
        }
        protected override TaskStatus ReturnSuccess() {
            if (isReturn) {
                aiController.Stop();
                return TaskStatus.Success;
            }

            // A DetectDistance of 10000 or more ends the task.
            if (aiController.DetectDistance >= 10000f) {
                return TaskStatus.Success;
            }

            if (!aiController.HP.IsAlive) {
                return TaskStatus.Success;
            }
            if (!behaviorTree.IsNeutral()) {
                aiController.Stop();
                return TaskStatus.Success;
            }
            if (!behaviorTree.IsMovable()) {
                aiController.Stop();
                return TaskStatus.Success;
            }

            return base.ReturnSuccess();
        }

        private bool Continue() {
            if (behaviorTree.IsBeEnemiesInDistance(7f)) {
                return false;
            }

            if (isPlayer) {
            if (targetObject != null) {
                if (targetObject.GetComponent<Mother>().InDetectedDistance != null &&
                    targetObject.GetComponent<Mother>().InDetectedDistance.Length > 0 &&
                    targetObject.GetComponent<Mother>().InDetectedDistance[0].method.Equals("OnWait")) {
                        return true;
                    }
                }
            }
            return true;
        }

        protected override TaskStatus FixedUpdate(float deltaTime) {


            // Each time the timer fires it restarts, and a waiting player leaves the wait state,
            // so the wait check below runs again at most every 1000 ms.
            if (moveTimer.Update(deltaTime)) {
                moveTimer.Reset();
                if (isPlayer) {
                    if (isPlayerWait) {
                        isPlayerWait = false;
                    }
                }
            }
            
            if (IsPatrolMode) {

                if (!isPlayer) {
                    // When a non-player's queue is empty, the objects are copied back into it and
                    // the tick returns Running. With no objects at all, the task fails.
                    if (naviTable != null && naviTable.Count == 0) {
                        if (PatrolTargetObjects != null && PatrolTargetObjects.Length > 0)
                        {
                            naviTable = new Queue<GameObject>(PatrolTargetObjects);
                            return TaskStatus.Running;
                        }
                        else
                        {
                            return TaskStatus.Failure;
                        }
                    }
                }

                // With no current stop, NextTarget tries to pick one. A false result means the
                // queue is empty, so the call in the second condition also returns false and the
                // patrol ends with Success.
                if (movePoint == null && NextTarget()) {
                } else if (movePoint == null && !NextTarget()) {
                    aiController.Stop();
                    return TaskStatus.Success;
                }

                if (isPlayer) {
                    if (isArrive()) {
                        if (!isPlayerWait) {
                            // Reaching a Mother in Detect or Attack stops the AI, clears the
                            // animation command and enters the wait state. The task succeeds if
                            // the tree finds a target at that moment.
                            if (targetMother != null && (targetMother.CurState == Mother.State.Detect || targetMother.CurState == Mother.State.Attack)) {
                                isPlayerWait = true;
                                aiController.Stop();
                                aiController.CharacterAnimation.SetCommand(Vector3.zero, Command.None);

                                if (behaviorTree.SearchTargetController()) {
                                    return TaskStatus.Success;
                                }
                                else {
                                    return TaskStatus.Running;
                                }
                            }

                            else if (NextTarget()) {
                            } else if (!NextTarget()) { // 모든 타겟의 배회 끝
                                // This branch is reached only when no usable stop is left.
                                aiController.Stop();
                                return TaskStatus.Success;
                            }
                        }
                        else { // 배회 대기상태
                            // While waiting, any target within range 10 ends the patrol with that
                            // target set.
                            MoveController target = behaviorTree.ChangeClosesTarget(10f);
                            if (target != null) {
                                aiController.SetTargetController(target);
                                return TaskStatus.Success;
                            }
                            else {
                                return TaskStatus.Running;
                            }
                        }
                    }
                    // 중간에 방해 받을 경우
                    else {
                        // A player already on the way drops the stop if its Mother leaves Idle,
                        // Detect and Attack, and ends if nothing is left.
                        if (targetMother != null && (targetMother.CurState != Mother.State.Idle && targetMother.CurState != Mother.State.Detect && targetMother.CurState != Mother.State.Attack)) {
                            if (!NextTarget()) {
                                aiController.Stop();
                                return TaskStatus.Success;
                            }
                        }
                    }
                    // A player with no target searches every tick: range 10 normally, and 10000
                    // once the queue holds no more stops.
                    if (aiController.TargetController == null) {
                        float findedDistance = 10f;
                        if (naviTable.Count <= 0) {
                            findedDistance = 10000f;
                        }
                        MoveController target = behaviorTree.ChangeClosesTarget(findedDistance);
                        if (target != null) {
                            aiController.SetTargetController(target);
                            return TaskStatus.Success;
                        }
                    }
                }
                else {
                    if (isArrive()) {
                        if (!NextTarget()) {
                            aiController.Stop();
                            return TaskStatus.Success;
                        }
                    }
                }               
            }

            return TaskStatus.Running;
        }

        /// <summary>
        /// Null entries, and for players any Mother whose state is not Idle, Detect or Attack, are
        /// skipped by recursing. Each call removes one entry, so the depth is bounded by the queue
        /// length. Example: [null, A in another state, B Idle] returns B after three removals.
        /// </summary>
        private bool NextTarget() {
            if (naviTable == null || naviTable.Count <= 0) {
                targetObject = null;
                targetMother = null;
                movePoint = null;
                return false;
            }
            targetObject = naviTable.Dequeue();

            if (targetObject == null) {
                return NextTarget();
            }

            if (isPlayer) {
                targetMother = targetObject.GetComponent<Mother>();
                if (targetMother.CurState != Mother.State.Idle && targetMother.CurState != Mother.State.Detect && targetMother.CurState != Mother.State.Attack) {
                    return NextTarget();
                }
            }
            // The position is copied, so if the object moves later movePoint does not follow it.
            movePoint = targetObject.transform.position;
            moveTimer.Reset();

            moveContinue();
            return true;
        }
        private void moveContinue() {
            // With no stop, the AI is stopped instead of being sent anywhere.
            if (movePoint != null) {
                aiController.MoveTo(movePoint.Value, new UnityEngine.Vector2(0, 1), aiController.speedRun, 2f, true, Command.Run);
            }
            else {
                aiController.Stop();
            }
        }

        /// <summary>
        /// Reads movePoint.Value, so it needs a current stop. With BreakTargetDistance 1, the AI at
        /// the origin and the stop at (0.6,4,0.6), the flat distance is about 0.85, so the AI has
        /// arrived.
        /// </summary>
        private bool isArrive() {
            var tg = this.transform;
            var p1 = new Vector3(tg.position.x, 0, tg.position.z);
            var p2 = new Vector3(movePoint.Value.x, 0, movePoint.Value.z);
            float dist = UnityEngine.Vector3.Distance(p1, p2);
            return dist <= BreakTargetDistance ? true : false;
        }

        /// <summary>
        /// naviTable, movePoint and targetMother are kept, so the next run can continue the
        /// remaining queue unless OnStart rebuilds it.
        /// </summary>
        public override void OnEnd() {
            targetObject = null;
            isPlayerWait = false;
            isReturn = false;
        }
    }
}
