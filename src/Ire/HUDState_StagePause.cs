/*
 * Runs the pause screen shown during a stage. StateEnable pauses the game manager, shows a
 * half-transparent dim sprite and the widget, fills the reward labels and subscribes input
 * handlers; StateDisable undoes these steps in reverse order and resumes. Cancel input returns the
 * HUD to "StagePlay". Exit input saves the stage record, then loads either the Title or the World
 * scene after a short delay. The game manager is looked up lazily, and Init, StateEnable and
 * StateDisable skip their game manager work while it is still null.
 */
using UnityEngine;
using System;

namespace Ire
{
    public class HUDState_StagePause : HUDState
    {
        [Space(10)]
        public UISprite m_sprFadeFront;     // Dim back sprite

        public InControl.TouchManager m_touchMgr;       // Touch manager

        /// [ Control ] ////////////////////////////////////////////////////////////////////////////

        [Space(10)]
        [Header("Controls")]
        public HUDEventControlButton m_btCancel;     // 취소 버튼
        public HUDEventControlButton m_btExit;     // 종료 버튼

        /// <summary>
        /// Init fills each of the three labels as "+ " followed by a Recorder value, so a Gold of
        /// 120 shows "+ 120".
        /// </summary>
        [Space(10)]
        public UILabel m_labelCoinValue;     // 이번 스테이지 클리어로 얻은 코인 값
        public UILabel m_labelMemorysharValue;     // 이번 스테이지 클리어로 얻은 메모리샤드 값
        public UILabel m_labelGemValue;     // 이번 스테이지 클리어로 얻은 보석 값

        /// [ Member ] /////////////////////////////////////////////////////////////////////////////

        private GameMgr m_gameMgr;      // Game manager

        /// [ function ] ///////////////////////////////////////////////////////////////////////////

        void Awake()
        {
            // Set in Awake so the state name is in place before Initialize or any state switch
            // reaches this component.
            m_stateName = "StagePause";
        }

        /// <summary>
        /// 초기화 함수
        /// </summary>
        /// <param name="hudMng">HUD manager</param>
        /// <param name="state">HUD state</param>
        public override void Initialize(HudMng hudMng, int state)
        {
            // The guard means only the first call stores hudMng and state; later calls with other
            // arguments change nothing.
            if (m_bInitialize)
                return;

            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = state;

            // The game manager may not exist yet at this point, so UpdateProcessing keeps retrying
            // the lookup.
            FindGameManager();

            HUD_Initialize();
        }

        /// <summary>
        /// Game manager 찾기
        /// </summary>
        private void FindGameManager()
        {
            // Once found, the reference is kept, so the scene-wide FindObjectOfType search is not
            // repeated on every frame.
            if (m_gameMgr != null)
                return;

            m_gameMgr = FindObjectOfType<GameMgr>();
        }

        private void Init()
        {
            // With no game manager, the labels keep whatever text they held before.
            if (m_gameMgr == null)
                return;

            m_labelCoinValue.text = Util.AppendString("+ ", m_gameMgr.Recorder.Gold.ToString());
            m_labelMemorysharValue.text = Util.AppendString("+ ", m_gameMgr.Recorder.Memoryshard.ToString());
            m_labelGemValue.text = Util.AppendString("+ ", m_gameMgr.Recorder.Gem.ToString());
        }

        /// <summary>
        /// 상태 시작
        /// </summary>
        public override void StateEnable()
        {
            if (m_gameMgr != null)
                m_gameMgr.Pause();

            // Dim back sprite
            m_sprFadeFront.cachedGameObject.SetActive(true);
            // A value of 0.5 dims the stage behind the menu by half rather than hiding it.
            m_sprFadeFront.alpha = 0.5f;

            // HUD widget
            m_widget.gameObject.SetActive(true);

            // This runs on every enable, so the labels show the Recorder values at the moment of
            // each pause.
            Init();

            // 컨트롤 이벤트 연결
            LinkEventControls();

            // Sets the pad-control FSM for the input type used last, because the OnChangedDevice
            // subscription only reports changes made after this point.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }

        /// <summary>
        /// 상태 종료
        /// </summary>
        public override void StateDisable()
        {
            // Handlers are removed first so no input reaches this state once it is hidden. If
            // OnExit already unlinked them, removing delegates that are no longer attached leaves
            // the C# events unchanged.
            UnLinkEventControls();

            m_widget.gameObject.SetActive(false);

            // Dim back sprite
            m_sprFadeFront.cachedGameObject.SetActive(false);

            // Resume mirrors the Pause call in StateEnable.
            if (m_gameMgr != null)
                m_gameMgr.Resume();
        }

        /// <summary>
        /// HUD 처리
        /// </summary>
        public override void UpdateProcessing()
        {
            FindGameManager();
        }

        /// <summary>
        /// HUD 파괴
        /// </summary>
        public override void Destroy()
        {
            HUD_Destroy();
        }

        /// <summary>
        /// HUD 초기화
        /// </summary>
        private void HUD_Initialize()
        {
        }

        /// <summary>
        /// HUD 파괴
        /// </summary>
        private void HUD_Destroy()
        {
        }

        /// <summary>
        /// 컨트롤 이벤트를 연결
        /// </summary>
        private void LinkEventControls()
        {
            // A maps to exit. B, Pause and Back map to cancel. X, Y, L1, L2, R1 and R2 map to
            // OnNextScene. Every += here must have a matching -= in UnLinkEventControls.
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnExit;
            m_hudMng.m_bindControls.OnActionB += OnCancel;
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPause += OnCancel;
            m_hudMng.m_bindControls.OnBack += OnCancel;

            m_btCancel.OnEventClick += OnCancel;     // 취소 버튼
            m_btExit.OnEventClick += OnExit;         // 종료 버튼

            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
        }

        /// <summary>
        /// 컨트롤 이벤트 연결을 해제
        /// </summary>
        private void UnLinkEventControls()
        {
            // These calls mirror LinkEventControls line for line. A missing removal would leave a
            // handler attached to the shared bind controls, where it would keep firing after this
            // state is left.
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnExit;
            m_hudMng.m_bindControls.OnActionB -= OnCancel;
            m_hudMng.m_bindControls.OnActionX -= OnNextScene;
            m_hudMng.m_bindControls.OnActionY -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
            m_hudMng.m_bindControls.OnPause -= OnCancel;
            m_hudMng.m_bindControls.OnBack -= OnCancel;

            m_btCancel.OnEventClick -= OnCancel;     // 취소 버튼
            m_btExit.OnEventClick -= OnExit;         // 종료 버튼

            m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
        }

        private void OnActionNone(object args)
        {
        }

        /// <summary>
        /// 종료
        /// </summary>
        private void Exit()
        {
            // Only the quest returned first by GetQuestsList(1, 1) can send the player to Title.
            // It goes there when the saved "FirstStageClear" flag is missing or false. If the flag
            // is true, or the quest is any other quest, the World scene loads.
            if( m_gameMgr.questIndex == SystemDataMgr.Instance.QuestMgr.GetQuestsList(1, 1)[0].Index)
            {
                bool bFirstStageClear;
                if (SaveDataMgr.LoadApplicationData("FirstStageClear", out bFirstStageClear))
                {
                    if(bFirstStageClear == false)
                    {
                        SceneMgr.LoadAsyncAddScene("WorldLoading", "Title");                        // 타이틀 씬 로딩
                        return;
                    }
                }
                else
                {
                    SceneMgr.LoadAsyncAddScene("WorldLoading", "Title");                        // 타이틀 씬 로딩
                    return;
                }
            }

            SceneMgr.LoadAsyncAddScene("WorldLoading", "World");        // 다음 씬 로딩
        }

        /// <summary>
        /// 종료
        /// </summary>
        /// <param name="args">args</param>
        private void OnExit(object args)
        {
            // args is either an InControl PlayerAction from pad or keyboard, or a HUDEventControl
            // from a button click. For actions, only the frame the input was pressed counts, so
            // holding the button does not repeat the exit.
            var actionEvent = args as InControl.PlayerAction;

            if (actionEvent != null)
            {
                if (actionEvent.WasPressed)
                {
                    SaveRecord();

                    // Sets the global time scale back to 1 before the scene load, so the next
                    // scene does not run at the scale in effect during the pause.
                    Time.timeScale = 1;

                    // Unlinking at once stops further presses during the 0.3 second wait from
                    // queuing another save and another scene load.
                    UnLinkEventControls();

                    StartCoroutine(WaitForMethod(0.3f, Exit));
                }
            }

            var EventControl = args as HUDEventControl;

            if (EventControl != null)
            {
                SaveRecord();

                Time.timeScale = 1;

                UnLinkEventControls();

                StartCoroutine(WaitForMethod(0.3f, Exit));
            }
        }

        /// <summary>
        /// 취소
        /// </summary>
        /// <param name="args">args</param>
        private void OnCancel(object args)
        {
            // Both input sources lead to the same state switch. A PlayerAction must be on its
            // pressed frame, while a button click always qualifies.
            var actionEvent = args as InControl.PlayerAction;

            if (actionEvent != null)
            {
                if (actionEvent.WasPressed)
                {
                    m_hudMng.SetState("StagePlay");
                }
            }

            var EventControl = args as HUDEventControl;

            if (EventControl != null)
            {
                m_hudMng.SetState("StagePlay");
            }
        }

        /// <summary>
        /// 다음 씬 분리
        /// </summary>
        /// <param name="args">args</param>
        private void OnNextScene(object args)
        {
            var actionEvent = args as InControl.PlayerAction;

            if (actionEvent != null)
            {
                if (actionEvent.WasPressed)
                {
                }
            }

            var EventControl = args as HUDEventControl;

            if (EventControl != null)
            {
            }
        }

        private void SaveRecord()
        {
            // When GameCore is not initialized, nothing is written or saved, not even the current
            // Recorder.
            if (!GameCore.IsInitialized ) return;

            // 해당 스테이지 완료정보를 저장
            byte[] arrCurQuestResult = Util.ObjectToByteArray(this.m_gameMgr.Recorder);
            // The serialized Recorder is written to the same key on every exit, so it always holds
            // the latest stage's result.
            SaveDataMgr.WriteUserData<byte>("CurQuestSuccess", arrCurQuestResult);

            // The code packs index and level into one number: index 12 at level 3 gives 123. Each
            // pair gets its own code as long as questLevel stays between 0 and 9.
            long curQuestCode = m_gameMgr.questIndex * 10 + m_gameMgr.questLevel;

            // A quest that is already in the dictionary is not added again, and "UserQuestClear"
            // is only rewritten when a new code is added.
            if (!Player.Instance.DicQuestCleared.ContainsKey(curQuestCode))                     // 키값이 딕셔너리에 없다면
            {
                Player.Instance.DicQuestCleared.Add(curQuestCode, -1);                          // 해당 노드에 '완료한 퀘스트' 추가

                arrCurQuestResult = Util.ObjectToByteArray(Player.Instance.DicQuestCleared);    // 딕셔너리 바이트 어레이로 변환
                SaveDataMgr.WriteUserData<byte>("UserQuestClear", arrCurQuestResult);          // 유저데이터에 이번에 클리어 했는지 정보를 저장
            }

            // Writes both pending user-data entries to storage in a single save.
            SaveDataMgr.SaveUserData();     // 파일로 저장
        }

        private void OnChangedDevice(InControl.BindingSourceType bindType)
        {
            // Mouse input, no input and any binding type not tested here all switch the pad pause
            // control off.
            if (bindType == InControl.BindingSourceType.None || bindType == InControl.BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_PauseOff");
            }
            else if (bindType == InControl.BindingSourceType.DeviceBindingSource)
            {
                // Only a device binding with an active device whose name is neither "Touch Input
                // Device" nor "None" sends "Event_PauseOn". A physical gamepad turns it on, while
                // touch input turns it off.
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
                     (m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
                     m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None"))
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_PauseOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_PauseOff");
                }
            }
            else
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_PauseOff");
            }
        }
    }
}
