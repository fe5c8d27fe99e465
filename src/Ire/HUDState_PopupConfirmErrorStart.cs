/*
 * Error popup that the altar opens when the inventory is full. After the base setup it fills the
 * title and description from localized tables. Confirming goes to the manager's first state, but
 * only when there is a previous state.
 */
namespace Ire
{
    using UnityEngine;
    using InControl;

    public class HUDState_PopupConfirmErrorStart : HUDState_PopupConfirm
    {
        #region MonoBehaviour Callbacks
        private void Awake()
        {
            m_stateName = "PopupConfirmErrorStart";
        }
        #endregion

        #region Public Methods
        public override void StateEnable()
        {
            base.StateEnable();
            
            m_labelTitle.text = Util.LocalizedNameString("SYSTEM_ERROR");
            m_labelDescription.text = Util.LocalizedContentsString("Tip_Ingame_032");
        }

        protected override void Confirm(object args)
        {
            HUDState prevState = m_hudMng.GetPrevState();
            if (prevState == null)
            {
                return;
            }

            m_hudMng.FirstState();
        }
        #endregion
    }
}
