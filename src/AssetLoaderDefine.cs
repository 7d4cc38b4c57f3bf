/*
 * Builds every download URL for asset bundles, update lists, redirect info, CPK files and banner
 * data. It also maps scene names to scene bundle paths and holds a keep-in-memory exclusion list.
 * Every URL starts from AssetBundleBaseUrl and is joined to its parts through Combine. That base
 * is built once from the asset version unless a caller assigns another one. The JSON and CPK URLs
 * end in a tick-based query string, so each read gives a different address, and ManifestName picks
 * the per-platform data folder under the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using General;

public class AssetLoaderDefine
{
    /// <summary>
    /// Null until AssetBundleBaseUrl is first read or assigned; every URL property reads through
    /// that property, so assigning a new base changes all later URLs.
    /// </summary>
    private static string mAssetBundleBaseUrl = null;

    /// <summary>
    /// シーン名をキーとして、アセットバンドル名を取得するための辞書。
    /// key と value のみ変更すれば実装が完了するようにしてます。
    /// *Unity側では、「アセットID」「プロダクトID」の統合表記。
    /// </summary>
    private static readonly Dictionary<string, string> AssetBundleSceneDic = new Dictionary<string, string>()
    {
        { "topmenu", "scenes/game/topmenu/topmenu.unity.asset" },
        { "deckedit", "scenes/game/deckedit/deckedit.unity.asset" },
        { "deckagentcustomize", "scenes/game/deckedit/deckagentcustomize.unity.asset" },
        { "deckcarddetail", "scenes/game/deckedit/deckcarddetail.unity.asset" },
        { "deckeditroot", "scenes/game/deckedit/deckeditroot.unity.asset" },
        { "deckanalyze", "scenes/game/deckedit/deckanalyze.unity.asset" },
        { "deckfilter", "scenes/game/deckedit/deckfilter.unity.asset" },
        { "decklist", "scenes/game/deckedit/decklist.unity.asset" },
        { "deckviewer", "scenes/game/deckedit/deckviewer.unity.asset" },
        { "deckselect", "scenes/game/deckselect/deckselect.unity.asset" },
        { "battle", "scenes/game/battle/battle.unity.asset" },
        { "matching", "scenes/game/battle/matching.unity.asset" },
        { "versus", "scenes/game/battle/versus.unity.asset" },
        { "casualmenu", "scenes/game/casualmenu/casualmenu.unity.asset" },
        { "friend", "scenes/game/friend/friend.unity.asset" },
        { "packopen", "scenes/game/packopen/packopen.unity.asset" },
        { "result", "scenes/game/result/result.unity.asset" },
        { "shop", "scenes/game/shop/shop.unity.asset" },
        { "story", "scenes/game/story/story.unity.asset" },
        { "terminal", "scenes/game/terminal/terminal.unity.asset" },
        { "rankmatchannounce", "scenes/game/title/rankmatchannounce.unity.asset" },
        { "usernameinput", "scenes/game/title/usernameinput.unity.asset" },
        { "tutorial", "scenes/game/tutorial/tutorial.unity.asset" },
        { "battlesetup", "scenes/game/battle/battlesetup.unity.asset" },
        { "roombattle", "scenes/game/roombattle/roombattle.unity.asset" }
    };

    public static readonly string soundCpkName = "Sound.cpk";

    /// <summary>
    /// Bundles that a version's update list may replace. None is named in this build, so every
    /// bundle keeps the copy it has.
    /// </summary>
    public static readonly string[] UpdateList = { };

    /// <summary>
    /// リソースをまとめてダウンロードするわけではないので
    /// 画面を移動するまではメモリ上にリソースを保持しておくようにする
    /// 指定したシーンをメモリ上に保存しないようにする
    /// </summary>
    private static readonly string[] sceneLoadExclusionList =
    {
        "usernameinput",
        "friend",
        "battle",
        "tutorial",
        "battlesetup"
    };

    /// <summary>
    /// Strips every leading and trailing slash from both parts and joins them with exactly one, so
    /// "a/b/" and "/c" give "a/b/c"; a trailing slash on the base is dropped, and a query string on
    /// b stays intact because it has no edge slash.
    /// </summary>
    private static string Combine(string a, string b)
    {
        return a.Trim('/') + "/" + b.Trim('/');
    }

    //キャッシュを使わない為の暫定対応
    private static string IgnoreCache
    {
        get
        {
            // Ticks count 100-nanosecond steps, so two reads almost never give the same value; it
            // is appended to the file name inside Combine's second argument, where the slash
            // trimming leaves it untouched.
            return string.Format("?p={0}", DateTime.Now.Ticks);
        }
    }
    /// <summary>
    /// アセットバンドルのダウンロード元URL
    /// </summary>
    public static string AssetBundleBaseUrl
    {
        get
        {
            // Lazily builds the default base from a fixed host, "ver" and AppVersion.AssetVersion,
            // ending in a slash that Combine later trims; assigning null through the setter makes
            // the next read rebuild it.
            if (AssetLoaderDefine.mAssetBundleBaseUrl == null)
            {
                AssetLoaderDefine.mAssetBundleBaseUrl = "http://assets-cdn.example/ver" + AppVersion.AssetVersion + "/";
            }
            return AssetLoaderDefine.mAssetBundleBaseUrl;
        }
        set
        {
            AssetLoaderDefine.mAssetBundleBaseUrl = value;
        }
    }

    /// <summary>
    /// バージョン履歴の取得URL
    /// </summary>
    public static string VersionHistoryTextUrl
    {
        get
        {
            return Combine(AssetBundleBaseUrl, "update.json" + IgnoreCache);
        }
    }


    /// <summary>
    /// リダイレクトサーバー情報の取得URL
    /// </summary>
    public static string ServerRedirectTextUrl
    {
        get
        {
            // Uses AppVersion.GetVersion() rather than the asset version, so a version "110"
            // yields "ver110-redirect.json?p=<ticks>" under the base.
            return Combine(AssetBundleBaseUrl, string.Format("ver{0}-redirect.json{1}",AppVersion.GetVersion(), IgnoreCache));
        }
    }


    /// <summary>
    /// 使用しているプラットフォーム別のマニフェスト名を返す
    /// </summary>
    public static string ManifestName
    {
        get
        {
            // The OSX editor and player share one folder; every other platform, including the
            // Windows editor and Linux, falls to the Windows 64-bit name.
            switch (UnityEngine.Application.platform)
            {
                case UnityEngine.RuntimePlatform.Android:
                    return "Android";
                case UnityEngine.RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case UnityEngine.RuntimePlatform.OSXEditor:
                case UnityEngine.RuntimePlatform.OSXPlayer:
                    return "StandaloneOSXIntel64";
                default:
                    return "StandaloneWindows64";
            }
        }
    }

    /// <summary>
    /// アプリケーションバージョンでの更新情報の取得URL
    /// </summary>
    /// <param name="version">アプリケーションのバージョン</param>
    /// <returns>リストのURL</returns>
    public static string GetUpdateListFileUrl(string version)
    {
        string updatePath = Combine(AssetBundleBaseUrl, "Update");
        // Formatted rather than combined, so the version is inserted verbatim: "1.2" gives
        // "<base>/Update/update1.2.json?p=<ticks>", and an empty or null version gives
        // "update.json" under Update.
        return string.Format("{0}/update{1}.json{2}", updatePath, version, IgnoreCache);
    }


    /// <summary>
    /// 各プラットフォーム別のデータフォルダのURLを返す
    /// </summary>
    private static string DataUrl
    {
        get
        {
            // Per-platform root, e.g. "<base>/Android" on Android; GetDataFileUrl appends the
            // asset file path below it with edge slashes trimmed.
            return Combine(AssetBundleBaseUrl, ManifestName);
        }
    }


    /// <summary>
    /// データフォルダにあるファイルへのURLを返す
    /// </summary>
    /// <param name="assetFile">アセットファイル</param>
    /// <returns>アセットファイルへのURL</returns>
    public static string GetDataFileUrl(string assetFile)
    {
        return Combine(DataUrl, assetFile);

    }

    /// <summary>
    /// 最小アセットバンドルリストの取得URL
    /// </summary>
    public static string MinAssetBundleListFileUrl
    {
        get
        {
            return Combine(AssetBundleBaseUrl, "min_assetBundle.json" + IgnoreCache);
        }
    }

    /// <summary>
    /// Binder情報リストの取得URL
    /// </summary>
    public static string CpkListFileUrl
    {
        get
        {
            return Combine(AssetBundleBaseUrl, "cpklist.json" + IgnoreCache);
        }
    }

    /// <summary>
    /// Cpkファイルへのパスを取得
    /// </summary>
    public static string GetCpkFilePath(string name)
    {
        // The tick query goes after the name, so "Sound.cpk" gives
        // "<base>/StreamingAssets/Sound.cpk?p=<ticks>".
        return Combine(Combine(AssetBundleBaseUrl, "StreamingAssets"), name + IgnoreCache);
    }

    public static string BunnerDataFileUrl
    {
        get
        {
            // Unlike the other JSON files, this one sits in its own BunnerData folder under the
            // base.
            string bunnerDataPath = Combine(AssetBundleBaseUrl,"BunnerData");
            return Combine(bunnerDataPath,"BunnerData.json"+IgnoreCache);
        }
    }

    /// <summary>
    /// 指定したシーンのアセットバンドル名を返す
    /// </summary>
    /// <param name="sceneName">アセットバンドル名を知りたいシーン名</param>
    /// <returns>アセットバンドル名</returns>
    public static string GetSeceneAssetBundleName(string sceneName)
    {
        // Indexer lookup with the default case-sensitive comparer: an unknown name throws
        // KeyNotFoundException and null throws ArgumentNullException, so callers must pass one of
        // the lowercase keys above.
        return AssetBundleSceneDic[sceneName];
    }

    /// <summary>
    /// 指定したシーンが読み込み除外リストに入ってるか確認
    /// </summary>
    /// <param name="sceneName">除外リストに登録したいシーン名</param>
    /// <returns>true:除外登録済み false:未登録</returns>
    public static bool IsSceneLoadExclusion(string sceneName)
    {
        // LINQ Contains with default string equality over the five listed names; null or any
        // unlisted name returns false.
        return sceneLoadExclusionList.Contains(sceneName);
    }
}
