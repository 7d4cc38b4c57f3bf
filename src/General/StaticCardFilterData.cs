/*
 * Loads default card-filter definitions from a JSON text resource and answers whether a card is
 * caught by them. StaticCardFilterDatas is the JSON shape: three lists of StaticCardFilterData,
 * each holding a type and integer ids. StaticAllCardFilterManager is a lazily created singleton
 * that fills its three lists once in the Initialize coroutine. GetStaticCardDefaultFilter then
 * checks a card against discharge version, PR release version and card id, in that order, and
 * returns true on the first match. Before Initialize finishes, the lists are empty and every card
 * gives false.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Types;
using DeckEdit;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UniRx;
using UnityEngine;

namespace General
{
    /// <summary>
    /// カードデータのデフォルトフィルター設定を管理するクラス
    /// </summary>
    [System.Serializable]
    public class StaticCardFilterDatas
    {
        /// <summary>
        /// ディスチャージバージョンによるデフォルトフィルター
        /// </summary>
        [SerializeField]
        protected List<StaticCardFilterData> m_DischargeVerFilter;

        /// <summary>
        /// PR版リリースバージョンによるデフォルトフィルター
        /// </summary>
        [SerializeField]
        protected List<StaticCardFilterData> m_PRReleaseVerFilter;

        /// <summary>
        /// カードIDによるデフォルトフィルター
        /// </summary>
        [SerializeField]
        protected List<StaticCardFilterData> m_CardIdFilter;
        
        /// <summary>
        /// ディスチャージバージョンによるデフォルトフィルター
        /// </summary>
        public List<StaticCardFilterData> DischargeVerFilter
        {
            get { return m_DischargeVerFilter; }
        }

        /// <summary>
        /// PR版リリースバージョンによるデフォルトフィルター
        /// </summary>
        public List<StaticCardFilterData> PRReleaseVerFilter
        {
            get { return m_PRReleaseVerFilter; }
        }

        /// <summary>
        /// カードIDによるデフォルトフィルター
        /// </summary>
        public List<StaticCardFilterData> CardIdFilter
        {
            get { return m_CardIdFilter; }
        }
    }

    /// <summary>
    /// カードデータの、デフォルトフィルタリング１つの設定データクラス
    /// </summary>
    [System.Serializable]
    public class StaticCardFilterData
    {
        /// <summary>
        /// フィルター方式
        /// </summary>
        [SerializeField]
        protected STATIC_CARD_FILTER_TYPE m_Type;

        /// <summary>
        /// フィルター対象のID群
        /// </summary>
        [SerializeField]
        protected List<int> m_Elements;

        /// <summary>
        /// フィルター方式
        /// </summary>
        public STATIC_CARD_FILTER_TYPE FilterType
        {
            get { return m_Type; }
        }

        /// <summary>
        /// フィルター対象のID群
        /// </summary>
        public ReadOnlyCollection<int> Ids
        {
            // Wraps the serialized list without copying, so callers cannot change it but see its
            // current elements.
            get { return m_Elements.AsReadOnly(); }
        }
    }
    
    /// <summary>
    /// Resources内に格納されたフィルター定義ファイルを一括のアクセスするクラス
    /// </summary>
    public class StaticAllCardFilterManager
    {
        static StaticAllCardFilterManager m_Instance = null;

        /// <summary>
        /// フィルター定義情報のファイル名（拡張子なし）
        /// </summary>
        public static readonly string PATH_FILTER_DATALIST = "Texts/StaticCardFilterData";

        /// <summary>
        /// ディスチャージバージョンによるフィルター定義情報
        /// </summary>
        List<StaticCardFilterData> FilterDischargeVer = new List<StaticCardFilterData>();

        /// <summary>
        /// PR版リリースバージョンによるフィルター定義情報
        /// </summary>
        List<StaticCardFilterData> FilterPRReleaseVer = new List<StaticCardFilterData>();

        /// <summary>
        /// カードIDによるフィルター定義情報
        /// </summary>
        List<StaticCardFilterData> FilterCardId = new List<StaticCardFilterData>();

        /// <summary>
        /// フィルター定義情報の取得インスタンスを取得
        /// </summary>
        public static StaticAllCardFilterManager Instance
        {
            get
            {
                // Created on first access with no constructor work, so Initialize must still run
                // before filtering means anything.
                if (m_Instance == null)
                {
                    m_Instance = new StaticAllCardFilterManager();
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// 初期化完了しているか
        /// </summary>
        public bool IsInitialized
        {
            get;
            private set;
        }

        /// <summary>
        /// フィルター定義ファイルを読み込む
        /// </summary>
        public System.Collections.IEnumerator Initialize()
        {
            // A finished load is not repeated; the flag is set only after the load coroutine
            // completes.
            if (IsInitialized) yield break;

            yield return DeckEditHelper.LoadTextAsObservable(PATH_FILTER_DATALIST)
                .StartAsCoroutine(textAsset => {
                    // JsonUtility maps by field name, so the JSON keys must be
                    // m_DischargeVerFilter, m_PRReleaseVerFilter and m_CardIdFilter, with entries
                    // keyed m_Type and m_Elements.
                    StaticCardFilterDatas data = JsonUtility.FromJson<StaticCardFilterDatas>(textAsset.text);

                    FilterDischargeVer = data.DischargeVerFilter;
                    FilterPRReleaseVer = data.PRReleaseVerFilter;
                    FilterCardId = data.CardIdFilter;
                });

            IsInitialized = true;
        }

        /// <summary>
        /// フィルター定義情報から、対象のカードがフィルターにかかるかを判定する
        /// </summary>
        /// <param name="card">チェック対象のカード</param>
        public bool GetStaticCardDefaultFilter(ICard card)
        {
            //ディスチャージバージョンによる判定
            if (FilterDischargeVer
                .Where(element => element.Ids.Where(id => id == (int)card.DischargeVer).Any())
                .Any())
            {
                // Any entry, whatever its FilterType, whose ids contain the card's discharge
                // version as an int matches; e.g. ids [2,5] catch a card with DischargeVer 5.
                return true;
            }

            //PR版リリースバージョンによる判定
            if (FilterPRReleaseVer
                .Where(element => element.Ids.Where(id => id == (int)card.ReleaseVer && card.DischargeVer == CardDischargeVersion.PR).Any())
                .Any())
            {
                // Release version counts only for PR cards: a PR card with ReleaseVer 3 matches
                // ids [3], a non-PR card with ReleaseVer 3 does not.
                return true;
            }

            //カードIDによる判定
            if (FilterCardId
                .Where(element => element.Ids.Where(id => id == card.CardId).Any())
                .Any())
            {
                // Direct id match, e.g. ids [1001] catch the card whose CardId is 1001.
                return true;
            }

            // Only a card absent from all three lists reaches here.
            return false;
        }
    }
}
