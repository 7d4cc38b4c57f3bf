/*
 * Runs the info and mission button initializers as two concurrent coroutines and finishes only
 * when both have completed.
 */
using System.Collections;
using General;
using UniRx;
using UnityEngine;

namespace TopMenu
{
  public class TopMenuSubButtonController : MonoBehaviour
  {
    [SerializeField]
    private TopMenuInfoButton infoBunton;
    [SerializeField]
    private TopMenuMissionButton missionButton;

    public IEnumerator Initialize()
    {
      yield return new[]
      {
        Observable.FromCoroutine(() => infoBunton.Initialize()),
        Observable.FromCoroutine(() => missionButton.Initialize()),
      }.WhenAll().ToYieldInstruction();
    }
  }
}
