/*
 * Turns NGUI press and click messages on this object into C# events. OnPress and OnClick first
 * call OnEventActive, then raise point-down, point-up or click events. While pressed, Update
 * raises OnEventPressing every frame. Init registers the point-down and click delegates in the
 * base dictionary by name and falls back to the object's UIButton.
 */
using System;
using UnityEngine;

namespace Ire
{
    public class HUDEventControlAction : HUDEventControl
    {
        [HideInInspector]
        public Vector2 m_pointEventData;
        public UIButton m_button;

        /// <summary>
        /// Each event starts with an empty handler, so raising it never meets a null delegate.
        /// </summary>
        public event Action<object> OnEventPointDown = delegate { };
        public event Action<object> OnEventPointUp = delegate { };
        public event Action<object> OnEventClick = delegate { };
        public event Action<object> OnEventPressing = delegate { };

        private bool m_pressed = false;
        /// <summary>
        /// True between a press and its release; it drives the per-frame OnEventPressing calls in
        /// Update.
        /// </summary>
        private bool m_pressing = false;
        public bool IsPressed { get { return m_pressed; } }
        public bool IsPressing { get { return m_pressing; } }

        protected override void Init()
        {
            // Stores the delegate values as they are at Init. Handlers added to the events later
            // do not appear in these entries, because delegates are immutable.
            m_dicEvents.Add("OnEventPointDown", OnEventPointDown);
            m_dicEvents.Add("OnEventClick", OnEventClick);

            if (m_button == null)
            {
                m_button = GetComponent<UIButton>();
            }
        }

        protected virtual void Update()
        {
            if(m_pressing && OnEventPressing != null)
                OnEventPressing(this);
        }

        public virtual void OnPress(bool pressed)
        {
            OnEventActive();

            m_pressing = pressed;

            if (pressed)
            {
                // m_pressed is true only while the OnEventPointDown handlers run, so IsPressed
                // lets a handler tell it was called on press-down.
                m_pressed = pressed;
                if (OnEventPointDown != null)
                {
                    OnEventPointDown(this);
                }
                m_pressed = false;
            }
            else
            {
                if (OnEventPointUp != null)
                {
                    OnEventPointUp(this);
                }
            }
        }

        public void OnClick()
        {
            OnEventActive();

            if (OnEventClick != null)
            {
                OnEventClick(this);
            }
        }
    }
}
