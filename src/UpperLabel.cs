/*
 * Upper-cases the text of an assigned NGUI label on Start and, when bEveryFrame is set, every
 * frame, using ToUpper with the current culture.
 */
using UnityEngine;

public class UpperLabel : MonoBehaviour
{
    public UILabel m_label;

    public bool bEveryFrame;

    void Start()
    {
        SetUpper();
    }

    void Update()
    {
        if (bEveryFrame)
            SetUpper();
    }

    void SetUpper()
    {
        if (m_label != null)
            m_label.text = m_label.text.ToUpper();
    }
}
