/*
 * Turns a UI button's press and click callbacks into point-down, point-up, click and per-frame
 * pressing events, each passing the control itself as the argument. Init puts the point-down and
 * click delegates into the base dictionary as they stand at that moment, so handlers added to
 * those events later are not in the stored entries. SetEnable and SetDisable switch the button and
 * its optional lock sprite together.
 */
namespace Ire
{
  using System;
  using UnityEngine;

  public class HUDEventControlButton : HUDEventControl
  {
    #region Members

    [HideInInspector]
    public Vector2 m_pointEventData = default(Vector2);

    public UIButton m_button = null;
    public UISprite m_sprLock = null;

    /// <summary>
    /// m_pressed is true only while the point-down handlers run, while m_pressing stays true from
    /// press to release and makes Update raise OnEventPressing every frame.
    /// </summary>
    private bool m_pressed = false;
    private bool m_pressing = false;

    #endregion
    #region Events

    /// <summary>
    /// Each event starts with an empty handler, so it is never null and can be raised with no
    /// subscribers.
    /// </summary>
    public event System.Action<object> OnEventPointDown = (a) => { };
    public event System.Action<object> OnEventPointUp = (a) => { };
    public event System.Action<object> OnEventClick = (a) => { };

    public event System.Action<object> OnEventPressing = (a) => { };

    #endregion

    #region Properties

    public bool IsPressed { get { return m_pressed; } }
    public bool IsPressing { get { return m_pressing; } }

    #endregion

    #region MonoBehaviour Functions

    protected override void Init()
    {
      m_dicEvents.Add("OnEventPointDown", OnEventPointDown);
      m_dicEvents.Add("OnEventClick", OnEventClick);

      if (m_button == null) { m_button = GetComponent<UIButton>(); }
    }

    protected virtual void Update()
    {
      if (m_pressing)
      {
        if(OnEventPressing != null) { OnEventPressing(this); }
      }
    }

    public virtual void OnPress(bool pressed)
    {
      base.OnEventActive();

      m_pressing = pressed;

      if (pressed)
      {
        m_pressed = pressed;
        if (OnEventPointDown != null) { OnEventPointDown(this); }
        m_pressed = false;
      }
      else
      {
        if (OnEventPointUp != null) { OnEventPointUp(this); }
      }
    }

    public void OnClick()
    {
      AudioController.Play("Ui_Main_button_01");

      base.OnEventActive();

      if (OnEventClick != null)
      {
        OnEventClick(this);
      }
    }

    /// <summary>
    /// Disabling the object re-enables the button and hides the lock, so it is unlocked when it
    /// becomes active again.
    /// </summary>
    private void OnDisable()
    {
      SetEnable();
    }

    public void SetDisable()
    {
      if (m_button == null) { return; }
      m_button.isEnabled = false;

      if (m_sprLock != null) { m_sprLock.gameObject.SetActive(true); }
    }

    public void SetEnable()
    {
      if (m_button == null) { return; }
      m_button.isEnabled = true;

      if (m_sprLock != null) { m_sprLock.gameObject.SetActive(false); }
    }

    #endregion


  }
}
