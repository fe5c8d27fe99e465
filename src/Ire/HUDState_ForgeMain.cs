/*
 * Runs the forge's top-level menu as one state of a HUD manager, with three entries (reinforce,
 * sell, disassemble) and a back button. On enable it shows its widgets, sets the selector's
 * visibility from the last input type, and subscribes handlers to the shared controller bindings
 * and button clicks. On disable it removes those handlers, hides the widgets and sends
 * "Event_ForgeOff" to the pad-control state machine. Pad up and down move a selector sprite
 * between entries, and confirm or a click switches the manager to the matching sub-state. The
 * selected index is never reset, so it carries over between visits.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;

namespace Ire
{
    public class HUDState_ForgeMain : HUDState
    {
        [UnityEngine.Space(10)]
        public UISprite m_sprFadeFront;

        [UnityEngine.Space(10)]
        [UnityEngine.Header("Controls")]
        public HUDEventControlButton m_btBack;
        public HUDEventControlButton m_btReinforce;
        public HUDEventControlButton m_btSell;
        public HUDEventControlButton m_btDisassemble;

        [UnityEngine.Space(10)]
        public UISprite m_sprSelector;

        public HUDEventControlDrag m_dragPreview;

        /// <summary>
        /// Index into m_listMenu of the highlighted entry. OnMenuDown and OnMenuUp clamp it to
        /// 0..Count-1, and a click sets it from the button's data.
        /// </summary>
        private int m_nSelect;

        List<HUDEventControlButton> m_listMenu = new List<HUDEventControlButton>();

        private void Awake()
        {
            m_stateName = "ForgeMain";

            // The order of these adds fixes the indices: reinforce is 0, sell is 1 and disassemble
            // is 2. These match the cases in SelectMenu() and the data values that
            // LinkEventControls assigns.
            m_listMenu.Add(m_btReinforce);
            m_listMenu.Add(m_btSell);
            m_listMenu.Add(m_btDisassemble);
        }

        public override void Initialize(HudMng hudMng, int state)
        {
            // The guard makes Initialize run once. Later calls with another manager or state are
            // ignored.
            if( m_bInitialize==true )
                return;

            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = state;

            HUD_Initialize();
        }

        public override void StateEnable()
        {
            if (m_dragPreview != null)
                m_dragPreview.gameObject.SetActive(true);

            m_sprFadeFront.gameObject.SetActive(true);
            // The fade sprite is made fully opaque again each time the state is entered.
            m_sprFadeFront.alpha = 1.0f;

            m_widget.gameObject.SetActive(true);

            // This runs before LinkEventControls, so the selector and pad mode already match the
            // current device when the first input arrives.
            OnChangedController(m_hudMng.m_bindControls.PlayerActions.LastInputType);
            LinkEventControls();
        }

        /// <summary>
        /// The hard cast requires the manager to be a HudWorldMng; any other type throws
        /// InvalidCastException here before anything is hidden.
        /// </summary>
        public override void StateDisable()
        {
            ((HudWorldMng)m_hudMng).SessionChange();

            if (m_dragPreview != null)
                m_dragPreview.gameObject.SetActive(false);

            UnLinkEventControls();
            m_widget.gameObject.SetActive(false);
            m_sprFadeFront.gameObject.SetActive(false);

            // This is sent on every exit, even when OnChangedController already sent it, so pad
            // control always ends in the off state.
            m_hudMng.m_fsmPadControl.SendEvent("Event_ForgeOff");
        }

        public override void UpdateProcessing()
        {
        }

        public override void Destroy()
        {
            HUD_Destroy();
        }

        void HUD_Initialize()
        {
        }

        void HUD_Destroy()
        {
        }

        /// <summary>
        /// Each += here needs a matching -= in UnLinkEventControls. C# events accept the same
        /// handler twice, so a one-sided subscription would fire twice after the next StateEnable.
        /// </summary>
        void LinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnSelectMenu;
            m_hudMng.m_bindControls.OnActionB += OnClickBack;
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;

            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;

            m_hudMng.m_bindControls.OnPadDown += OnMenuDown;
            m_hudMng.m_bindControls.OnPadUp += OnMenuUp;
            m_hudMng.m_bindControls.OnPause += OnNextScene;
            m_hudMng.m_bindControls.OnBack += OnClickBack;

            m_btBack.OnEventClick += OnClickBack;

            for (int i = 0; i < m_listMenu.Count; i++)
            {
                // The list position is stored in each button's data, and OnSelectMenu reads it
                // back into m_nSelect on a click.
                m_listMenu[i].data = i;
                m_listMenu[i].OnEventClick += OnSelectMenu;
            }
        }

        void UnLinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnSelectMenu;
            m_hudMng.m_bindControls.OnActionB -= OnClickBack;
            m_hudMng.m_bindControls.OnActionX -= OnNextScene;
            m_hudMng.m_bindControls.OnActionY -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;

            m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;

            m_hudMng.m_bindControls.OnPadDown -= OnMenuDown;
            m_hudMng.m_bindControls.OnPadUp -= OnMenuUp;
            m_hudMng.m_bindControls.OnPause -= OnNextScene;
            m_hudMng.m_bindControls.OnBack -= OnClickBack;

            m_btBack.OnEventClick -= OnClickBack;

            for (int i = 0; i < m_listMenu.Count; i++)
            {
                m_listMenu[i].OnEventClick -= OnSelectMenu;
            }
        }

        void OnActionNone(object args)
        {
        }

        void OnNextScene(object args)
        {
            // Binding events pass a PlayerAction, while button events pass a HUDEventControl, so
            // each handler tests both with "as".
            PlayerAction playerAction = args as PlayerAction;
            if (playerAction != null)
            {
                if (playerAction.WasPressed)
                {
                }
            }

            HUDEventControl con = args as HUDEventControl;
            if (con != null)
            {
            }
        }

        void OnClickBack(object args)
        {
            // Pad input acts only on the frame the button goes down (WasPressed), whereas a click
            // acts at once. Both paths return to the "World" state.
            PlayerAction playerAction = args as PlayerAction;
            if (playerAction != null)
            {
                if (playerAction.WasPressed)
                {
                    m_hudMng.SetState("World");
                }
            }

            HUDEventControl con = args as HUDEventControl;
            if (con != null)
            {
                m_hudMng.SetState("World");
            }
        }

        void OnChangedDevice(BindingSourceType bindType)
        {
            OnChangedController(bindType);
        }

        /// <summary>
        /// None or mouse input hides the selector and turns pad control off. A device binding with
        /// a real pad (ActiveDevice is neither null nor named "Touch Input Device" or "None") shows
        /// the selector on the current entry and sends "Event_ForgeOn". A null device or one of
        /// those names falls back to off and hidden. Any other source type, such as keys, turns pad
        /// control off but still shows the selector.
        /// </summary>
        void OnChangedController(BindingSourceType bindType)
        {
            if( bindType==BindingSourceType.None ||
                bindType==BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ForgeOff");
                m_sprSelector.gameObject.SetActive(false);
            }
            else if( bindType==BindingSourceType.DeviceBindingSource)
            {
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null)
                {
                    if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name!="Touch Input Device" &&
                        m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name!="None")
                    {
                        m_sprSelector.gameObject.SetActive(true);
                        SelectMenu(m_nSelect);
                        m_hudMng.m_fsmPadControl.SendEvent("Event_ForgeOn");
                    }
                    else
                    {
                        m_hudMng.m_fsmPadControl.SendEvent("Event_ForgeOff");
                        m_sprSelector.gameObject.SetActive(false);
                    }
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ForgeOff");
                    m_sprSelector.gameObject.SetActive(false);
                }
            }
            else
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ForgeOff");
                m_sprSelector.gameObject.SetActive(true);
                SelectMenu(m_nSelect);
            }
        }

        /// <summary>
        /// This overload acts on the selection by changing HUD state, while SelectMenu(int) only
        /// moves the sprite. An index outside 0..2 matches no case, so nothing happens.
        /// </summary>
        void SelectMenu()
        {
            switch(m_nSelect)
            {
                case 0:
                    m_hudMng.SetState("ForgeReinforce");
                    // The guide step runs after the state switch, and only when the manager is a
                    // HudWorldMng.
                    HudWorldMng world = m_hudMng as HudWorldMng;
                    if (world != null)
                    {
                        world.GuideReinforceStep();
                    }
                    break;

                case 1:
                    m_hudMng.SetState("ForgeSell");
                    break;

                case 2:
                    m_hudMng.SetState("ForgeDisassemble");
                    break;
            }
        }

        void OnSelectMenu(object args)
        {
            PlayerAction playerAction = args as PlayerAction;
            if (playerAction != null)
            {
                if (playerAction.WasPressed)
                {
                    SelectMenu();
                }
            }

            HUDEventControl con = args as HUDEventControl;
            if (con != null)
            {
                // This unboxes the index that LinkEventControls stored, so a click both selects
                // and opens its entry.
                m_nSelect = (int)con.data;
                SelectMenu();
            }
        }

        void OnMenuDown(object args)
        {
            PlayerAction playerAction = args as PlayerAction;
            if (playerAction != null)
            {
                if (playerAction.WasPressed)
                {
                    // With three entries and m_nSelect at 2, pressing down makes it 3. That is
                    // clamped back to 2, and the early return leaves the selector where it was.
                    m_nSelect++;
                    if (m_nSelect >= m_listMenu.Count)
                    {
                        m_nSelect = m_listMenu.Count - 1;
                        return;
                    }

                    SelectMenu(m_nSelect);
                }
            }
        }

        void OnMenuUp(object args)
        {
            PlayerAction playerAction = args as PlayerAction;
            if (playerAction != null)
            {
                if (playerAction.WasPressed)
                {
                    // At index 0, pressing up gives -1, which is reset to 0 without moving the
                    // selector.
                    m_nSelect--;
                    if (m_nSelect < 0)
                    {
                        m_nSelect = 0;
                        return;
                    }

                    SelectMenu(m_nSelect);
                }
            }
        }

        void SelectMenu(int indx)
        {
            // The sprite snaps to the entry's world position. indx must be a valid index into
            // m_listMenu, which the clamps in the pad handlers ensure.
            m_sprSelector.transform.position = m_listMenu[indx].transform.position;
        }
    }
}
