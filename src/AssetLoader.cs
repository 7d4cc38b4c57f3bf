/*
 * Loads asset bundles and sound archive files, tracks their progress and loads scenes built from
 * bundles. Initialize chains four steps in order: read the manifest, fetch the minimum bundle
 * list, fetch the sound archive list and fetch the version history. Later steps depend on earlier
 * ones: the other-bundle list is built from the manifest names, and the progress total is first
 * set from the minimum list and then enlarged by the archive count. Bulk loads and update
 * downloads add to one shared progress counter, LoadedAssetCount, which LoadAssetBundles creates.
 * Every download or parse failure is reported through AssetBundleManager.OnError, which callers
 * see as OnDownloadError.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class AssetLoader : SingletonMonoBehaviour<AssetLoader>
{
    /// <summary>
    /// Shared progress counter. It is replaced with a new instance each time LoadAssetBundles
    /// starts, so subscribers must subscribe again after that.
    /// </summary>
    public ReactiveProperty<int> LoadedAssetCount { get; private set; }
    /// <summary>
    /// Total that progress is measured against. Each sound archive adds TMP_CRI_PROGRES units, so
    /// the total is not a plain file count.
    /// </summary>
    public int MaxLoadAssetCount { get; private set; }

    /// <summary>
    /// Set when at least one archive in the sound archive list is not on disk.
    /// </summary>
    public bool HasLostFile { get; private set; }

    private List<string> allAssetBundleNameList = new List<string>();

    private List<string> minAssetBundleNameList = new List<string>();

    private List<string> otherAssetBundleNameList = new List<string>();

    private List<string> upDateAssetBundleList = new List<string>();

    private List<string> cpkList = new List<string>();

    private List<string> versionHistory = new List<string>();

    private CriFsInstallRequest m_InstallRequest;

    /// <summary>
    /// Progress units given to one sound archive, so one archive weighs as much as 500 bundles.
    /// </summary>
    private readonly int TMP_CRI_PROGRES = 500;

    public string CurrentVersion
    {
        get
        {
            // The last history entry is taken as the current version; it is null before
            // GetAssetBundleVersion has stored any entries.
            return (versionHistory.Count == 0 ? null : versionHistory.Last());
        }
    }

    private bool OccureCpkDownloadError
    {
        get;
        set;
    }
    private Subject<Unit> onCompleteDownloadAll = new Subject<Unit>();

    public IObservable<Unit> OnCompleteDownloadAll
    {
        get
        {
            return onCompleteDownloadAll.AsObservable();
        }
    }

    public IObservable<Unit> OnDownloadError
    {
        get
        {
            return AssetBundleManager.OnError.AsObservable();
        }
    }

    /// <summary>
    /// Stops and disposes any sound install still running, so the request does not outlive this
    /// object.
    /// </summary>
    protected override void Final()
    {
        if (m_InstallRequest != null)
        {
            m_InstallRequest.Stop();
            m_InstallRequest.Dispose();
            m_InstallRequest = null;
        }
    }

    /// <summary>
    /// Run this before any load method, because the name lists and MaxLoadAssetCount are filled
    /// only by these steps.
    /// </summary>
    public IObservable<Unit> Initialize()
    {
        DontDestroyOnLoad(gameObject);

        HasLostFile = false;

        versionHistory.Clear();

        var loadManifest = LoadManifest();
        var getAssetBundleMinList = GetAssetBundleMinList();
        var downloadCpkList = DownloadCpkList();
        var getAssetBundleVersion = GetAssetBundleVersion();

        // Concat subscribes to each step only after the one before it completes. First() is needed
        // because the manifest poll never completes by itself. A step that fails still completes
        // after reporting the error, so the chain keeps going.
        return Observable.Concat(loadManifest.First(), getAssetBundleMinList, downloadCpkList, getAssetBundleVersion);
    }

    /// <summary>
    /// Polls the manifest operation every frame until IsDone is true. If the manager returns no
    /// operation, it emits at once and the bundle name list stays as it was.
    /// </summary>
    private IObservable<Unit> LoadManifest()
    {
        AssetBundleLoadManifestOperation operation
            = AssetBundleManager.Initialize(AssetLoaderDefine.ManifestName);
        if (operation != null)
        {
            return operation
                .ObserveEveryValueChanged(op => op.IsDone())
                .Where(isDone => isDone)
                .SelectMany(_ =>
                {
                    var manifest = operation.GetAsset<AssetBundleManifest>();
                    if (manifest != null)
                    {
                        allAssetBundleNameList = manifest.GetAllAssetBundles().ToList();
                    }
                    else
                    {
                        AssetBundleManager.OnError.OnNext(Unit.Default);
                    }
                    return Observable.ReturnUnit();
                });
        }
        else
        {
            return Observable.ReturnUnit();
        }
    }

    private IObservable<Unit> GetAssetBundleMinList()
    {
        return WWWManager.JsonLoad<AssetBundleMinList>(AssetLoaderDefine.MinAssetBundleListFileUrl)
            .SelectMany(list =>
            {
                if (list != null)
                {
                    minAssetBundleNameList = new List<string>(list.BundleList);
                    MaxLoadAssetCount = minAssetBundleNameList.Count;

                    // Everything in the manifest that is not in the minimum list. This is correct
                    // only when LoadManifest has already filled allAssetBundleNameList.
                    otherAssetBundleNameList = allAssetBundleNameList.Where(bundleName => !list.BundleList.Contains(bundleName)).ToList();
                }
                else
                {
                    AssetBundleManager.OnError.OnNext(Unit.Default);
                }
                return Observable.ReturnUnit();
            })
            .CatchIgnore((WWWErrorException ex) =>
            {
                AssetBundleManager.OnError.OnNext(Unit.Default);
            });
    }

    /// <summary>
    /// Pairs a pending load with its bundle name so the bundle can be unloaded when the load
    /// finishes.
    /// </summary>
    private class Operation
    {
        public Operation(AssetBundleLoadAssetOperation operation, string bundleName)
        {
            this.operation = operation;
            this.bundleName = bundleName;
        }

        public AssetBundleLoadAssetOperation operation;
        public string bundleName;
    }

    /// <summary>
    /// Removes finished operations from the list, counts each one and unloads its bundle. The loop
    /// runs backwards so that RemoveAt does not shift and skip entries it has not checked yet. An
    /// operation counts as finished once MoveNext returns false.
    /// </summary>
    private void UpdateOperationList(List<Operation> operationList)
    {
        for (int iOperation = operationList.Count - 1; iOperation >= 0; --iOperation)
        {
            if (!operationList[iOperation].operation.MoveNext())
            {
                ++LoadedAssetCount.Value;

                UnloadAssetBundle(operationList[iOperation].bundleName);

                operationList.RemoveAt(iOperation);
            }
        }
    }

    /// <summary>
    /// Loads the named bundles with at most 16 loads in flight at once. It checks every 0.125 s and
    /// starts a new load as soon as a slot frees up. When the list is empty it waits one second and
    /// signals completion. When the list is not empty it only counts, and completion is left to
    /// CheckCompleteDownload.
    /// </summary>
    public IEnumerator LoadAssetBundles(List<string> downLoadAssetBundleNameList)
    {
        LoadedAssetCount = new ReactiveProperty<int>();
        LoadedAssetCount.Value = 0;

        if (downLoadAssetBundleNameList.Count <= 0)
        {
            yield return new WaitForSeconds(1f);

            onCompleteDownloadAll.OnNext(Unit.Default);
            yield break;
        }

        var operationList = new List<Operation>(16);

        foreach (var assetBundleName in downLoadAssetBundleNameList)
        {
            var loadAssetOperation =
                AssetBundleManager.LoadAssetAsync(
                    assetBundleName,
                    AssetNameUtil.GetAssetNameWithExtension(assetBundleName),
                    typeof(UnityEngine.Object),
                    true);

            var operation = new Operation(loadAssetOperation, assetBundleName);

            operationList.Add(operation);

            // With 16 in flight, the method waits here until at least one load finishes before it
            // starts the next bundle.
            while (operationList.Count == 16)
            {
                UpdateOperationList(operationList);
                // 逐次処理実行されたらメモリがパンクするのでなんとかしてストップさせる
                if (operationList.Count < 16)
                {
                    break;
                }
                yield return new WaitForSeconds(0.125f);
            }
        }

        // Drains the loads still in flight after the last bundle has been started.
        while (operationList.Count != 0)
        {
            UpdateOperationList(operationList);
            yield return new WaitForSeconds(0.125f);
        }
    }

    /// <summary>
    /// Fires the completion event only when count is exactly MaxLoadAssetCount. A count that goes
    /// past the total never fires it.
    /// </summary>
    public void CheckCompleteDownload(int count, bool isFirstDownload = false)
    {
        if (count == MaxLoadAssetCount)
        {
            onCompleteDownloadAll.OnNext(Unit.Default);
        }
    }

    /// <summary>
    /// Loads one bundle and, once the load is done, counts it and unloads it. It uses the same
    /// steps as UpdateOperationList, but for a single bundle.
    /// </summary>
    private IEnumerator LoadAssetAndCounts(string assetBundleName)
    {
        yield return AssetBundleManager.LoadAssetAsync(assetBundleName, AssetNameUtil.GetAssetNameWithExtension(assetBundleName),
            typeof(UnityEngine.Object), true)
            .ToObservable()
            .StartAsCoroutine(_ =>
            {
                ++LoadedAssetCount.Value;

                UnloadAssetBundle(assetBundleName);
            });
    }

    public IObservable<Unit> LoadAllAssetBundles()
    {
        MaxLoadAssetCount = allAssetBundleNameList.Count;
        return Observable.FromCoroutine(() => LoadAssetBundles(allAssetBundleNameList));
    }

    public IObservable<Unit> LoadMinAssetBundles()
    {
        return Observable.FromCoroutine(() => LoadAssetBundles(minAssetBundleNameList));
    }

    public IObservable<Unit> LoadOtherAssetBundles()
    {
        MaxLoadAssetCount = otherAssetBundleNameList.Count;
        // Take(1) ends the stream after the coroutine's single emission.
        return Observable.FromCoroutine(() => LoadAssetBundles(otherAssetBundleNameList)).Take(1);
    }

    public IObservable<Unit> UpdateAssetBundle(string assetBundleName)
    {
        return Observable.FromCoroutine(
          () => AssetBundleManager.LoadAssetAsync(assetBundleName, AssetNameUtil.GetAssetNameWithExtension(assetBundleName), typeof(UnityEngine.Object), false)
          ).Take(1);
    }

    /// <summary>
    /// Removes the cached bundle first and reloads it only after the removal emits. Take(1) stops a
    /// removal stream that emits more than once from starting more than one reload.
    /// </summary>
    public IObservable<Unit> ReLoadAssetBundle(string assetBundleName)
    {
        return RemoveAssetBundle(assetBundleName)
            .SelectMany(_ =>
            {
                return Observable.FromCoroutine(() =>
                    AssetBundleManager.LoadAssetAsync(assetBundleName, AssetNameUtil.GetAssetNameWithExtension(assetBundleName), typeof(UnityEngine.Object), false)
                );
            })
            .Take(1);
    }


    /// <summary>
    /// The load starts when GetAsset is called, not when the result is subscribed to. The asset is
    /// read from the operation after the coroutine ends.
    /// </summary>
    public IObservable<T> GetAsset<T>(string assetBundleName, string assetName) where T : UnityEngine.Object
    {
        var operation = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T), false);

        return Observable.FromCoroutine(() => operation)
            .SelectMany(_ => Observable.Return(operation.GetAsset<T>()));
    }

    public IObservable<T> GetSubAsset<T>(string parentAssetBundleName, string parentAssetName, string assetName) where T : UnityEngine.Object
    {
        var operation = AssetBundleManager.LoadAssetAsync(parentAssetBundleName, parentAssetName, typeof(T), false);

        return Observable.FromCoroutine(() => operation)
            .SelectMany(_ =>
            {
                // Keeps only objects whose name matches and whose runtime type is exactly T, so
                // subclasses of T are skipped. First() throws InvalidOperationException when
                // nothing matches.
                var asset = operation.GetAssets<UnityEngine.Object>().Where(obj => obj.name == assetName && obj.GetType() == typeof(T)).Select(result => result as T).First();

                return Observable.Return(asset);
            });
    }

    public IObservable<UnityEngine.Object[]> GetAllAsset(string assetBundleName, string assetName)
    {
        var operation = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(UnityEngine.Object), false);

        return Observable.FromCoroutine(() => operation)
            .SelectMany(_ => Observable.Return(operation.GetAssets<UnityEngine.Object>()));
    }

    public IObservable<T[]> GetAllAsset<T>(string assetBundleName, string assetName) where T : UnityEngine.Object
    {
        var operation = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T), false);

        return Observable.FromCoroutine(() => operation)
            .SelectMany(_ =>
            {
                // Uses an exact type comparison, so objects of a type derived from T are left out.
                var objArray = operation.GetAssets<UnityEngine.Object>().Where(obj => obj.GetType() == typeof(T)).Cast<T>().ToArray();
                return Observable.Return(objArray);
            });
    }

    /// <summary>
    /// Emits once, when the scene has loaded to 0.9 progress and activation has been allowed,
    /// possibly after a delay. The loading window is opened here and closed in both paths below.
    /// </summary>
    public IObservable<Unit> LoadScene(string sceneName, bool isAdditive = false)
    {
        SceneLoadManager.Instance.isLoading = true;
        // A scene counts as downloaded once any of these holds: the complete-download flag is
        // saved, the scene loader already knows the scene, or the scene is excluded by name.
        bool isDownLoaded = PlayerPrefs.HasKey(Option.OptionAssetBundleDownloadDefine.CompleteDownloadFlagKey) || SceneLoadManager.Instance.Contains(sceneName) || AssetLoaderDefine.IsSceneLoadExclusion(sceneName.ToLower());

        SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Open(General.LoadingWindowManager.OpenType.LOADING);

        var assetBundleName = AssetLoaderDefine.GetSeceneAssetBundleName(sceneName.ToLower());
        var op = AssetBundleManager.LoadLevelAsync(assetBundleName, sceneName, isAdditive) as AssetBundleLoadLevelOperation;
        //拡張性を考えて　AssetBundle 対応以外の Scene 読み込みオペレーションを渡される可能性を考える。　>> ない
        if (op == null)
        {
            SceneLoadManager.Instance.isLoading = false;
            SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();
            // With no level operation, it resets the loading flag and emits on the next Update so
            // callers still get one value.
            return this.UpdateAsObservable().Take(1);
        }

        return this.UpdateAsObservable().SkipWhile(_ =>
        {
            float progress = op.Progress;
            // Polls once per frame, holding back until Progress reaches 0.9.
            return progress < 0.9f;
        }).Select(__ =>
        {
            if (!isDownLoaded)
            {
                SceneLoadManager.Instance.SaveLoad(sceneName);

                // On a scene's first load, it records the scene and then waits one second before
                // letting it activate. The timer is tied to this object's lifetime.
                Observable.Timer(TimeSpan.FromSeconds(1)).Take(1).Subscribe(____ =>
                {
                    op.AllowSceneActivation = true;
                }).AddTo(this);
            }
            else
            {
                op.AllowSceneActivation = true;
            }

            SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();
            // For "topmenu" the loading flag stays set, so something else must clear it.
            if (sceneName.ToLower() != "topmenu")
            {
                SceneLoadManager.Instance.isLoading = false;
            }
            General.CurrentSceneManager.Instance.CurrentScene.Value = sceneName.ToLower();
            return __;
        }).Take(1);
    }

    public void UnloadAssetBundle(string assetBundleName)
    {
        AssetBundleManager.UnloadAssetBundle(assetBundleName);
    }

    /// <summary>
    /// Unloads only the bundles named in the manifest list, so it does nothing before LoadManifest
    /// has run.
    /// </summary>
    public void UnloadAllAssetBundle()
    {
        foreach (var assetBundleName in allAssetBundleNameList)
        {
            AssetBundleManager.UnloadAssetBundle(assetBundleName);
        }
    }

    public IObservable<Unit> RemoveAssetBundle(string assetBundleName)
    {
        return AssetBundleManager.RemoveAssetBundle(assetBundleName);
    }

    public IEnumerator RemoveAllAssetBundles()
    {
        // Deletes each subfolder under the shared bundle cache path. It yields after every 30
        // deletions so the work is spread over frames, then clears Unity's cache and the sound
        // files.
        var cachedPath = Path.Combine(Application.persistentDataPath, "UnityCache/Shared");
        if (Directory.Exists(cachedPath))
        {
            int i = 0;
            foreach (var directory in Directory.GetDirectories(cachedPath))
            {
                Directory.Delete(directory, true);
                if (++i % 30 == 0)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        Caching.CleanCache();

        RemoveSoundBank();
    }

    /// <summary>
    /// Clears the read-only attribute first so that File.Delete can remove the file.
    /// </summary>
    private void RemoveSoundBank()
    {
        var files = System.IO.Directory.GetFiles(LoadUtils.SoundPath);
        foreach (var file in files)
        {
            System.IO.File.SetAttributes(file, FileAttributes.Normal);
            System.IO.File.Delete(file);
        }
    }

    public IObservable<Unit> GetAssetBundleVersion()
    {
        return WWWManager.JsonLoad<AssetBundleVersion>(AssetLoaderDefine.VersionHistoryTextUrl)
            .Select(versions =>
            {
                if (versions != null)
                {
                    versionHistory = versions.history.ToList();
                }
                else
                {
                    AssetBundleManager.OnError.OnNext(Unit.Default);
                }
                return Unit.Default;
            })
            .CatchIgnore((WWWErrorException ex) =>
            {
                AssetBundleManager.OnError.OnNext(Unit.Default);
            });
    }

    private IObservable<AssetBundleUpdateList> GetAssetBundleUpdateList(string version)
    {
        return WWWManager.JsonLoad<AssetBundleUpdateList>(AssetLoaderDefine.GetUpdateListFileUrl(version))
                         .CatchIgnore((WWWErrorException ex) =>
                         {
                             AssetBundleManager.OnError.OnNext(Unit.Default);
                         });
    }

    /// <summary>
    /// Gathers the bundles named in every version's update list, without duplicates, going from the
    /// newest history entry to the oldest. Each list is fetched only after the one before it has
    /// finished.
    /// </summary>
    public IEnumerator DownLoadUpdateAssetList()
    {
        for (int i = versionHistory.Count - 1; i >= 0; --i)
        {
            yield return GetAssetBundleUpdateList(versionHistory[i])
                .Do(list => list.BundleList.ForEach(bundleName => {
                    if (!upDateAssetBundleList.Contains(bundleName))
                    {
                        upDateAssetBundleList.Add(bundleName);
                    }
                }))
                .ToYieldInstruction();
        }

        // Sound archives are handled through cpkList, not as bundles. The next filter keeps only
        // names listed in AssetLoaderDefine.UpdateList.
        upDateAssetBundleList = upDateAssetBundleList.Where(x => !x.Contains(".cpk")).ToList();

        upDateAssetBundleList = upDateAssetBundleList.Where(x => AssetLoaderDefine.UpdateList.Contains(x)).ToList();

        // CPK 更新対象の取得
        cpkList = cpkList.Where(x => !IsExistCpk(x)).ToList();
    }

    /// <summary>
    /// Run DownLoadUpdateAssetList first, because it builds both lists used here. Bundles are
    /// updated one at a time and each adds one to LoadedAssetCount. Sound archives are then
    /// downloaded through DownloadSoundData.
    /// </summary>
    public IEnumerator AssetBudleUpdate()
    {
        if (upDateAssetBundleList.Count > 0)
        {
            for (int i = 0; i < upDateAssetBundleList.Count; ++i)
            {
                yield return UpdateAssetBundle(upDateAssetBundleList[i]).StartAsCoroutine(_ =>
                {
                    ++LoadedAssetCount.Value;
                });
            }
        }

        // Download CPK
        if (cpkList.Count > 0)
        {
            for (int i = 0; i < cpkList.Count; ++i)
            {
                // Removes any old copy before downloading, clearing its read-only attribute first.
                var path = GetFullPathCpk(cpkList[i]);
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }
            }

            yield return DownloadSoundData(cpkList);
        }
    }

    /// <summary>
    /// Sound archives are stored under LoadUtils.SoundPath by name.
    /// </summary>
    private string GetFullPathCpk(string name)
    {
        return System.IO.Path.Combine(LoadUtils.SoundPath, name);
    }

    private bool IsExistCpk(string name)
    {
        return System.IO.File.Exists(GetFullPathCpk(name));
    }

    /// <summary>
    /// CPK の一覧を取得し、欠けているファイルがあるか確認する
    /// </summary>
    public IObservable<Unit> DownloadCpkList()
    {
        return WWWManager.JsonLoad<CpkList>(AssetLoaderDefine.CpkListFileUrl)
            .Select(list =>
            {
                if (list != null)
                {
                    this.cpkList = new List<string>(list.BundleList);

                    int cnt = cpkList.Count;
                    // For example, a minimum list of 40 bundles and 3 archives gives 40 + 3 × 500
                    // = 1540 progress units.
                    MaxLoadAssetCount += cnt * TMP_CRI_PROGRES;
                    foreach (var cpkName in cpkList)
                    {
                        if (!IsExistCpk(cpkName))
                        {
                            HasLostFile = true;
                        }
                    }
                }
                else
                {
                    AssetBundleManager.OnError.OnNext(Unit.Default);
                }
                return Unit.Default;
            })
            .CatchIgnore((WWWErrorException ex) =>
            {
                AssetBundleManager.OnError.OnNext(Unit.Default);
            });
    }

    public IEnumerator FirstSoundDataDownload()
    {
        yield return this.StartCoroutine(DownloadSoundData(cpkList));
    }

    /// <summary>
    /// Installs the archives one after another. LoadedAssetCount moves through a 500-unit share for
    /// each archive. The first failed install logs a network error, sets OccureCpkDownloadError and
    /// skips the archives that remain.
    /// </summary>
    public IEnumerator DownloadSoundData(List<string> soundList)
    {
        OccureCpkDownloadError = false;
        for (int i = 0; i < soundList.Count; i++)
        {
            var url = AssetLoaderDefine.GetCpkFilePath(soundList[i]);
            var path = GetFullPathCpk(soundList[i]);
            m_InstallRequest = CriFsUtility.WebInstall(url, path, (CriFsRequest done) => {
            });
            // Progress is taken relative to the count before this archive. For example, with
            // loaded 40 and install progress 0.5, the counter shows 40 + 250 = 290.
            var loaded = LoadedAssetCount.Value;
            while (!m_InstallRequest.isDone)
            {
                LoadedAssetCount.Value = loaded + (int)(m_InstallRequest.progress * TMP_CRI_PROGRES);
                yield return new WaitForEndOfFrame();
            }

            // The error is read before Dispose, because the request cannot be used after it is
            // released.
            var error = m_InstallRequest.error;
            m_InstallRequest.Dispose();
            m_InstallRequest = null;
            if (!string.IsNullOrEmpty(error))
            {
                SingletonMonoBehaviour<General.ErrorLogging>.Instance.OnNetworkErrorFromErrorList("AssetbundleDownloadError");
                OccureCpkDownloadError = true;
                yield break;
            }
            // Bufferがずれて微妙にloopするので戻す
            LoadedAssetCount.Value = loaded + TMP_CRI_PROGRES;
        }
    }
}

/// <summary>
/// JSON shape of one version's update list. Deserialization fills the private field, and the getter
/// wraps it in a read-only view.
/// </summary>
[Serializable]
public class AssetBundleUpdateList {
    [SerializeField]
    private List<string> bundleList;
    public System.Collections.ObjectModel.ReadOnlyCollection<string> BundleList {
        get {
            return bundleList.AsReadOnly();
        }
    }
}

[Serializable]
public class AssetBundleMinList
{
    [SerializeField]
    private List<string> bundleList;
    /// <summary>
    /// Copies the list passed in, so later changes to the caller's list do not affect this one.
    /// </summary>
    public AssetBundleMinList(List<string> bundleList_)
    {
        bundleList = new List<string>(bundleList_);
    }
    public System.Collections.ObjectModel.ReadOnlyCollection<string> BundleList
    {
        get
        {
            return bundleList.AsReadOnly();
        }
    }
}

[Serializable]
public class CpkList {
    [SerializeField]
    private List<string> bundleList;
    /// <summary>
    /// Copies the list passed in, so the caller's list stays separate from this one.
    /// </summary>
    public CpkList(List<string> bundleList_)
    {
        bundleList = new List<string>(bundleList_);
    }
    public System.Collections.ObjectModel.ReadOnlyCollection<string> BundleList
    {
        get
        {
            return bundleList.AsReadOnly();
        }
    }
}
