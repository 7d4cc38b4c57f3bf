/*
 * Guards CRI Atom calls so that missing data gives a null result or no playback instead of an
 * exception. AddCueSheet registers a sheet through the binder when one is given. Without a binder,
 * it registers the sheet only if its .acb file exists under the streaming assets path. Play starts
 * a source only if its cue sheet is registered and its sheet-plus-cue key has not played since
 * PlayedList was last cleared. SoundObjectManager clears that list every LateUpdate, so through
 * Play each cue starts at most once per frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;

/// <summary>
/// cri atom例外スロー予防用関数
/// </summary>
public class CriAtomWrapper {
    // フレーム内に二回再生されたものを管理する
    static List<string> PlayedList = new List<string>();

    /// <summary>
    /// 再生済み音素材リストをクリアする
    /// </summary>
    public static void ClearPlayedList(){
        PlayedList.Clear ();
    }

	public static void AddPreloadCueSheet( string name )
	{
	}

    /// <summary>
    /// cuesheetを登録する
    /// </summary>
	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, BinderInfo bindInfo) {
		if (bindInfo == null) {
			var path = System.IO.Path.Combine (CriWare.streamingAssetsPath, acbFile);
			if (System.IO.File.Exists (path)) {
				return CriAtom.AddCueSheet (name, acbFile, awbFile, null);
			} else {
				return null;
			}
		} 
		return CriAtom.AddCueSheet(name, acbFile, awbFile, bindInfo.binder);
    }

    /// <summary>
    /// cuesheetを解放する
    /// </summary>
    /// <param name="name">cuesheetの名前</param>
    public static void RemoveCueSheet( string name )
    {
        CriAtom.RemoveCueSheet( name );
    }
	/// <summary>
	/// cuesheetが登録済みかどうかを返す
	/// </summary>
    public static bool IsReadyCueSheet( string name )
    {
        return CriAtom.GetCueSheet(name) != null;
    }
    public static void Play( CriAtomSource src ) {
        if (IsReadyCueSheet(src.cueSheet))
        {
            // 二回再生されないようにする
            var cuename = src.cueSheet + src.cueName;

            // The key is plain concatenation, e.g. sheet "BANK_BGM" and cue "bgm01" give
            // "BANK_BGMbgm01".
            if (!PlayedList.Contains(cuename))
            {
                src.Play();
                PlayedList.Add(cuename);
            }
        }
    }
}
