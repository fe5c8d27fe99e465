/*
 * Confirm popup for the stat guide that keeps the base labels. Confirming clears the previous
 * state, switches to "World" and, on a world manager, starts the stat guide step.
 */
namespace Ire
{
    using UnityEngine;
    using InControl;

    public class HUDState_PopupConfirmGuideStat : HUDState_PopupConfirm
    {
        #region MonoBehaviour Callbacks
        private void Awake()
        {
            m_stateName = "PopupConfirmGuideStat";
        }
        #endregion

        #region Public Methods
        public override void StateEnable()
        {
            base.StateEnable();
        }

        protected override void Confirm(object args)
        {
            HUDState prevState = m_hudMng.GetPrevState();
            if (prevState == null)
            {
                return;
            }

            // Clears the history before switching, as the reinforce guide popup does.
            m_hudMng.ClearPrevState();

            m_hudMng.SetState("World");

            HudWorldMng hudWorldMng = m_hudMng as HudWorldMng;
            if (hudWorldMng != null)
            {
                hudWorldMng.StartGuideStatStep();
            }
        }
        #endregion
    }
}
