/*
 * Shows a loading screen while the next scene loads in the background. Awake resets the gauge and
 * loads a title texture chosen by the language option. Initialize runs once per instance and
 * starts a coroutine that gets an async load from SceneMgr, then turns its progress into the
 * slider value and percentage label and allows scene activation at 0.9. StateEnable and
 * StateDisable add and remove the same input handlers, so they need to be called in pairs, and
 * Destroy releases loaded resources.
 */
using System.Collections;
using UnityEngine;

namespace Ire
{
    public class HUDState_WorldLoading : HUDState
    {
        [HeaderAttribute("Controls")]
        public UISlider m_sliderGauge;
        public UILabel m_labelPercentage;

        public UITexture m_texTitle;
        private string m_resPathTitle;

        private AsyncOperation m_asyncor;


        private void Awake()
        {
            m_stateName = "WorldLoading";

            m_sliderGauge.value = 0.0f;
            SetTitle();
        }
        private void SetTitle()
        {
            // The path is a fixed folder and prefix followed by the text of the
            // GameCore.optionLanguage enum value, so each language needs a matching title texture
            // under UI/Title.
            m_resPathTitle = Util.AppendString(new object[] { "UI/Title/", "Animus_Text_", GameCore.optionLanguage.ToString() });
            Texture resPathTitle = ResourcesMgr.LoadResource(m_resPathTitle) as Texture;
            m_texTitle.mainTexture = resPathTitle;
            m_texTitle.MakePixelPerfect();
        }

        public override void Initialize(HudMng hudMng, int state)
        {
            // This guard turns later calls into no-ops, so the load coroutine starts at most once
            // per instance.
            if (m_bInitialize == true) return;
            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = state;

            HUD_Initialize();
        }
        public override void StateEnable()
        {
            LinkEventControls();
        }
        public override void StateDisable()
        {
            UnLinkEventControls();
        }
        public override void UpdateProcessing()
        {            
        }
        public override void Destroy()
        {
            // ResourcesMgr releases its assets first, then HUD_Destroy calls UnloadUnusedAssets,
            // so assets the manager just dropped can count as unused.
            ResourcesMgr.UnLoadAll();        
            HUD_Destroy();
        }

        private void HUD_Initialize()
        {
            // Util.sb is a shared builder, so it is cleared right after each use; otherwise the
            // next AppendFormat would add to the old text.
            m_labelPercentage.text = Util.sb.AppendFormat("{0}%", 0).ToString();
            Util.sb.Remove(0, Util.sb.Length);

            StartCoroutine(LevelCoroutine());

        }
        private void HUD_Destroy()
        {
            Resources.UnloadUnusedAssets();

        }

        private void LinkEventControls()
        {
            // Each += here has a matching -= in UnLinkEventControls. Enabling twice without
            // disabling in between would subscribe every handler twice.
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
        private void OnActionNone(object args)
        {
        }
        private void OnNextScene(object args)
        {
            InControl.PlayerAction playerActions = args as InControl.PlayerAction;
            if (playerActions != null)
            {
                if (playerActions.WasPressed == true)
                {
                }
            }

            HUDEventControl eventControl = args as HUDEventControl;
            if (eventControl != null)
            {
            }
        }

        private IEnumerator LevelCoroutine()
        {
            m_asyncor = SceneMgr.LoadSceneAsync();
            // While activation is held back, Unity stops load progress at 0.9 and isDone stays
            // false, which is why the loop treats 0.9 as complete.
            m_asyncor.allowSceneActivation = false;

            float percentage = 0.0f;

            while (m_asyncor.isDone == false)
            {
                // Below 0.9 the slider is scaled to the full range, but the label shows raw
                // progress. For example, progress 0.5 gives a slider of about 0.56 and a label of
                // "50%".
                if (m_asyncor.progress < 0.9f)
                {
                    m_sliderGauge.value = m_asyncor.progress / 0.9f;

                    percentage = m_asyncor.progress * 100;
                    m_labelPercentage.text = Util.sb.AppendFormat("{0}%", (int)percentage).ToString();
                    Util.sb.Remove(0, Util.sb.Length);
                }
                else
                {
                    // At 0.9 the slider and label both reach full: 0.9 / 0.9 = 1, shown as "100%".
                    m_sliderGauge.value = m_asyncor.progress / 0.9f;

                    percentage = (m_asyncor.progress / 0.9f) * 100;
                    m_labelPercentage.text = Util.sb.AppendFormat("{0}%", (int)percentage).ToString();
                    Util.sb.Remove(0, Util.sb.Length);

                    // Allowing activation lets the load finish, and the loop runs once per frame
                    // until isDone becomes true.
                    m_asyncor.allowSceneActivation = true;
                }

                // Yielding null waits one frame, so the gauge and label redraw between progress
                // checks.
                yield return null;
            }

            yield return m_asyncor;
        }
    }
}
