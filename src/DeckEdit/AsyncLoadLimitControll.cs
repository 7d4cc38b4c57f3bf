/*
 * Limits how many card-image loads run at once to LOAD_LIMIT_NUM, caches finished sprites by key
 * and merges duplicate requests. A request is answered from the cache, joined to an in-flight or
 * queued entry by chaining its callback, queued when the limit is reached, or started as a
 * coroutine. Update drains the queue as slots free up, and the Load coroutine fills the cache and
 * releases its slot. Callers share one component through the static Instance that
 * GetOrNewComponent sets.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using General;
using UniRx;
using Alralin.Modules.Data.interfaces;

namespace DeckEdit
{
    /// <summary>
    /// 非同期ロード数制限用コントローラー
    /// </summary>
    public class AsyncLoadLimitControll : MonoBehaviour
    {
        // 同時ロード数制限
        public int LOAD_LIMIT_NUM = 3;


        /// <summary>
        /// 一度読み込んだ画像が格納される
        /// </summary>
        Dictionary<string, LoadImageInfo> DicLoaders = new Dictionary<string, LoadImageInfo>();

        /// <summary>
        /// 読み込み中の画像が格納される
        /// この数が LOAD_LIMIT_NUM 以下になるとき、読み込み待機中の画像があれば
        /// 読み込みを開始する
        /// </summary>
        Dictionary<string, LoadImageInfo> DicLoadings = new Dictionary<string, LoadImageInfo>();

        /// <summary>
        /// 読み込んでいる数が制限に引っかかったときに、読み込み待機を利用する画像が格納される
        /// 0 となるまで順次ロードを開始していく
        /// </summary>
        Dictionary<string, LoadImageInfo> DicLoadStacks = new Dictionary<string, LoadImageInfo>();

        /// <summary>
        /// Set by GetOrNewComponent and returned on every later call, so all callers of that method
        /// share one loader.
        /// </summary>
        public static AsyncLoadLimitControll Instance = null;

        void Update()
        {
            // Runs each frame while requests are queued and slots are free. With isStackRequest
            // true, LoadAsyncRequest returns true in every case reachable here: a cached or
            // in-flight key just gets the callback, and otherwise the free slot starts a load. So
            // each pass removes the entry that First() yields, and the loop ends. Example: with
            // limit 3, 1 loading and 5 distinct keys queued, two loads start this frame and 3 stay
            // queued.
            while (DicLoadStacks.Count > 0 && DicLoadings.Count < LOAD_LIMIT_NUM)
            {
                var data = DicLoadStacks.First();
                if (LoadAsyncRequest(data.Value, true))
                {
                    DicLoadStacks.Remove(data.Key);
                }
            }
        }

        /// <summary>
        /// 非同期ロードのリクエスト（公開メソッド）
        /// </summary>
        /// <param name="cardInfo"></param>
        /// <param name="onComplete"></param>
        /// <param name="texType"></param>
        public bool LoadAsyncRequest(ICard cardInfo, Action<Sprite, CardID> onComplete, CardTextureLoader.TEXTURE_TYPE texType = CardTextureLoader.TEXTURE_TYPE.NORMAL)
        {
            // Returns true when the request was answered, joined or started, and false when it was
            // only queued. A queued callback still fires later, once Update starts that load.
            return LoadAsyncRequest(new LoadImageInfo(cardInfo, onComplete, texType), false);
        }

        /// <summary>
        /// 非同期ロードのリクエスト（ロードを実行する処理）
        /// </summary>
        /// <param name="loadImageInfo"></param>
        /// <param name="isStackRequest"></param>
        public bool LoadAsyncRequest(LoadImageInfo loadImageInfo, bool isStackRequest = false)
        {
            // リクエスト中あり
            if (IsRequested(loadImageInfo, isStackRequest))
            {
                // The checks run in order: a cached key is answered at once, an in-flight or
                // queued key is joined, and only a new key is checked against the limit.
                return RequestedProcess(loadImageInfo, isStackRequest);
            }
            // Stack登録のみ
            else if (DicLoadings.Count >= LOAD_LIMIT_NUM)
            {
                // The queue keeps at most one entry per key; false tells the caller that loading
                // has not started yet.
                if (!DicLoadStacks.ContainsKey(loadImageInfo.KeyName))
                {
                    DicLoadStacks.Add(loadImageInfo.KeyName, loadImageInfo);
                }
                return false;
            }
            // Load Start
            else
            {
                // The key is registered before the coroutine starts, so requests that arrive
                // during the load find it and join it through RequestedProcess.
                DicLoadings.Add(loadImageInfo.KeyName, loadImageInfo);
                StartCoroutine(Load(loadImageInfo));
                return true;
            }
        }

        /// <summary>
        /// Returns the existing Instance if there is one. Otherwise it adds a new component to
        /// attatchObj, or to a new GameObject when attatchObj is null, and stores it in Instance.
        /// </summary>
        public static AsyncLoadLimitControll GetOrNewComponent(GameObject attatchObj)
        {
            if (Instance != null)
            {
                return Instance;
            }
            GameObject er = null;
            if (attatchObj != null)
            {
                er = attatchObj;
            }
            else
            {
                er = new GameObject("AsyncLoadLimitControll");
            }
            Instance = er.AddComponent<AsyncLoadLimitControll>();
            return er.GetComponent<AsyncLoadLimitControll>();
        }

        /// <summary>
        /// 読み込みリクエスト中の有無を返す
        /// </summary>
        /// <param name="loadImageInfo"></param>
        /// <param name="isStackRequest"></param>
        /// <returns></returns>
        bool IsRequested(LoadImageInfo loadImageInfo, bool isStackRequest)
        {
            // The queue check is skipped for stack requests, so Update can dequeue an entry
            // without that entry matching itself as already requested.
            return IsLoaded(loadImageInfo) || IsLoadRequested(loadImageInfo) || IsLoadRequestedOnStack(loadImageInfo, isStackRequest);
        }

        /// <summary>
        /// ロードが完了しているかを返す
        /// </summary>
        /// <param name="loadImageInfo"></param>
        /// <returns></returns>
        bool IsLoaded(LoadImageInfo loadImageInfo)
        {
            // A key stored with a null sprite does not count as loaded, so a later request loads
            // it again.
            return DicLoaders.ContainsKey(loadImageInfo.KeyName) && DicLoaders[loadImageInfo.KeyName].Sprite != null;
        }

        /// <summary>
        /// ロードのリクエスト中かを返す
        /// </summary>
        /// <param name="loadImageInfo"></param>
        /// <returns></returns>
        bool IsLoadRequested(LoadImageInfo loadImageInfo)
        {
            return DicLoadings.ContainsKey(loadImageInfo.KeyName);
        }

        /// <summary>
        /// 待機中の読み込みリクエスト中の有無を返す
        /// </summary>
        /// <param name="loadImageInfo"></param>
        /// <param name="isStackRequest"></param>
        /// <returns></returns>
        bool IsLoadRequestedOnStack(LoadImageInfo loadImageInfo, bool isStackRequest)
        {
            return !isStackRequest && DicLoadStacks.ContainsKey(loadImageInfo.KeyName);
        }

        /// <summary>
        /// リクエスト中処理
        /// </summary>
        /// <param name="loadImageInfo"></param>
        /// <param name="isStackRequest"></param>
        /// <returns></returns>
        bool RequestedProcess(LoadImageInfo loadImageInfo, bool isStackRequest)
        {
            var cardInfo = loadImageInfo.CardInfo;
            var onComplete = loadImageInfo.OnComplete;

            if (IsLoaded(loadImageInfo))
            {
                // On a cache hit the callback runs synchronously, before LoadAsyncRequest returns.
                onComplete(DicLoaders[loadImageInfo.KeyName].Sprite, new CardID((uint)cardInfo.CardId, false));
                return true;
            }
            else if (IsLoadRequested(loadImageInfo))
            {
                var info = DicLoadings[loadImageInfo.KeyName];
                // Chaining onto the stored entry's multicast delegate means one load later invokes
                // every waiting callback, in the order they were added.
                info.OnComplete += onComplete;
                return true;
            }
            else if (IsLoadRequestedOnStack(loadImageInfo, isStackRequest))
            {
                var info = DicLoadStacks[loadImageInfo.KeyName];
                info.OnComplete += onComplete;
                return true;
            }

            return false;
        }

        /// <summary>
        /// ロードを行うコルーチン
        /// </summary>
        /// <returns></returns>
        IEnumerator Load(LoadImageInfo loadImageInfo)
        {
            var cardInfo = loadImageInfo.CardInfo;
            // If the load fails, the exception is logged, no callback fires and nothing is cached.
            // In both success and failure the in-flight slot is released afterwards, which lets
            // Update start the next queued request.
            yield return CardTextureLoader.LoadSpriteAsObservable(cardInfo.TextureFileName, loadImageInfo.TexType)
                .StartAsCoroutine(sprite =>
                {
                    loadImageInfo.Sprite = sprite;
                    // A key cached with a null sprite can reach Load again, so the entry is overwritten.
                    DicLoaders[loadImageInfo.KeyName] = loadImageInfo;
                    // onComplete に呼び出しで画像適用
                    loadImageInfo.OnComplete(sprite, new CardID((uint)cardInfo.CardId, false));

                }, ex => Debug.LogException(ex));
            // ロード完了
            DicLoadings.Remove(loadImageInfo.KeyName);
        }

    }
}
