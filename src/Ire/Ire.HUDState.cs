/*
 * Abstract base for one screen state owned by a HUD manager. The manager calls Initialize with
 * itself and the state index and then StateEnable. While the state is current, UpdateProcessing
 * runs every frame; StateDisable runs when leaving, and Destroy runs on teardown. Subclasses share
 * the control list, color presets and coroutine helpers that run an action after a delay.
 */
namespace Ire
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using InControl;
  using UnityEngine;

  public abstract class HUDState : MonoBehaviour
  {
    #region Members

    [Header("Container")]
    public UIWidget m_widget;

    protected List<HUDEventControl> m_listControls = new List<HUDEventControl>();

    protected HudMng m_hudMng = null;
    protected int m_state = 0;
    protected string m_stateName;
    protected bool m_bInitialize = false;

    protected Color upColor = new Color(0.29803923f, 0.7176471f, 0.69803923f);
    protected Color downColor = new Color(0.7176471f, 0.29803923f, 0.29803923f);
    protected Color greyColor = new Color(0.84313726f, 0.84705883f, 0.84705883f);
    protected Color yellowColor = new Color(0.8509804f, 0.6745098f, 0.101960786f);

    #endregion

    #region Properties

    public List<HUDEventControl> ListControls { get { return m_listControls; } }

    #endregion

    #region Protected Functions

    /// <summary>
    /// With t of 0 the action runs at the end of the current frame; otherwise it runs after t
    /// seconds of scaled time.
    /// </summary>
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

    protected IEnumerator WaitForMethod(float t, System.Action method)
    {
      if (t == 0)
      {
        yield return new WaitForEndOfFrame();
      }
      else
      {
        yield return new WaitForSeconds(t);
      }

      method();
      yield return null;
    }

    #endregion

    public string StateName { get { return m_stateName; } }

    public abstract void Initialize(HudMng hudMng, int state);

    public abstract void StateEnable();

    public abstract void StateDisable();

    public abstract void UpdateProcessing();

    public abstract void Destroy();

    protected void SetVector2Epsilon(ref Vector2 vec2)
    {
      // Components within ±0.1 snap to zero; for example, (0.05, -0.3) becomes (0, -0.3).
      float x = vec2.x < 0.1f && vec2.x > -0.1f ? 0.0f : vec2.x;
      float y = vec2.y < 0.1f && vec2.y > -0.1f ? 0.0f : vec2.y;
      vec2.Set(x, y);
    }

  }
}
