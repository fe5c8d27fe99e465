using UnityEngine;
using BehaviorDesigner.Runtime;
using Ire;
using InControl;

namespace Ire
{
    /// <summary>
    /// Cutscene overlay; Y or Back skips, and the end-of-cutscene event hands control to StagePlay.
    /// </summary>
    public class HUDState_StageCutScene : HUDState
    {
        public PlayMakerFSM m_fsmHudInOut;

        private GameMgr m_gameMgr;
        /// <summary> 게임 메니저 상태 확인</summary>
        private void FindGameManager()
        {
            // Looked up once; FindObjectOfType scans the scene, so the result is kept.
            if (m_gameMgr != null) return;
            m_gameMgr = GameObject.FindObjectOfType<GameMgr>();
        }

        #region abstract func implementation

        private void Awake()
        {
            m_stateName = "StageCutScene";
        }

        public override void Initialize(HudMng hudMng, int state)
        {
            // Runs only on the first call; later calls keep the first manager and state.
            if (m_bInitialize) return;

            m_bInitialize = true;
            m_hudMng = hudMng;
            m_state = state;

            FindGameManager();

            HUD_Initialize();
        }

        public override void StateEnable()
        {
            m_widget.gameObject.SetActive(true);

            LinkEventControls();
            // Sends the pad on/off event for the current input type right away, not only after the
            // next device change.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }

        public override void StateDisable()
        {
            UnLinkEventControls();
            m_widget.gameObject.SetActive(false);
        }

        public override void UpdateProcessing() { }

        public override void Destroy()
        {
            HUD_Destroy();
        }
        #endregion

        #region private func
        private void HUD_Initialize() { }

        private void HUD_Destroy() { }
        #endregion

        #region events
        private void LinkEventControls()
        {
            // Removing first stops handlers from being added twice if the state is enabled again.
            UnLinkEventControls();

            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnNextScene;
            m_hudMng.m_bindControls.OnActionB += OnNextScene;
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnSkip;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnBack += OnSkip;

            // Needs LocalPlayer to exist when the state is enabled.
            m_gameMgr.LocalPlayer.OnEventEndCutScene += OnEndCutScene;
            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
        }
        private void UnLinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnNextScene;
            m_hudMng.m_bindControls.OnActionB -= OnNextScene;
            m_hudMng.m_bindControls.OnActionX -= OnNextScene;
            m_hudMng.m_bindControls.OnActionY -= OnSkip;
            m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
            m_hudMng.m_bindControls.OnBack -= OnSkip;

            m_gameMgr.LocalPlayer.OnEventEndCutScene -= OnEndCutScene;
            m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
        }

        private void OnActionNone(object args)
        {

        }

        private void OnEndCutScene()
        {
            m_hudMng.SetState("StagePlay");
        }

        private void Skip()
        {
            m_gameMgr.SkipCutScene();
        }

        private void OnSkip(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                    Skip();
                }
            }

            // UI Control 유형
            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                Skip();
            }
        }

        private void OnNextScene(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                }
            }

            // UI Control 유형
            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
            }
        }

        private void OnChangedDevice(BindingSourceType bindType)
        {
            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                // 마우스로 입력 되었을때 값
                m_hudMng.m_fsmPadControl.SendEvent("Event_CutOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                // 게임 패드로 입력 되었을때 값
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_CutOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_CutOff");
                }
            }
            else
            {
                // 마우스로 입력 되었을때 값
                m_hudMng.m_fsmPadControl.SendEvent("Event_CutOff");
            }
        }
        #endregion
    }
}
