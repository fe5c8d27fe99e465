/*
 * Plays one Base Layer animator state once the tree is neutral, and succeeds on a later tick when
 * the tree is neutral again. On the first neutral tick, Update clears the character animation,
 * plays the state and sets playing; OnStart and OnEnd reset that flag.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks {
    [HelpURLAttribute("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=22")]
    [TaskIconAttribute("{SkinColor}WaitIcon.png")]
    public class BM_PlayAni : BM_ActionBase {
        public string ani_state = string.Empty;

        private bool playing;

        public BM_PlayAni() : base() { }

        public override void OnStart() {
            base.OnStart();

            playing = false;
        }

        protected override TaskStatus Update() {
            if (!playing) {
			    if (behaviorTree.IsNeutral()){
                    aiController.CharacterAnimation.ClearAll();
                    // The state path is "Base Layer." plus ani_state, so "Roar" plays "Base
                    // Layer.Roar".
                    animator.Play(UnityEngine.Animator.StringToHash("Base Layer." + ani_state), 0);
                    playing = true;
                }
            }
            else {
                // Only neutrality is checked here, so the task can succeed on the tick right after
                // the state starts if the tree stays neutral.
                if (behaviorTree.IsNeutral()) {
                    return TaskStatus.Success;
                }
            }
            
            return TaskStatus.Running;
        }

        public override void OnEnd() {
            playing = false;
        }
    }
}
