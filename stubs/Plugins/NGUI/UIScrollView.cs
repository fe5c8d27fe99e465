// Stand-in for the NGUI plug-in: UIPanel, UIScrollView, UICenterOnChild, SpringPanel, UIDragScrollView, UIWrapContent.
using UnityEngine;

/// <summary>A clipping panel: the clip region is baseClipRegion (centre x, y, size z, w) moved by clipOffset.</summary>
public class UIPanel : UIRect
{
    public Vector2 clipOffset;
    public Vector4 baseClipRegion;

    public Vector2 GetWindowSize() { return new Vector2(Screen.width, Screen.height); }
    public Vector2 GetViewSize()
    {
        return baseClipRegion.z > 0f ? new Vector2(baseClipRegion.z, baseClipRegion.w) : GetWindowSize();
    }
}

public class UIScrollView : MonoBehaviour
{
    UIPanel mPanel;
    UICenterOnChild mCenter;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
            return mPanel;
        }
    }

    public UICenterOnChild centerOnChild
    {
        get { if (mCenter == null) mCenter = GetComponentInChildren<UICenterOnChild>(); return mCenter; }
        set { mCenter = value; }
    }

    /// <summary>Moves the content: the panel's transform by relative, its clip offset the other way.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        Vector2 co = panel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        panel.clipOffset = co;
    }

    /// <summary>
    /// Scroll, RestrictWithinBounds and UpdateScrollbars do nothing in this stub, and
    /// RestrictWithinBounds always returns false; in NGUI they scroll the content, pull it back
    /// inside the panel's bounds, and refresh the scroll bars.
    /// </summary>
    public void Scroll(float delta) { }
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical) { return false; }
    public void UpdateScrollbars(bool recalculateBounds) { }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
}

/// <summary>Recenter moves the nearest active child to the panel's centre on the next frame, then calls onFinished.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public SpringPanel.OnFinished onFinished;
    bool mPending;

    public void Recenter() { mPending = true; }

    void Update()
    {
        if (!mPending) return;
        mPending = false;
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        if (sv != null)
        {
            UIPanel p = sv.panel;
            Vector3 centre = new Vector3(p.baseClipRegion.x + p.clipOffset.x, p.baseClipRegion.y + p.clipOffset.y, 0f);
            Transform best = null;
            float bestDist = float.MaxValue;
            Vector3 bestPos = Vector3.zero;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform c = transform.GetChild(i);
                if (!c.gameObject.activeInHierarchy) continue;
                Vector3 lp = p.cachedTransform.InverseTransformPoint(c.position);
                lp.z = 0f;
                float d = (lp - centre).sqrMagnitude;
                if (d < bestDist) { bestDist = d; best = c; bestPos = lp; }
            }
            if (best != null) sv.MoveRelative(centre - bestPos);
        }
        if (onFinished != null) onFinished();
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIWrapContent : MonoBehaviour
{
    public int minIndex;
    public int maxIndex;
    /// <summary>
    /// Sorting does nothing in this stub; NGUI's UIWrapContent moves its children around as the
    /// view scrolls.
    /// </summary>
    public void SortBasedOnScrollMovement() { }
}
