using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using System.Diagnostics;

namespace Ire
{
    public class GameCore : MonoBehaviour 
    {
        public enum GraphicsLevel
        {
            None = 0,
            Low,
            Mid,
            High,
            Max
        };

        public enum ResolutionLevel
        {
            Low = 0,
            Mid,
            High,
        };

        public enum TextureLevel
        {
            Mid = 0,
            High,
            Max,
        };

        //---------------------------------------------------------------
        // Key for Other Managers SaveKeys
        //---------------------------------------------------------------
        public const string keyGraphicsLevel = "GraphicsLevel";
        public const string keyTextureLevel = "TextureLevel";
        public const string keyCurQuestAct = "CurQuestAct";
        public const string keyCurQuestLevel = "CurQuestLevel";
        public const string keyOptionXAxis = "OptionXAxis";
        public const string keyOptionYAxis = "OptionYAxis";
        public const string keyUserInventory = "UserInventory";
        public const string keyUserAbilities = "UserAbilities";
        public const string keyUserRemainPoints = "UserRemainPoints";
        public const string keyUserExp = "UserExp";
        public const string keyUserCoin = "keyUserCoin";
        public const string keyUserGem = "UserGem";
        public const string keyUserMemoryshard = "UserMemoryshard";
        public const string keyUserQuestClear = "UserQuestClear";
        public const string keyUserPlayRounds = "UserPlayRounds";
        public const string keyUserDiedCount = "UserDiedCount";
        public const string keyUserPlayTime = "UserPlayTime";
        public const string keyUserSaveTime = "UserSaveTime";
        public const string keyUserDeviceName = "UserDeviceName";

        public const string keyCurQuestSuccess = "CurQuestSuccess";

        public const string keyOptionAutoRun = "OptionAutoRun";
        public const string keyOptionAutoLock = "OptionAutoLock";
        public const string keyOptionAutoGuide = "OptionAutoGuide";
        public const string keyOptionVirtualPad = "OptionVirtualPad";
        public const string keyOptionInvertCamera = "OptionInvertCamera";
        public const string keyOptionLanguage = "OptionLanguage";
        public const string keyOptionUseCloud = "OptionUseCloud";
        public const string keyOptionBGM = "OptionBGM";
        public const string keyOptionSFX = "OptionSFX";

        public const string keyFirstStageClear = "FirstStageClear";

        public const string keyVisibleCapeMode = "VisibleCapeMode";

        //---------------------------------------------------------------
        // Game const values
        //---------------------------------------------------------------
        public const int m_totalInventory = 300;
        
        //---------------------------------------------------------------
        // Core Static Core Var
        //---------------------------------------------------------------
        private static GameCore m_instance = null;
        /**
         * Singleton. 
         * This GameCore will be created in the starting point.
         */
        public static GameCore Instance {
            get {
                if(m_instance == null) {
                    m_instance = FindObjectOfType<GameCore>();
                }
                
                if(m_instance != null) return m_instance;
                return null;
            }
        } 

        public int assetversion;
        public static int Assetversion
        {
            get
            {
                if(m_instance == null) {
                    m_instance = FindObjectOfType<GameCore>();
                }
                
                if(m_instance != null) return m_instance.assetversion;
                return 0;
            }
        }

        public static bool IsInitialized = false;
        
        private static bool changedOption = false;
        public static bool ChangedOption {       
            get {
                bool result = changedOption;
                changedOption = false;
                return result;
            }
        }

        public static bool UseFog {
            get {
                if(Graphics_Level >= GraphicsLevel.High) return true;
                return false;
            }
        }
        
        public static bool UseWeather {
            get {
                if(Graphics_Level >= GraphicsLevel.Mid) return true;
                return false;
            }
        }
        
        private static bool stickLock = false; 
        public static bool StickLock {
            get { return stickLock; }
            set { stickLock = value; }
        }
        
        //---------------------------------------------------------------
        // Option Core Static Var
        //---------------------------------------------------------------
        private static bool autoRun = true;
        
        private static bool autoLock = true;
                
        private static bool autoGuide = true;

        private static ResolutionLevel resolutionLevel = ResolutionLevel.High;

        private static TextureLevel textureLevel = TextureLevel.High;

        public static CameraType cameraType = CameraType.Third;

        private static bool invertCamera = false;

        private static float optionBGM = 1.0f;
        private static float optionSFX = 1.0f;
        private static float optionXAxis = 0.5f;
        private static float optionYAxis = 0.5f;

        private static bool visibleCape = true;

        //---------------------------------------------------------------
        // Property
        //---------------------------------------------------------------
        public static bool UseLightEffect {
            get {
                if(Graphics_Level >= GraphicsLevel.Mid) return true;
                return false;
            }
        }
        
        //----------------------------------
        // Option Propery ++
        //----------------------------------        
        public static bool UseLight {
            get {
                if(Graphics_Level >= GraphicsLevel.Low) return true;
                return false;
            }
        }

        public static bool UseShadow {
            get {
                if(Graphics_Level >= GraphicsLevel.Low) return true;
                return false;
            }
        }

        public static bool UseBloom {
            get {
                if(Graphics_Level >= GraphicsLevel.High) return true;
                return false;
            }
        }

        public static bool UseDistortion {
            get {
                if(Graphics_Level >= GraphicsLevel.Mid) return true;
                return false;
            }
        }

        public static bool m_bDebugFx1 = true;
        public static bool m_bDebugFx2 = true;
        public static bool m_bDebugFx3 = true;
        public static bool m_bDebugFx4 = true;
        
        public static bool m_bDebugClearMode = false;

        public static bool UseAnisotropic {
            get {
                if(Graphics_Level >= GraphicsLevel.Mid) return true;
                return false;
            }
        }
        
        public static bool AutoRun {
            get { return autoRun; }
            set { autoRun = value; }
        }

        public static bool AutoLock {
            get { return autoLock; }
            set { autoLock = value; }
        }

        public static bool AutoGuide {
            get { return autoGuide; }
            set { autoGuide = value; }
        }

        public static bool InvertCamera {
            get { return invertCamera; }
            set {
                invertCamera = value;
            }
        }

        public static bool UseGore
        {
            get
            {
                if (Graphics_Level >= GraphicsLevel.None) return true;
                return false;
            }

        }

        public static GraphicsLevel Graphics_Level {
            get { return graphicsLevel; }
            set {
                graphicsLevel = value;
            }
        }
        //----------------------------------
        // Option Propery --
        //----------------------------------

        public static ResolutionLevel Resolution_Level {
            get { return resolutionLevel; }
            set {
                resolutionLevel = value;
            }
        }

        public static TextureLevel Texture_Level {
            get { return textureLevel; }
            set {
                textureLevel = value;
            }
        }

        public static float OptionBGM {
            get { return optionBGM; }
            set { optionBGM = value; }
        }

        public static float OptionSFX {
            get { return optionSFX; }
            set { optionSFX = value; }
        }

        public static float OptionXAxis {
            get { return optionXAxis; }
            set { optionXAxis = value; }
        }

        public static float OptionYAxis {
            get { return optionYAxis; }
            set { optionYAxis = value; }
        }

        public static bool UseCloud {
            get { return useCloud; }
            set { useCloud = value; }
            }

        public static bool VisibleCape {
            get { return visibleCape; }
            set { visibleCape = value; }
        }


        //---------------------------------------------------------------
        // Normal member field
        //---------------------------------------------------------------
        public string bundleversion = string.Empty;
        private string expPath = string.Empty;
        public GameLanguage language = GameLanguage.KR;
        private static GraphicsLevel graphicsLevel = GraphicsLevel.None;
        private static int screenWidth = 0;
        private static int screenHeight = 0;
        public static GameLanguage optionLanguage = GameLanguage.KR;
        private static bool useCloud = false;
        private static Action<bool> adsEventReceiver = null;


        //---------------------------------------------------------------
        // Core update member func.
        //---------------------------------------------------------------        
        void Awake()
        {
            ResourcesMgr.version = bundleversion;
            Application.targetFrameRate = 60;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            DontDestroyOnLoad(this);
            
            Application.runInBackground = true;
            Caching.maximumAvailableDiskSpace = 100000000L;

            InitAds();
            InitReady();

            // Android 6.0 Permission init
            PermissionsManager.ActionPermissionsRequestCompleted += HandleActionPermissionsRequestCompleted;
        }

        void Start () {
        }

        //---------------------------------------------------------------
        // Core member func.
        //---------------------------------------------------------------
        void InitReady()
        {
            #if UNITY_ANDROID
            GetSplit();
            #else
            SceneMgr.LoadScene("Title");
            #endif
        }        

        public void Init()
        {
            if(IsInitialized)
                return;
                        
            IsInitialized = true;

            StickLock = false;            
            language = GameLanguage.KR;
           
            InitSNS();
            InAppPurchaseMgr.Init();
        }

        // Setup SNS init
        static void InitSNS()
        {
        }
        
        public static void TryConnectSNS()
        {
            if(IsSNSConnected())
                return;
            
            GooglePlayConnection.Instance.Connect();

            AchievementMgr.Init();
        }
        
        
        public static bool IsSNSConnected()
        {
            if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
            {
                return true;
            }
            return false;
        }
                
        static void OnAuthFinished(SA.Common.Models.Result res) {
            if (res.IsSucceeded) {
            }
        }

        
        
        GraphicsLevel SetDefaultGraphicsLevel()
        {
            return GraphicsLevel.None;
        }

        public static void SetResolution(ResolutionLevel resolution)
        {
            // 비정상적인 응용 종료 유도가 있으므로 resolution.width,resolution.height 값이 '0' 인 경우 방어
            if(screenWidth <= 0 || screenHeight <= 0) return;

            int w = screenWidth;
            int h = screenHeight;

            switch (resolution)
            {
                case ResolutionLevel.Mid:
                    w = Mathf.FloorToInt(w * 0.75f);
                    h = Mathf.FloorToInt(h * 0.75f);
                    break;
                case ResolutionLevel.Low:
                    w = Mathf.FloorToInt(w * 0.5f);
                    h = Mathf.FloorToInt(h * 0.5f);
                    break;
            }

            Screen.SetResolution(w, h, true);            
        }

        public static void SetTextureQuality(TextureLevel texture)
        {
           switch (texture)
            {
                case TextureLevel.High:
                    QualitySettings.masterTextureLimit = 0;
                    break;

                case TextureLevel.Mid:
                    QualitySettings.masterTextureLimit = 1;
                    break;
            }
        }
        
        public static void Send_StartQuest( int quest_index, int quest_level )
        {
            var player = Player.Instance;
            if( null == player ) return;

            var data = new Dictionary<string, object>();
            data["quest_index"] = quest_index;
            data["quest_level"] = quest_level;
            
            data["player_level"] = player.Level;
            AnalyticsEvent.LevelStart(quest_index.ToString(), data);
        }
        
        public static void Send_SuccessQuest( int quest_index, int quest_level, float play_time )
        {
            var player = Player.Instance;
            if( null == player ) return;
            
            var data = new Dictionary<string, object>();
            data["quest_index"] = quest_index;
            data["quest_level"] = quest_level;
            
            data["player_level"] = player.Level;
            data["play_time"] = play_time;
            AnalyticsEvent.LevelComplete(quest_index.ToString(), data);
        }
        
        public static void Send_ClearAllQuest()
        {
            var player = Player.Instance;
            if( null == player ) return;

            var data = new Dictionary<string, object>();
            data["player_level"] = player.Level;
            data["total_play_time"] = player.PlayTime;            
            AnalyticsEvent.Custom("clear_allquest", data);
        }
        
        public static void Send_PlayerDie( int quest_index, int quest_level )
        {
            var player = Player.Instance;
            if( null == player ) return;

            var data = new Dictionary<string, object>();
            data["quest_index"] = quest_index;
            data["quest_level"] = quest_level;
            
            data["player_level"] = player.Level;
            AnalyticsEvent.Custom("player_die", data);
        }

        public static void Send_PlayerRevive( int quest_index, int quest_level )
        {
            var player = Player.Instance;
            if( null == player ) return;

            var data = new Dictionary<string, object>();
            data["quest_index"] = quest_index;
            data["quest_level"] = quest_level;
            
            data["player_level"] = player.Level;
            AnalyticsEvent.Custom("player_revive", data);
        }
        
        public static void Send_Purchase(int index, float price)
        {
            Analytics.Transaction( index.ToString(), Convert.ToDecimal(price), "USD");
        }
        
        public static void Send_PurchaseBlackMarket( int index )
        {
            var player = Player.Instance;
            if( null == player ) return;

            var data = new Dictionary<string, object>();
            data["player_level"] = player.Level;
            data["total_play_time"] = player.PlayTime;
            data["item_index"] = index.ToString();
            AnalyticsEvent.Custom("puchase_blackmarket", data);
        }        

        public static void Send_StartAds()
        {
            AnalyticsEvent.AdStart(true, null, null, null);
        }
        
        //---------------------------------------------------------------
        // Logging
        //---------------------------------------------------------------
        [Conditional ("USE_LOG")]
        public static void LogDebug(string strMsg)
        {
        }
        
        
        [Conditional ("USE_LOG")]
        public static void LogDebug(MonoBehaviour sender, string strMsg)
        {
            if(sender != null)
                UnityEngine.Debug.Log(strMsg, sender);
            else
                UnityEngine.Debug.Log(strMsg);    
        }

        [Conditional ("USE_LOG")]
        public static void LogWarning(string strMsg)
        {
        }
        
        [Conditional ("USE_LOG")]
        public static void LogWarning(MonoBehaviour sender, string strMsg)
        {
            if(sender != null)
                UnityEngine.Debug.LogWarning(strMsg, sender);
            else
                UnityEngine.Debug.LogWarning(strMsg);
        }

        [Conditional ("USE_LOG")]
        public static void LogError(string strMsg)
        {
        }
        
        [Conditional ("USE_LOG")]
        public static void LogError(MonoBehaviour sender, string strMsg)
        {
            if(sender != null)
                UnityEngine.Debug.LogError(strMsg, sender);
            else
                UnityEngine.Debug.LogError(strMsg);
        }

        [Conditional ("USE_LOG")]
        public static void Assert(bool assert, string strMsg)
        {
        }
        
        [Conditional ("USE_LOG")]
        public static void Assert(MonoBehaviour sender, bool assert, string strMsg)
        {      
        }

        //---------------------------------------------------------------
        //---------------------------------------------------------------
        //---------------------------------------------------------------
        
        void OnApplicationQuit ()
        {
        }

        public static void InitAds()
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }

        public static bool ShowAds(string placement_id, Action<bool> receiver)
        {
            if(IsAdsReady(placement_id)) {
                adsEventReceiver = receiver;
                ShowOptions options = new ShowOptions { resultCallback = HandleShowAdsResult };
                Advertisement.Show(placement_id, options);

                Send_StartAds();
                return true;
            }
            
            return false;
        }

        public static bool IsAdsReady(string placement_id)
        {   
            if(Advertisement.IsReady(placement_id)) 
                return true;
            
            
            return false;
        }

        static void HandleShowAdsResult(ShowResult result)
        {
            if(adsEventReceiver == null)
                return;

            switch (result)
            {
                case ShowResult.Finished:
                    adsEventReceiver(true);
                    break;
                case ShowResult.Skipped:
                    adsEventReceiver(false);
                    break;
                case ShowResult.Failed:
                    adsEventReceiver(false);
                    break;
            }
            adsEventReceiver = null;
        }

        /// <summary>
        /// ///////// Expansion File 체크 //////////////////
        /// </summary>
        public void GetSplit()
        {
            expPath = GooglePlayDownloader.GetExpansionFilePath();
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
    
            if(string.IsNullOrEmpty(mainPath))
            {
                GooglePlayDownloader.FetchOBB();
                StartCoroutine(CheckOBB());
            }
            else
            {
                StartCoroutine(CheckOBB());
            }
        }

        /// <summary>
        /// //////////////////// OBB 다운로드 체크 O
        /// </summary>
        IEnumerator CheckOBB()
        {
            string mainPath = string.Empty;

            while(string.IsNullOrEmpty(mainPath))
            {
                mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                yield return new WaitForSeconds(1f);
            }

            SceneMgr.LoadScene("Title");
        }

        #region Permission

        private void HandleActionPermissionsRequestCompleted(AN_GrantPermissionsResult res) {
            bool isDeny = true;

            foreach(KeyValuePair<AN_Permission, AN_PermissionState> p in res.RequestedPermissionsState)
            {
                if(p.Value == AN_PermissionState.PERMISSION_DENIED)
                {
                    isDeny = false;
                }
            }

            if(!isDeny)
            {
                AndroidMessage msg = null;

                if(!PermissionsManager.ShouldShowRequestPermission(AN_Permission.READ_EXTERNAL_STORAGE) && 
                   !PermissionsManager.ShouldShowRequestPermission(AN_Permission.WRITE_EXTERNAL_STORAGE)) {

                    switch(Application.systemLanguage)
                    {
                        case SystemLanguage.Korean:
                            msg = AndroidMessage.Create("권한 설정 거부", "권한 요청에 대해 다시 묻지 않기를 체크하셨습니다.\n게임을 실행하기 위해 앱 설정에서 권한을 승인해주시기 바랍니다.");
                            break;
                        
                        default:
                            msg = AndroidMessage.Create("Deny Permission", "You have checked to hide the permission request.\nPlease allow permissions to run this game.");
                            break;
                    }
                }
                else
                {
                    switch(Application.systemLanguage)
                    {
                        case SystemLanguage.Korean:
                            msg = AndroidMessage.Create("권한 설정 거부", "권한 요청을 거절하셨습니다.\nIRE는 게임 실행을 위해 필수적인 기능의 권한만을 요청드립니다.\n다시 한번 권한 요청 수락을 부탁드립니다.");
                            break;
                        
                        default:
                            msg = AndroidMessage.Create("Deny Permission", "You have denied device permissions.\nIre requires minimum permisions necessary to run the game.\nPlease allow permissions.");
                            break;
                    }
                }
                
                if(PermissionsManager.ShouldShowRequestPermission(AN_Permission.READ_EXTERNAL_STORAGE) ||
                   PermissionsManager.ShouldShowRequestPermission(AN_Permission.WRITE_EXTERNAL_STORAGE))
                    msg.ActionComplete += OnShouldShowPermission;
            }
        }

        public static void RequestPermission() {
            PermissionsManager.Instance.RequestPermissions(AN_Permission.READ_EXTERNAL_STORAGE, AN_Permission.WRITE_EXTERNAL_STORAGE);
        }

        void OnShouldShowPermission(AndroidDialogResult is_ok) {
            RequestPermission();
        }

        public static bool IsAllPermissionsGranted()
        {
            return PermissionsManager.IsPermissionGranted(AN_Permission.READ_EXTERNAL_STORAGE) && PermissionsManager.IsPermissionGranted(AN_Permission.WRITE_EXTERNAL_STORAGE);
        }
        #endregion
    }
}
