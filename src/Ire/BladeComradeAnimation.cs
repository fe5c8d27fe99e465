/*
 * Blade comrade animation. On Awake it marks the character as a Blade user. It then adds to the
 * shared comrade transitions a ClearAll on entry and an ApplyAICommand callback for each blade
 * cut, skill, guard, evade and potion state. While guarding, its relax time is shorter.
 */
using UnityEngine;

namespace Ire
{
    public class BladeComradeAnimation : ComradeAnimation
    {
        public BladeComradeAnimation() : base()
        {

        }
        #region MB
        protected override void Awake()
        {
            // itemType is set ahead of base.Awake(), so the base initialization already runs with
            // Blade in place.
            itemType = ItemType.Blade;
            base.Awake();
           
            
        }
        #endregion

        protected override void SetTransitionEvents()
        {
            // The base registrations (fatal, defense, idle) come first, and these lines add to the
            // same state table. Each string must be the full animator path, including the Attack
            // or Evade sub-state machine.
            base.SetTransitionEvents();

            states["Base Layer.Attack.Vertical_Cut_01"].TransitionIn(ClearAll).At(0.3f, ApplyAICommand);
            states["Base Layer.Attack.Vertical_Cut_02"].TransitionIn(ClearAll).At(0.3f, ApplyAICommand);
            states["Base Layer.Attack.Vertical_Cut_03"].TransitionIn(ClearAll).At(0.3f, ApplyAICommand);
            states["Base Layer.Attack.Horizontal_Cut_04"].TransitionIn(ClearAll).At(0.3f, ApplyAICommand);
            states["Base Layer.Attack.Horizontal_Cut_05"].TransitionIn(ClearAll).At(0.3f, ApplyAICommand);
            states["Base Layer.Attack.Horizontal_Cut_01"].TransitionIn(ClearAll).At(0.3f, ApplyAICommand);
            states["Base Layer.Attack.Vertical_Cut_05"].TransitionIn(ClearAll).At(0.3f, ApplyAICommand);
            states["Base Layer.Attack.Vertical_Cut_04"].TransitionIn(ClearAll).At(0.3f, ApplyAICommand);
            states["Base Layer.Attack.Horizontal_Cut_02"].TransitionIn(ClearAll).At(0.3f, ApplyAICommand);
            states["Base Layer.Attack.Horizontal_Cut_03"].TransitionIn(ClearAll).At(0.3f, ApplyAICommand);

            // Skills hand control back to the AI at different points: 0.2 for Skill1, 0.5 for
            // Skill2 and 0.9 for Skill3. The cuts all use 0.3.
            states["Base Layer.Skill1"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Skill2"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Skill3"].TransitionIn(ClearAll).At(0.9f, ApplyAICommand);

            states["Base Layer.GuardIdle"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);

            states["Base Layer.Evade.ForwardStep"].TransitionIn(ClearAll).At(0.55f, ApplyAICommand);

            states["Base Layer.Evade.EvadeStep"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Evade.BackStep"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);

            states["Base Layer.UsePortion"].TransitionIn(ClearAll).At(0.3f, ApplyAICommand);
        }

        /// <summary>
        /// 대기 시간
        /// </summary>
        /// <returns></returns>
        public override float GetRelax()
        {
            // Guard idle and guard run give a fixed 0.3. Every other state falls to
            // ComradeAnimation.GetRelax, which gives 1.0 for fatal attacks and defers further for
            // the rest.
            AnimatorStateInfo current_state = animator.GetCurrentAnimatorStateInfo(0);
            if(current_state.fullPathHash == guardIdle_State || current_state.fullPathHash == guardRun_State)
            {
                return 0.3f;
            }

            return base.GetRelax();
        }
    }
}
