/*
 * Main menu button that plays a touch sound on press and, on click, a scene-change sound followed
 * by the callback given to Initialize. A null onClick throws when the button is clicked.
 */
using System;
using General;
using UnityEngine;

namespace TopMenu
{
  public class TopMenuMainButton : LimitedColisionButton
  {
    [SerializeField]
    private CommonSEManager.CueId m_cueIdTouch = CommonSEManager.CueId.kTouch;
    [SerializeField]
    private TopMenuSEManager.CueId m_cueIdDecide = TopMenuSEManager.CueId.kSceneChange;

    public void Initialize(Action onClick)
    {
      OnPointerDownAction = () =>
      {
        SEManager<CommonSEManager.CueId>.Instance.Play(m_cueIdTouch);
      };

      OnPointerClickAction = () =>
      {
        SEManager<TopMenuSEManager.CueId>.Instance.Play(m_cueIdDecide);

        onClick();
      };
    }
  }
}
