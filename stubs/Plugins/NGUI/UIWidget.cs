// Stand-in for the NGUI plug-in: UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel (state only, no drawing).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public Transform cachedTransform { get { return transform; } }
    public GameObject cachedGameObject { get { return gameObject; } }
}

public class UIWidget : UIRect
{
    Color mColor = Color.white;
    public int width = 100;
    public int height = 100;
    public int depth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }

    /// <summary>The widget's rectangle (centre pivot) in the space of relativeTo (own space when null).</summary>
    public Bounds CalculateBounds(Transform relativeTo)
    {
        float x = width * 0.5f, y = height * 0.5f;
        Vector3[] c = { new Vector3(-x, -y, 0f), new Vector3(-x, y, 0f), new Vector3(x, y, 0f), new Vector3(x, -y, 0f) };
        Bounds b = new Bounds();
        for (int i = 0; i < 4; i++)
        {
            Vector3 p = relativeTo == null ? c[i] : relativeTo.InverseTransformPoint(cachedTransform.TransformPoint(c[i]));
            if (i == 0) b = new Bounds(p, Vector3.zero); else b.Encapsulate(p);
        }
        return b;
    }

    /// <summary>
    /// An empty body in this stub; NGUI's MakePixelPerfect snaps the widget to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
    float mFill = 1f;
    public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UILabel : UIWidget
{
    string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; } }
    public Color effectColor = Color.black;
    public int fontSize = 16;
    public Object ambigiousFont;
}
