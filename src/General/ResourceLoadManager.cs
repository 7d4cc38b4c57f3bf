/*
 * Caches Unity assets of type T by path in two independent caches. GetResourceSync loads every
 * asset under a Resources folder into a per-path name dictionary on first use. The observable
 * loaders go through AssetLoader bundles: _LoadAllResourceAsObservable returns a cached result,
 * waits for a load already running for that path, or starts a new one. Each started load adds its
 * own list to LoadedResources, headed by a LoadingDetectMark entry that marks the path as loading
 * until a real entry joins it. Subclasses supply AddResourceExtention, which is applied to the
 * same path several times within one call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace General
{
    /// <summary>
    /// リソースロードマネージャ
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class ResourceLoadManager<T> where T : UnityEngine.Object
    {
        /// <summary>
        /// リソース拡張子をつける
        /// </summary>
        /// <param name="path"></param>
        protected abstract void AddResourceExtention(ref string path);

        /// <summary>
        /// リソースパタ
        /// </summary>
        protected Dictionary<string, Dictionary<string, T>> DicResources;

        /// <summary>
        /// ロード済みリソース
        /// </summary>
        protected List<List<ResourceInfo<T>>> LoadedResources = new List<List<ResourceInfo<T>>>();

        /// <summary>
        /// ロード中で検出できるように
        /// </summary>
        protected readonly string LoadingDetectMark = "LoadingDetectMark";

        #region Public

        /// <summary>
        /// リソースの情報を取得
        /// 同期で読み込みする。
        /// </summary>
        public virtual T GetResourceSync(string path, string name)
        {
            // The key is the extended path; with TextureLoadManager, "ui/icon" and "ui/icon.png"
            // both become "ui/icon.png" and share one entry.
            AddResourceExtention(ref path);

            if (DicResources == null)
            {
                DicResources = new Dictionary<string, Dictionary<string, T>>();
            }
            // An empty dictionary is only a placeholder; _GetResourceSync fills it on the first
            // lookup for this path.
            if (!DicResources.ContainsKey(path))
            {
                DicResources.Add(path, new Dictionary<string, T>());
            }
            return _GetResourceSync(path, name);
        }

        /// <summary>
        /// リソースをセットする
        /// </summary>
        /// <param name="path"></param>
        public virtual Coroutine SetResource(string path, Action<T> callBack)
        {
            // callBack receives the loaded resource, or null when nothing matching was found, once
            // the load completes; the returned Coroutine can be yielded on to wait for it.
            return LoadResourceAsObservable(path)
                .StartAsCoroutine((result) => callBack(result));
        }

        /// <summary>
        /// リソースをセットする
        /// </summary>
        /// <param name="path"></param>
        /// <param name="name"><TextureManager>で使われる</TextureManager></param>
        public virtual Coroutine SetAllResource(string path, string name, Action<T> callBack)
        {
            return LoadAllResourceAsObservable(path, name)
                .StartAsCoroutine((result) => callBack(result));
        }

        /// <summary>
        /// リソースをロードする
        /// </summary>
        public virtual IObservable<T> LoadResourceAsObservable(string path)
        {
            AddResourceExtention(ref path);
            // Passing isAll false makes the lookup match on path alone, so the empty name never
            // has to match an asset name.
            return _LoadAllResourceAsObservable(path, string.Empty, false);
        }

        /// <summary>
        /// リソースをロードする
        /// </summary>
        /// <param name="path"></param>
        /// <param name="name"><TextureManager>で使われる</TextureManager></param>
        public virtual IObservable<T> LoadAllResourceAsObservable(string path, string name)
        {
            AddResourceExtention(ref path);
            return _LoadAllResourceAsObservable(path, name);
        }

        /// <summary>
        /// 名前付き全リソースをロードする
        /// </summary>
        protected virtual IObservable<T> _LoadAllResourceAsObservable(string path, string name, bool isAll = true)
        {
            // This runs AddResourceExtention again on an already extended path, so an override
            // must leave such a path unchanged, as the ".png" check in TextureLoadManager does.
            AddResourceExtention(ref path);
            // Checks in order: a finished entry wins; otherwise an in-flight load for the path is
            // awaited instead of starting a second request; only when neither exists is a new
            // request started.
            return IsContainLoaded(path, name, isAll) ?
                Observable.Return(GetLoadedResource(path, name, isAll)) :
                IsContainLoading(path) ?
                    WaitLoadSprite(path, name, isAll) :
                    LoadAllResourceRequest(path, name, isAll);
        }

        /// <summary>
        /// ロード済みリソースを取得
        /// </summary>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual T GetLoadedResource(string path, string name, bool isAll)
        {
            // Scans lists in the order their loads were started and returns the first match, so
            // when a path was loaded more than once the oldest entry is returned. Marker entries
            // are skipped, which is how an in-flight load reads as not yet loaded.
            for (int i = 0; i < LoadedResources.Count; i++)
            {
                List<ResourceInfo<T>> infos = LoadedResources[i];

                for (int j = 0; j < infos.Count; j++)
                {
                    ResourceInfo<T> info = infos[j];
                    // With isAll true, both path and name must match, for example to pick one
                    // sprite by name out of a multi-asset bundle. With isAll false, the first real
                    // entry for the path is taken, whatever its name.
                    if (isAll)
                    {
                        if (info.Path.Equals(path) && info.Name.Equals(name) && !info.Name.Equals(LoadingDetectMark))
                        {
                            return info.Resource;
                        }
                    }
                    else
                    {
                        if (info.Path.Equals(path) && !info.Name.Equals(LoadingDetectMark))
                        {
                            return info.Resource;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// リソースを消去
        /// </summary>
        public virtual void ClearAll()
        {
            if (DicResources != null) DicResources.Clear();
            // Empties each inner list before dropping them, so code still holding one of these
            // lists, such as a load in progress, sees it emptied as well.
            LoadedResources.ForEach((infos) => infos.Clear());
            LoadedResources.Clear();
        }

        /// <summary>
        /// リソースを消去
        /// </summary>
        public virtual void ClearResource(string path)
        {
            AddResourceExtention(ref path);
            if (DicResources != null && DicResources.ContainsKey(path))
            {
                // Only the synchronous cache is cleared, and its entry is emptied rather than
                // removed, so the next GetResourceSync for this path reloads the folder;
                // LoadedResources keeps its entries.
                DicResources[path].Clear();
            }
        }

        #endregion

        #region Protected

        /// <summary>
        /// Polls once per frame with no timeout until the name is loaded, or the path's load has
        /// finished without it (then the caller gets null, as the first caller does); if the first
        /// load fails and never adds a resource, this never ends.
        /// </summary>
        protected virtual IEnumerator WaitLoaded(string path, string name, bool isAll)
        {
            while (true)
            {
                // The second check, on path alone, is what ends the wait when the load finished
                // without the requested name.
                if (IsContainLoaded(path, name, isAll) || IsContainLoaded(path, name, false))
                    break;
                yield return null;
            }
        }

        protected virtual IObservable<T> WaitLoadSprite(string path, string name, bool isAll)
        {
            return Observable.FromCoroutine(() => WaitLoaded(path, name, isAll))
                .Select(_ => GetLoadedResource(path, name, isAll));
        }

        /// <summary>
        /// 名前付き全リソースをロードする
        /// </summary>
        protected virtual IObservable<T> LoadAllResourceRequest(string path, string name, bool isAll)
        {
            return isAll
                ? _LoadAllResourceRequest(path, name, isAll)
                : _LoadResourceRequest(path, name, isAll);
        }

        /// <summary>
        /// 名前付きリソースロード
        /// </summary>
        protected virtual IObservable<T> _LoadResourceRequest(string path, string name, bool isAll)
        {
            List<ResourceInfo<T>> infos = new List<ResourceInfo<T>>();
            // The list joins LoadedResources holding only a marker entry before the load starts,
            // so IsContainLoading reports this path as loading and later callers wait instead of
            // loading it again.
            ResourceInfo<T> detectInfo = new ResourceInfo<T>(path, LoadingDetectMark, null, isAll);
            infos.Add(detectInfo);
            LoadedResources.Add(infos);

            return LoadResource(path)
                .Select(resource =>
                {
                    // The entry is stored under the caller's name, which is string.Empty when
                    // reached from LoadResourceAsObservable; lookups with isAll false ignore the
                    // name anyway.
                    ResourceInfo<T> info = new ResourceInfo<T>(path, name, resource, isAll);
                    infos.Add(info);

                    //リソースをメモリ上に残しておくため、
                    //使用済のアセットバンドルをアンロードする
                    var assetBundleName = GetAssetBundleName(path);
                    SingletonMonoBehaviour<AssetLoader>.Instance.UnloadAssetBundle(assetBundleName);

                    LogInfo();
                    // The result is read back through GetLoadedResource, so when one path has
                    // several loads, the oldest matching entry is returned.
                    return GetLoadedResource(path, name, isAll);
                });
        }

        /// <summary>
        /// 名前付き全リソースロード
        /// </summary>
        protected virtual IObservable<T> _LoadAllResourceRequest(string path, string name, bool isAll)
        {
            List<ResourceInfo<T>> infos = new List<ResourceInfo<T>>();
            ResourceInfo<T> detectInfo = new ResourceInfo<T>(path, LoadingDetectMark, null, isAll);
            infos.Add(detectInfo);
            LoadedResources.Add(infos);

            return LoadAllResource(path)
                .Select((resources) =>
                {
                    for (int i = 0, length = resources.Length; i < length; i++)
                    {
                        //インスタンスが生成できない場合がある。
                        //画像データが壊れてるとかの可能性があります。
                        if (resources[i] == null) continue;

                        T resource = resources[i];
                        // Each asset is stored under its own object name, so the caller's name
                        // finds something only if it equals one of these; otherwise the result
                        // below is null.
                        ResourceInfo<T> info = new ResourceInfo<T>(path, resource.name, resource, isAll);
                        infos.Add(info);
                    }

                    //リソースをメモリ上に残しておくため、
                    //使用済のアセットバンドルをアンロードする
                    var assetBundleName = GetAssetBundleName(path);
                    SingletonMonoBehaviour<AssetLoader>.Instance.UnloadAssetBundle(assetBundleName);

                    LogInfo();
                    return GetLoadedResource(path, name, isAll);
                });
        }

        /// <summary>
        /// リソースをロードする
        /// </summary>
        protected virtual IObservable<T> LoadResource(string path)
        {
            AddResourceExtention(ref path);

            var assetBundleName = GetAssetBundleName(path);
            // GetAssetBundleName lower-cases the path and wraps it, so "UI/Icon.png" becomes
            // "resources/ui/icon.png.asset"; GetAssetName then derives the asset name from that
            // bundle name.
            return SingletonMonoBehaviour<AssetLoader>.Instance
                .GetAsset<T>(assetBundleName, GetAssetName(assetBundleName));
        }

        /// <summary>
        /// リソースをロードする
        /// </summary>
        public virtual IObservable<T[]> LoadAllResource(string path)
        {
            AddResourceExtention(ref path);

            var assetBundleName = GetAssetBundleName(path);
            return SingletonMonoBehaviour<AssetLoader>.Instance
                .GetAllAsset<T>(assetBundleName, GetAssetName(assetBundleName));
        }

        /// <summary>
        /// ロード済みのリソースがあるかどうか判別
        /// </summary>
        protected virtual bool IsContainLoaded(string path, string name, bool isAll)
        {
            var loadedResouce = GetLoadedResource(path, name, isAll);
            return (loadedResouce != null);
        }

        /// <summary>
        /// ロード中のリソースがあるかどうか判別
        /// </summary>
        protected virtual bool IsContainLoading(string path)
        {
            // A path counts as loading while some list for it holds only marker entries; once a
            // real entry is added, or after ClearAll, it no longer does.
            var isLoading = LoadedResources.Where((infos) =>
                infos.Where((info) => info.Path.Equals(path)).Any() &&
                infos.All((info) => info.Name.Equals(LoadingDetectMark))).Any();
            return isLoading;
        }

        protected string GetAssetBundleName(string path)
        {
            return "resources/" + path.ToLower() + ".asset";
        }

        protected string GetAssetName(string assetBundleName)
        {
            return AssetNameUtil.GetAssetName(assetBundleName);
        }

        /// <summary>
        /// リソースの情報を取得
        /// 同期で読み込みする。
        /// </summary>
        protected virtual T _GetResourceSync(string path, string name)
        {
            //画像設定をしていないとき、Dictionaryをリセットさせないと、待ていても新たな画像はロードされる
            if (DicResources[path] == null ||
                DicResources[path].Count == 0)
            {
                //指定フォルダ以下のテクスチャを登録する
                DicResources[path] = LoadAtlasSync(path);
            }

            //該当する画像がない場合
            if (!DicResources[path].ContainsKey(name))
            {
                // A missing name returns null with a warning rather than throwing; the folder is
                // reloaded only when the cached dictionary for the path is empty.
                Debug.LogWarning("その名前のリソースはありません：" + path + "/" + name);
                return null;
            }

            return DicResources[path][name];
        }

        /// <summary>
        /// 指定フォルダ以下のテクスチャを登録する
        /// </summary>
        protected virtual Dictionary<string, T> LoadAtlasSync(string texPath)
        {
            Dictionary<string, T> dicResource = new Dictionary<string, T>();
            // Resources.LoadAll returns every asset of type T under texPath. Two assets with the
            // same name make Dictionary.Add throw. An empty folder gives an empty dictionary,
            // which _GetResourceSync reloads on every call.
            T[] textures = Resources.LoadAll<T>(texPath);

            for (int i = 0, length = textures.Length; i < length; i++)
            {
                T texture = textures[i];
                dicResource.Add(texture.name, texture);
            }
            return dicResource;
        }

        protected virtual void LogInfo()
        {
            // Logs every entry of every list, markers included, each time a load completes.
            var text = "========\n";
            for (int i = 0; i < LoadedResources.Count; i++)
            {
                List<ResourceInfo<T>> infos = LoadedResources[i];
                for (int j = 0; j < infos.Count; j++)
                {
                    ResourceInfo<T> info = infos[j];
                    text += ">> " + info.ToString() + "\n";
                }
            }
            Debug.Log(text);
        }

        #endregion
    }
}
