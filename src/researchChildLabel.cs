/*
 * Shows the parent's UILabel text in this object's UILabel, drawn one depth below the parent. On
 * Start it raises the parent's depth by one. After that, each frame sets this label's depth to the
 * parent's minus one and copies the parent's text.
 */
using UnityEngine;

public class researchChildLabel : MonoBehaviour
{
    public UILabel parentLabel;
    public UILabel ownerLabel;

    void Start()
    {
        ownerLabel = GetComponent<UILabel>();

        if (transform.parent != null && ownerLabel != null)
        {
            parentLabel = transform.parent.GetComponent<UILabel>();
            // For example, a parent depth of 5 becomes 6, and SetLabel then gives this label 5.
            parentLabel.depth++;

            SetLabel();
        }
    }

    void Update()
    {
        SetLabel();
    }

    void SetLabel()
    {
        if (parentLabel != null && ownerLabel != null)
        {
            ownerLabel.depth = parentLabel.depth - 1;
            ownerLabel.text = parentLabel.text;
        }
    }
}
