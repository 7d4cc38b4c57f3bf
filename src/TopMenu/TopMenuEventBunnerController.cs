/*
 * Loads the banner list from AssetLoaderDefine.BunnerDataFileUrl, fills the scroll view with one
 * banner per entry, adds page indicators, and starts the snap scroll one second later. A
 * WWWErrorException during the load is swallowed, so on failure nothing is built and the coroutine
 * simply ends. All of the building runs inside the load's subscription, and every subscription is
 * tied to this component's lifetime.
 */
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Utage;

namespace TopMenu
{
  public class TopMenuEventBunnerController : MonoBehaviour
  {
    [SerializeField]
    private EventBunnerScrollSnap scrollView;
    [SerializeField]
    private GameObject eventBunnerPrefab;
    [SerializeField]
    private GameObject pagerContent;
    [SerializeField]
    private GameObject pagerItemPrefab;
    [SerializeField]
    private Animator pagerAnimator;
    [SerializeField]
    private Sprite pagerOn;
    [SerializeField]
    private Sprite pagerOff;

    public System.Collections.IEnumerator Initialize()
    {
      yield return (object) WWWManager.JsonLoad<TopMenuBunnerDataList>(AssetLoaderDefine.BunnerDataFileUrl).CatchIgnore<TopMenuBunnerDataList, WWWErrorException>((System.Action<WWWErrorException>) (ex => {})).Subscribe<TopMenuBunnerDataList>((System.Action<TopMenuBunnerDataList>) (bunnerList =>
      {
        // An empty list returns before any banner, pager icon or animation is created.
        if (bunnerList.BunnerList.Count <= 0) return;

        var bunnerDataList = bunnerList.BunnerList;

        var bunnerDataListCount = bunnerDataList.Count;
        // With several banners, the list is appended to itself until it holds at least four items,
        // so 3 become 6 and 2 become 4, while bunnerDataListCount keeps the original count. A
        // single banner instead turns off horizontal dragging.
        if (bunnerDataList.Count > 1)
        {
          while (bunnerDataList.Count < 4) bunnerDataList.AddRange((IEnumerable<TopMenuBunnerData>) bunnerDataList);
        }
        else
        {
          scrollView.horizontal = false;
        }

        for (int i = 0; i < bunnerDataList.Count; i++)
        {
          var bunner = UnityEx.CreateAddChild(scrollView.content.gameObject, eventBunnerPrefab);
          Observable.FromCoroutine((() => bunner.GetComponent<EventBunnerButton>().Initialize(new TopMenuBunnerData(bunnerDataList[i])))).Subscribe().AddTo(this);

          // Only the first bunnerDataListCount items get a pager icon, so the duplicates add none,
          // and only the first icon starts lit.
          if(bunnerDataList.Count > 1 && i < bunnerDataListCount)
          {
            var pagerObject = UnityEx.CreateAddChild(pagerContent, pagerItemPrefab);
            var sprite = i == 0 ? pagerOn : pagerOff;
            pagerObject.GetComponent<Image>().sprite = sprite;
          }
        }

        pagerAnimator.SetTrigger("in");

        Observable.Timer(System.TimeSpan.FromSeconds(1.0f)).Subscribe(_ =>
          {
            Observable.FromCoroutine(() => scrollView.Initialize()).Subscribe().AddTo(this);
          }).AddTo(this);

      })).AddTo(this);
    }
  }
}
