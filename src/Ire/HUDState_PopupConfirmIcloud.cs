/*
 * Warns that the cloud save and the local save conflict, using fixed English text. Confirming
 * opens PopupCloudChoose. Exit is left empty, so OnConfirm does not go back with PrevState after
 * that switch.
 */
namespace Ire
{
    using UnityEngine;
    using InControl;

    public class HUDState_PopupConfirmIcloud : HUDState_PopupConfirm
    {
        #region MonoBehaviour Callbacks
        private void Awake()
        {
            m_stateName = "PopupConfirmIcloud";
        }
        #endregion

        #region Public Methods
        public override void StateEnable()
        {
            base.StateEnable();

            m_labelTitle.text = "iCloud";
            m_labelDescription.text = "Cloud Save file conflicts with local save file. Please choose one of them to keep.";
        }

        protected override void Confirm(object args)
        {
            m_hudMng.NextState("PopupCloudChoose");
        }

        protected override void Exit()
        {
            
        }
        #endregion
    }
}
