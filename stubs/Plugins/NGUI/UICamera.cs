// Stand-in for the NGUI plug-in: UICamera (current touch, tap delivery), NGUITools, TweenAlpha.
using UnityEngine;

/// <summary>NGUI's input camera. Headless, the Player sets currentTouch and calls Tap/Notify.</summary>
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public GameObject pressed;
    }

    public static MouseOrTouch currentTouch = new MouseOrTouch();

    /// <summary>Whether a tap reaches go: active, every collider on it enabled, every UIButton on it enabled.</summary>
    public static bool IsClickable(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        foreach (Collider c in go.GetComponents<Collider>()) if (!c.enabled) return false;
        foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.isEnabled) return false;
        return true;
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>A finger down on go: OnPress(true); it stays pressed until <see cref="Release"/>. False if go takes no clicks.</summary>
    public static bool Press(GameObject go)
    {
        if (!IsClickable(go)) return false;
        currentTouch.pressed = go;
        Notify(go, "OnPress", true);
        return true;
    }

    /// <summary>The finger lifted: OnPress(false), then OnClick if go still takes clicks.</summary>
    public static bool Release(GameObject go)
    {
        Notify(go, "OnPress", false);
        if (IsClickable(go)) Notify(go, "OnClick", null);
        currentTouch.pressed = null;
        return true;
    }
}

public static class NGUITools
{
    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }
}

/// <summary>Moves the alpha of the UIWidget on its object from 'from' to 'to' over duration (unscaled time) after delay.</summary>
public class TweenAlpha : MonoBehaviour
{
    public float from = 1f;
    public float to = 1f;
    public float duration = 1f;
    public float delay;
    float mTime;

    public float value
    {
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.alpha : 1f; }
        set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; }
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        TweenAlpha t = go.GetComponent<TweenAlpha>();
        if (t == null) t = go.AddComponent<TweenAlpha>();
        t.from = t.value;
        t.to = alpha;
        t.duration = duration;
        t.delay = delay;
        t.mTime = 0f;
        t.enabled = true;
        if (duration <= 0f && delay <= 0f) { t.value = alpha; t.enabled = false; }
        return t;
    }

    void Update()
    {
        mTime += Time.unscaledDeltaTime;
        if (mTime < delay) return;
        float f = duration > 0f ? Mathf.Clamp01((mTime - delay) / duration) : 1f;
        value = Mathf.Lerp(from, to, f);
        if (f >= 1f) enabled = false;
    }
}
