/*
 * Drives the world-map HUD. Awake adjusts cameras for narrow screens, starts resource loading and
 * the data download when resources are not initialized, and makes sure a GameCore exists. Start
 * polls every 0.5 s until loading finishes. It then copies player currency into a PlayMaker FSM,
 * plays music, hooks the shop and achievement handlers and pad bindings, and runs the base Start.
 * Other methods pass fade settings to FSMs and step two tutorial event sequences that share one
 * step counter.
 */
namespace Ire
{
  using System.Collections;
  using System.Collections.Generic;
  using InControl;
  using UnityEngine;

  public class HudWorldMng : HudMng
  {
    #region Members

    public Camera m_cam3DUI = null;

    [Space(10f)]
    [Header("FSM")]
    public PlayMakerFSM m_fsmPlayerInfo;
    public PlayMakerFSM m_fsmSessionFade;
    public PlayMakerFSM m_fsmSessionChange;
    public PlayMakerFSM m_fsmPopupFade;
    public PlayMakerFSM m_fsmEffect;

    [Header("Buttons")]
    public HUDEventControlButton m_btShop;
    public HUDEventControlButton m_btGameCenter;

    [Header("ScrollView")]
    public UIScrollView m_scrollWorld = null;

    /// <summary>
    /// Starts true; Awake sets it false only when it starts the download, and DownloadAssets sets
    /// it back when done.
    /// </summary>
    private bool m_bLoaded = true;

    /// <summary>
    /// Guards linking and unlinking, so each handler is added or removed once.
    /// </summary>
    private bool m_bLinkedControls = false;
    private List<string> m_listEventGuideReinforce = new List<string>();
    private bool m_bGuideReinforce = false;
    private List<string> m_listEventGuideStat = new List<string>();
    private bool m_bGuideStat = false;
    /// <summary>
    /// One counter is shared by the reinforce and stat guides and nothing in this class resets it,
    /// so steps in one guide advance the other.
    /// </summary>
    private int m_stepGuide = 0;

    /// <summary>
    /// Static copy, so GetActionCurrency can refresh the player-info FSM without an instance;
    /// OnDestroy clears it.
    /// </summary>
    private static PlayMakerFSM FsmPlayerInfo;

    #endregion
    #region Public Static Functions

    public static void GetActionCurrency()
    {
      if (FsmPlayerInfo != null)
      {
        FsmPlayerInfo.SendEvent("Event_Init");
      }
    }

    #endregion

    #region Private Functions

    private void InitScreenSetting()
    {
      float ratio = (float)Screen.width / (float)Screen.height;
      if (ratio < 1.7f)
      {
        m_cam3DUI.fieldOfView = 80f;
        m_uiCamera.orthographicSize = 1.5f;
        // The world scroll's parent is scaled by the new orthographic size, 1.5.
        m_scrollWorld.transform.parent.localScale = Vector3.one * m_uiCamera.orthographicSize;
      }
    }

    #endregion

    #region MonoBehaviour Functions

    protected override void Awake()
    {
      InitScreenSetting();
      FsmPlayerInfo = m_fsmPlayerInfo;
      base.Awake();

      if (ResourcesMgr.isInitialize == false)
      {
        m_bLoaded = false;
        StartCoroutine(ResourcesMgr.Initialize());
        StartCoroutine(DownloadAssets());
      }

      // Checks a static flag rather than searching for an existing GameCore as the title manager
      // does.
      if (GameCore.IsInitialized == false)
      {
        GameObject go = new GameObject("GameCore");
        GameCore gamePreload = go.AddComponent<GameCore>();

        gamePreload.Init();
      }

      InitGuideEnvets();

      // NOTICE: Temp
      m_btGameCenter.gameObject.SetActive(false);
    }

    private void InitGuideEnvets()
    {
      m_listEventGuideReinforce.Add("Event_ReinforceStep1");
      m_listEventGuideReinforce.Add("Event_ReinforceStep2");
      m_listEventGuideReinforce.Add("Event_ReinforceStep3");
      m_listEventGuideReinforce.Add("Event_ReinforceStep4");

      m_listEventGuideStat.Add("Event_StatStep1");
      m_listEventGuideStat.Add("Event_StatStep2");
      m_listEventGuideStat.Add("Event_StatStep3");
    }

    protected override void Start()
    {
      // base.Start is reached only through Init, so state setup waits until loading has finished.
      if (m_bLoaded == false)
      {
        WaitForLoaded();
      }
      else
      {
        Init();
      }
    }

    private void Init()
    {
      Player.Instance.Initialize();

      // Currency values are written into FSM variables before Event_Init is sent, so the FSM has
      // them when it handles that event.
      m_fsmPlayerInfo.Fsm.GetFsmInt("nMemory").Value = Player.Instance.Memoryshard;
      m_fsmPlayerInfo.Fsm.GetFsmInt("nCoin").Value = Player.Instance.Coin;
      m_fsmPlayerInfo.Fsm.GetFsmInt("nGem").Value = Player.Instance.Gem;
      m_fsmPlayerInfo.SendEvent("Event_Init");

      Util.SetVolume();

      AudioController.Play("BGM_Camp_SA_01");

      LinkEventControls();

      base.Start();
      m_fsmSessionChange.SendEvent("Event_Start");
    }

    protected override void OnDestroy()
    {
      FsmPlayerInfo = null;
      UnLinkEventControls();
      base.OnDestroy();
    }

    #endregion

    #region Private Functions

    private void WaitForLoaded()
    {
      if (m_bLoaded == false)
      {
        // Re-invokes itself by name every 0.5 s until m_bLoaded is set, then runs Init once.
        Invoke("WaitForLoaded", 0.5f);
      }
      else
      {
        Init();
      }
    }

    public void LinkEventControls()
    {
      if (m_bLinkedControls) { return; }

      m_bLinkedControls = true;

      m_btShop.OnEventClick += OnShop;

      // The pad pause and start bindings also open the shop through the same handler.
      m_bindControls.OnPause += OnShop;
      m_bindControls.OnStart += OnShop;

      m_btGameCenter.OnEventClick += OnGameCenter;
    }

    public void UnLinkEventControls()
    {
      if (m_bLinkedControls == false) { return; }

      m_bLinkedControls = false;

      m_btShop.OnEventClick -= OnShop;

      m_bindControls.OnPause -= OnShop;
      m_bindControls.OnStart -= OnShop;

      m_btGameCenter.OnEventClick -= OnGameCenter;
    }

    private void OnShop(object args)
    {
      // Accepts either a PlayerAction from the pad bindings, acting only on the press frame, or a
      // HUD control from a click; any other argument does nothing.
      PlayerAction playerAction = args as PlayerAction;
      if (playerAction != null)
      {
        if (playerAction.WasPressed)
        {
          // Sends the session-change event, then enters the shop with NextState, so PrevState can
          // return to the world map.
          SessionChange();
          NextState("ShopInapp");
        }
      }

      HUDEventControl hudEvent = args as HUDEventControl;
      if (hudEvent != null)
      {
        SessionChange();
        NextState("ShopInapp");
      }
    }

    private void OnGameCenter(object args)
    {
      PlayerAction playerAction = args as PlayerAction;
      if (playerAction != null)
      {
        if (playerAction.WasPressed)
        {
          AchievementMgr.ShowAchievements();
        }
      }

      HUDEventControl hudEvent = args as HUDEventControl;
      if (hudEvent != null)
      {
        AchievementMgr.ShowAchievements();
      }
    }

    #endregion

    #region Private Functions

    IEnumerator DownloadAssets()
    {
      // Default data is loaded, handed to SystemDataMgr and unloaded. Then the bundle named from
      // the lowercase language name supplies the localization asset, whose name uses the language
      // as ToString writes it.
      yield return ResourcesMgr.LoadAssetBundle("defaultdata.telrenix", GameCore.Assetversion);
      SystemDataMgr.Instance.InitializeDefaultData();
      ResourcesMgr.UnloadAssetBundle("defaultdata.telrenix");

      string local = string.Empty;

      GameLanguage language = GameCore.optionLanguage;
      string local_key = Util.AppendString("localize.", language.ToString().ToLower());
      yield return ResourcesMgr.LoadAssetBundle(local_key, GameCore.Assetversion);
      var data = ResourcesMgr.GetAssetBundle(local_key, Util.AppendString("SystemData_Localize_", language.ToString())) as SystemData_Localize;
      SystemDataMgr.Instance.LocalizeMgr.Initialize(data.data);
      ResourcesMgr.UnloadAssetBundle(local_key);

      // Set only after both bundles are processed, which lets WaitForLoaded run Init.
      m_bLoaded = true;
    }

    public void SessionChange()
    {
      m_fsmSessionChange.SendEvent("Event_Change");
    }

    public void SessionFadeIn(GameObject widget, GameObject fade, float min, float max)
    {
      // Target, fade object and limits are written into the FSM variables before the event is
      // sent, so the FSM handles it with this call's values.
      m_fsmSessionFade.FsmVariables.GetFsmGameObject("goState").Value = widget;
      m_fsmSessionFade.FsmVariables.GetFsmGameObject("goFade").Value = fade;
      m_fsmSessionFade.FsmVariables.GetFsmFloat("limitMin").Value = min;
      m_fsmSessionFade.FsmVariables.GetFsmFloat("limitMax").Value = max;
      m_fsmSessionFade.SendEvent("Event_In");
    }

    public void SessionFadeOut(GameObject widget, GameObject fade, float min, float max)
    {
      m_fsmSessionFade.FsmVariables.GetFsmGameObject("goState").Value = widget;
      m_fsmSessionFade.FsmVariables.GetFsmGameObject("goFade").Value = fade;
      m_fsmSessionFade.FsmVariables.GetFsmFloat("limitMin").Value = min;
      m_fsmSessionFade.FsmVariables.GetFsmFloat("limitMax").Value = max;
      m_fsmSessionFade.SendEvent("Event_Out");
    }

    public void PopupFadeIn(GameObject widget, GameObject fade, float min, float max)
    {
      m_fsmPopupFade.FsmVariables.GetFsmGameObject("goState").Value = widget;
      m_fsmPopupFade.FsmVariables.GetFsmGameObject("goFade").Value = fade;
      m_fsmPopupFade.FsmVariables.GetFsmFloat("limitMin").Value = min;
      m_fsmPopupFade.FsmVariables.GetFsmFloat("limitMax").Value = max;
      m_fsmPopupFade.SendEvent("Event_In");
    }

    public void PopupFadeOut(GameObject widget, GameObject fade, float min, float max)
    {
      m_fsmPopupFade.FsmVariables.GetFsmGameObject("goState").Value = widget;
      m_fsmPopupFade.FsmVariables.GetFsmGameObject("goFade").Value = fade;
      m_fsmPopupFade.FsmVariables.GetFsmFloat("limitMin").Value = min;
      m_fsmPopupFade.FsmVariables.GetFsmFloat("limitMax").Value = max;
      m_fsmPopupFade.SendEvent("Event_Out");
    }

    public void StartGuideReinforceStep()
    {
      // Runs only when PlayRounds is exactly 1, then sends the step at the shared counter and
      // advances it.
      if (Player.Instance.PlayRounds != 1) { return; }

      m_bGuideReinforce = true;
      m_fsmEffect.SendEvent(m_listEventGuideReinforce[m_stepGuide]);
      m_stepGuide++;
    }

    public void GuideReinforceStep()
    {
      if (!m_bGuideReinforce) { return; }
      // Stops once the counter passes the last step; with four steps and a counter starting at 0,
      // the fifth call and later ones do nothing.
      if (m_listEventGuideReinforce.Count <= m_stepGuide) { return; }

      m_fsmEffect.SendEvent(m_listEventGuideReinforce[m_stepGuide]);
      m_stepGuide++;
    }

    /// <summary>
    /// Unlike the reinforce guide this has no round check; it reads the step at the shared counter
    /// and does nothing once the counter is past the end of the list.
    /// </summary>
    public void StartGuideStatStep()
    {
      if (m_listEventGuideStat.Count <= m_stepGuide) { return; }

      m_bGuideStat = true;
      m_fsmEffect.SendEvent(m_listEventGuideStat[m_stepGuide]);
      m_stepGuide++;
    }

    public void GuideStatStep()
    {
      // Steps only after StartGuideStatStep has run; a counter left at 4 by the reinforce guide is
      // already past all three stat steps.
      if (!m_bGuideStat) { return; }
      if (m_listEventGuideStat.Count <= m_stepGuide) { return; }

      m_fsmEffect.SendEvent(m_listEventGuideStat[m_stepGuide]);
      m_stepGuide++;
    }

    #endregion
  }
}
