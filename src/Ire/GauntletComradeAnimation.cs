/*
 * Gauntlet comrade animation. On Awake it marks the character as a Gauntlet user. It then adds its
 * run, punch and impact attacks, skills, evades and potion use to the shared comrade transitions,
 * each clearing on entry and handing control back to the AI at a set point. While guarding, its
 * relax time is shorter.
 */
using UnityEngine;

namespace Ire
{
    public class GauntletComradeAnimation : ComradeAnimation
    {
        public GauntletComradeAnimation() : base()
        {

        }
        #region MB
        protected override void Awake()
        {
            // itemType is set ahead of base.Awake(), so the base initialization already runs with
            // Gauntlet in place.
            itemType = ItemType.Gauntlet;
            base.Awake();
        }
        #endregion

        protected override void SetTransitionEvents()
        {
            base.SetTransitionEvents();

            // Run returns control to the AI at 0.1, the same as for Dual.
            states["Base Layer.Run"].TransitionIn(ClearAll).At(0.1f, ApplyAICommand);

            // Every punch and impact state uses the same point, 0.5, later than the 0.2 of the
            // Dual combos.
            states["Base Layer.Attack.Right_Hook"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Left_BodyBlow"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Right_Straight"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Right_InstantImpact"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Right_BackSpinBlow"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Right_FinishUppercut"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Double_Impact"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Right_Impact"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Left_Impact"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Left_Compression"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Left_ShoulderCharge"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Left_InstantImpact"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Jump_Impact"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Attack.Ground_Impact"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);


            states["Base Layer.Skill1"].TransitionIn(ClearAll).At(0.2f, ApplyAICommand);
            states["Base Layer.Skill2"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);
            states["Base Layer.Skill3"].TransitionIn(ClearAll).At(0.9f, ApplyAICommand);

            // EvadeStep hands back control almost at once, at 0.1, while the forward and back
            // steps wait until 0.7.
            states["Base Layer.Evade.EvadeStep"].TransitionIn(ClearAll).At(0.1f, ApplyAICommand);
            states["Base Layer.Evade.ForwardStep"].TransitionIn(ClearAll).At(0.7f, ApplyAICommand);
            states["Base Layer.Evade.BackStep"].TransitionIn(ClearAll).At(0.7f, ApplyAICommand);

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
