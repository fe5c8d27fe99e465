// Stand-in for the NGUI plug-in: EventDelegate, UIButton, UIToggle, UIProgressBar, UISlider, UIInput.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A callback wired as the scene would: a delegate, or a method (with arguments) on a target.</summary>
public class EventDelegate
{
    public delegate void Callback();
    Callback mCall;
    MonoBehaviour mTarget;
    string mMethod;
    object[] mArgs;

    public EventDelegate(Callback call) { mCall = call; }
    public EventDelegate(MonoBehaviour target, string methodName, params object[] args)
    {
        mTarget = target; mMethod = methodName; mArgs = args ?? new object[0];
    }

    public void Execute()
    {
        if (mCall != null) { mCall(); return; }
        if (mTarget == null || string.IsNullOrEmpty(mMethod)) return;
        const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(f | BindingFlags.DeclaredOnly))
                if (m.Name == mMethod && m.GetParameters().Length == mArgs.Length) { m.Invoke(mTarget, mArgs); return; }
        Debug.LogWarning("EventDelegate: no method " + mMethod + " on " + mTarget.GetType().Name);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) if (d != null) d.Execute();
    }
}

/// <summary>isEnabled false means the button (and its collider, if any) takes no clicks.</summary>
public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool mEnabled = true;
    string mNormal;

    public bool isEnabled
    {
        get
        {
            if (!enabled || !mEnabled) return false;
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
        set
        {
            mEnabled = value;
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
        }
    }

    public string normalSprite
    {
        get { return mNormal; }
        set
        {
            mNormal = value;
            UISprite s = GetComponent<UISprite>();
            if (s != null) s.spriteName = value;
        }
    }

    public void OnClick()
    {
        if (!isEnabled) return;
        UIButton prev = current; current = this;
        EventDelegate.Execute(onClick);
        current = prev;
    }
}

/// <summary>A check box: keeps its state, flips it on a click, and fires onChange. Toggles of one group
/// (not 0) are radio buttons: checking one unchecks the other active ones; a checked one can't be unchecked directly.</summary>
public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public int group;
    public bool optionCanBeNone;
    bool mValue;

    public bool value { get { return mValue; } set { if (group == 0 || value || optionCanBeNone) Set(value); } }

    public void Set(bool state, bool notify = true)
    {
        if (mValue == state) return;
        if (state && group != 0)
            foreach (UIToggle t in FindObjectsOfType<UIToggle>()) if (t != this && t.group == group) t.Set(false, notify);
        mValue = state;
        if (!notify) return;
        UIToggle prev = current; current = this;
        EventDelegate.Execute(onChange);
        current = prev;
    }

    public void OnClick()
    {
        if (enabled) value = !mValue;
    }
}

/// <summary>A 0..1 value that fires onChange when it changes.</summary>
public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1f;

    public Transform cachedTransform { get { return transform; } }

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            UIProgressBar prev = current; current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }
}

public class UISlider : UIProgressBar
{
    public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIInput : MonoBehaviour
{
    string mValue = "";
    public string value { get { return mValue; } set { mValue = value ?? ""; } }
}
