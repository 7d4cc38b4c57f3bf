/*
 * Plays the configured touch sound on press, set up in Start; owners such as TopMenuInfoButton
 * assign the click action separately.
 */
using General;
using UnityEngine;

namespace TopMenu
{
  public class TopMenuSubButton : LimitedColisionButton
  {
    [SerializeField]
    private CommonSEManager.CueId m_cueIdTouch = CommonSEManager.CueId.kTouch;
    [SerializeField]
    private CommonSEManager.CueId m_cueIdDecide = CommonSEManager.CueId.kDialogOpen;

    void Start()
    {
      OnPointerDownAction = () =>
      {
        SEManager<CommonSEManager.CueId>.Instance.Play(m_cueIdTouch);
      };
    }

  }

}
