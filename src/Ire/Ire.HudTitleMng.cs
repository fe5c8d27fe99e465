/*
 * Title HUD manager that sets the 3D UI camera's field of view to 80 on screens narrower than
 * 1.7:1. After the base Awake, it finds or creates a GameCore object and calls its Init.
 */
namespace Ire
{
  using UnityEngine;
  using InControl;

  public class HudTitleMng : HudMng
  {
    #region Members

    public Camera m_cam3DUI = null;

    #endregion

    #region Private Functions

    private void InitScreenSetting()
    {
      float ratio = (float)Screen.width / (float)Screen.height;
      if (ratio < 1.7f)
      {
        m_cam3DUI.fieldOfView = 80f;
      }
    }

    #endregion

    #region MonoBehaviour Functions

    protected override void Awake()
    {
      InitScreenSetting();
      base.Awake();

      GameCore gamePreload = GameObject.FindObjectOfType<GameCore>();
      if (gamePreload == null)
      {
        GameObject go = new GameObject("GameCore");
        gamePreload = go.AddComponent<GameCore>();
      }

      gamePreload.Init();
    }

    #endregion
  }
}
