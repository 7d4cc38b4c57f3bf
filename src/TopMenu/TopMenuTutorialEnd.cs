/*
 * Calls TopMenuTutorialManager.CompleteTurtorial when this object is active at Start, and again
 * each time it becomes active.
 */
using UniRx;
using UnityEngine;

namespace TopMenu
{
  public class TopMenuTutorialEnd : MonoBehaviour
  {
    // Use this for initialization
    void Start()
    {
      this.gameObject.ObserveEveryValueChanged(obj => obj.activeSelf)
        .Where(activeSelf => activeSelf == true)
        .Subscribe(_ => { TopMenuTutorialManager.Instance.CompleteTurtorial(); }).AddTo(this);
    }
  }
}
