/*
 * Provides sprite loading from texture atlases for UI code. LoadImageInfo records one path, sprite
 * name and sprite for logging. The public TextureAtlasManager methods pass straight through to
 * TextureLoadManager.Instance for synchronous, callback and observable loading, lookups and
 * clearing, so that work happens there. The private helpers keep their own records in m_Loaded.
 * LoadSpriteRequest registers a path before its asynchronous load, records every sprite the atlas
 * returned, unloads the atlas's asset bundle and looks up the wanted sprite. WaitLoadSprite polls
 * each frame until GetLoadedSprite finds that sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UniRx;
using System.Collections;
using System;

namespace General
{
    public class LoadImageInfo
    {
        public LoadImageInfo(string path, string name, Sprite sprite)
        {
            this.Path = path;
            this.spriteName = name;
            this.Sprite = sprite;
        }

        public Sprite Sprite { get; set; }

        public string Path { get; set; }

        public string spriteName { get; set; }

        public override string ToString()
        {
            // Prints three bracketed lines; the sprite appears only as "null" or "not null".
            return string.Format("[{0}]\n[{1}]\n[{2}]", Path, spriteName, Sprite == null ? "null" : "not null");
        }
    }

    /// <summary>
    /// 画像をテクスチャアトラスで管理→必要に応じて非同期でLoadし保持しておく→必要ならクリアもできる
    /// </summary>
    public class TextureAtlasManager
    {
        private static TextureAtlasManager m_Instance = null;
        /// <summary>
        /// Per atlas path, a map from sprite name to sprite; read and filled only by _GetSprite.
        /// </summary>
        private Dictionary<string, Dictionary<string, Sprite>> m_SpritesDics;

        /// <summary>
        /// One list per requested path. Its first element is a placeholder with an empty name and
        /// null sprite, followed by one entry per sprite loaded from that atlas.
        /// </summary>
        private List<List<LoadImageInfo>> m_Loaded = new List<List<LoadImageInfo>>();
        /// <summary>
        /// ローカル動作中かどうか。
        /// </summary>
        public static bool isLocalMode = false;

        /// <summary>
        /// Private, so the lazily created Instance is the only object.
        /// </summary>
        private TextureAtlasManager()
        {
        }

        public static TextureAtlasManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new TextureAtlasManager();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// スプライトを引き抜く
         /// </summary>
        /// <param name="path">データのパス</param>
        /// <param name="name">スプライト名</param>
        /// <returns>対象のスプライト</returns>
        public Sprite GetSprite(string path, string name)
        {
            // Handled entirely by TextureLoadManager, as are SetSprite and LoadSpriteAsObservable
            // below.
            return TextureLoadManager.Instance.GetResourceSync(path, name);
        }

        /// <summary>
        /// スプライトをロード、通知関数でデータを返す
        /// </summary>
        /// <param name="path">データのパス</param>
        /// <param name="name">スプライト名</param>
        /// <param name="callBack">通知関数</param>
        /// <returns></returns>
        public Coroutine SetSprite(string path, string name, Action<Sprite> callBack)
        {
            return TextureLoadManager.Instance.SetAllResource(path, name, callBack);
        }

        /// <summary>
        /// スプライトをロードし、IObservableで返す
        /// </summary>
        /// <param name="path">データのパス</param>
        /// <param name="name">スプライト名</param>
        /// <returns>ロードIObservable</returns>
        public System.IObservable<Sprite> LoadSpriteAsObservable(string path, string name)
        {
            return TextureLoadManager.Instance.LoadAllResourceAsObservable(path, name);
        }

        /// <summary>
        /// 対象スプライトがロードされるまで待機する
        /// </summary>
        /// <param name="path">データのパス</param>
        /// <param name="spriteName">スプライト名</param>
        private IEnumerator WaitLoaded(string path, string spriteName)
        {
            // No time limit: if the sprite never becomes available, this keeps checking once per
            // frame.
            while (true)
            {
                //対象のスプライトがロード済みならループを抜ける
                if (IsContainLoaded(path, spriteName))
                {
                    break;
                }
                // Yielding null resumes the coroutine on the next frame.
                yield return null;
            }
        }

        /// <summary>
        /// 対象のスプライトを非同期でロードし、IObservable型で返す
        /// </summary>
        /// <param name="path">データのパス</param>
        /// <param name="spriteName">スプライト名</param>
        /// <returns>対象のスプライト</returns>
        private System.IObservable<Sprite> WaitLoadSprite(string path, string spriteName)
        {
            //対象のスプライトがロードされるまで待機
            return Observable.FromCoroutine(() => WaitLoaded(path, spriteName))
                //対象のスプライトを返す
                .Select(_ => GetLoadedSprite(path, spriteName));
        }

        /// <summary>
        /// 対象パスからスプライトを非同期で取得し、IObservable型で返す
        /// まだロードしていなかったらロードを行う
        /// </summary>
        /// <param name="path">データのパス</param>
        /// <param name="spriteName">スプライト名</param>
        /// <returns>対象のスプライト</returns>
        private System.IObservable<Sprite> LoadSpriteRequest(string path, string spriteName)
        {
            List<LoadImageInfo> infos = new List<LoadImageInfo>();
            // The placeholder is stored before loading starts, so IsContainLoading already reports
            // the path while the atlas is still loading.
            LoadImageInfo initInfo = new LoadImageInfo(path, string.Empty, null);
            infos.Add(initInfo);
            m_Loaded.Add(infos);

            //データをロードしてから以下を実行
            return LoadTextureAtlas(path)
                .SelectMany(sprites =>
                {
                    //アトラス内にある全てのスプライトの型を作る
                    for (int i = 0, length = sprites.Length; i < length; i++)
                    {
                        // Null array entries are skipped rather than recorded.
                        if (sprites[i] == null) continue;

                        Sprite sprite = sprites[i];
                        LoadImageInfo imageData = new LoadImageInfo(path, sprite.name, sprite);

                        infos.Add(imageData);
                    }

                    //取り終えたらデータをアンロードしておく
                    string address = "resources/" + path.ToLower() + ".asset";
                    AssetLoader.Instance.UnloadAssetBundle(address);

                    LogInfo();
                    //対象のスプライトを返す
                    return Observable.Return(GetLoadedSprite(path, spriteName));
                });
        }

        /// <summary>
        /// ロードしたスプライトを同期的に取得
        /// </summary>
        /// <param name="path">データのパス</param>
        /// <param name="spriteName">スプライト名</param>
        /// <returns>対象のスプライト</returns>
        public Sprite GetLoadedSprite(string path, string spriteName)
        {
            return TextureLoadManager.Instance.GetLoadedResource(path, spriteName, true);
        }
        
        /// <summary>
        /// 対象のパス、テクスチャの名前を持つスプライトがロード済みかを返す
        /// </summary>
        /// <param name="path">データのパス</param>
        /// <param name="textureName">スプライト名</param>
        /// <returns></returns>
        private bool IsContainLoaded(string path, string textureName)
        {
            Sprite sprite = GetLoadedSprite(path, textureName);

            // A null result is read as not yet loaded, which is the condition WaitLoaded polls on.
            return sprite != null;
        }

        /// <summary>
        /// 対象のパスを読み込んでいるかを返す
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool IsContainLoading(string path)
        {
            // True if any record in any list has this path, so the placeholder alone is enough.
            return m_Loaded.Where(infos => infos.Where(info => info.Path.Equals(path)).Any()).Any();
        }
        
        /// <summary>
        /// ロード情報をログに出力する
        /// </summary>
        private void LogInfo()
        {
            string log = "========\n";
            for (int i = 0; i < m_Loaded.Count; i++)
            {
                var list = m_Loaded[i];
                for (int j = 0; j < list.Count; j++)
                {
                    LoadImageInfo info = list[j];
                    // Every record, placeholders included, is logged with a ">> " prefix.
                    log += ">> " + info.ToString() + "\n";
                }
            }

            Debug.Log(log);
        }

        // 全てのスプライトを削除
        public void ClearAll()
        {
            // Acts only on TextureLoadManager; records in m_Loaded are left as they are, here and
            // in ClearAtlas.
            TextureLoadManager.Instance.ClearAll();
        }

        // 指定したパスの画像を削除し、メモリを開放する
        public void ClearAtlas(string path)
        {
            TextureLoadManager.Instance.ClearResource(path);
        }

        /// <summary>
        /// 同期的に指定したデータからスプライトを取得する
        /// データをロードしていなかったら、その場でロードする。ため処理が重い
        /// </summary>
        /// <param name="path">データのパス</param>
        /// <param name="name">スプライト名</param>
        /// <returns>対象のスプライト</returns>
        private Sprite _GetSprite(string path, string name)
        {
            // 辞書が作られていなかったら読む
            if (m_SpritesDics[path] == null
                || m_SpritesDics[path].Count == 0)
            {
                // An atlas whose dictionary is null or empty is loaded synchronously from
                // Resources here, which blocks the frame.
                m_SpritesDics[path] = LoadAtlas(path);
            }

            // その名前が無かったら警告を出して返す
            if (!m_SpritesDics[path].ContainsKey(name))
            {
                // An unknown name logs a warning and gives null rather than throwing.
                Debug.LogWarning("その名前の画像はありません：" + path + "/" + name);
                return null;
            }

            return m_SpritesDics[path][name];
        }

        /// <summary>
        /// Resources配下のテクスチャアトラスを非同期でロードし、対象の型に自動的に変換する
        /// 
        /// 実際に画像を取得するわけではないのでここでは画像は呼ばれない
        /// </summary>
        /// <param name="path">アトラスのパス</param>
        /// <returns>指定したパス内にあるスプライト群</returns>
        public System.IObservable<Sprite[]> LoadTextureAtlas(string path)
        {
            // Yields the whole atlas as an array, which LoadSpriteRequest walks to fill m_Loaded.
            return TextureLoadManager.Instance.LoadAllResource(path);
        }

        /// <summary>
        /// Resources配下のテクスチャアトラスをロードして配列にセットする
        /// </summary>
        /// <param name="texPath">リソースのパス</param>
        /// <returns>指定したパス内にあるスプライト群</returns>
        private Dictionary<string, Sprite> LoadAtlas(string texPath)
        {
            Dictionary<string, Sprite> dic = new Dictionary<string, Sprite>();
            // Synchronous Resources load of every sprite at this path.
            Sprite[] tmp = Resources.LoadAll<Sprite>(texPath);

            //対象のパスにある全てのスプライト群を戻り値の型のDictionaryに登録し、返す
            for (int i = 0, length = tmp.Length; i < length; i++)
            {
                Sprite spr = tmp[i];
                // Dictionary.Add throws if two sprites in the atlas share a name.
                dic.Add(spr.name, spr);
            }

            return dic;
        }

        /// <summary>
        /// テクスチャデータの拡張子がくっついていなかったら拡張子を付けて返す
        /// </summary>
        /// <param name="path">テクスチャのパス</param>
        private void AddTextureExtention(ref string path)
        {
            // Looks for ".png" anywhere in the path, not only at the end: "ui/icon" becomes
            // "ui/icon.png", while "ui/a.png_dir/b" is left unchanged.
            if (!path.Contains(".png"))
            {
                path += ".png";
            }
        }
    }
}
