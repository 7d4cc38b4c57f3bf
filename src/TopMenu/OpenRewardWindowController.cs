/*
 * Forwards a public request to open the reward notice window to the TopMenuTutorialManager
 * singleton.
 */
using UnityEngine;

namespace TopMenu
{
  public class OpenRewardWindowController : MonoBehaviour
  {
    /// <summary>
    /// 報酬の知らせウィンドウを開く
    /// </summary>
    public void OpenRewardWindow()
    {
      TopMenu.TopMenuTutorialManager.Instance.OpenRewardWindow();
    }

  }

}
