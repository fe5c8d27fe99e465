/*
 * Sends one command through aiController.SetCommand after an idle delay of 1 ms, then runs until
 * maxTimeMS has elapsed. It can succeed earlier once 500 ms have passed and the animator's layer 0
 * is in BM_BehaviorTree.idle_State. A null motionTimer means the command has not been sent yet;
 * OnStart and OnEnd clear it, so each run sends it at most once.
 */
using Ire;
using System;
using UnityEngine;


namespace BehaviorDesigner.Runtime.Tasks {
    [HelpURLAttribute("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=22")]
    [TaskIconAttribute("{SkinColor}InverterIcon.png")]
    [Serializable]
    public class BM_SetCommand : BM_ActionBase {
        public float CommandValue;
        public Command command = Command.None;
        public int maxTimeMS = 3000;


        private BehaviorTimer motionTimer;
        private BehaviorTimer maxTimeTimer;
        private BehaviorTimer idleTimer;


        public BM_SetCommand() : base() {
        }

        public override void OnAwake() {
            base.OnAwake();
            // Built once from maxTimeMS, so later changes to that field need a new awake.
            maxTimeTimer = new BehaviorTimer(maxTimeMS);
            idleTimer = new BehaviorTimer(1);
        }

        public override void OnStart() {
            motionTimer = null;
            maxTimeTimer.Reset();
            idleTimer.Reset();    
            base.OnStart();
        }

        protected override TaskStatus FixedUpdate(float deltaTime) {
            if (motionTimer != null) {
                motionTimer.Update(deltaTime);
            }
            // The maximum time counts from OnStart, including the idle delay.
            maxTimeTimer.Update(deltaTime);

            // Nothing is sent until the idle timer expires.
            if (!idleTimer.Update(deltaTime)) {
                return TaskStatus.Running;
            }

            if (motionTimer == null) {
                motionTimer = new BehaviorTimer(500f);
                aiController.SetCommand(Vector3.zero, command, false);
            }
            else {
                // With no animator, only maxTimeMS can end the task; a command that never returns
                // to idle ends after 3000 ms by default.
                if (maxTimeTimer.IsOver() || (motionTimer.IsOver() && animator != null && animator.GetCurrentAnimatorStateInfo(0).fullPathHash == BM_BehaviorTree.idle_State)) {
                    return TaskStatus.Success;
                }
            }
            return TaskStatus.Running;
        }

        public override void OnEnd() {
            motionTimer = null;
            base.OnEnd();
        }
    }
}
