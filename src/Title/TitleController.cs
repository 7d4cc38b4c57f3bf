/*
 * Drives the title scene as a state machine: ChangeState switches the enum state, updates which
 * title views are visible and starts one coroutine per state, stopping the previous one first.
 * After auth init in CoroutineMageSetup, the flow goes Logo, Warning, Title while IsPassedLogo is
 * unset, or straight to Title otherwise. A tap on the title, after terms-of-service agreement,
 * runs the chain CheckGameVersion, CheckMaintenance, CheckAssetBundle, CheckUserRegister,
 * CheckUserLogin, CheckCloseApplicationSupport, CheckUserLoginAfter, which loads the next scene.
 * Each state starts the shared WaitTimeController with its entry in TitleDefine.waitTimeArray, and
 * taps reach coroutines through the IsTap flag set by OnTap and consumed by WaitTap.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using General;
using Mission;
using UniRx;
using Alralin.Modules.Managers;
using Debug = UnityEngine.Debug;
using Option;
using Dortario.Utils.Logger;
using Alralin.Modules;

namespace Title
{
	/// <summary>
	/// タイトルコントローラ.
	/// </summary>
	public class TitleController : MonoBehaviour
	{	
		/// <summary>
		/// Set by OnTap and polled by WaitTap and the movie loop, which reset it to false when
		/// their wait ends, so each wait needs a fresh tap.
		/// </summary>
		private bool IsTap {get; set;}
#region Member

		/// <summary>
		/// タイトルUI.
		/// </summary>
		[SerializeField, Tooltip("タイトルUI")]
		private UiTitleManager ui;

		/// <summary>
		/// 現在のステート.
		/// </summary>
		private eState currentState;
		
		/// <summary>
		/// 待機タイマー.
		/// </summary>
		private WaitTimeController wtc;

		/// <summary>
		/// タイトルムービー再生中かどうか.
		/// </summary>
		private bool isPlayMovie;

		/// <summary>
		/// 現在のコルーチン.
		/// </summary>
		private IEnumerator currentCoroutine;

		/// <summary>
		/// Duration passed to FadeManager by both FadeOut and FadeIn.
		/// </summary>
		private readonly float FADE_TIME = 0.2f;

		/// <summary>
		/// 初回ステートか
		/// </summary>
		private bool firststep = true;

		/// <summary>データソース</summary>
		private Alralin.Modules.Data.Enums.DataSource source = Alralin.Modules.Data.Enums.DataSource.Mage;
#endregion

#region private method

		private void Start()
		{

			// Runs once when the scene starts: configures managers while IsPassedLogo is unset,
			// wires the movie and the two title buttons, shows version and friend ID, then hands
			// over to CoroutineMageSetup, which picks the first state.
			this.ui.Initialize();

			// Runs only while IsPassedLogo is false; CoroutineMageSetup sets it true right before
			// the logo, so later entries to this scene skip this setup while the flag stays set.
			if (!SingletonMonoBehaviour<GameDataManager>.Instance.IsPassedLogo)
			{
                GameSettings.Environment = GameDataManager.GetUseServerEnvironmentName();
                // Every listed manager gets the same source field value, so they all share one
                // data source.
                AuthManager.Instance.SetSource(this.source);
				UserDataManager.Instance.SetSource(this.source);
				StaticDataManager.Instance.SetSource(this.source);
				FriendManager.Instance.SetSource(this.source);
				ShopManager.Instance.SetSource(this.source);
				RankingManager.Instance.SetSource(this.source);
				ReplayManager.Instance.SetSource(this.source);
				RoomManager.Instance.SetSource(this.source);
				DobManager.Instance.SetSource(this.source);
				MatchManager.Instance.SetSource(this.source);
				GameManager.Instance.SetSource(this.source);
				
				// 初回起動時に使用．起動ごとの黒フェード抑止処理
				this.ui.GetUIEyeCatch().SetVisible(true);
				// Alpha 0 keeps the fade layer transparent while the eye-catch is shown; FadeIn
				// switches the color back to black before each fade-in.
				SingletonMonoBehaviour<FadeManager>.Instance.SetColor(UnityEx.CreateColor(0, 0, 0, 0));
			}

			// 待機タイマーが無ければ検索
			if (this.wtc == null)
			{
				// wtc may already be assigned; otherwise it is taken from this GameObject, and
				// every state coroutine below calls it without a null check.
				this.wtc = this.SafeGetComponent<WaitTimeController>();
			}

			// ムービー初期化
			this.ui.GetMovieView().OnFinished.RemoveAllListeners();
			// Clearing first leaves OnFinishedMovie as the only listener, so the movie's end just
			// clears isPlayMovie.
			this.ui.GetMovieView().OnFinished.AddListener(OnFinishedMovie);
			this.ui.GetUiButtonInheritance().Initialize(() =>
			{
				DrawConsoleLog("btnInheritance");
				
				// ChangeState without fade reaches the state assignment before its first yield, so
				// when StartCoroutine returns currentState is already Inheritance and the timer
				// below uses that state's wait time; ChangeState also stopped the old timer.
				StartCoroutine(ChangeState(eState.Inheritance));

				this.wtc.StartTimer(TitleDefine.waitTimeArray[(int)this.currentState]);
				// Agreement already saved: open the inheritance dialog directly; its close
				// callback returns to title and its success callback clears the displayed friend
				// ID.
				if (TitleDefine.IsAgreeTermsOfService())
				{
					var dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogInheritance;
					dialog.OpenDialogInheritance(OnActionFinishedCloseInheritanceDialog, OnActionSuccessInheritnance);
					return;
				}
				else
				{
					// 利用規約確認ダイアログ
					var termsOfService = this.ui.GetUiTermsOfService();
					// Yes saves the agreement and then opens the inheritance dialog as in the
					// branch above; No shows the disagreement notice, whose close returns to
					// title.
					termsOfService.Open(null, () =>
					{
						if (termsOfService.IsYes)
						{
							TitleDefine.SavePlayerPrefsTitleTermsOfService();

							var dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogInheritance;
							dialog.OpenDialogInheritance(OnActionFinishedCloseInheritanceDialog, OnActionSuccessInheritnance);
						}
						else
						{
							DeagreeTermsOfService();
						}
					});
				}
			});

			this.ui.GetUiButtonCacheClear().Initialize(() =>
			{
				DrawConsoleLog("btnChaceClear");
				
				// Same ordering as the inheritance button: the state is switched first so the
				// timer below reads CacheClear's wait time.
				StartCoroutine(ChangeState(eState.CacheClear));
				
				this.wtc.StartTimer(TitleDefine.waitTimeArray[(int)this.currentState]);

				var dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogSelect;
				dialog.SetAction(null, () =>
				{
					// Yes runs CacheClear as a UniRx-driven coroutine, which ends with its own
					// dialog back to title; No returns to title at once.
					if (dialog.IsYes)
					{
						// はい
						Observable.FromCoroutine(() => CacheClear()).StartAsCoroutine();
						return;
					}
					else
					{
						// いいえ
						BackTitle();
					}
				});

				dialog.SetInfo(TitleDefine.TEXT_CACHE_CLEAR_CONFIRM_TITLE,
					TitleDefine.TEXT_CACHE_CLEAR_CONFIRM_TEXT, TextAnchor.MiddleCenter);
				dialog.Open(CommonDialogSelect.ButtonType.YES_NO);
			});
	
			this.ui.GetUiText().SetTextAppVersion(AppVersion.GetVersion());
			this.ui.GetUiText().DisptFriendId();
				
			// Auth init and the first state change happen in this coroutine, so Start returns
			// before any state is entered.
			StartCoroutine(this.CoroutineMageSetup());
				
		}

		//-----------------------------------------------
		// ステート遷移処理
		//-----------------------------------------------

		/// <summary>
		/// ロゴ表示
		/// </summary>
		private void GotoLogo()
		{
			// The fading helpers (Logo, Warning, Title) black out the screen around the switch;
			// BackTitle, GotoMovie and GotoUserRegister switch without a fade.
			StartCoroutine(ChangeState(eState.Logo, true));
		}

		/// <summary>
		/// 注意事項
		/// </summary>
		private void GotoWarning()
		{
			StartCoroutine(ChangeState(eState.Warning, true));
		}

		/// <summary>
		/// タイトル
		/// </summary>
		private void GotoTitle()
		{
			StartCoroutine(ChangeState(eState.Title, true));
		}
		
		/// <summary>
		/// タイトルに戻る
		/// </summary>
		private void BackTitle()
		{
			// Unlike GotoTitle this switches without fading; dialog callbacks and the asset bundle
			// flow use it to restore the title view.
			StartCoroutine(ChangeState(eState.Title));
		}
		
		/// <summary>
		/// タイトルムービー
		/// </summary>
		private void GotoMovie()
		{
			StartCoroutine(ChangeState(eState.TitleMovie));
		}

		/// <summary>
		/// ゲーム会員登録
		/// </summary>
		private void GotoUserRegister()
		{
			StartCoroutine(ChangeState(eState.CheckUserRegister));
		}

		/// <summary>
		/// ステート遷移.
		/// </summary>
		/// <param name="i_state">Next state info.</param>
		private IEnumerator ChangeState(eState i_state, bool i_isFade = false)
		{
			// Repeated requests for the current state are ignored, except on the first call, when
			// currentState still holds the enum's default value, which may equal the requested
			// state.
			if (!this.firststep)
			{
				if (this.currentState == i_state)
				{
					// 同じステートなら何もしない
					yield break;
				}
			}
			this.firststep = false;

			//タイマー停止
			if (wtc != null)
			{
				// StopTimer runs before every switch; the new state's coroutine or its caller
				// starts a fresh timer afterwards.
				wtc.StopTimer();
			}

			// フェードする時は共通処理
			if (i_isFade == true)
			{
				// フェード開始
				yield return StartCoroutine(FadeOut());
			}

			// ステート共通の終了処理．一つ前のステートでしていた処理
			if (currentCoroutine != null)
			{
				// Stops the tracked coroutine of the previous state; coroutines started directly
				// with StartCoroutine, such as the maintenance retries, are not tracked here and
				// are not stopped.
				StopCoroutine(currentCoroutine);
				currentCoroutine = null;
			}
			
			// ステートを変更
			this.currentState = i_state;
			
			// Each case only stores the new state's coroutine; it starts after the optional
			// fade-in below, so with a fade the new state begins on a visible screen.
			switch (this.currentState)
			{

			// ロゴ表示
			case eState.Logo:

				this.currentCoroutine = CoroutineLogo();

				// Hides the eye-catch that Start showed on the first title visit.
				this.ui.GetUIEyeCatch().SetVisible(false);
				this.ui.GetUiLogo().SetVisible(true);
				
				break;

			case eState.Warning:
					
				this.currentCoroutine = CoroutineWarning();

				this.ui.GetUiLogo().SetVisible(false);
				this.ui.GetUiWarning().SetVisible(true);
				
				break;

			// タイトル
			case eState.Title:

				// Title resets all title views because it is reached from Warning, from the movie,
				// from dialog callbacks and from the asset bundle flow.
				this.currentCoroutine = CoroutineTitle();

				// viewの表示管理
				this.ui.GetMovieView().SetVisible(false);
				this.ui.GetUiLogo().SetVisible(false);
				this.ui.GetUiWarning().SetVisible(false);
				this.ui.GetUiTitle().SetVisible(true);
				this.ui.GetUiTitle().SetVisibleTouchScreen(true);
				this.ui.GetUiButtonInheritance().SetVisible(true);
				this.ui.GetUiButtonCacheClear().SetVisible(true);
				this.ui.GetUiText().SetVisible(true);

				// UIイベントを押せるようにする
				this.ui.GetUiButtonInheritance().SetEnableLaycastTarget(true);
				this.ui.GetUiButtonCacheClear().SetEnableLaycastTarget(true);

				// ムービー関連
				this.ui.GetMovieView().Stop();
				break;
				
			// タイトルムービー再生
			case eState.TitleMovie:

				this.currentCoroutine = CoroutineTitleMovie();
				break;
				
			// 引継ぎ
			case eState.Inheritance:

				// Inheritance, CacheClear and TermsOfService have no coroutine; they are driven by
				// the dialog callbacks set up where the state was requested.
				this.currentCoroutine = null;
				break;
			
			// キャッシュクリア
			case eState.CacheClear:
				
				this.currentCoroutine = null;
				break;
				
			// 利用規約
			case eState.TermsOfService:
				
				this.currentCoroutine = null;
				break;

			// 死活確認、メンテナンスステータス確認
			case eState.CheckMaintenance:

				this.currentCoroutine = CheckFlow_Maintenance();
				this.ui.GetUiTitle().SetVisibleTouchScreen(false);
				break;
			
			// バージョン確認
			case eState.CheckGameVersion:

				this.currentCoroutine = CheckFlow_GameVersion();
				break;

			// アセットバンドルダウンロード
			case eState.CheckAssetBundle:
				
				this.currentCoroutine = CheckFlow_AssetBundle();
				break;
			
			// ユーザー登録確認
			case eState.CheckUserRegister:
				
				this.currentCoroutine = CheckFlow_UserRegister();
				break;

			// ユーザーログイン確認
			case eState.CheckUserLogin:
				
				this.currentCoroutine = CheckFlow_UserLogin();
				break;

			// アプリケーション終了対応
			case eState.CheckCloseApplicationSupport:

				this.currentCoroutine = CheckFlow_CloseApplicationSupport();
				break;

			// ユーザーログイン後確認
			case eState.CheckUserLoginAfter:
				
				this.currentCoroutine = CheckFlow_UserLoginAfter();
				break;
			
			default:
				// Reached only for a state with no case; currentCoroutine stays null, so nothing
				// starts.
				Debug.LogError("no exist state:" + this.currentState);
				break;	
			}

			// フェードする時は共通処理
			if (i_isFade == true)
			{
				// 黒フェード解除
				yield return StartCoroutine(FadeIn());
			}

			// 開始前に、コルーチンが設定されていたら実行
			if (currentCoroutine != null)
			{
				// Started but not awaited, so ChangeState finishes while the state's coroutine
				// keeps running.
				StartCoroutine(currentCoroutine);
			}

			yield break;
		}

		/// <summary>
		/// The flag is set before the sound check, so a tap during the logo voice still counts but
		/// plays no decide sound.
		/// </summary>
		public void OnTap()
		{
			this.IsTap = true;
			if (SingletonMonoBehaviour<SEManager<AdvertiseSEManager.CueId>>.Instance.IsPlaying(AdvertiseSEManager.CueId.kLogoVoice)) {
				return;
			}
			
			SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kDecide);
		}

		private void OnFinishedMovie()
		{
			// Lets the movie loop in CoroutineTitleMovie end when playback finishes without a tap.
			this.isPlayMovie = false;
		}

		private void OnCloseMentenanceDialog()
		{
			StartCoroutine(this.CoroutineMageSetup());
		}

		private void OnActionFinishedCloseInheritanceDialog()
		{
			BackTitle();
		}

		private void OnActionSuccessInheritnance()
		{
			// After a successful inheritance the displayed friend ID is cleared.
			ui.GetUiText().SetFriendId(string.Empty);
		}

		private IEnumerator CacheClear()
		{			
			// ロード開始
			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
			yield return new WaitForSeconds(0.1f);
			
			//VideoPlayer破棄
			ui.GetMovieView().Dispose();
			yield return StartCoroutine(SingletonMonoBehaviour<AssetLoader>.Instance.RemoveAllAssetBundles());
				
			// キーを消去
			TitleDefine.DeleteAssetBundleVersion();
			// Deleting the stored asset bundle version and the download-complete flag along with
			// the bundles leaves no saved record of the removed downloads.
			if(PlayerPrefs.HasKey(OptionAssetBundleDownloadDefine.CompleteDownloadFlagKey)) {
				PlayerPrefs.DeleteKey(OptionAssetBundleDownloadDefine.CompleteDownloadFlagKey);
			}

			//ビルド時に指定したシーンに移行
			SceneLoadManager.Instance.SetDefault();
			
			yield return new WaitForSeconds(0.1f);
			
			// ロード終了
			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

			// The state stays CacheClear until the player closes this result dialog, which then
			// returns to title.
			var dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
			dialog.SetAction(null, () =>
			{
				BackTitle();
			});
			dialog.SetInfo(TitleDefine.TEXT_CACHE_CLEAR_RESULT_TITLE,
						   TitleDefine.TEXT_CACHE_CLEAR_RESULT_TEXT);
			dialog.Open(CommonDialogOK.ButtonType.CLOSE);
		}

		private void DeagreeTermsOfService()
		{
			var dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
			dialog.SetAction(null, () =>
			{
				BackTitle();
			});
			dialog.SetInfo(TitleDefine.TEXT_TERMS_OF_SERVICE_DEAGREE_TITLE,
						   TitleDefine.TEXT_TERMS_OF_SERVICE_DEAGREE_TEXT);

			dialog.Open(CommonDialogOK.ButtonType.CLOSE);
		}

		/// <summary>
		/// タップするまで待機
		/// </summary>
		IEnumerator WaitTap()
		{
			// タッチさせないフィルタ表示
			this.ui.GetUiTapFilter().SetVisible(true);
			// Polls once per frame; the tap filter stays visible for the whole wait.
			while (!this.IsTap)
			{
				yield return null;
			}
			this.IsTap = false;
			this.ui.GetUiTapFilter().SetVisible(false);
		}
		
		#endregion

#region Coroutine

		/// <summary>
		/// ネットワーク初期化コルーチン.
		/// </summary>
		private IEnumerator CoroutineMageSetup()
		{
			Log.Info("[Mage] Network Init");
			
			bool finished = false;
			// The callback may arrive on a later frame, so the loop below polls the flag each
			// frame; an init error is only logged and the flow continues anyway.
			AuthManager.Instance.Init((e) =>
			{
				if (e != null)
				{
					Log.Error("Error during Instantiation", e);
				}
				finished = true;
			});
			while (!finished)
			{
				yield return null;
			}
			
			// ロゴ未表示なら初回起動
			if (!SingletonMonoBehaviour<GameDataManager>.Instance.IsPassedLogo)
			{
				// 1回のみ再生
				SingletonMonoBehaviour<GameDataManager>.Instance.IsPassedLogo = true;
				
				// The flag is set before the logo runs, so the logo path is taken only while it
				// was unset.
				SingletonMonoBehaviour<GameDataManager>.Instance.TopMode = GameDataManager.eTopMode.FIRST_START;
				GotoLogo();
				yield break;
			}

			// ロゴ表示済みのためタイトルへ
			GotoTitle();
		}
		
		/// <summary>
		/// ロゴ表示コルーチン.
		/// </summary>
		private IEnumerator CoroutineLogo()
		{
			DrawConsoleLog("Logo");

			// 一定時間で終了
			wtc.StartTimer(TitleDefine.waitTimeArray[(int)currentState], GotoWarning);
			
			SingletonMonoBehaviour<SEManager<AdvertiseSEManager.CueId>>.Instance.Play(AdvertiseSEManager.CueId.kLogoVoice);
			
			// Two exits: the timer started above calls GotoWarning after the logo's wait time, and
			// a tap calls it here; ChangeState ignores the later request once Warning is current.
			yield return StartCoroutine(WaitTap());

			GotoWarning();
			yield break;
		}
		
		/// <summary>
		/// 注意事項表示コルーチン.
		/// </summary>
		private IEnumerator CoroutineWarning()
		{
			DrawConsoleLog("Warning");
			// Warning starts no timer of its own; only a tap moves on to Title.
			yield return StartCoroutine(WaitTap());
			GotoTitle();
			yield break;
		}

		/// <summary>
		/// 通常タイトル表示コルーチン.
		/// </summary>
		private IEnumerator CoroutineTitle()
		{
			DrawConsoleLog("Title");
			
			// ムービーファイルがあったらタイマーをかける
			if (this.ui.GetMovieView().IsExistOpeningFile()) {
				// With an opening movie file the idle timer leads to the movie; without one the
				// timer runs with no callback.
				this.wtc.StartTimer(TitleDefine.waitTimeArray[(int)this.currentState], GotoMovie);
			} else {
				this.wtc.StartTimer(TitleDefine.waitTimeArray[(int)this.currentState]);
			}

            // BGM starts only if not already playing, so returning to title from a dialog does not
            // restart it; after the movie, which stops it, it starts again.
            if (!SingletonMonoBehaviour<TitleBGMController>.Instance.IsPlay())
			{
                SingletonMonoBehaviour<TitleBGMController>.Instance.Play();
			}

			yield return StartCoroutine(WaitTap());

			// After the tap the inheritance and cache-clear buttons stop receiving raycasts, so
			// they cannot start their flows during the checks; the Title case of ChangeState turns
			// them back on.
			this.ui.GetUiButtonInheritance().SetEnableLaycastTarget(false);
			this.ui.GetUiButtonCacheClear().SetEnableLaycastTarget(false);

			if (TitleDefine.IsAgreeTermsOfService())
			{
				StartCoroutine(ChangeState(eState.CheckGameVersion));
			}
			else
			{
				// 利用規約画面へ移行
				StartCoroutine(ChangeState(eState.TermsOfService));

				// Same ordering as the buttons in Start: ChangeState has already set
				// TermsOfService, so this timer uses that state's wait time.
				this.wtc.StartTimer(TitleDefine.waitTimeArray[(int)this.currentState]);

				// 利用規約確認ダイアログ
				var dialogSelect = this.ui.GetUiTermsOfService();
				dialogSelect.Open(null, () =>
				{
					if (dialogSelect.IsYes)
					{
						TitleDefine.SavePlayerPrefsTitleTermsOfService();
						StartCoroutine(ChangeState(eState.CheckGameVersion));
					}
					else
					{
						DeagreeTermsOfService();
					}
				});
			}
			
			yield break;
		}

		/// <summary>
		/// タイトルムービー表示
		/// </summary>
		private IEnumerator CoroutineTitleMovie()
		{
			DrawConsoleLog("Movie");
			
			// Buttons stay disabled for the whole movie; the Title case re-enables them on the way
			// back.
			this.ui.GetUiButtonInheritance().SetEnableLaycastTarget(false);
			this.ui.GetUiButtonCacheClear().SetEnableLaycastTarget(false);
			
			yield return StartCoroutine(FadeOut());
			
			var view = ui.GetMovieView();
			
			// タイトルを消す
			this.ui.GetUiTitle().SetVisible(false);
			
			// ムービー再生
			view.SetVisible(true);
			
			// BGM停止
            SingletonMonoBehaviour<TitleBGMController>.Instance.Stop();

			// 再生時間が過ぎた場合のためにタイマーを設定しておく
			this.wtc.StartTimer(TitleDefine.waitTimeArray[(int)this.currentState], GotoTitle);

			// Playing then pausing keeps the video from advancing while the screen fades in; it
			// resumes only after FadeIn finishes.
			view.Play(TitleDefine.PLAY_MOVIE_SEEK_POSITION);
			this.isPlayMovie = true;
			view.Pause(true);

			yield return StartCoroutine(FadeIn());

			view.Pause(false);
			
			// タッチさせないフィルタ表示
			this.ui.GetUiTapFilter().SetVisible(true);
			
			// Ends on a tap or when OnFinishedMovie clears isPlayMovie; the timer started above is
			// a third exit through GotoTitle.
			while (!this.IsTap && this.isPlayMovie)
			{
				yield return null;
			}
			this.IsTap = false;

			// タッチさせないフィルタ非表示
			this.ui.GetUiTapFilter().SetVisible(false);
			
			GotoTitle();
			yield break;
		}

		/// <summary>
		/// バージョンチェックフロー.
		/// </summary>
		private IEnumerator CheckFlow_GameVersion()
		{
			DrawConsoleLog("CheckFlow_GameVersion");
			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
			
			// 一定時間でエラー
			wtc.StartTimer(TitleDefine.waitTimeArray[(int)currentState]);

			// プラットォーム毎の最新バージョンを取得する
			var store = this.gameObject.GetComponent<PlatformStore>(); 
			// The store version is fetched before the server check, since store.CheckLatestVersion
			// below compares against it.
			yield return store.GetStoreVersion();

			// アプリバージョンチェック
			bool isUpdate = false;
			bool finished = false;
			// retStatus false counts as an update being required: retStatus false gives isUpdate =
			// true and the store dialog; an error leaves isUpdate unchanged and is reported to
			// ErrorLogging instead.
			yield return StartCoroutine(SingletonMonoBehaviour<LoginManager>.Instance.CheckGameVersion((bool retStatus, System.Exception error) => {
				if (error != null) {
					SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(error.Message);
					Debug.Log(error);
				} else {
					isUpdate |= !retStatus;
				}
				finished = true;
			}));
			while (!finished) {
				yield return null;
			}
			
			// エラー再実行で強制終了する為に対応
			if (SingletonMonoBehaviour<LoginManager>.Instance.IsSystemError) {
				yield break;
			}
			
			if (SingletonMonoBehaviour<LoginManager>.Instance.IsMaintenance) {
				// The maintenance notice's callback reruns this check directly, outside
				// ChangeState, so the state stays CheckGameVersion.
				this.gameObject.GetComponent<TitleNetworkError>().MaintenanceOpen(()=>{
					StartCoroutine(CheckFlow_GameVersion());
				});
				yield break;
			}
			
			// エラー再実行で強制終了する為に対応
			SingletonMonoBehaviour<ErrorLogging>.Instance.SetErrorHandle();
			
			// ストアのバージョンチェック
			isUpdate |= store.CheckLatestVersion(true);
			
			// isUpdate combines the server result and the store check; either one true shows the
			// store dialog, which returns to title whether or not the store was opened.
			if (isUpdate)
			{
				SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();
				CommonDialogSelect dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogSelect;
				dialog.SetInfo(TitleDefine.TEXT_CHECK_GAME_VERSION_TITLE, 
					TitleDefine.TEXT_CHECK_GAME_VERSION_TEXT, TextAnchor.MiddleCenter);
				dialog.SetAction(null, () =>
				{
					if (dialog.IsYes)
					{
						this.gameObject.GetComponent<PlatformStore>().Open();
					}
					this.BackTitle();
				});
				dialog.Open(CommonDialogSelect.ButtonType.STORE_CANCEL);
			}
			else
			{
				// Both checks passed: continue to the maintenance check.
				StartCoroutine(ChangeState(eState.CheckMaintenance));
			}
			
			yield break;
		}

		/// <summary>
		/// メンテナンスチェック.
		/// </summary>
		private IEnumerator CheckFlow_Maintenance()
		{
			DrawConsoleLog("CheckFlow_Maintenance");
			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
			
			// 一定時間でエラー
			wtc.StartTimer(TitleDefine.waitTimeArray[(int)currentState]);

			// At most one of the three error flags is set per load, by exception type;
			// staticDataLoaded is set in every case so the wait below ends.
			bool IsMaintenance = false;
			bool IsNetworkIssue = false;
			bool staticDataLoaded = false;
			bool IsError = false;

			// エラー再実行で強制終了する為に対応
			SingletonMonoBehaviour<ErrorLogging>.Instance.RemoveErrorHandle();
			
			// マスターデータをロード
			StaticDataManager.Instance.Load((Exception error) => {
				if (error != null) {
					if (error is SetupMaintenanceException) {
						Log.Warning("Maintenance Error", error);
						IsMaintenance = true;
					} else if (error is SetupNetworkException) {
						Log.Warning("Network Error", error);
						IsNetworkIssue = true;
					} else {
						IsError = true;
						SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(error.Message);
					}
				}
				staticDataLoaded = true;
			});
			while (!staticDataLoaded) {
				yield return null;
			}

			if (IsError) {
			}
			else if (IsMaintenance) {
				// Maintenance reruns this check directly once the notice is closed, keeping the
				// state CheckMaintenance.
				this.gameObject.GetComponent<TitleNetworkError>().MaintenanceOpen(()=>{
					StartCoroutine(CheckFlow_Maintenance());
				});
			}
			else if (IsNetworkIssue) {
				// A network failure restarts from CoroutineMageSetup, which re-inits auth and,
				// with IsPassedLogo already set, goes back to Title.
				this.gameObject.GetComponent<TitleNetworkError>().NetworkErrorOpen(TitleNetworkError.eNetworkErrorType.STATIC_DATA,()=>{
					//引数に指定した処理を実行する
					StartCoroutine(CoroutineMageSetup());
				});
			}
			else {
				//　エラー再実行で強制終了する為に対応
				SingletonMonoBehaviour<ErrorLogging>.Instance.SetErrorHandle();
				// Master data loaded without error: continue to the asset bundle download.
				StartCoroutine(ChangeState(eState.CheckAssetBundle));
			}
			yield break;
		}
		
		/// <summary>
		/// アセットバンドルダウンロードフロー.
		/// </summary>
		private IEnumerator CheckFlow_AssetBundle()
		{
			DrawConsoleLog("CheckFlow_AssetBundle");
			
			// 一定時間でエラー
			wtc.StartTimer(TitleDefine.waitTimeArray[(int)currentState]);

			// Only the second callback advances to user registration; the first and third return
			// to title without fading.
			yield return StartCoroutine(
				GetComponent<TitleAssetDownloadController>().AssetBundleDownload(
					() =>
					{
						BackTitle();
					},
					() =>
					{
						GotoUserRegister();
					},
					() =>
					{
						BackTitle();
					})
				);
		}
		
		
		/// <summary>
		/// ユーザーネーム登録チェック.
		/// </summary>
		private IEnumerator CheckFlow_UserRegister()
		{
			DrawConsoleLog("CheckFlow_UserRegister");
			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
				
			// 一定時間でエラー
			wtc.StartTimer(TitleDefine.waitTimeArray[(int)currentState]);
			
			//　すでに登録済みならスキップ
			if (string.IsNullOrEmpty(GameSettings.UserId)) {
				// Registration runs only when no UserId is stored; with one, the flow goes
				// straight to login.
				Log.Info("[User] Register");
				bool finished = false;
				yield return StartCoroutine(SingletonMonoBehaviour<LoginManager>.Instance.RegisterUser((Exception error) => {
					if (error != null) {
						SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(error.Message);
						Debug.Log(error);
					}
					finished = true;
				}));
				while (!finished) {
					yield return null;
				}
				
				if (SingletonMonoBehaviour<LoginManager>.Instance.IsSystemError) {
					yield break;
				}
				
				if (SingletonMonoBehaviour<LoginManager>.Instance.IsMaintenance) {
					this.gameObject.GetComponent<TitleNetworkError>().MaintenanceOpen(()=>{
						StartCoroutine(CheckFlow_UserRegister());
					});
					yield break;
				}
			
				//　エラー再実行で強制終了する為に対応
				SingletonMonoBehaviour<ErrorLogging>.Instance.SetErrorHandle();
			}
			
			// 次へ
			StartCoroutine(ChangeState(eState.CheckUserLogin));
			Log.Info("[User] Register OK");
		}

		/// <summary>
		/// ユーザーログインチェック.
		/// </summary>
		private IEnumerator CheckFlow_UserLogin()
		{
			DrawConsoleLog("CheckFlow_UserLogin");
			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
				
			// 一定時間でエラー
			wtc.StartTimer(TitleDefine.waitTimeArray[(int)currentState]);
			
			// ログイン
			Log.Info("[User] Login " + GameSettings.UserId);
			bool finished = false;
			yield return StartCoroutine(SingletonMonoBehaviour<LoginManager>.Instance.LoginUser((Exception error) => {
				if (error != null) {
					SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(error.Message);
					Debug.Log(error);
				}
				finished = true;
			}));
			while (!finished) {
				yield return null;
			}
			
			if (SingletonMonoBehaviour<LoginManager>.Instance.IsSystemError) {
				yield break;
			}
			
			// エラー時の終了コード
			if (SingletonMonoBehaviour<LoginManager>.Instance.IsMaintenance) {
				this.gameObject.GetComponent<TitleNetworkError>().MaintenanceOpen(()=>{
					StartCoroutine(CheckFlow_UserLogin());
				});
				yield break;
			}
			
			// The friend ID is saved only the first time, when nothing is stored under
			// KEY_FRIEND_ID.
			if (!PlayerPrefs.HasKey(GameDataManager.KEY_FRIEND_ID))
			{
				// 保存されたフレンドIDがない場合は保存をしておく
				this.ui.GetUiText().SaveFriendId(FriendManager.Instance.MyFriendId);
			}
			
			Log.Info("[User] Login OK: " + UserDataManager.Instance.User);
			
			//　エラー再実行で強制終了する為に対応
			SingletonMonoBehaviour<ErrorLogging>.Instance.SetErrorHandle();

			StartCoroutine(ChangeState(eState.CheckCloseApplicationSupport));
		}

		/// <summary>
		/// アプリケーション終了対応チェック.
		/// </summary>
		private IEnumerator CheckFlow_CloseApplicationSupport()
		{
			DrawConsoleLog("CheckFlow_CloseApplicationSupport");

			// 一定時間でエラー
			wtc.StartTimer(TitleDefine.waitTimeArray[(int)currentState]);

			// NONE continues at once; any other status shows a notice and waits for it to close
			// before continuing.
			CloseApplicationSupport.Status supportStatus = CloseApplicationSupport.CheckVisibleSupport();
			if (supportStatus == CloseApplicationSupport.Status.NONE)
			{
				StartCoroutine(ChangeState(eState.CheckUserLoginAfter));
			}
			else
			{

				// アプリ開発者からの対応ダイアログ必要な場合は表示
				SingletonMonoBehaviour<LoadingWindowManager>.Instance.Hide();

				// BATTLE, BATTLE_RESULT and PACK_OPEN each pick their text; any other non-NONE
				// status keeps the empty message.
				string message = string.Empty;
				if(supportStatus == CloseApplicationSupport.Status.BATTLE)
				{
					message = TitleDefine.TEXT_CLOSE_APPRICATION_SUPPORT_BATTLE;
				}
				else if(supportStatus == CloseApplicationSupport.Status.BATTLE_RESULT)
				{
					message = TitleDefine.TEXT_CLOSE_APPRICATION_SUPPORT_BATTLE_RESULT;
				}
				else if(supportStatus == CloseApplicationSupport.Status.PACK_OPEN)
				{
					message = TitleDefine.TEXT_CLOSE_APPRICATION_SUPPORT_PACK_OPEN;
				}

				CommonDialogBase commonDialog = null;
				// BATTLE uses the disconnect dialog with left-aligned text; every other status
				// uses the announcement dialog with centered text.
				if(supportStatus == CloseApplicationSupport.Status.BATTLE){
					commonDialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogDisconnect;
					SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogDisconnect.SetInfo(TitleDefine.TEXT_CLOSE_APPRICATION_SUPPORT_TITLE, 
						message, TextAnchor.MiddleLeft);
				}
				else
				{
					commonDialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogAnnouncement;
					SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogAnnouncement.SetInfo(TitleDefine.TEXT_CLOSE_APPRICATION_SUPPORT_TITLE, 
						message, TextAnchor.MiddleCenter);
				}

				commonDialog.SetAction(null, () =>
				{
					// PrefsをクリアしてOKのときだけ状態をもどす
					SingletonMonoBehaviour<LoadingWindowManager>.Instance.Show();
					// The stored status is saved as false only after the player closes the notice,
					// and only then does the flow move on.
					GameDataManager.SaveCloseApplicationSupportStatus(supportStatus, false);
					StartCoroutine(ChangeState(eState.CheckUserLoginAfter));
				});
				commonDialog.Open();
			}
			yield break;
		}

		/// <summary>
		/// ユーザーログイン後チェック.
		/// </summary>
		private IEnumerator CheckFlow_UserLoginAfter()	
		{
			DrawConsoleLog("CheckFlow_UserLoginAfter");
			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
				
			// 一定時間でエラー
			wtc.StartTimer(TitleDefine.waitTimeArray[(int)currentState]);

			// リストアチェック
			yield return StartCoroutine(SingletonMonoBehaviour<Shop.PurchaseController>.Instance.RequestRestore(false, false));
			// A game-server error during the restore stops the flow here, before any resources are
			// loaded.
			if (SingletonMonoBehaviour<Shop.PurchaseController>.Instance.IsErrorGameServer())
			{
				yield break;
			}

			// ローカルCSVデータ読み込み
			yield return StartCoroutine(SingletonMonoBehaviour<GeneralSystemDataManager>.Instance.LoadResource());

			//　サウンドデータロード
			yield return StartCoroutine(SingletonMonoBehaviour<SoundBindManager>.Instance.BindSoundBank(SingletonMonoBehaviour<SoundBindManager>.Instance.BindCpkName));
			//　サウンドシート登録の後、Cueに渡せるリストを作成
			SingletonMonoBehaviour<SoundBindManager>.Instance.AddCueSheet("BANK_BGM");

			//ミッションの進捗確認準備が終わっているかの是非
			SingletonMonoBehaviour<MissionManager>.Instance.SetupMission();

			// Fading out before closing the loading window keeps the screen black while the next
			// scene loads.
			yield return StartCoroutine(FadeOut());
			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

			var tutorial = Alralin.Modules.Managers.UserDataManager.Instance.Tutorial;//#BackTitleしたときにもチュートリアル実施かの判定のため、設置
			// clear is true only when the last completed tutorial step is RECIEVED_REWARD.
			var clear = tutorial.LastCompletedStep == (int)Tutorial.TutorialDefine.CompleteStep.RECIEVED_REWARD;
			// Tutorial scene when the tutorial was neither skipped nor cleared; otherwise the name
			// check chooses between name input and the top scene.
			if ( (!tutorial.HasSkipped) && (!clear) )
			{
				SingletonMonoBehaviour<GameDataManager>.Instance.TutorialMode = GameDataManager.eTutorialMode.NORMAL;
				// AddTo(this) ties the load subscription to this component, so it is disposed when
				// its GameObject is destroyed.
				SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(SceneDefine.Tutorial.ToString()).Subscribe().AddTo(this);
			}
			else
			{
				// ユーザー名未入力チェック
				if (UserDataManager.Instance.User.Name.CompareTo(string.Empty) == 0)
				{
					// Example: skipped but not cleared with an empty name gives
					// TUTORIAL_GOTO_CHARA_SELECT; cleared with an empty name gives
					// TUTORIAL_GOTO_TOP.
					SingletonMonoBehaviour<GameDataManager>.Instance.TopMode = clear ? GameDataManager.eTopMode.TUTORIAL_GOTO_TOP : GameDataManager.eTopMode.TUTORIAL_GOTO_CHARA_SELECT;
					SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(SceneDefine.UserNameInput.ToString()).Subscribe().AddTo(this);
					// Title BGM is stopped only on the name-input path.
					SingletonMonoBehaviour<TitleBGMController>.Instance.Stop();
				}
				else
				{
					// トップへ
					SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(SceneDefine.RankMatchAnnounce.ToString()).Subscribe().AddTo(this);
				}
			}
			
			yield break;			
		}
		
		/// <summary>
		/// フェードアウト.
		/// </summary>
		private IEnumerator FadeOut()
		{
			//フェードアウト開始
			SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(FADE_TIME);
			
			//フェード終了待ち	
			while(!SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd())
			{
				// Polls FadeManager once per frame until it reports the fade finished.
				yield return null;
			}	
		}
		
		/// <summary>
		/// フェードイン.
		/// </summary>
		private IEnumerator FadeIn()
		{
			// 何色を使うか
			SingletonMonoBehaviour<FadeManager>.Instance.SetColor(Color.black);
			
			//フェードイン開始
			SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(FADE_TIME);
			
			//フェード終了待ち	
			while(!SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd())
			{
				yield return null;
			}	
		}

		#endregion

		/// <summary>文字列をログに表示</summary>
		/// <param name="i_str">文字列</param>
		private void DrawConsoleLog(string i_str)
		{
		}
	}
}
