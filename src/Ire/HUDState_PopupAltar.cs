/*
 * Runs the altar popup, which spends 30 memory shards. When the popup opens, it takes input away
 * from the world HUD and shows the cost next to the current shard count. The confirm button is
 * enabled only at 30 or more shards. Confirming checks the shards and free inventory space, then
 * spends and saves the shards. If the previous HUD state is the world stage, it marks the player
 * as at the altar and starts the stage after a delay. Cancelling returns to the previous state.
 * StateEnable and StateDisable swap the input bindings between the world manager and this popup,
 * and OnChangedDevice tells the pad FSM whether gamepad hints are on or off.
 */
namespace Ire
{
    using UnityEngine;
    using InControl;

    public class HUDState_PopupAltar : HUDState
    {
        /// <summary>
        /// Backdrop sprite that goes with m_widget into every fade-in, fade-out and immediate hide,
        /// so the panel and its backdrop appear and vanish together.
        /// </summary>
        [Space(10)]
        public UISprite m_sprFadeFront;

        [Header("Buttons")]
        [Space(10)]
        public HUDEventControlButton m_btCancel;
        public HUDEventControlButton m_btConfirm;
        /// <summary>
        /// Filled in StateEnable from the text "-30" and the current shard count in parentheses.
        /// </summary>
        public UILabel m_labelValue;
        #region MonoBehaviour Callbacks
        /// <summary>
        /// Sets the name this state is known by; other states in this document switch popups by
        /// such names, as with NextState("PopupConfirmErrorStart").
        /// </summary>
        private void Awake()
        {
            m_stateName = "PopupAltar";
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The m_bInitialize guard makes repeat calls no-ops, so the first manager and state index
        /// passed in are kept.
        /// </summary>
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

        /// <summary>
        /// The world manager's controls are unlinked before this popup's are linked, so one button
        /// press does not reach both the world HUD and the popup.
        /// </summary>
        public override void StateEnable()
        {
            ((HudWorldMng)m_hudMng).UnLinkEventControls();

            ((HudWorldMng)m_hudMng).PopupFadeIn(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);

            LinkEventControls();

            // The count is read once when the popup opens and is not refreshed while it stays
            // open.
            m_labelValue.text = Util.AppendString("-30", "(", Player.Instance.Memoryshard.ToString(), ")");
            // Uses the same 30-shard threshold as Confirm; for example, 29 shards disables the
            // button and 30 enables it.
            if (Player.Instance.Memoryshard < 30)
            {
                m_btConfirm.SetDisable();
            }
            else
            {
                m_btConfirm.SetEnable();
            }

            // Sends the pad FSM the right on/off event for the current device right away, instead
            // of waiting for the next device change.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
            
        }

        /// <summary>
        /// Reverses StateEnable: the world controls are relinked, the panel is hidden or faded,
        /// this popup's handlers are removed, and Event_AltarOff is always sent whatever the
        /// device.
        /// </summary>
        public override void StateDisable()
        {
            ((HudWorldMng)m_hudMng).LinkEventControls();

            // && binds tighter than ||, so this reads (next != null && next is PopupContinue) ||
            // next is PopupConfirm. In either case the panel is switched off at once instead of
            // faded out.
            if (m_hudMng.GetNextState() != null &&
                 ((m_hudMng.GetNextState()) as HUDState_PopupContinue) != null ||
                 ((m_hudMng.GetNextState()) as HUDState_PopupConfirm) != null)
            {
                m_widget.gameObject.SetActive(false);
                m_sprFadeFront.gameObject.SetActive(false);
            }

            else
            {
                ((HudWorldMng)m_hudMng).PopupFadeOut(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);
            }

            UnLinkEventControls();

            m_hudMng.m_fsmPadControl.SendEvent("Event_AltarOff");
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
        /// A and the on-screen confirm button lead to OnConfirm. B, Back and the cancel button lead
        /// to OnCancel. Every other action leads to OnNextScene. Each += here must have a matching
        /// -= in UnLinkEventControls, or the handler stays subscribed after the popup closes and
        /// stacks up again on each reopen.
        /// </summary>
        private void LinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnConfirm;
            m_hudMng.m_bindControls.OnActionB += OnCancel;
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPause += OnNextScene;
            m_hudMng.m_bindControls.OnBack += OnCancel;

            m_btCancel.OnEventClick += OnCancel;
            m_btConfirm.OnEventClick += OnConfirm;

            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
        }

        /// <summary>
        /// Removing a delegate that is not subscribed does nothing, so this is harmless when
        /// Confirm has already unlinked before StateDisable runs.
        /// </summary>
        private void UnLinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnConfirm;
            m_hudMng.m_bindControls.OnActionB -= OnCancel;
            m_hudMng.m_bindControls.OnActionX -= OnNextScene;
            m_hudMng.m_bindControls.OnActionY -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
            m_hudMng.m_bindControls.OnPause -= OnNextScene;
            m_hudMng.m_bindControls.OnBack -= OnCancel;

            m_btCancel.OnEventClick -= OnCancel;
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
        /// Pad actions arrive as PlayerAction and act only on the frame the button went down
        /// (WasPressed). Clicks arrive as HUDEventControl and act at once.
        /// </summary>
        private void OnCancel(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                Exit();
            }

            HUDEventControl eventControl = args as HUDEventControl;
            if (eventControl != null)
            {
                Exit();
            }
        }

        /// <summary>
        /// Same dispatch as OnCancel, leading to Confirm with the original args.
        /// </summary>
        private void OnConfirm(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                Confirm(args);
            }

            HUDEventControl eventControl = args as HUDEventControl;
            if (eventControl != null)
            {
                Confirm(args);
            }
        }

        /// <summary>
        /// Setting transform.parent keeps the world position, so scale and local position are reset
        /// afterwards. This places the effect at the centre of the popup at unit scale.
        /// </summary>
        private void CreateEffect()
        {
            GameObject particleResource = ResourcesMgr.LoadResource("Particle/UI/UI_Mission_Grade_01") as GameObject;
            GameObject particleObj = GameObject.Instantiate(particleResource, Vector3.zero, Quaternion.identity) as GameObject;
            particleObj.transform.parent = m_widget.transform;
            particleObj.transform.localScale = Vector3.one;
            particleObj.transform.localPosition = Vector2.zero;
        }

        /// <summary>
        /// The order matters: shards are checked and inventory is checked before anything is spent.
        /// A full inventory opens the error popup and leaves the shard count unchanged.
        /// </summary>
        private void Confirm(object args)
        {
            if (Player.Instance.Memoryshard < 30)
            {
                return;
            }

            if (Player.Instance.InvenMgr.InventoryCount >= GameCore.m_totalInventory)
            {   // 인벤 가득참

                m_hudMng.NextState("PopupConfirmErrorStart");
                return;
            }

            CreateEffect();

            // For example, 45 shards become 15. The new value is written under "UserMemoryshard"
            // and saved to disk right away.
            Player.Instance.Memoryshard -= 30;
            SaveDataMgr.WriteUserData("UserMemoryshard", Player.Instance.Memoryshard);
            SaveDataMgr.SaveUserData();
            // If there is no previous state, the method returns here after the shards have already
            // been spent and saved.
            HUDState prevState = m_hudMng.GetPrevState();
            if (prevState == null)
            {
                return;
            }

            HUDState_WorldStage worldStageState;
            worldStageState = prevState as HUDState_WorldStage;
            if (worldStageState != null)
            {   // 플레이어 제단 맞는지 체크
                // Handlers are unlinked and the button is disabled before the fade, so a second
                // press during the fade cannot spend another 30 shards. WaitPlayStage(1.0f) then
                // hands control to the world stage state.
                Player.Instance.IsAltar = true;
                UnLinkEventControls();
                m_btConfirm.SetDisable();
                ((HudWorldMng)m_hudMng).PopupFadeOut(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);
                worldStageState.WaitPlayStage(1.0f);
            }
        }

        /// <summary>
        /// Both cancel paths end here. The manager goes back to whichever state opened the popup.
        /// </summary>
        private void Exit()
        {
            m_hudMng.PrevState();
        }

        /// <summary>
        /// Event_AltarOn is sent only for a device binding whose active device exists and is not
        /// named "Touch Input Device" or "None". Mouse, no input and every other binding type send
        /// Event_AltarOff; for example, moving from a gamepad to the mouse turns the hints off.
        /// </summary>
        private void OnChangedDevice(BindingSourceType bindType)
        {
            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_AltarOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_AltarOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_AltarOff");
                }

            }
            else
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_AltarOff");
            }
        }
        #endregion
    }
}
