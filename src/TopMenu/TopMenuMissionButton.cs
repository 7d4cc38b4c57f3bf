/*
 * Shows a notice icon while any mission is completed but not yet collected, and opens the mission
 * dialog from the button. For each completed mission, its state is watched every frame until it
 * becomes Collected. Once all watched missions have reached that state, the icon is hidden.
 * Opening the dialog marks the scene as loading, and its close action clears the flag and calls
 * CurrentSceneManager.SetTrigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Data.Enums;
using Mission;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace TopMenu
{
  public class TopMenuMissionButton : MonoBehaviour
  {
    [SerializeField]
    private TopMenuSubButton missionButton;
    [SerializeField]
    private GameObject unacquiredNoticeIcon;

    public System.Collections.IEnumerator Initialize()
    {
      var observableList = new List<IObservable<MissionState>>();
      foreach (var list in MissionManager.Instance.MissionParamList)
      {
        var unacquired = list.Where(param => param.state == MissionState.Completed).ToList();

        if (unacquired.Count() > 0)
        {
          // Take(1) makes each stream complete on its first Collected value, which WhenAll needs
          // before it fires; a mission that never reaches Collected keeps the icon on.
          var result = unacquired.Select(param => param.ObserveEveryValueChanged(p => p.state)
                  .Where(state => param.state == MissionState.Collected)
                  .Take(1)).ToList();

          observableList.AddRange(result);

          if (!unacquiredNoticeIcon.activeSelf)
          {
            unacquiredNoticeIcon.SetActive(true);
          }
        }

      }

      if (observableList.Count > 0)
      {
        Observable.WhenAll(observableList).Subscribe(_ =>
        {
          unacquiredNoticeIcon.SetActive(false);
        }).AddTo(this);
      }

      missionButton.GetComponent<TopMenuSubButton>().OnPointerClickAction = () =>
      {
      };

      missionButton.OnClickAsObservable()
        .Subscribe(_ =>
        {
          SceneLoadManager.Instance.isLoading = true;
          var controller = General.CommonDialogManager.Instance.DialogMission;
          controller.SetAction(() =>
          {
          }, () =>
          {
            SceneLoadManager.Instance.isLoading = false;
            General.CurrentSceneManager.Instance.SetTrigger();
          });
        controller.OpenMissionWindow();
        }).AddTo(this);

      yield break;
    }

  }
}
