/*
 * Loads system master data and caches per-card DOP and per-joker, per-custom JOP values fetched
 * through DobManager. LoadResource runs the card filter manager initialisation,
 * InitializeSystemData and the TipsDataDB initialisation in turn, waiting for each coroutine to
 * finish. InitializeSystemData chains the JOP request and then the DOP request in callbacks, and
 * checks once per frame until both results arrive or an error flag is raised. IsLoaded becomes
 * true only if no step set IsLoadingError. GetCardOp and GetJokerJop return 0 for unknown ids but
 * need the data to be loaded first.
 */
using UnityEngine;
using System.Collections;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData;
using Alralin.Modules.Managers;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Dob.Data;
using System;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using UniRx;

namespace General
{
    /// <summary>
    /// システムマスタデータを管理するマネージャ
    /// </summary>
    public class GeneralSystemDataManager : SingletonMonoBehaviour<GeneralSystemDataManager>
    {
        /// <summary>
        /// カードのDOP情報を取得
        /// </summary>
        public CardDop CardDop { get; private set; }

        /// <summary>
        /// ジョーカーのJOP情報を取得
        /// </summary>
        public JokerJop JokerJop { get; private set; }

        /// <summary>
        /// データの読み込みが完了しているかを取得。
        /// </summary>
        public bool IsLoaded { get; private set; }
        /// <summary>
        /// データの読み込みにエラーが発生したかを取得
        /// </summary>
        public bool IsLoadingError { get; private set; }

        /// <summary>
        /// 開始時処理
        /// </summary>
        private void Start()
        {
            // Runs Initialize as a UniRx coroutine. AddTo(this) disposes the subscription when
            // this component is destroyed. Initialize ends at once, so master data is loaded only
            // by a separate call to LoadResource.
            Observable.FromCoroutine(() => Initialize())
                .Subscribe()
                .AddTo(this);
        }

        /// <summary>
        /// マネージャを初期化。
        /// シーンが始まる前でDB情報が必要になる処理がある場合、外部から実行する必要がある。
        /// </summary>
        public IEnumerator Initialize()
        {
            yield break;
        }

        /// <summary>
        /// システムマスタデータを読み込む。
        /// </summary>
        public IEnumerator LoadResource()
        {
            // Reset so an earlier failure does not carry over. IsLoaded is not reset here, so once
            // it is true it stays true.
            IsLoadingError = false;

            // StartAsCoroutine makes each step wait for the one before it. The order matters
            // because InitializeSystemData reads StaticAllCardFilterManager's default filter.
            yield return Observable.FromCoroutine(() => StaticAllCardFilterManager.Instance.Initialize()).StartAsCoroutine();
            yield return Observable.FromCoroutine(() => InitializeSystemData()).StartAsCoroutine();
            yield return Observable.FromCoroutine(() => TipsDataDB.Initialize()).StartAsCoroutine();
            // Only errors flagged through IsLoadingError stop IsLoaded from being set here.
            if (IsLoadingError == false)
            {
                IsLoaded = true;
            }
            Debug.Log("GeneralSystemDataManager.LoadResource() is end");
        }

        /// <summary>
        /// Clears only TipsDataDB; CardDop, JokerJop and IsLoaded keep their values.
        /// </summary>
        public void Clear()
        {
            TipsDataDB.Clear();
        }

        /// <summary>
        /// カードのDOP情報を取得する。
        /// </summary>
        /// <param name="cardId">カードID</param>
        /// <returns>指定した値。存在しない場合は0。</returns>
        public int GetCardOp(int cardId)
        {
            // CardDop is null until InitializeSystemData receives the DOP result, so this must
            // only be called after a successful load.
            if (CardDop.ContainsKey(cardId) == false)
            {
                return 0;
            }

            return CardDop[cardId];
        }

        /// <summary>
        /// ジョーカーのJOP情報を取得する。
        /// </summary>
        /// <param name="jokerId">ジョーカーID</param>
        /// <param name="customId">カスタムID</param>
        /// <returns>指定した値。存在しない場合は0。</returns>
        public int GetJokerJop(int jokerId, int customId)
        {
            // Two-level lookup, jokerId first and then customId. A jokerId that exists with a
            // customId that does not still returns 0.
            if (JokerJop.ContainsKey(jokerId) == false)
            {
                return 0;
            }

            var customs = JokerJop[jokerId];
            if (customs.ContainsKey(customId) == false)
            {
                return 0;
            }

            return customs[customId];
        }

        /// <summary>
        /// システムデータをシステムマスタデータから列挙。
        /// </summary>
        private IEnumerator InitializeSystemData()
        {
            //マスタ情報、dop、jopを取得
            ReadOnlyCollection<IJoker> jokers = StaticDataManager.Instance.GetJokers();

            // The card id list goes through the same default filter that
            // GameDataManager.GetStaticCardDefaultFilter hands out.
            ReadOnlyCollection<int> cardIds = StaticDataManager.Instance.GetCardIds(StaticAllCardFilterManager.Instance.GetStaticCardDefaultFilter, true);


            // Null means "not received yet" for the wait loop below, so both fields must be
            // cleared before the requests start.
            JokerJop = null;
            CardDop = null;

            // The DOP request is sent only after JOP succeeds. If JOP fails, CardDop stays null
            // and the loop exits through IsLoadingError.
            DobManager.Instance.GetJokersJop(jokers.Select(joker => joker.JokerId).ToList(), (exception, jop) =>
            {
                if (exception != null)
                {
                    // A null callback means NetworkError only logs the exception and reports it to
                    // ErrorLogging.
                    this.NetworkError(null, exception);
                    IsLoadingError = true;
                }
                else
                {
                    JokerJop = jop;

                    DobManager.Instance.GetCardsDop(cardIds.ToList(), (e2, dop) =>
                    {
                        if (e2 != null)
                        {
                            this.NetworkError(null, e2);
                            IsLoadingError = true;
                        }
                        else
                        {
                            CardDop = dop;
                        }
                    });
                }
            });

            // Yields one frame per check. It leaves the loop only when both results are set or an
            // error has been flagged.
            while (true)
            {
                if ((JokerJop != null && CardDop != null)
                    || IsLoadingError)
                {
                    break;
                }

                yield return null;
            }
            if (IsLoadingError == false)
            {
                LogDop(cardIds);
                LogJop(jokers);
            }
        }

        /// <summary>
        /// ネットワークエラー
        /// </summary>
        /// <param name="callback">コールバック</param>
        /// <param name="exception">例外</param>
        public void NetworkError(System.Action<Exception> callback, Exception exception, string message = "")
        {
            // The message goes in front of the exception text; with the default "" only the
            // exception is logged.
            Debug.LogError(message + exception);
            ErrorLogging.Instance.OnNetworkErrorFromErrorList(exception.Message);
            if (callback != null)
            {
                callback(exception);
            }
        }

        /// <summary>
        /// DOP読み込み完了ログ
        /// </summary>
        /// <param name="cardIds">カードID</param>
        private void LogDop(ReadOnlyCollection<int> cardIds)
        {
        }

        /// <summary>
        /// JOP読み込み完了ログ
        /// </summary>
        /// <param name="jokers">ジョーカー情報</param>
        private void LogJop(ReadOnlyCollection<IJoker> jokers)
        {
        }
    }
}
