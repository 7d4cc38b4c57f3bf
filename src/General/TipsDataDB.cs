/*
 * Keeps the tips in a static list, built from a JSON text whose "tipsList" array is turned into
 * TipsData entries. Initialize is a coroutine that fetches that JSON from an asset bundle, and it
 * returns at once if data already exists. GetInfo and GetTipsDataList load from Resources instead
 * when the list is empty. Clear empties the list so the next access reloads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;



namespace General
{
    public class TipsDataDB
    {
        public enum eTipsDataDispScene
        {
            MATCHING
            , LOADING
        }
        private static List<TipsData> dataList = new List<TipsData>();

        /// <summary>
        /// 初期化処理
        /// </summary>
        public static IEnumerator Initialize()
        {
            // 初期化済みの場合は何もしない
            if (0 < dataList.Count)
            {
                yield break;
            }

            // 英数ファイル名にすると必ずDLが実行される
            // Textsフォルダを使うとアセットバンドル名が被る
            string path = "Texts/TipsData".ToLower();
            // For this path the bundle name becomes "resources/texts/tipsdata.json.asset".
            string assetBundleName = "resources/" + path + ".json.asset";
            string assetName = AssetNameUtil.GetAssetName(assetBundleName);
            // DLを実行
            yield return SingletonMonoBehaviour<AssetLoader>.Instance.GetAsset<TextAsset>(assetBundleName, assetName)
                .StartAsCoroutine(textAsset =>
                {
                    Load(textAsset.text);
                    // アンロード
                    SingletonMonoBehaviour<AssetLoader>.Instance.UnloadAssetBundle(assetBundleName);
                });
            yield break;
        }

        public static IReadonlyTipsData GetInfo(int id)
        {
            if (dataList.Count == 0)
            {
                Load();
            }

            // Single throws when no entry, or more than one, has the id.
            return dataList.Single(
                (TipsData info) =>
                {
                    return info.Id == id;
                }
            );
        }

        /// <summary>
        /// 指定のシーンに合致するTipsDataリストを返す
        /// ランクで表示可否判定済み
        /// </summary>
        /// <param name="i_DispScene">表示したいシーン</param>
        /// <param name="i_Rank">選択した欠片ランク 1 〜 5</param>
        /// <returns></returns>
        public static List<TipsData> GetTipsDataList(eTipsDataDispScene i_DispScene, int i_Rank)
        {
            // データが0の場合は読み込み
            if (dataList.Count == 0)
            {
                Load();
            }

            List<TipsData> retList = new List<TipsData>();
            foreach ( TipsData data in dataList)
            {
                // 指定シーンを文字列に変換
                string dispScene = string.Empty;
                // LOADING maps to an empty scene string, so it selects tips whose Scene is empty;
                // any other enum value also leaves it empty.
                switch (i_DispScene)
                {
                case eTipsDataDispScene.MATCHING:
                    dispScene = "マッチング";
                    break;
                case eTipsDataDispScene.LOADING:
                    dispScene = string.Empty;
                    break;
                default:
                    break;
                }

                //----------------------
                // シーンで絞り込み
                //----------------------
                if ( data.Scene == dispScene)
                {
                    //----------------------
                    // ランク絞り込み
                    //----------------------

                    // 該当するランクを参照する
                    int rank = data.Ranks[i_Rank - 1];

                    if (rank > 0)
                    {
                        // 各オブジェクトのランクを確定する
                        data.Rank = rank;
                        // リストへ
                        retList.Add(data);
                    }

                }
            }
            return retList;
        }

        /// <summary>
        /// データの読み込み
        /// </summary>
        public static void Load()
        {
            // If the asset is missing, textAsset is null and reading its text throws.
            TextAsset textAsset = Resources.Load("Texts/TipsData") as TextAsset;
            string file = textAsset.text;
            Load(file);
        }
        public static void Load(string jsonText)
        {
            // Clearing first makes this replace rather than append; if parsing throws, the list is
            // left empty or partly filled.
            dataList.Clear();
            // 文字列からJSONを表すJObject型オブジェクトに変換する
            JObject jsonObject = JObject.Parse(jsonText);

            JToken tipsListToken = jsonObject["tipsList"];

            foreach (JToken elementToken in tipsListToken.Children())
            {
                dataList.Add(new TipsData(elementToken));
            }
        }
        /// <summary>
        /// クリアする
        /// </summary>
        public static void Clear()
        {
            dataList.Clear();
        }

    }
}
