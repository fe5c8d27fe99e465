/*
 * Stage HUD manager that, before the base Awake, sets the UI camera's orthographic size to 1.5
 * when the screen is narrower than 1.7:1, as 4:3 (about 1.33) is.
 */
namespace Ire
{
  using InControl;
  using UnityEngine;

  public class HudStageMng : HudMng
  {
    #region Private Functions

    private void InitScreenSetting()
    {
      float ratio = (float)Screen.width / (float)Screen.height;
      if (ratio < 1.7f)
      {
        m_uiCamera.orthographicSize = 1.5f;
      }
    }

    #endregion

    #region MonoBehaviour Functions

    protected override void Awake()
    {
      InitScreenSetting();
      base.Awake();
    }

    #endregion
  }
}
