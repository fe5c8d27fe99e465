/*
 * Lets the player pick between the local save and a cloud save. It can open over the world HUD,
 * which fades it in and takes input, or over the title HUD, which initializes the player and shows
 * the backdrop at 0.7 alpha directly. Two labels compare level, play time, gems and save time for
 * the local data and the manager's CloudSave. A flag set through SetOn decides what Confirm does:
 * cloud data replaces the local save and the Title scene reloads, or the local data is uploaded
 * and the HUD returns to its first state. Cancel also returns to the first state.
 */
namespace Ire
{
    using UnityEngine;
    using InControl;

    public class HUDState_PopupCloudChoose : HUDState
    {
        [Space(10)]
        public UISprite m_sprFadeFront;

        [Header("Buttons")]
        [Space(10)]
        public HUDEventControlButton m_btCancel;
        public HUDEventControlButton m_btConfirm;
        public UILabel m_labelLocal;
        public UILabel m_labelCloud;

        /// <summary>
        /// Set only through SetOn and read only in Confirm. When true, Confirm keeps the cloud
        /// save; when false (the default), it uploads the local one. It must be set before the
        /// player confirms.
        /// </summary>
        private bool m_bOn;

        #region MonoBehaviour Callbacks
        private void Awake()
        {
            m_stateName = "PopupCloudChoose";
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
            // Only the world manager has controls to unlink and a fade helper. On the title
            // manager the popup is shown directly.
            if (m_hudMng is HudWorldMng)
            {
                ((HudWorldMng)m_hudMng).UnLinkEventControls();

                ((HudWorldMng)m_hudMng).PopupFadeIn(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);
            }
            else if(m_hudMng is HudTitleMng)
            {
                // Runs before InitSavedInfo, so the local column is built from an initialized
                // player.
                Player.Instance.Initialize();

                m_sprFadeFront.gameObject.SetActive(true);
                // The alpha is set directly because the title path has no fade tween.
                m_sprFadeFront.alpha = 0.7f;
                m_widget.gameObject.SetActive(true);
            }

            LinkEventControls();

            InitSavedInfo();

            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }

        /// <summary>
        /// Each column has a header, then level, play time and gems on separate lines, then a blank
        /// line and the save time. Local play time adds Time.realtimeSinceStartup to the stored
        /// value; for example, 3600 stored plus 120 seconds since startup shows 3720 seconds'
        /// worth. The cloud column uses the stored value only. The local save time comes from the
        /// "UserData" save file info.
        /// </summary>
        private void InitSavedInfo()
        {
            string localString = Util.LocalizedNameString("iCloud_Choose_Local");
            string cloudString = Util.LocalizedNameString("iCloud_Choose_Cloud");
            string levelString = Util.LocalizedNameString("LEVEL");
            string localLevelValue = Util.AppendString(levelString, " : ", Player.Instance.Level.ToString());
            string cloudLevelValue = Util.AppendString(levelString, " : ", m_hudMng.CloudSave.Level.ToString());
            string playtimeString = Util.LocalizedNameString("PlayTime");
            string localPlaytimeValue = Util.AppendString(playtimeString, " : ", Util.ConvertSimpleTimeString(Player.Instance.PlayTime + Time.realtimeSinceStartup));
            string cloudPlaytimeValue = Util.AppendString(playtimeString, " : ", Util.ConvertSimpleTimeString(m_hudMng.CloudSave.PlayTime));
            string gemString = Util.LocalizedNameString("GEM");
            string localGemValue = Util.AppendString(gemString, " : ", Player.Instance.Gem.ToString());
            string cloudGemValue = Util.AppendString(gemString, " : ", m_hudMng.CloudSave.Gem.ToString());
            string localSavedValue = SaveDataMgr.GetSaveFileInfo("UserData").SavedTime.ToString();
            string cloudSavedValue = m_hudMng.CloudSave.SavedTime.ToString();

            m_labelLocal.text = Util.AppendString(localString, "\n", localLevelValue, "\n", localPlaytimeValue, "\n", localGemValue, "\n\n", localSavedValue);
            m_labelCloud.text = Util.AppendString(cloudString, "\n", cloudLevelValue, "\n", cloudPlaytimeValue, "\n", cloudGemValue, "\n\n", cloudSavedValue);
        }

        /// <summary>
        /// Only the world manager has its controls relinked, because StateEnable unlinked them only
        /// in that case.
        /// </summary>
        public override void StateDisable()
        {
            if (m_hudMng is HudWorldMng)
            {
                ((HudWorldMng)m_hudMng).LinkEventControls();
            }

            // Same grouping as the altar popup: (next != null && next is PopupContinue) || next is
            // PopupConfirm means the panel hides at once.
            if (m_hudMng.GetNextState() != null &&
                 ((m_hudMng.GetNextState()) as HUDState_PopupContinue) != null ||
                 ((m_hudMng.GetNextState()) as HUDState_PopupConfirm) != null)
            {
                m_widget.gameObject.SetActive(false);
                m_sprFadeFront.gameObject.SetActive(false);
            }
            else
            {
                // Fades out over the world HUD; the title HUD hides the panel immediately,
                // matching how StateEnable showed it.
                if (m_hudMng is HudWorldMng)
                {
                    ((HudWorldMng)m_hudMng).PopupFadeOut(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);
                }
                else
                {
                    m_widget.gameObject.SetActive(false);
                    m_sprFadeFront.gameObject.SetActive(false);
                }
            }

            UnLinkEventControls();

            m_hudMng.m_fsmPadControl.SendEvent("Event_CloudOff");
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
        /// Has the same bindings as the altar popup, and each must be mirrored in
        /// UnLinkEventControls.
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
            if (eventControl != null)
            {
            }
        }

        private void OnCancel(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                Cancel();
            }

            HUDEventControl eventControl = args as HUDEventControl;
            if (eventControl != null)
            {
                Cancel();
            }
        }

        private void OnConfirm(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                Confirm();
            }

            HUDEventControl eventControl = args as HUDEventControl;
            if (eventControl != null)
            {
                Confirm();
            }
        }

        /// <summary>
        /// The cloud branch overwrites the local user data with CloudSave.Data and clears the
        /// resource and player initialized flags. PlayTime is set to zero and the player is
        /// re-initialized, and IsInitialize is left false afterwards. Loading the Title scene then
        /// replaces the current scene.
        /// </summary>
        private void Confirm()
        {
            if (m_bOn)
            {
                SaveDataMgr.OverwriteUserData(m_hudMng.CloudSave.Data);

                ResourcesMgr.isInitialize = false;
                Player.Instance.PlayTime = 0f;
                Player.Instance.IsInitialize = false;
                Player.Instance.Initialize();
                Player.Instance.IsInitialize = false;
                
                UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
            }
            else
            {
                // The upload finishes asynchronously through OnEndUpload.
                CloudMgr.Upload(OnEndUpload);
            }
        }

        private void OnEndUpload(bool success)
        {
            if(success == false)
            {

            }

            // Reached after both successful and failed uploads.
            m_hudMng.FirstState();
        }

        private void Cancel()
        {
            m_hudMng.FirstState();
        }

        /// <summary>
        /// Called from outside this class to choose between keeping the cloud save and uploading
        /// the local one before the player confirms.
        /// </summary>
        public void SetOn(bool flag)
        {
            m_bOn = flag;
        }

        /// <summary>
        /// Same device rules as the altar popup, but with the Event_CloudOn and Event_CloudOff
        /// events.
        /// </summary>
        private void OnChangedDevice(BindingSourceType bindType)
        {
            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_CloudOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_CloudOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_CloudOff");
                }

            }
            else
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_CloudOff");
            }
        }
        #endregion
    }
}
