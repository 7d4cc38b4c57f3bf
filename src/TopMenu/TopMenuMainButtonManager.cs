/*
 * Hooks the rank match, casual match and deck edit buttons to one transition routine, using
 * indexes 0, 1 and 2. A press marks the scene as loading, hides the common UI, fires the out
 * trigger on every listed animator, and spawns a transition object under this object's parent.
 * That object's animator controller is taken from transitionList at the button's index.
 */
using System.Collections;
using System.Collections.Generic;
using General;
using SystemTutorial;
using UnityEngine;

namespace TopMenu
{
  /// <summary>
  /// トップメニュー メインボタン管理
  /// </summary>
  public class TopMenuMainButtonManager : MonoBehaviour
  {
    [SerializeField]
    private TopMenuMainButton rankMatchButton;
    [SerializeField]
    private TopMenuMainButton casualMatchButton;
    [SerializeField]
    private TopMenuMainButton deckEditButton;
    [SerializeField]
    private GameObject transition;
    [SerializeField]
    private GameObject commonUI;
    [SerializeField]
    private List<Animator> animatorList = new List<Animator>();
    [SerializeField]
    private List<RuntimeAnimatorController> transitionList = new List<RuntimeAnimatorController>();

    /// <summary>
    /// 初期化
    /// </summary>
    public IEnumerator Initialize()
    {
      rankMatchButton.Initialize(() => {DoTransition(0);});
      casualMatchButton.Initialize(() => {DoTransition(1);});
      deckEditButton.Initialize(() => {DoTransition(2);});

      yield break;
    }

    /// <summary>
    /// 遷移
    /// </summary>
    /// <param name="trigger"></param>
    private void DoTransition(int trigger)
    {
      // ボタンが押された瞬間にロード中に入らないと、ボタン連打ができてしまう
      SceneLoadManager.Instance.isLoading = true;

      commonUI.SetActive(false);
      PlayOutAniamtions();
      FireTransionAnimation(trigger);
    }

    // 横トランジション
    public void FireTransionAnimation(int trigger)
    {
      // トランジション呼び出し
      var transitionObj = UnityEx.CreateAddChild(gameObject.transform.parent.gameObject, transition, false);

      var transitionAnimator = transitionObj.GetComponent<Animator>();
      // transitionList must hold at least three controllers in button order, so index 1 gives the
      // casual match transition; a shorter list throws here.
      transitionAnimator.runtimeAnimatorController = transitionList[trigger];
    }

    public void PlayOutAniamtions()
    {
      animatorList.ForEach(animator =>
      {
        animator.SetTrigger("out");
      });
    }
  }
}
