/*
 * Dual-wield comrade animation. On Awake it marks the character as a Dual user. It then adds its
 * run, evade, combo attack, skill and potion states to the shared comrade transitions, each
 * clearing on entry and handing control back to the AI at a set point. While guarding, its relax
 * time is shorter.
 */
using UnityEngine;

namespace Ire
{
    public class DualComradeAnimation : ComradeAnimation
    {
        public DualComradeAnimation() : base()
        {

        }
        #region MB
        protected override void Awake()
        {
            // itemType is set ahead of base.Awake(), so the base initialization already runs with
            // Dual in place.
            itemType = ItemType.Dual;
            base.Awake();
           
            
        }
        #endregion
        
        protected override void SetTransitionEvents()
        {
            // These registrations come after the base ones. Run returns control to the AI early,
            // at 0.1.
            base.SetTransitionEvents();

            states["Base Layer.Run"].TransitionIn(ClearAll).At(0.1f, ApplyAICommand);
            
            // EvadeStep sits directly under Base Layer here, not in the Evade sub-state machine,
            // and the path has to match the animator exactly.
            states["Base Layer.EvadeStep"].TransitionIn(ClearAll).At(0.3f, ApplyAICommand);
            states["Base Layer.Evade.ForwardStep", "Base Layer.Evade.BackStep", "Base Layer.Evade.LeftStep", "Base Layer.Evade.RightStep"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            

            // The fourteen combo states, chains 1 and 2 of seven steps each, all return to the AI
            // at 0.2.
            states["Base Layer.Attack.1-1"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.1-2"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.1-3"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.1-4"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.1-5"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.1-6"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.1-7"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.2-1"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.2-2"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.2-3"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.2-4"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.2-5"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.2-6"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Attack.2-7"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);

            states["Base Layer.Skill1"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Skill2"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Skill3"].TransitionIn(ClearAll).At(0.9f, ApplyAICommand);

            states["Base Layer.UsePortion"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
        }

        public override float GetRelax()
        {
            // Guard idle and guard run give 0.3; other states fall through to the comrade and
            // monster relax rules.
            AnimatorStateInfo current_state = animator.GetCurrentAnimatorStateInfo(0);
            if(current_state.fullPathHash == guardIdle_State || current_state.fullPathHash == guardRun_State)
            {
                return 0.3f;
            }

            return base.GetRelax();
        }
        
    }
}
