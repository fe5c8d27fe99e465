/*
 * Extends the button control with drag tracking. OnDrag stores the latest delta in data and raises
 * the dragging event. Press handling reaches the base only when the stored delta has a nonzero x.
 */
namespace Ire
{
  using System;
  using UnityEngine;

  public class HUDEventControlDrag : HUDEventControlButton
  {
    #region Members

    private Vector2 m_vecDelta = default(Vector2);

    #endregion
    #region Events

    public event System.Action<object> OnEventDragging = (a) => { };

    #endregion

    #region MonoBehaviour Functions

    protected override void Init()
    {
      base.Init();
    }

    private void Reset()
    {
      data = 0;
      m_vecDelta = Vector2.zero;
    }

    protected override void Update()
    {
      base.Update();
    }

    public override void OnPress(bool pressed)
    {
      // A press is forwarded only when the stored x lies outside ±float.Epsilon. On press it
      // stores the touch position, and on release it clears data and the stored delta.
      if (m_vecDelta.x > float.Epsilon || m_vecDelta.x < -float.Epsilon)
      {
        if (pressed)
        {
          m_vecDelta = UICamera.currentTouch.pos;
        }
        else
        {
          Reset();
        }
        base.OnPress(pressed);
      }
    }

    public void OnDrag(Vector2 delta)
    {
      base.OnEventActive();

      data = delta;
      m_vecDelta = delta;
      OnEventDragging(this);
    }

    public void OnClick() { }

    #endregion


  }
}
