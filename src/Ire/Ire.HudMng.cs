/*
 * Runs a scene's HUD as a list of states looked up by name. Start maps each state's name to its
 * index and enables state 0, and Update forwards to the current state. SetState, NextState,
 * PrevState and FirstState switch states while keeping a history stack. Static fields expose the
 * top and bottom message grids, so static helpers can post messages. When auto guide is on, a
 * random tip is scheduled after each top message.
 */
namespace Ire
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using UnityEngine;
  using InControl;
  using UnityEngine.SceneManagement;

  public class HudMng : MonoBehaviour
  {
    public enum TossEvent
    {
      Top,
      Bottom,
      MAX
    }

    #region Members

    public Camera m_tempCamera;
    public Camera m_uiCamera;
    public UIPanel m_panelRoot;
    public BindingControls m_bindControls;

    [Space(10f)]
    public Font m_fontThai;

    [Space(10f)]
    public PlayMakerFSM m_fsmPadControl;

    [Space(10f)]
    public UIGrid m_gridTossTop = null;
    public UIGrid m_gridTossBottom = null;

    public GameObject m_resTossInfo = null;
    public GameObject m_resCaption = null;

    [Space(10f)]
    public List<HUDState> m_listHudStates = new List<HUDState>();

    [HideInInspector]
    public Dictionary<string, int> m_dicKeyState = new Dictionary<string, int>();
    /// <summary>
    /// History of state indices pushed by NextState; SetState and FirstState clear it.
    /// </summary>
    private Stack<int> m_PrevState = new Stack<int>();
    /// <summary>
    /// Index of the last state entered through NextState or PrevState, or -1 when cleared.
    /// </summary>
    private int nextState = -1;

    private int curState = 0;

    // 1. 클라우드
    private SaveFileInfo m_cloudSave;

    /// <summary>
    /// Static copies of the inspector grids and prefabs, set in Awake, so the static AddToss
    /// methods need no instance.
    /// </summary>
    public static UIGrid gridTossTop;
    public static UIGrid gridTossBottom;
    public static GameObject resTossInfo;
    public static GameObject resCaption;

    // 2. Color
    protected Color greenColor = new Color(0.29803923f, 0.7176471f, 0.69803923f);
    protected Color redColor = new Color(0.7176471f, 0.29803923f, 0.29803923f);
    protected Color greyColor = new Color(0.84313726f, 0.84705883f, 0.84705883f);
    protected Color yellowColor = new Color(0.8509804f, 0.6745098f, 0.101960786f);

    #endregion
    #region Events

    /// <summary>
    /// Shared by all manager instances: each subscribes in Awake and unsubscribes in OnDestroy, so
    /// one top message reschedules the tip on every live manager.
    /// </summary>
    private static event System.Action<float> OnEventInteruptToss = (a) => { };

    #endregion

    #region Properties

    public SaveFileInfo CloudSave
    {
      get { return m_cloudSave; }
      set { m_cloudSave = value; }
    }

    #endregion

    #region MonoBehaviour Functions

    protected virtual void Awake()
    {
      var scenes = SceneManager.sceneCount;
      if (scenes > 1) //다른 Scene이 열린 경우 해당 값을 넣어주세요!
      {
        m_tempCamera.gameObject.SetActive(false);
      }
      Time.timeScale = 1f;

      gridTossBottom = m_gridTossBottom;
      gridTossTop = m_gridTossTop;
      resTossInfo = m_resTossInfo;
      resCaption = m_resCaption;

      Pools.Initialize();

      OnEventInteruptToss += OnInteruptToss;
    }

    // Use this for initialization
    protected virtual void Start()
    {
      for (int ii = 0; ii < m_listHudStates.Count; ++ii)
      {
        m_dicKeyState.Add(m_listHudStates[ii].StateName, ii);
      }

      if (m_listHudStates.Count > 0)
      {
        m_listHudStates[curState].Initialize(this, curState);
        m_listHudStates[curState].StateEnable();
      }

      CheckThaiLanguage();
    }

    private void CheckThaiLanguage()
    {
      if (GameCore.optionLanguage != GameLanguage.TH) { return; }
      if (m_fontThai == null) { return; }

      // FindObjectsOfTypeAll also returns inactive labels, so hidden labels get the font too.
      var label = Resources.FindObjectsOfTypeAll<UILabel>();
      for (int ii = 0; ii < label.Length; ++ii)
      {
        label[ii].ambigiousFont = m_fontThai;
      }
    }

    // Update is called once per frame
    protected virtual void Update()
    {
      if (m_listHudStates.Count > 0)
      {
        m_listHudStates[curState].UpdateProcessing();
      }
    }

    private void OnInteruptToss(float time)
    {
      // Clears every pending Invoke on this manager, then schedules a tip 20 s after the message's
      // duration; for example, a 5 s message gives a tip at 25 s.
      CancelInvoke();
      if (GameCore.AutoGuide == false) { return; }
      Invoke("ToolTipToss", time + 20);
    }

    public void ToolTipToss ()
    {
      if (GameCore.AutoGuide == false)
      {
        CancelInvoke();
        return;
      }
      
      // Only world and stage managers post tips. Integer Random.Range excludes its max, so the
      // index is 0–24 or 0–44, formatted to three digits, as in 7 becoming 007.
      if (this is HudWorldMng)
      {
        var index = UnityEngine.Random.Range(0, 25);
        var key = Util.sb.AppendFormat("Tip_Worldmap_{0:D3}", index).ToString();
        Util.sb.Remove(0, Util.sb.Length);
        // Posting a top message raises the toss event again, so each tip schedules the next while
        // auto guide stays on.
        HudMng.AddTossTextTop(key, 5f, yellowColor, LocalizeType.Contents);
      }
      else if (this is HudStageMng)
      {
        var index = UnityEngine.Random.Range(0, 45);
        var key = Util.sb.AppendFormat("Tip_Ingame_{0:D3}", index).ToString();
        Util.sb.Remove(0, Util.sb.Length);
        HudMng.AddTossTextTop(key, 5f, yellowColor, LocalizeType.Contents);
      }
    }

    public void ToolTipPause ()
    {
      CancelInvoke();

      // Loops until the grid has no children, so each PlayTossInfo.Destroy must detach its child
      // at once.
      while (gridTossTop.transform.childCount != 0)
      {
        gridTossTop.transform.GetChild(0).GetComponent<PlayTossInfo>().Destroy();
      }
      while (gridTossBottom.transform.childCount != 0)
      {
        gridTossBottom.transform.GetChild(0).GetComponent<PlayTossInfo>().Destroy();
      }
    }

    protected virtual void OnDestroy()
    {
      OnEventInteruptToss -= OnInteruptToss;
      CancelInvoke();

      for (int ii = 0; ii < m_listHudStates.Count; ++ii)
      {
        m_listHudStates[ii].Destroy();
      }

      // With the grids null, later static AddToss calls return early.
      gridTossBottom = null;
      gridTossTop = null;

      ResourcesMgr.UnLoadAll();
      Pools.Destroy();
    }

    #endregion

    #region Public Static Functions

    public static void AddTossTextBottom(SDataItem item, int count)
    {
      if (gridTossBottom == null) { return; }

      Util.AddTossInfo(resCaption, gridTossBottom, item, count);
    }

    public static void AddTossTextBottom(string key, float time, Color color, LocalizeType type, bool bScroll = false)
    {
      if (gridTossBottom == null) { return; }

      // Unless bScroll is set, existing bottom messages are removed first; with bScroll they
      // stack.
      if (!bScroll)
      {
        while (gridTossBottom.transform.childCount != 0)
        {
          gridTossBottom.transform.GetChild(0).GetComponent<PlayTossInfo>().Destroy();
        }
      }

      Util.AddTossInfo(resCaption, gridTossBottom, key, time, color, type);
    }

    public static void AddTossTextTop(string key, float time, Color color, LocalizeType type)
    {
      if (gridTossTop == null) { return; }

      // The top grid is emptied first, so it holds one message at a time.
      while (gridTossTop.transform.childCount != 0)
      {
        gridTossTop.transform.GetChild(0).GetComponent<PlayTossInfo>().Destroy();
      }

      Util.AddTossInfo(resTossInfo, gridTossTop, key, time, color, type);
      OnEventInteruptToss(time);
    }

    #endregion

    #region Public Functions

    public void SetState(string strState)
    {
      int key;
      if (m_dicKeyState.TryGetValue(strState, out key))
      {
        // Switching to the current state does nothing.
        if (key == curState) { return; }
        if (curState >= 0)
        {
          m_listHudStates[curState].StateDisable();
        }

        // Starts a fresh history, so PrevState right after SetState does nothing.
        ClearPrevState();

        curState = key;
        // Initialize runs on every entry to a state, not only the first.
        m_listHudStates[curState].Initialize(this, curState);
        m_listHudStates[curState].StateEnable();
      }
    }

    public void NextState(string strState)
    {
      int key;
      if (m_dicKeyState.TryGetValue(strState, out key))
      {
        if (key == curState) { return; }
        nextState = key;
        // The state being left is pushed, so PrevState can return to it.
        m_PrevState.Push(curState);

        if (curState >= 0)
        {
          m_listHudStates[curState].StateDisable();
        }

        curState = key;
        m_listHudStates[curState].Initialize(this, curState);
        m_listHudStates[curState].StateEnable();
      }
    }

    public void PrevState()
    {
      if (m_PrevState.Count == 0) { return; }

      // The entry is popped before the comparison, so an entry equal to the current state is
      // dropped without switching.
      int key = m_PrevState.Pop();

      if (key == curState) { return; }
      nextState = key;

      if (curState >= 0)
      {
        m_listHudStates[curState].StateDisable();
      }

      m_listHudStates[key].Initialize(this, curState);
      m_listHudStates[key].StateEnable();
      curState = key;
    }

    public HUDState GetPrevState()
    {
      if (m_PrevState.Count == 0) { return null; }
      int key = m_PrevState.Peek();

      return m_listHudStates[key];
    }

    public HUDState GetNextState()
    {
      if (nextState == -1) { return null; }

      return m_listHudStates[nextState];
    }

    public HUDState GetCurState()
    {
      return m_listHudStates[curState];
    }

    public void ClearPrevState()
    {
      nextState = -1;
      m_PrevState.Clear();
    }

    public void FirstState()
    {
      if (m_PrevState.Count == 0) { return; }

      // ToArray lists a stack from top to bottom, so the last element is the oldest entry, the
      // state before the first NextState.
      int key = m_PrevState.ToArray()[m_PrevState.Count-1];

      if (key == curState) { return; }

      ClearPrevState();

      if (curState >= 0)
      {
        m_listHudStates[curState].StateDisable();
      }

      m_listHudStates[key].Initialize(this, curState);
      m_listHudStates[key].StateEnable();
      curState = key;
    }

    protected IEnumerator WaitForMethod<T>(float t, System.Action<T> method, T param)
    {
      if (t == 0)
      {
        yield return new WaitForEndOfFrame();
      }
      else
      {
        yield return new WaitForSeconds(t);
      }

      method(param);
      yield return null;
    }

    #endregion
  }
}
