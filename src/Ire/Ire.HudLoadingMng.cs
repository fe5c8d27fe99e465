/*
 * A HUD manager that adds nothing to the base behavior.
 */
namespace Ire
{
  using UnityEngine;
  using UnityEngine.SceneManagement;

  public class HudLoadingMng : HudMng
  { 
    #region MonoBehaviour Functions

    #endregion

    #region Private Functions




    #endregion

  }
}
