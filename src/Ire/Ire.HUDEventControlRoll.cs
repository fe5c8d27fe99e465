/*
 * Turns a horizontal drag into a short timed scroll. OnDrag records the delta, and releasing the
 * press starts rolling. While rolling, Update moves the scroll view toward ±rollWidth each frame,
 * then ResetCenter recenters on a child and clears the rolling flag when that spring finishes.
 * During a roll, drag and scroll-wheel input are ignored, and data holds 1, -1 or 0 by drag
 * direction.
 */
namespace Ire
{
  using UnityEngine;

  public class HUDEventControlRoll : HUDEventControlButton
  {
    #region Members

    public UIScrollView scrollView = null;

    private Vector2 m_vecDelta = default(Vector2);
    private Vector2 m_vecScroll = default(Vector2);
    private bool m_bRolling = false;
    /// <summary>
    /// Accumulates Time.deltaTime × 5, so a roll lasts about 1/5 = 0.2 s before recentering.
    /// </summary>
    private float m_deltaTime = 0.0f;

    public float rollWidth = 100;

    #endregion

    #region Properties

    public bool IsRolling { get { return m_bRolling; } }

    #endregion

    #region MonoBehaviour Functions

    protected override void Init()
    {
      base.Init();

      m_vecScroll = new Vector2(rollWidth, 0);
    }

    private void ResetCenter()
    {
      data = 0;
      m_vecDelta = Vector2.zero;
      m_deltaTime = 0.0f;

      if (scrollView.centerOnChild && NGUITools.GetActive(scrollView.centerOnChild)) 
      {
        scrollView.centerOnChild.Recenter();
        // Rolling stays true until the recenter spring reports it has finished, which keeps drag
        // and scroll input blocked until then.
        scrollView.centerOnChild.onFinished = new SpringPanel.OnFinished(Reset);
      }
    }

    private void Reset()
    {
      m_bRolling = false;
    }

    protected override void Update()
    {
      base.Update();

      if (scrollView && NGUITools.GetActive(this) && m_bRolling)
      {
        if (m_vecDelta.x > 0)
        {
          m_vecScroll.x = rollWidth;
        }
        else if (m_vecDelta.x < 0)
        {
          m_vecScroll.x = -rollWidth;
        }
        else
        {
          ResetCenter();
          return;
        }

        // Each frame moves by Lerp(0, ±rollWidth, dt × 5), which is rollWidth × dt × 5. At 60 fps
        // with rollWidth 100, that is about 8.3 units per frame.
        m_deltaTime += Time.deltaTime * 5.0f;
        if (m_deltaTime <= 1)
        {
          Vector2 delta_vec2 = Vector2.Lerp(Vector2.zero, m_vecScroll, Time.deltaTime * 5.0f);
          scrollView.MoveRelative(delta_vec2);
        }
        else
        {
          ResetCenter();
        }
      }
    }

    public void SetRolling()
    {
      if (!m_bRolling)
      {
        m_bRolling = true;

        if (m_vecDelta.x > 0)
        {
          data = 1;
        }
        else if (m_vecDelta.x < 0)
        {
          data = -1;
        }
        else
        {
          data = 0;
        }
      }
    }

    public override void OnPress(bool pressed)
    {
      // Press is handled only after a drag with nonzero x and only while not rolling. On release,
      // the sound plays and rolling starts before the base raises point-up.
      if (m_vecDelta.x > float.Epsilon || m_vecDelta.x < -float.Epsilon)
      {
        if (!m_bRolling)
        {
          if (!pressed)
          {
            AudioController.Play("Ui_Main_button_01");
            SetRolling();
          }
          base.OnPress(pressed);
        }
      }
    }

    public void OnDrag(Vector2 delta)
    {
      if (m_bRolling) { return; }

      m_vecDelta = delta;
    }

    private void OnScroll(float delta)
    {
      if (m_bRolling) { return; }

      if (scrollView && NGUITools.GetActive(this))
      {
        scrollView.Scroll(delta);
      }
    }

    #endregion


  }
}
