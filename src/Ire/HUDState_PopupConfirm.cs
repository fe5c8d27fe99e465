/*
 * A one-button confirm popup used as the base for the other confirm popups. When enabled, it takes
 * input from the world HUD, fades in and links its own handlers. The A button, Back and the
 * on-screen button all call OnConfirm, which runs Confirm and then Exit. The base Confirm only
 * checks for a previous state, and Exit returns to it. Subclasses set the labels after
 * base.StateEnable and override Confirm or Exit to choose where to go next.
 */
namespace Ire
{
    using UnityEngine;
    using InControl;

    public class HUDState_PopupConfirm : HUDState
    {
        [Space(10)]
        public UISprite m_sprFadeFront;

        [Header("Buttons")]
        [Space(10)]
        public HUDEventControlButton m_btConfirm;
        /// <summary>
        /// Written by subclasses after base.StateEnable.
        /// </summary>
        public UILabel m_labelTitle;
        public UILabel m_labelDescription;

        #region MonoBehaviour Callbacks
        private void Awake()
        {
            m_stateName = "PopupConfirm";
        }
        #endregion

        #region Public Methods
        public override void Initialize(HudMng hudMng, int state)
        {
            if (m_bInitialize == true)
            {
                return;
            }

            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = state;

            HUD_Initialize();
        }

        public override void StateEnable()
        {
            ((HudWorldMng)m_hudMng).UnLinkEventControls();

            ((HudWorldMng)m_hudMng).PopupFadeIn(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);

            LinkEventControls();

            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);

        }
       
        /// <summary>
        /// The next states that hide this panel at once, instead of fading it, include the altar
        /// and cloud popups. Because of how &amp;&amp; and || group, the null check applies only to
        /// the PopupContinue test. The `as` casts also match subclasses, so moving to any confirm
        /// subclass hides this panel immediately.
        /// </summary>
        public override void StateDisable()
        {
            ((HudWorldMng)m_hudMng).LinkEventControls();

            if (m_hudMng.GetNextState() != null && 
                ((m_hudMng.GetNextState()) as HUDState_PopupContinue) != null ||
                ((m_hudMng.GetNextState()) as HUDState_PopupConfirm) != null ||
                ((m_hudMng.GetNextState()) as HUDState_PopupAltar) != null ||
                ((m_hudMng.GetNextState()) as HUDState_PopupCloudChoose) != null)
            {
                m_widget.gameObject.SetActive(false);
                m_sprFadeFront.gameObject.SetActive(false);
            }

            else
            {
                ((HudWorldMng)m_hudMng).PopupFadeOut(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);
            }

            UnLinkEventControls();

            m_hudMng.m_fsmPadControl.SendEvent("Event_ConfrimOff");
        }

        public override void UpdateProcessing()
        {
           
        }

        public override void Destroy()
        {
            HUD_Destroy();
        }
        #endregion

        #region Private Methods
        private void HUD_Initialize()
        {
            
        }

        private void HUD_Destroy()
        {

        }

        /// <summary>
        /// Unlike the altar popup, B goes to OnNextScene and Back goes to OnConfirm, so every
        /// dismissal path runs Confirm.
        /// </summary>
        private void LinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnConfirm;
            m_hudMng.m_bindControls.OnActionB += OnNextScene;
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPause += OnNextScene;
            m_hudMng.m_bindControls.OnBack += OnConfirm;

            m_btConfirm.OnEventClick += OnConfirm;

            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
        }

        private void UnLinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnConfirm;
            m_hudMng.m_bindControls.OnActionB -= OnNextScene;
            m_hudMng.m_bindControls.OnActionX -= OnNextScene;
            m_hudMng.m_bindControls.OnActionY -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
            m_hudMng.m_bindControls.OnPause -= OnNextScene;
            m_hudMng.m_bindControls.OnBack -= OnConfirm;

            m_btConfirm.OnEventClick -= OnConfirm;

            m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
        }

        private void OnActionNone(object args)
        {

        }

        private void OnNextScene(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
            }

            HUDEventControl eventControl = args as HUDEventControl;
            if(eventControl != null)
            {
            }
        }

        /// <summary>
        /// Exit always runs after Confirm, so an override that switches state is still followed by
        /// PrevState unless Exit is overridden as well, as the iCloud popup does.
        /// </summary>
        private void OnConfirm(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                Confirm(args);
                Exit();
            }

            HUDEventControl eventControl = args as HUDEventControl;
            if (eventControl != null)
            {
                Confirm(args);
                Exit();
            }
        }
        
        /// <summary>
        /// The base version returns in both cases; subclasses add their actions after the same
        /// previous-state check.
        /// </summary>
        protected virtual void Confirm(object args)
        {
            HUDState prevState = m_hudMng.GetPrevState();
            if(prevState == null)
            {
                return;
            }
            
        }

        protected virtual void Exit()
        {
            m_hudMng.PrevState();
        }

        /// <summary>
        /// Same device rules as the altar popup, but with the Event_ConfirmOn and Event_ConfirmOff
        /// events.
        /// </summary>
        private void OnChangedDevice(BindingSourceType bindType)
        {
            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
                }

            }
            else
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
            }
        }
        #endregion
    }
}
