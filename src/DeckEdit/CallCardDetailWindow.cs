/*
 * Singleton that opens a card detail window for a list of card ids, one window at a time.
 * CallCardDetail loads possessed-card data, instantiates the window prefab and runs its
 * initialization as a coroutine; the window's close callback destroys it, clears IsRunning and
 * then calls the caller's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Alralin.Modules.StaticData.Types;

namespace DeckEdit
{
    public class CallCardDetailWindow : SingletonMonoBehaviour<CallCardDetailWindow>
    {
        [SerializeField]
        GameObject DeckCardDetailWindowPrefab;

        ADeckCardDetailWindowController DeckCardDetailWindow;

        public bool IsRunning { get; private set; }

        public IEnumerator CallCardDetail(List<int> ids, int focusCardId, System.Action callback, GameObject rootObj = null)
        {
            // A second call while a window is open ends at once, and its callback is never
            // invoked.
            if (IsRunning)
            {
                Debug.Log("CallCardDetail IsRunning");
                yield break;
            }
            IsRunning = true;
            UserPossessionCardDataManager.Instance.Initialize(General.GAME_TYPE.NORMAL);
            yield return StartCoroutine(UserPossessionCardDataManager.Instance.CoWaitInitialize());

            // Parents the window under rootObj when given, otherwise under this object.
            GameObject go = UnityEx.CreateAddChild(rootObj != null ? rootObj : gameObject, DeckCardDetailWindowPrefab);
            DeckCardDetailWindow = go.GetComponent<ADeckCardDetailWindowController>();

            yield return UniRx.Observable.
                FromCoroutine(() => DeckCardDetailWindow.Initialize(ids.AsReadOnly(), focusCardId, () =>
                {
                    Debug.Log("CardDetail End");
                    Destroy(DeckCardDetailWindow.gameObject);
                    IsRunning = false;
                    callback?.Invoke();
                })).
                StartAsCoroutine();
        }
    }
}
