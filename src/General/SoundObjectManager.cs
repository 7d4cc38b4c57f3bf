/*
 * Keeps one persistent sound object across scene loads and plays BGM from the CriAtomSource
 * children under it. When a later scene brings its own copy, Awake hands that copy's listed
 * objects to the existing instance and may first destroy old objects the new copy does not list.
 * It then destroys the copy. PlayBGM finds a source by cue sheet and cue name, registers the
 * sheet, and plays it through CriAtomWrapper unless same-BGM checking is on and that cue is
 * already current. LateUpdate clears the wrapper's played list each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

namespace General {
	public class SoundObjectManager : MonoBehaviour {
		/// <summary>
		/// Old and new instances match these objects by GameObject name only.
		/// </summary>
		public List<GameObject> m_MoveParentObjects = new List<GameObject> (); //移動させるオブジェクト、空の場合移動されない

		private CriAtomSource m_PlayingBGM;

		private static SoundObjectManager instance = null;
		public static SoundObjectManager Instance {
			get {
				if (instance == null)
				{
					// Found lazily, so during the first Awake this may return this object or
					// another one already in the scene.
					instance = FindObjectOfType<SoundObjectManager>();
				}

				return instance;
			}
		}

		#region 外部から呼ぶ関数

		/// <summary>
		/// BGMを鳴らす
		/// </summary>
		/// <param name="cueName"> >>> キュー名 </param>
		/// <param name="isCheckSameBGM"> >>> 同じBGMかどうかを判定するかどうか</param>
		/// <param name="cueSheet"> >>> キューシート名（Cpkファイル名)</param>
		public void PlayBGM(string cueName, bool isCheckSameBGM = true, string cueSheet = null)
		{
			Debug.Log(string.Format("PlayBGM cueName[{0}] / isCheckSameBGM[{1}] / cueSheet[{2}]",cueName,isCheckSameBGM,cueSheet));

			if (cueName == null) 
			{
				Debug.LogWarning ("cueName is not found : " + cueName);
				return;
			}

			CriAtomSource s_bgm = null;
			string searchSeetName = cueSheet;
			if (cueSheet == null)
			{
				searchSeetName = m_DefaultBGMCueSheetName;
			}

			// Sheets match by substring, so "BANK_BGM" also matches a sheet named e.g.
			// "BANK_BGM_2"; the first source with the exact cue name wins.
			var sources = GetComponentsInChildren<CriAtomSource> ()
				.Where (source => source.cueSheet.IndexOf (searchSeetName) != -1)
				.ToList();

			if (sources.Count == 0)
			{
				Debug.LogWarning ("cueSheet is not found : " + cueSheet);
				return;
			}

			s_bgm = sources.Where (tmp => tmp.cueName.Equals(cueName)).FirstOrDefault();

			if (s_bgm == null) 
			{
				Debug.LogWarning (string.Format ("BGM is not found\nCueSheet [{0}] / CueName [{1}]", cueSheet, cueName));
				return;
			}

			// When the same sheet and cue are current, the sheet is only registered again and
			// playback is not restarted.
			if (isCheckSameBGM && IsSameBGM (s_bgm, m_PlayingBGM)) {
				AddCueSheet (searchSeetName);
			} else {
				// If registration returns null (no binder and no .acb file), nothing plays and
				// m_PlayingBGM keeps the previous source.
				if (AddCueSheet(searchSeetName) == null) return;
				CriAtomWrapper.Play (s_bgm);

				// Recorded even when the wrapper skipped playback because the cue already played
				// this frame.
				m_PlayingBGM = s_bgm;
			}
		}

		private CriAtomCueSheet AddCueSheet(string cueSheet)
		{
			return CriAtomWrapper.AddCueSheet (cueSheet, cueSheet + ".acb", cueSheet + ".awb", SoundBindManager.Instance.BinderInfo);
		}

		/// <summary>
		/// BGMを停止する
		/// </summary>
		public void StopBGM()
		{
			if (m_PlayingBGM != null)
			{
				m_PlayingBGM.Stop ();
			}
		}

		public bool IsPlaying()
		{
			if (m_PlayingBGM != null) 
			{
				return m_PlayingBGM.status == CriAtomSource.Status.Playing;
			}

			return false;
		}

		public void ResetPlayingBGM()
		{
			m_PlayingBGM = null;
		}
		#endregion

		#region 内部関数
		[SerializeField, Tooltip("引数無しでPlayBGM()を実行する際に、子オブジェクト内のBGM検索に用いるCue Sheet名")]
		private string m_DefaultBGMCueSheetName = "BANK_BGM";

		/// <summary>
		/// 検索するオーディオソースがBGMかどうかを調べ、検索対象に合致するかを返す
		/// </summary>
		/// <returns><c>true</c>, if same BGM, <c>false</c> otherwise.</returns>
		/// <param name="now">now.</param>
		/// <param name="before">before.</param>
		private bool IsSameBGM(CriAtomSource now, CriAtomSource before)
		{
			if (now == null || before == null) {
				return false;
			}
			Debug.Log (string.Format ("now CueSheet[{0}] : CueName[{1}] / befor CueSheet[{2}] / CueName[{3}] / ",now.cueSheet,now.cueName,before.cueSheet,before.cueName));

			return now.cueSheet.Equals (before.cueSheet) && now.cueName.Equals (before.cueName);
		}

		// 初期化
		private void Awake()
		{
			// The field is set here only when the scene search finds no SoundObjectManager.
			if (Instance == null) 
			{
				instance = this;
			} 
			Initialize ();
		}

		private void Initialize(){

			// 常に表示される検証用
			Debug.Log ("==========================\nStart : " + SceneManager.GetActiveScene ().name);
			// A different instance means this is a newer copy from a freshly loaded scene.
			if (Instance != this) 
			{
				Debug.Log ("Instance != this");
				
				// Old objects are pruned only when the child CriAtom's dontRemoveExistsCueSheet is
				// false.
				if (IsRefreshCueSheet ()) {
					RemoveMoveParentObjects (Instance);
				} else {
					Debug.Log ("Not IsRefreshCueSheet");
				}

				//移動させるオブジェクトがnullかInstanceと同名でなければnull検証
				foreach (var obj in m_MoveParentObjects) {
					bool isMove = false;
					if ( Instance.m_MoveParentObjects == null || Instance.m_MoveParentObjects.Count == 0) {
						isMove = true;
					} else {
						// Moved only if the old instance lists no object of the same name, so a
						// same-named object stays on this copy and is destroyed with it.
						isMove = !Instance.m_MoveParentObjects.Where (old => old.name == obj.name).Any ();
					}
					if (isMove) {
						Debug.Log (string.Format("{0} : Add in old Instance" , obj.name));
						obj.transform.SetParent (Instance.transform);
						Instance.m_MoveParentObjects.Add (obj);
					}
				}

				string debug_KEST = ">> oldInstance obj list\n";
				Instance.m_MoveParentObjects.ForEach (obj => {debug_KEST += obj.name + "\n";});
				Debug.Log (debug_KEST);

				//DontDestroyOnLoadになっていると移動できないので破棄する
				Destroy(this.gameObject);
			}
			else
			{
				Debug.Log ("Instance == this");
				DontDestroyOnLoad (this.gameObject);
			}

			//ランダムシード取得
			uint seed = (uint)(System.DateTime.Now.Hour + System.DateTime.Now.Minute + System.DateTime.Now.Second + System.DateTime.Now.Millisecond);

			//生成したシードをCRI側にセット
			CriAtomEx.SetRandomSeed(seed);

			Debug.Log("[CRI AtomEx] random seed initialized: " + seed);
		}

		/// <summary>
		/// データのリフレッシュを行うかどうか
		/// </summary>
		/// <returns><c>true</c>, if refresh was ised, <c>false</c> otherwise.</returns>
		private bool IsRefreshCueSheet()
		{
			CriAtom atom = GetComponentInChildren<CriAtom> ();
			// Having no CriAtom child counts as no refresh.
			return atom != null ? !atom.dontRemoveExistsCueSheet : false;
		}

		/// <summary>
		/// 古いオブジェクトの削除を行う
		/// </summary>
		/// <param name="oldInstance">Old instance.</param>
		private void RemoveMoveParentObjects( SoundObjectManager oldInstance)
		{
			Debug.Log ("RemoveMoveParentObjects");
			//空/Nullはなにもせず返す
			if (oldInstance == null || oldInstance.m_MoveParentObjects == null || oldInstance.m_MoveParentObjects.Count == 0) {
				Debug.Log ("do nothing");
				return;
			}

			string debug_KEST1 = "oldInstance obj list\n";
			oldInstance.m_MoveParentObjects.ForEach (obj => {debug_KEST1 += obj.name + "\n";});
			Debug.Log (debug_KEST1);
			string debug_KEST2 = "newInstance obj list\n";
			this.m_MoveParentObjects.ForEach (obj => {debug_KEST2 += obj.name + "\n";});
			Debug.Log (debug_KEST2);

			//新しいオブジェクトと非同期のものを消去
			for (int i = 0; i < oldInstance.m_MoveParentObjects.Count;) {
				//同名がなければnullが返るはず
				var destroy = m_MoveParentObjects.Where (obj => obj.name == oldInstance.m_MoveParentObjects[i].name).FirstOrDefault ();

				//null = 同名なし
				if (destroy == null)
				{
					Debug.Log (string.Format("{0} : Destroy" , oldInstance.m_MoveParentObjects[i].name));
					GameObject.Destroy (oldInstance.m_MoveParentObjects [i]);
					oldInstance.m_MoveParentObjects.RemoveAt (i);
				} else {
					++i;
				}
			}


			debug_KEST1 = "oldInstance obj list\n";
			oldInstance.m_MoveParentObjects.ForEach (obj => {debug_KEST1 += obj.name + "\n";});
			Debug.Log (debug_KEST1);
		}

		// Update
		void LateUpdate()
		{
			// Runs after every Update, so CriAtomWrapper.Play suppresses a repeated cue only
			// within one frame.
			CriAtomWrapper.ClearPlayedList ();
		}
		#endregion
	}
}
