/*
 * Caches prefabs loaded from asset bundles and keys them by path, so each path is downloaded once
 * and later callers share the result. When a load starts, a PrefabLoadInfo with a null Element is
 * added to m_Loaded. A request for a path that has an entry but no object yet waits frame by frame
 * until the object arrives or the entry is removed. A download error removes an entry whose
 * Element is still null, which lets waiters stop. GetPrefabAsync loads from Resources instead and
 * skips the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using General;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;


public class PrefabLoadManager
{

    /// <summary>
    /// Created lazily on first access to Instance.
    /// </summary>
    private static PrefabLoadManager m_Instance = null;
    public static PrefabLoadManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new PrefabLoadManager();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Only one subscription is held here, so each full-path request disposes the error listener of
    /// the previous one.
    /// </summary>
    private IDisposable failDownloadTask;
    private PrefabLoadManager() { }

    /// <summary>
    /// Holds entries that are still loading (Element is null) and entries that have finished
    /// loading.
    /// </summary>
    private List<PrefabLoadInfo> m_Loaded = new List<PrefabLoadInfo>();

    /// <summary>
    /// Runs the cached or new load as a coroutine and passes the object to callBack; if the load
    /// failed while this call was waiting, callBack gets null.
    /// </summary>
    public Coroutine SetPrafab(string path, Action<GameObject> callBack)
    {
        return GetPrefabAsObservable(path).StartAsCoroutine((result) => callBack.Invoke(result));
    }

    public IObservable<GameObject> GetPrefabAsObservable(string path)
    {
        //----------------------
        //ロード済みのオブジェクトが含まれていた：持っているものを返す
        if (IsContainLoaded(path))
        {
            // Wraps the cached object so callers get the same observable shape in every case.
            return Observable.Return(GetLoadedElement(path));
        }
        //----------------------
        //ロード中のオブジェクトが含まれていた：待機してから取り出す
        if (IsContainLoading(path))
        {
            // Reached only when an entry exists but its Element is still null, that is, while
            // another request is loading this path.
            return WaitLoadSprite(path);
        }
        //読み込まれていないスプライト:読み込みを開始する
        return LoadElementRequest(path);
    }
    /// <summary>
    /// path）ファイルパスをxxx://xx/xxx/xxx.png/xxxの場合とassets/xxx/xxx.png/xxxの場合の二種類
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public GameObject GetLoadedElement(string path)
    {
        // Compares paths exactly and case-sensitively, so "Hero" and "hero" are cached separately.
        for (var i = 0; i < m_Loaded.Count; i++)
        {
            var element = m_Loaded[i];
            if (element.Path.Equals(path))
            {
                return element.Element;
            }
        }
        return null;
    }

    /// <summary>
    /// Example: "UI/Hero" becomes "resources/ui/hero.prefab.asset", but the entry keeps "UI/Hero"
    /// so later lookups match the caller's string.
    /// </summary>
    private IObservable<GameObject> LoadElementRequest(string path)
    {
        var lowerPath = path.ToLower();
        var prefabPath = "resources/" + lowerPath + ".prefab.asset";
        var pName = AssetNameUtil.GetAssetNameWithExtension(lowerPath);
        var info = new PrefabLoadInfo(null, path, prefabPath);
        // Added before the download starts, so concurrent requests for the same path wait instead
        // of starting a second load.
        m_Loaded.Add(info);

        var failTask = SingletonMonoBehaviour<AssetLoader>.Instance.OnDownloadError.Take(1).Subscribe(_ => 
        {
            // A null Element means this load never completed, so the entry is dropped and
            // WaitLoaded stops.
            if (info.Element == null)
            {
                m_Loaded.Remove(info);
            }
        });
        return SingletonMonoBehaviour<AssetLoader>.Instance.GetAsset<GameObject>(prefabPath, pName).Do(obj =>
        {
            // Stops this request's error listener, so a later download error cannot remove the
            // finished entry.
            failTask.Dispose();
            var element = info;
            element.Element = obj;
            // The prefab is already held in the cache, so the bundle is unloaded right after the
            // prefab is taken from it.
            SingletonMonoBehaviour<AssetLoader>.Instance.UnloadAssetBundle(prefabPath);
            Observable.Return(obj);
        });
    }

    // ロード情報を探してくる
    private PrefabLoadInfo GetLoadInfo(string path)
    {
        var element = m_Loaded.Where(x => x.Path.Equals(path)).FirstOrDefault();
        return element;
    }

    private IObservable<GameObject> WaitLoadSprite(string path)
    {
        // After the wait ends, the value is read again from the cache, so it is null if the entry
        // was removed on error.
        return Observable.FromCoroutine(() => WaitLoaded(path), false).Select(_ => GetLoadedElement(path));
    }

    private IEnumerator WaitLoaded(string path)
    {
        while (true)
        {
            if (IsContainLoaded(path))
            {
                break;
            }
            // Ends the wait if the entry was removed after a download error; without this check
            // the loop would never end.
            if (GetLoadInfo(path) == null)
            {
                break;
            }
            // Checks once per frame.
            yield return null;
        }
    }

    private bool IsContainLoaded(string path)
    {
        var sprite = GetLoadedElement(path);
        return sprite != null;
    }

    private bool IsContainLoading(string path)
    {
        return m_Loaded.Where(info => info.Path.Equals(path)).Any();
    }

    public IObservable<GameObject> GetPrefabAsObservableWithFullPath(string path)
    {
        path = path.ToLower();
        string prefabPath = path + ".prefab.asset";
        var pName = AssetNameUtil.GetAssetNameWithExtension(path);
        // Here the entry is stored under the lowercased path and no "resources/" prefix is added.
        m_Loaded.Add(new PrefabLoadInfo(null, path, prefabPath));

        if (failDownloadTask != null)
        {
            failDownloadTask.Dispose();
        }
        failDownloadTask = SingletonMonoBehaviour<AssetLoader>.Instance.OnDownloadError.Take(1).Subscribe(_ =>
        {
            // Removes the first entry in the list that has no object yet, which may not be the one
            // this call added.
            var element = m_Loaded.Find(loaded => loaded.Element == null);
            if (element != null)
            {
                m_Loaded.Remove(element);
            }
        });

        return SingletonMonoBehaviour<AssetLoader>.Instance.GetAsset<GameObject>(prefabPath, pName).Do(obj =>
        {
            var element = GetLoadInfo(path);
            element.Element = obj;
            SingletonMonoBehaviour<AssetLoader>.Instance.UnloadAssetBundle(prefabPath);
            Observable.Return(obj);
        });
    }

    public Coroutine GetPrefabAsync(string path, Action<GameObject> callBack)
    {
        var request = Resources.LoadAsync<GameObject>(path);
        // The result is cast with "as", so the callback gets null if the asset is missing or is
        // not a GameObject.
        return request.AsAsyncOperationObservable().StartAsCoroutine((result) => callBack.Invoke(result.asset as GameObject));
    }
}
