/*
 * Resolves and lazily creates the local folders for downloaded assets: a "Data" folder under
 * Application.persistentDataPath and a "Sound" folder inside it. Each path is computed once and
 * cached in a static field, and the folder is created on that first read.
 */
using System.IO;
using UnityEngine;

public class LoadUtils
{
    private static string downloadPath = null;
    private static string soundPath;

    private static void CreateDirectory(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    /// <summary>
    /// ダウンロードするアセット（アセットバンドル・サウンドなど）の格納先ルートディレクトリパスを取得
    /// </summary>
    public static string DownloadPath
    {
        get
        {
            if (string.IsNullOrEmpty(downloadPath))
            {
                downloadPath = Path.Combine(Application.persistentDataPath, "Data");
                CreateDirectory(downloadPath);
            }
            return downloadPath;
        }
    }
    /// <summary>
    /// サウンド格納先ディレクトリパスを取得
    /// </summary>
    public static string SoundPath
    {
        get
        {
            if (string.IsNullOrEmpty(soundPath))
            {
                // Reading DownloadPath first ensures the parent "Data" folder exists before
                // "Sound" is created inside it.
                soundPath = Path.Combine(DownloadPath, "Sound");
                CreateDirectory(soundPath);
            }
            return soundPath;
        }
    }
}
