/*
 * Confirm popup that introduces a reinforce guide. The description key depends on the number of
 * play rounds. Confirming clears the previous state, switches to "World" and, on a world manager,
 * starts the reinforce guide step.
 */
namespace Ire
{
    using UnityEngine;
    using InControl;

    public class HUDState_PopupConfirmGuideReinforce : HUDState_PopupConfirm
    {
        #region MonoBehaviour Callbacks
        private void Awake()
        {
            m_stateName = "PopupConfirmGuideReinforce";
        }
        #endregion

        #region Public Methods
        public override void StateEnable()
        {
            base.StateEnable();

            // The key is "Weyland_Exposition" followed by the round count; for example, 2 rounds
            // looks up "Weyland_Exposition2".
            m_labelDescription.text = Util.LocalizedContentsString(Util.AppendString("Weyland_Exposition", Player.Instance.PlayRounds.ToString()));
        }

        protected override void Confirm(object args)
        {
            HUDState prevState = m_hudMng.GetPrevState();
            if (prevState == null)
            {
                return;
            }

            // The previous state is cleared before SetState, so the world state is not stacked on
            // top of the popup's history.
            m_hudMng.ClearPrevState();

            m_hudMng.SetState("World");

            HudWorldMng hudWorldMng = m_hudMng as HudWorldMng;
            if(hudWorldMng != null)
            {
                hudWorldMng.StartGuideReinforceStep();
            }
        }
        #endregion
    }
}
