using UnityEngine;
using System.Collections;
using InControl;

namespace Ire
{
    /// <summary>
    /// Loading screen: loads game data from a bundle, then loads the next scene in the background
    /// with a progress bar.
    /// </summary>
    public class HUDState_StageLoading : HUDState
    {
        [Header("Controls")]
        public UISlider     m_sliderGauge;
        public UILabel      m_labelPercentage;

        public UITexture    m_texTitle;
        private string              m_resPathTitle;
        private AsyncOperation      m_asyncor;

        private void Awake()
        {
            m_stateName = "StageLoading";

            m_sliderGauge.value = 0f;
            SetTitle();
        }

        private void SetTitle() {
            // The title texture path ends in the current language name, so each language needs its
            // own texture.
            m_resPathTitle = Util.AppendString("UI/Title/", "Animus_Text_", GameCore.optionLanguage.ToString());
            Texture title = ResourcesMgr.LoadResource(m_resPathTitle) as Texture;
            m_texTitle.mainTexture = title;
            m_texTitle.MakePixelPerfect();
        }

        public override void Initialize(HudMng hudMng, int state)
        {
            if (m_bInitialize) return;

            m_bInitialize = true;
            m_hudMng = hudMng;
            m_state = state;

            HUD_Initialize();
        }
        public override void StateEnable() { LinkEventControls(); }
        public override void StateDisable() { UnLinkEventControls(); }
        public override void UpdateProcessing() { }


        public override void Destroy()
        {
            // Destroy unloads every ResourcesMgr resource, then unused engine assets.
            ResourcesMgr.UnLoadAll();
            HUD_Destroy();
        }

        private void HUD_Initialize()
        {
            m_labelPercentage.text = Util.sb.AppendFormat("{0}%", 0).ToString();
            Util.sb.Remove(0, Util.sb.Length);
            // Loading starts on first Initialize, not when the state is enabled.
            StartCoroutine(LevelCoroutine());
        }

        private void HUD_Destroy()
        {
            Resources.UnloadUnusedAssets();
        }

        private void LinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnNextScene;
            m_hudMng.m_bindControls.OnActionB += OnNextScene;
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPause += OnNextScene;
            m_hudMng.m_bindControls.OnBack += OnNextScene;
        }

        private void UnLinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnNextScene;
            m_hudMng.m_bindControls.OnActionB -= OnNextScene;
            m_hudMng.m_bindControls.OnActionX -= OnNextScene;
            m_hudMng.m_bindControls.OnActionY -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
            m_hudMng.m_bindControls.OnPause -= OnNextScene;
            m_hudMng.m_bindControls.OnBack -= OnNextScene;
        }


        private void OnActionNone(object args) { }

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

        IEnumerator LoadGameData()
        {
            yield return ResourcesMgr.LoadAssetBundle("gamedata.telrenix", GameCore.Assetversion);
            SystemDataMgr.Instance.InitializeGameData();
            // The bundle is unloaded right after the game data is built from it.
            ResourcesMgr.UnloadAssetBundle("gamedata.telrenix");
        }

        IEnumerator LevelCoroutine()
        {
            yield return LoadGameData();

            // 다음 씬 로딩
            m_asyncor = SceneMgr.LoadSceneAsync();
            // The scene is held at 90% until activation is allowed below, so the bar can finish
            // first.
            m_asyncor.allowSceneActivation = false;

            float percentage = 0f;
            while (!m_asyncor.isDone)
            {

                // Below 0.9 the slider is rescaled but the label is not; at 0.45 the slider shows
                // 0.5 and the label 45%.
                if (m_asyncor.progress < 0.9f)
                {
                    m_sliderGauge.value = m_asyncor.progress / 0.9f;
                    percentage = m_asyncor.progress * 100f;
                    m_labelPercentage.text = Util.sb.AppendFormat("{0}%", (int)percentage).ToString();
                    Util.sb.Remove(0, Util.sb.Length);
                }
                else
                {
                    m_sliderGauge.value = m_asyncor.progress / 0.9f;
                    // At 0.9 both show full: 0.9 / 0.9 gives 100%.
                    percentage = (m_asyncor.progress / 0.9f) * 100f;
                    m_labelPercentage.text = Util.sb.AppendFormat("{0}%", (int)percentage).ToString();
                    Util.sb.Remove(0, Util.sb.Length);

                    // HUD 로딩
                    if (!m_asyncor.allowSceneActivation)
                    {
                        m_asyncor.allowSceneActivation = true;
                        // Runs once, on the first frame the load reaches 0.9, so the HUD scene is
                        // requested a single time.
                        SceneMgr.LoadAdditiveScene("HUD_TypeDefault");
                    }
                }

                yield return null;
            }
            yield return m_asyncor;
        }
    }
}
