/*
 * Base MonoBehaviour for HUD controls. Awake caches the UIWidget and finds a BindingControls held
 * in a static field shared by all instances. It then calls the virtual Init, where subclasses fill
 * the dictionary of named callbacks. OnEventActive, called by subclasses on input, tells
 * BindingControls the last input type is None unless it already is.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Ire
{
    public class HUDEventControl : MonoBehaviour
    {
        public UIWidget widget;
        /// <summary>
        /// Static: the first Awake that finds one stores it, and later instances reuse it. While
        /// none is found, each Awake searches again.
        /// </summary>
        public static BindingControls bindControls;

        [HideInInspector]
        public object data;

        /// <summary>
        /// Maps callback names to handlers; subclasses fill it in Init.
        /// </summary>
        protected Dictionary<string, Action<object>> m_dicEvents = new Dictionary<string, Action<object>>();
        [HideInInspector]
        public Dictionary<string, Action<object>> ControlEvents { get { return m_dicEvents; } }

        protected virtual void Init()
        {

        }

        void Awake()
        {
            widget = GetComponent<UIWidget>();

            if (bindControls == null)
                bindControls = FindObjectOfType<BindingControls>();

            Init();
        }

        protected void OnEventActive()
        {
            if (bindControls == null)
                return;
            // Skips the call when the type is already None, so the change is reported only when it
            // actually changes.
            if (bindControls.PlayerActions.LastInputType == InControl.BindingSourceType.None)
                return;

            bindControls.OnLastInputTypeChanged(InControl.BindingSourceType.None);
        }
    }
}
