/*
 * Holds the one binder for downloaded sound data. BindSoundBank loads it via
 * BindManager.LoadBinder and stores the result through the callback. AddCueSheet registers
 * "<name>.acb" and "<name>.awb" with that binder, or falls back to CriAtomWrapper's file check
 * while the binder is still null. Final disposes it.
 */
using UnityEngine;
using System.Collections;
using UniRx;

namespace General
{
    /// <summary>
    /// SoundBindManager
    /// </summary>
    public class SoundBindManager : SingletonMonoBehaviour<SoundBindManager>
    {
		// バインダー情報を取得する
		public BinderInfo BinderInfo {
			get { return this._BinderInfo; }
			private set { this._BinderInfo = value; }
		}
		public readonly string BindCpkName = "SoundsAndMovies";
		protected override void Final()
		{
			if (this._BinderInfo != null) 
			{
				this._BinderInfo.Dispose ();
				this._BinderInfo = null;
			}
		}
		/// <summary>
		/// サウンドデータが存在しているかを取得する
		/// </summary>
		public static bool IsSoundDataExist()
		{
			// False both before binding completes and when the loaded info carries no binder.
			return (Instance.BinderInfo != null && Instance.BinderInfo.binder != null);
		}
		// バインダー情報
		private BinderInfo _BinderInfo = null;
		/// <summary>
		/// ダウンロードしたcuesheetを登録する
		/// </summary>
		/// <param name="cueSheet">cueSheetの名称</param>
		public IEnumerator BindSoundBank(string cueSheet)
		{
            // Once a binder exists further calls do nothing, so only the first sheet name reaches
            // LoadBinder.
            if (this.BinderInfo == null)
            {
                yield return Observable.FromCoroutine(() => BindManager.LoadBinder(this, cueSheet, (BinderInfo binderInfo) =>
                {
                    this.BinderInfo = binderInfo;
                }), false)
                    .StartAsCoroutine();
            }
		}

		public void AddCueSheet(string cueSheet)
		{
			CriAtomWrapper.AddCueSheet (cueSheet, cueSheet + ".acb", cueSheet + ".awb", BinderInfo);
		}
	}
}
