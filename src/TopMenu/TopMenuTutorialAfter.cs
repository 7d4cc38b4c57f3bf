/*
 * Advances the ActisWindow tutorial sequence when this object is active at Start, and again each
 * time it turns from inactive to active.
 */
using UniRx;
using UnityEngine;
using SystemTutorial;

namespace TopMenu
{
  /// <summary>
  /// アクティブになったら起動する
  /// </summary>
  public class TopMenuTutorialAfter : MonoBehaviour
  {
    private void Start()
    {
      this.gameObject.ObserveEveryValueChanged(obj => obj.activeSelf)
        .Where(activeSelf => activeSelf == true)
        .Subscribe(_ => { ActisWindow.FindObjectOfType<ActisWindow>().NextSequence(); }).AddTo(this);
    }
  }
}
