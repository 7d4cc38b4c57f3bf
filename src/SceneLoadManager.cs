/*
 * Keeps a list of downloaded scene names and persists it as JSON in PlayerPrefs under one key,
 * through a lazily created singleton. Load restores the list when IsSaved reports a stored key,
 * and SetDefault replaces it with an empty list and stores that. Contains and SaveLoad use the
 * in-memory list, so one of the two must run before them or they hit a null reference.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class DownloadedSceneManager
{
    /// <summary>
    /// DLしたシーン名リスト
    /// </summary>
    public List<string> list;

    public DownloadedSceneManager()
    {
        // The list is a public field of a Serializable class so JsonUtility writes and reads it.
        list = new List<string>();
    }
}

public class SceneLoadManager
{
    private DownloadedSceneManager downloadedSceneManager;
    public bool isLoading;

    private readonly string saveKey = "LoadedScene";

    private SceneLoadManager()
    {
    }

    private static SceneLoadManager sceneLoadManager = null;

    public static SceneLoadManager Instance
    {
        get
        {
            if (sceneLoadManager == null)
            {
                sceneLoadManager = new SceneLoadManager();
            }

            return sceneLoadManager;
        }
    }

    public void SetDefault()
    {
        downloadedSceneManager = new DownloadedSceneManager();
        Save();
    }

    public void Save()
    {
        // Writes the whole list each time and flushes PlayerPrefs at once.
        string strJson = JsonUtility.ToJson(downloadedSceneManager);

        PlayerPrefs.SetString(saveKey, strJson);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// ゲーム起動時に呼び出す
    /// PlayerPrefsからデータを復元。
    /// </summary>
    public void Load()
    {
        string strJSon = PlayerPrefs.GetString(saveKey);

        downloadedSceneManager = JsonUtility.FromJson<DownloadedSceneManager>(strJSon);
    }

    public bool IsSaved
    {
        get
        {
            return PlayerPrefs.HasKey(saveKey);
        }
    }

    public bool Contains(string sceneName)
    {
        return downloadedSceneManager.list.Contains(sceneName);
    }

    public void SaveLoad(string sceneName)
    {
        // No duplicate check: adding the same name twice stores it twice, though Contains still
        // answers true.
        downloadedSceneManager.list.Add(sceneName);
        Save();
    }
}
