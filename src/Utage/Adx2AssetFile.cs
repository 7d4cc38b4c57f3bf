/*
 * Turns a sound asset into an ADX2 cue. The constructor takes the cue name from the file name, and
 * takes the cue sheet from the row data or from the default held by Adx2LeForUtage. Loading
 * registers that cue sheet through CriAtomWrapper and finishes at once, and unloading only clears
 * the loaded flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Utage
{
	/// <summary>
	/// ADX2素材ファイルデータ
	/// </summary>
	public class Adx2AssetFile : AssetFileBase
	{
        public Adx2LeForUtage Adx2LeForUtage { get; protected set; }

		/// <summary>
		/// キューシート名
		/// </summary>
        public string CueSheet { get; protected set; }

		/// <summary>
		/// キュー名
		/// </summary>
        public string CueName { get; protected set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="filePath">ファイルパス</param>
		/// <param name="setting">AssetFileの情報</param>
		/// <param name="rowData">外部ファイルから読み込まれた設定データ</param>
		public Adx2AssetFile(
            string filePath, 
            AssetFileSetting setting, 
            StringGridRow rowData,
            Adx2LeForUtage adx2LeForUtage
        ) : base(filePath, setting, rowData)
		{
            this.Adx2LeForUtage = adx2LeForUtage;
            // The cue name is the file name without its extension, so "bgm01.wav" gives the cue
            // "bgm01".
            CueName = FilePathUtil.GetFileNameWithoutExtension(FileName);
            SubFiles = new Dictionary<string, AssetFile>();

            if (rowData != null) {
                // A "CueSheet" cell in the row chooses the sheet, and the default sheet is the
                // fallback.
                CueSheet = rowData.ParseCellOptional<string>("CueSheet", adx2LeForUtage.DefaultQueSheet);
            } else {
                // Without row data, every cue uses the default sheet.
                CueSheet = adx2LeForUtage.DefaultQueSheet;
            }
        }

		/// <summary>
		/// ロード処理
		/// </summary>
		public override IEnumerator CoLoadAsync(float timeOutDownload)
		{
            // A cue sheet "Voice" becomes "Voice.acb", and the second path passed after it is
            // empty.
            string acbPath = this.CueSheet + ".acb";
			CriAtomWrapper.AddCueSheet(CueSheet, acbPath, string.Empty, SingletonMonoBehaviour<General.SoundBindManager>.Instance.BinderInfo);
			// The flag is set without waiting for any frame, so the load ends in the same step it
			// starts.
			IsLoadEndOriginal = true;
			yield break;
		}

		/// <summary>
		/// アンロード処理
		/// </summary>
		public override void Unload()
		{
			IsLoadEndOriginal = false;
		}
	}
}
