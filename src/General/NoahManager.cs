/*
 * Wraps the Noah SDK plugin for the game. Start finds the "Noah" GameObject's NoahHandlerEx.
 * Initialize then reads the friend id into GUID, registers the commit, resume and suspend
 * callbacks, builds one retry counter per request kind and connects. A successful connect chains
 * into RequestGUID, and a successful commit opens the reward view when rewards are waiting. Each
 * retryable request has a public entry that resets its counter unless called with isRetry true,
 * and a result callback that calls Retry on Unconnect or Failure; Retry re-invokes the same entry
 * with true. Offer, banner wall and shop requests are sent without any retry.
 */
using UnityEngine;
using System.Collections;
using NoahUnity;

namespace General
{
	public class NoahManager : SingletonMonoBehaviour<NoahManager> {

		/// <summary>
		/// Upper bound used by Retry. A request kind's entry is re-run on its first three failures
		/// since the last reset; the fourth failure returns false and nothing is re-sent.
		/// </summary>
		private const int RETRY_NUM = 3;

		/// <summary>
		/// Each value is an index into m_retryList. NUM is not a request but the count used to
		/// build the list, so a new kind must go before NUM and get a callback in SetupCallBack.
		/// </summary>
		private enum RetryTopix
		{
			CONNECT = 0,
			GUID,
			BANNER,
			REWARD,
			REVIEW,
			USE_POINT,
			NUM,
		}
		
		/// <summary>
		/// Filled from GameDataManager.GetFriendId in Initialize. RequestGUID and ShowBannerView do
		/// nothing while it is null or empty, and it is passed to the offer and shop calls.
		/// </summary>
		public string	 		GUID	{ get; set; }
		
		/// <summary>
		/// Taken from the "Noah" object in Start. Connect and the resume/suspend hooks go through
		/// it.
		/// </summary>
		private NoahHandlerEx 	m_handlerEx;
		/// <summary>
		/// Amount remembered by UsePoint(int, bool), so that a retry through UsePoint(bool) sends
		/// the same value.
		/// </summary>
		private int				m_useVM;
		
		/// <summary>
		/// Per-request retry state. retryCount counts re-runs since the last Reset, and
		/// retryCallback is the public entry that Retry calls with isRetry true.
		/// </summary>
		private class RetryInfo
		{
			public int					retryCount		 = 0;
			public System.Action<bool>	retryCallback	 = null;
			
			public void Reset()
			{
				retryCount = 0;
			}
		}
		
		/// <summary>
		/// Built by SetupCallBack with one entry per RetryTopix value, in enum order. It stays null
		/// until Initialize reaches SetupCallBack, so the entry methods that index it need
		/// Initialize to have run.
		/// </summary>
		private System.Collections.Generic.List<RetryInfo>	m_retryList;
		
		/// <summary>
		/// If no object named "Noah" exists, Initialize is never called, so the handler, GUID and
		/// retry list all stay unset.
		/// </summary>
		void Start()
		{
			GameObject dObj = GameObject.Find( "Noah" );
			if( dObj == null )
			{
				Debug.Log("[E] Not Found Noah Object");
				return;
			}
			
			m_handlerEx = dObj.GetComponent<NoahHandlerEx>();
			
			Initialize ();
		}
		
		/// <summary>
		/// May be called again. SetupCallBack clears and rebuilds the retry list, and
		/// Connect(false) starts a fresh attempt with its counter reset.
		/// </summary>
		public void Initialize()
		{
			m_handlerEx.SetEnableNoahDebug(false); // キャンペーンが動いていない時はDebugをfalseにする(公開はfalseをつける)
			
			if(m_handlerEx != null)
			{
				// GUID has to be set before Connect, because the success path of OnConnectCallback
				// calls RequestGUID, which skips the request while GUID is empty.
				GUID = GameDataManager.GetFriendId();
				SetupCallBack();
				Connect(false);
			}
		}
		
		private void SetupCallBack()
		{
			// コミット結果のコールバックを設定する
			NoahUnity.Noah.Instance.commitCallback = new NoahUnity.NoahPlugin.CommitCallback(OnCommitCallback);
			
			// FBなどWEB表示の始まりと終わり(SuspendとResume)を受け取ることが出来る(ゲーム側で音を止める等の動作が必要がある場合に使用する)
			if(m_handlerEx != null)
			{
				m_handlerEx.ResumeCallback	= OnResumeCallback;
				m_handlerEx.SuspendCallback	= OnSuspendCallback;
			}
			
			// リトライ情報の初期化
			if( m_retryList == null )
			{
				m_retryList = new System.Collections.Generic.List<RetryInfo>();
			}
			
			// Clearing before adding keeps exactly NUM entries when Initialize runs more than
			// once.
			m_retryList.Clear();
		
			RetryInfo retryInfo;
			for( int i=0 ; i<(int)RetryTopix.NUM ; ++i )
			{
				retryInfo = new RetryInfo();
				retryInfo.Reset();
				m_retryList.Add( retryInfo );
			}
			
			// Method groups bind to Action<bool>. For UsePoint this picks the UsePoint(bool)
			// overload, so a retry reuses m_useVM instead of taking a new amount.
			m_retryList[(int)RetryTopix.CONNECT].retryCallback		= Connect;
			m_retryList[(int)RetryTopix.GUID].retryCallback			= RequestGUID;
			m_retryList[(int)RetryTopix.BANNER].retryCallback		= ShowBannerView;
			m_retryList[(int)RetryTopix.REWARD].retryCallback		= ShowRewardView;
			m_retryList[(int)RetryTopix.REVIEW].retryCallback		= ShowReviewDialog;
			m_retryList[(int)RetryTopix.USE_POINT].retryCallback	= UsePoint;
		}
		
		/// <summary>
		/// Increments first, then compares. With RETRY_NUM 3, counts 1, 2 and 3 re-call the entry
		/// with isRetry true and return true, while count 4 returns false and leaves the count
		/// above the limit until a reset. The loop ends on a non-failure result, on the fourth
		/// failure, or when the re-called entry returns early and sends nothing.
		/// </summary>
		private bool Retry( RetryTopix i_topix )
		{
			RetryInfo retryInfo = m_retryList[(int)i_topix];
		
			// リトライ回数の更新と判定
			retryInfo.retryCount++;
			if( retryInfo.retryCount <= RETRY_NUM )
			{
				// ここから再度リトライ用の関数を呼び出す 
				if( retryInfo.retryCallback != null )
				{
					// リトライ指定のフラグをコールバック用の関数に渡す
					retryInfo.retryCallback(true);
				}
				
				return true;
			}
			
			return false;
		} 
		
		// -----------------------------------------------------------------------------------
		// NOAH API 
		
		/**
		 * エラー内容を文字列で取得します。
		 * @return	エラーメッセージ
		 */
		public string GetLastErrorMessage()
		{
			// A null from the SDK becomes string.Empty, so callers never receive null.
			string dMessage = Noah.Instance.GetLastErrorMessage();
			
			if( dMessage != null )
			{
				return dMessage;
			}
			
			return string.Empty;
		}
		
		/// <summary>
		/// 接続状況を返す
		/// </summary>
		/// <returns>true:接続中</returns>
		public bool IsConnecting()
		{
			// Logs on every call. Every public entry below checks this first, so each request
			// attempt produces this log line.
			Debug.Log("[Noah] Connecting:"+Noah.Instance.IsConnecting() );
			return Noah.Instance.IsConnecting();
		}
		
		/* ==================================================================
		 *  サーバへ接続します。
		 * =================================================================== */
		public void Connect( bool isRetry=false )
		{
			// A caller-started connect begins a fresh count. Retry passes true, so the count keeps
			// rising across attempts.
			if( !isRetry )
			{
				RetryInfo retryInfo = m_retryList[(int)RetryTopix.CONNECT];
				retryInfo.Reset();
			}

			m_handlerEx.Connect(OnConnectCallback);
		}
		
		/*! コールバック情報
		 *  @param hashTable {"result", "0"},
		 * 	@param State.noah_success => 成功
         * 	@param State.noah_failurse => 失敗
		 * 	@param State.noah_unconnected => 未接続
		 */
		private void OnConnectCallback(Hashtable hashTable)
		{
			if( hashTable == null )
			{
				return;
			}
			// The result is read as a string and parsed as an int. A missing "result" key gives
			// null and ToString throws, and a non-numeric value makes int.Parse throw. In each
			// switch, result states with no case are ignored.
			string result = hashTable["result"].ToString();
			switch (Noah.ConvertResultState(int.Parse(result))) {
				// Unconnect and Failure are handled the same way: re-connect until Retry returns
				// false, after which nothing more happens here.
				case Noah.ResultState.Unconnect:
					Debug.Log("[I] OnConnectCallBack: Unconnected");
					
					// リトライ実行
					if( !Retry(RetryTopix.CONNECT) )
					{
						// 通信エラー
					}
					break;
				case Noah.ResultState.Failure:
					Debug.Log("[I] OnConnectCallBack: Failure");
					
					// リトライ実行
					if( !Retry(RetryTopix.CONNECT) )
					{
						// 通信エラー
				    }
					break;
				case Noah.ResultState.Success:
					Debug.Log("[I] OnConnectCallBack: Success");
					
					// Chains GUID registration after every successful connect, including one
					// reached through a retry.
					RequestGUID();
					break;
			}
		}
		
		/*! コールバック情報
		 *  @param hashTable
		 *  {"result", "0"	},
		 * 	@param State.noah_success => 成功
         * 	@param State.noah_failurse => 失敗
		 * 	@param State.noah_unconnected => 未接続
		 */
		private void OnCommitCallback(Hashtable hashTable)
		{
			if( hashTable == null )
			{
				return;
			}
			
			string result = hashTable["result"].ToString();
			switch (Noah.ConvertResultState(int.Parse(result))) {
				case Noah.ResultState.Unconnect:
					Debug.Log("[I] OnCommitCallback: Unconnected");
					
					// 現状はリトライ実行すると報酬演出が破裂する可能性がある・・・
					break;
				case Noah.ResultState.Failure:
					Debug.Log("[I] OnCommitCallback: Failure");
					
					// 現状はリトライ実行すると報酬演出が破裂する可能性がある・・・
					break;
				case Noah.ResultState.Success:
					Debug.Log("[I] OnCommitCallback: Success");
					
					// GetRewardNum returns 0 when disconnected or when the reward flag is off, so
					// the view opens only when the SDK reports at least one pending reward.
					// ShowRewardView runs with isRetry false, which resets the reward counter.
					if (GetRewardNum() > 0)
					{
						ShowRewardView();
					}
					break;
				// CommitOver is only logged; no retry or view follows.
				case Noah.ResultState.CommitOver:
					Debug.Log("[I] OnCommitCallback: CommitOver");
					break;
			}
		}
		
		/// <summary>
		/// [必須] Noahに登録する端末固有のGUIDを設定する
		/// </summary>
		/// <param name="isRetry">WebView閉じた後のリトライの場合はtrue</param>
		public void RequestGUID( bool isRetry=false )
		{
			// 接続状態をみて、接続されていなければ処理しない
			if( !IsConnecting() )
			{
				// An early return here, even during a retry, sends nothing. No callback then
				// arrives, so the retry chain stops.
				return;
			}
			
			// GUIDを取得出来ていない場合は処理しない
			if( string.IsNullOrEmpty(GUID) )
			{
				return;
			}
			
			// GUID取得リクエストのリトライ情報の初期化
			if( !isRetry )
			{
				RetryInfo retryInfo = m_retryList[(int)RetryTopix.GUID];
				retryInfo.Reset();
			}
			
			// OnGUIDCallback receives the result. On Unconnect or Failure it re-enters this method
			// with isRetry true through Retry.
			Noah.Instance.SetGUID(GUID, OnGUIDCallback);
		}
		
		/*! @brief
		 *  @param hashTable
		 *  {"result", "0"	},
		 * 	@param State.noah_success => 成功
         * 	@param State.noah_failurse => 失敗
		 * 	@param State.noah_unconnected => 未接続
		 */
		/// <summary>
		/// SetGUIDのコールバックです。
		/// </summary>
		/// <param name="hashTable">Hash table.</param>
		private void OnGUIDCallback( Hashtable hashTable )
		{
			if( hashTable == null )
			{
				return;
			}
			
			string result = hashTable["result"].ToString();
			switch (Noah.ConvertResultState(int.Parse(result))) {
				case Noah.ResultState.Unconnect:
					Debug.Log("[I] OnGUIDCallBack: Unconnected");
					
					// リトライ実行
					if( !Retry(RetryTopix.GUID) )
					{
						// 通信エラー 
					}
					break;
				case Noah.ResultState.Failure:
					Debug.Log("[I] OnGUIDCallBack: Failure");
					
					// リトライ実行
					if( !Retry(RetryTopix.GUID) )
					{
						// 通信エラー 
					}
					break;
				case Noah.ResultState.Success:
					Debug.Log("[I] OnGUIDCallBack: Success");
					break;
			}
		}
		
		/// <summary>
		/// Resume時のコールバックです。
		/// FBやブラウザから戻ったタイミングです。
		/// Noah側のリトライ処理が走るので、SDK側でもリトライ実行できるように初期化しておく
		/// </summary>
		private void OnResumeCallback()
		{
			// Zeroes every counter, so each request kind gets a full three retries again. This
			// only resets counts; it does not re-send a request that already passed the limit.
			foreach( RetryInfo retryInfo in m_retryList )
			{
				retryInfo.Reset();
			}
		}
		
		/// <summary>
		/// Suspendのコールバックです。
		/// FBやブラウザ起動のタイミングです。
		/// </summary>
		private void OnSuspendCallback()
		{
		}
		
		// -----------------------------------------------------------------------------------
		// Banner
		
		/// <summary>
		/// バナーを表示する。
		/// Showコールバックの成功時はサイドメニュー、広告、お知らせに対応します。
		/// </summary>
		/// <param name="isRetry">WebView閉じた後のリトライの場合はtrue</param>
		public void ShowBannerView(bool isRetry=false)
		{
			// 接続状態をみて、接続されていなければ処理しない
			if( !IsConnecting() )
			{
				return;
			}
			
			// GUIDを取得出来ていない場合は処理しない
			if( string.IsNullOrEmpty(GUID) )
			{
				return;
			}
			
			// The SDK's banner flag gates the request. When the flag is off, nothing is shown and
			// the counter is not touched.
			if( Noah.Instance.GetBannerFlag() == false )
			{
				return;
			}
			
			// Bannerリクエストのリトライ情報の初期化
			if( !isRetry )
			{
				RetryInfo retryInfo = m_retryList[(int)RetryTopix.BANNER];
				retryInfo.Reset();
			}
			
			// 画面サイズの取得
			Resolution re = Screen.currentResolution;
			
			// デバイスの解像度を取得
			float dpi = Screen.dpi;
			
			// ディスプレイサイズ(インチ)の取得
			float xInch = re.width  / dpi;
			float yInch = re.height / dpi;
			// inch is the diagonal computed from the reported resolution and dpi. For example,
			// 1080x1920 at 400 dpi gives 2.7 by 4.8 inches, about 5.5, so the 320x50 banner is
			// chosen. A dpi of 0 makes both float divisions infinite, which selects 728x90.
			float inch = Mathf.Sqrt( xInch*xInch + yInch * yInch );
			
			// iOS /android
			float displayHeight = 1920.0f;
			float displayWidth = 1080.0f;
			
			// 1920/1080 ≈ 1.778 is the height/width of the reference layout. aspect is
			// height/width as well, so the comparison below uses matching ratios.
			float displayAspect = displayHeight / displayWidth;
			// aspect uses Screen.width and Screen.height, while inch above uses
			// Screen.currentResolution.
			float aspect = (float)Screen.height / (float)Screen.width;
			
			// 横サイズを基準に表示倍率を調整する
			float imageScale = 1.0f;
			float offsetY	 = 0.0f;
			// Only screens at least as tall as the 1920x1080 reference are adjusted. A 1536x2048
			// portrait screen (aspect about 1.333) keeps scale 1 and offsetY 0. imageScale is used
			// here only to derive offsetY.
			if( displayAspect <= aspect )
			{
				// With aspect 2.0 (1080x2160), the scale is about 0.889 and offsetY is 2160 * 0.0556 ≈
				// 120 px.
				imageScale = displayAspect / aspect;
				
				// 中心座標から描画サイズの半分を引いたものがオフセットになる
				offsetY = Screen.height * ( ( 1.0f - imageScale ) * 0.5f );
			}
			
			// 基本的にポートレート
			Noah.Instance.SetOfferWebViewOrientation( Noah.Orientation.PORTRAIT_UPRIGHT );

			// Bannerサイズの決定
			Noah.BannerSize bannerSize = ( inch > 6.0f ) ? Noah.BannerSize.SIZE_728x90 : Noah.BannerSize.SIZE_320x50;
			
			// バナービューを表示
			Noah.Instance.ShowBannerView(bannerSize, 0f, offsetY, OnBannerViewCallback);
			Noah.Instance.SetBannerEffect(Noah.BannerEffect.EFFECT_SLIDE_TO_LEFT);
		}
		
		/// <summary>
		/// Also called from OnBannerViewCallback when the result is Close.
		/// </summary>
		public void CloseBannerView()
		{
			Noah.Instance.CloseBanner();
		}
		
		/*!	@param hashTable
		 * 	{"result", "0"	},
		 * 	@param State.noah_unconnected	    => 未接続
         * 	@param State.noah_failurse			=> errno:エラーメッセージ
		 * 	@param State.noah_success			=> 配信済み
		 * 	@param State.noah_initialization_completion => Banner処理完了
		 * 	@param State.noah_unimplemented		=> 配信なし
		 * 	@param State.noah_push_response_ok	=> push 「はい」選択
		 * 	@param State.noah_push_response_close	=> push 「いいえ」選択
		 * 	@param State.noah_push_response_change	=> player未設定
		 */
		private void OnBannerViewCallback(Hashtable hashTable)
		{
			if( hashTable == null )
			{
				return;
			}
			
			string result = hashTable["result"].ToString();
			switch (Noah.ConvertResultState(int.Parse(result))) {
				case Noah.ResultState.Unconnect:
					Debug.Log("[I] OnBannerViewCallback: Unconnected");
					
					// リトライ実行
					if( !Retry(RetryTopix.BANNER) )
					{
						// 通信エラー 
					}
					break;
				case Noah.ResultState.Failure:
					Debug.Log("[I] OnBannerViewCallback: Failure");
					
					// リトライ実行
					if( !Retry(RetryTopix.BANNER) )
					{
						// 通信エラー 
					}
					break;
				case Noah.ResultState.Success:
					Debug.Log("[I] OnBannerViewCallback: Success");
					break;
				// Ok and Change are only logged; Close is the only non-failure result that acts.
				case Noah.ResultState.Ok:
					Debug.Log("[I] OnBannerViewCallback: ok");
					break;
				case Noah.ResultState.Close:
					Debug.Log("[I] OnBannerViewCallback: close");
					
					// バナーを閉じる動作
					CloseBannerView();
					break;
				case Noah.ResultState.Change:
					Debug.Log("[I] OnBannerViewCallback: change");
					break;
			}
		}
		
		/// <summary>
		/// Reports the offer flag only while connected. ShowOfferView makes the same two checks
		/// before sending.
		/// </summary>
		public bool IsEnabledOfferView()
		{
			// 接続状態をみて、接続されていなければ処理しない
			if( !IsConnecting() )
			{
				return false;
			}
			return Noah.Instance.GetOfferFlag();
		}
		
		// -----------------------------------------------------------------------------------
		// Offer
		
		/// <summary>
		/// 広告を表示する。
		/// </summary>
		public void ShowOfferView()
		{
			// 接続状態をみて、接続されていなければ処理しない
			if( !IsConnecting() )
			{
				return;
			}
			
			if( Noah.Instance.GetOfferFlag() == false )
			{
				return;
			}
			
			// 基本的にポートレート
			Noah.Instance.SetOfferWebViewOrientation(Noah.Orientation.PORTRAIT_UPRIGHT);
			
			// Offers have no retry entry, and OnOfferCallback only logs Success and Close.
			Noah.Instance.OfferGlobalOrientation(GUID, OnOfferCallback);
		}
		
		public void CloseOfferView()
		{
			Noah.Instance.CloseOffer();
		}
		
		/*!	@param hashTable
		 * 	{"result", "0"	},
		 * 	@param State.noah_success			=> キャプチャ成功
		 * 	@param State.noah_unconnected	    => 未接続
         * 	@param State.noah_failurse			=> errno:エラーメッセージ
		 * 	@param State.noah_close				=> 閉じる
		 */
		private void OnOfferCallback(Hashtable hashTable)
		{
			if( hashTable == null )
			{
				return;
			}
			
			string result = hashTable["result"].ToString();
			switch (Noah.ConvertResultState(int.Parse(result))) {
				case Noah.ResultState.Success:
					Debug.Log("[I] OnOfferCallBack: Success");
					break;
				case Noah.ResultState.Close:
					Debug.Log("[I] OnOfferCallBack: Close");
					break;
			}
		}
		
		// -----------------------------------------------------------------------------------
		// Reward
		
		/// <summary>
		/// 受け取れる報酬の数を取得する。
		/// </summary>
		public int GetRewardNum()
		{
			// 接続状態をみて、接続されていなければ処理しない
			if( !IsConnecting() )
			{
				return 0;
			}
			
			if( Noah.Instance.GetRewardFlag() == false )
			{
				return 0;
			}
			
			return Noah.Instance.GetRewardNum();
		}
		
		/// <summary>
		/// 報酬ビューを表示する。
		/// </summary>
		/// <param name="isRetry">WebView閉じた後のリトライの場合はtrue</param>
		public void ShowRewardView( bool isRetry = false )
		{
			// 接続状態をみて、接続されていなければ処理しない
			if( !IsConnecting() )
			{
				return;
			}
			
			if( Noah.Instance.GetRewardFlag() == false )
			{
				return;
			}

			// Rewardリクエストのリトライ情報の初期化
			if( !isRetry )
			{
				RetryInfo retryInfo = m_retryList[(int)RetryTopix.REWARD];
				retryInfo.Reset();
			}
			
			Noah.Instance.SetRewardEffect(Noah.RewardEffect.EFFECT_SLIDE_FROM_LEFT); // 初期値左からスライド
			// Shown at position 0,0. OnRewardView retries through this method on Unconnect or
			// Failure, and the effect is set again on each attempt.
			Noah.Instance.ShowRewardView(0.0f, 0.0f, OnRewardView);
		}
		
		/*!	@param hashTable
		 * 	{"result", "0"	},
		 * 	@param State.noah_unconnected	    => 未接続
         * 	@param State.noah_failurse			=> errno:エラーメッセージ
		 * 	@param State.noah_success			=> キャプチャ成功
		 */
		private void OnRewardView(Hashtable hashTable)
		{
			if( hashTable == null )
			{
				return;
			}
			
			string result = hashTable["result"].ToString();
			switch (Noah.ConvertResultState(int.Parse(result))) {
				case Noah.ResultState.Unconnect:
					Debug.Log("[I] OnRewardView: Unconnected");
					
					// リトライ実行
					if( !Retry(RetryTopix.REWARD) )
					{
						// 通信エラー
					}
					break;
				case Noah.ResultState.Failure:
					Debug.Log("[I] OnRewardView: Failure");
					
					// リトライ実行
					if( !Retry(RetryTopix.REWARD) )
					{
						// 通信エラー
					}
					break;
				case Noah.ResultState.Success:
					Debug.Log("[I] OnRewardView: Success");
					break;
			}
		}
		
		// -----------------------------------------------------------------------------------
		// Review
		
		/// <summary>
		/// レビューの誘導ダイアログを表示してリセットをする。
		/// </summary>
		/// <param name="isRetry">WebView閉じた後のリトライの場合はtrue</param>
		public void ShowReviewDialog( bool isRetry=false )
		{
			// 接続状態をみて、接続されていなければ処理しない
			if( !IsConnecting() )
			{
				return;
			}
			
			if( Noah.Instance.GetReviewFlag() == false )
			{
				return;
			}

			// Reviewリクエストのリトライ情報の初期化
			if( !isRetry )
			{
				RetryInfo retryInfo = m_retryList[(int)RetryTopix.REVIEW];
				retryInfo.Reset();
			}
			
			// OnReviewCallback retries on Unconnect and Failure. Ok and Close are only logged.
			Noah.Instance.Review(OnReviewCallback);
		}
		
		/*!	@param hashTable
		 * 	{"result", "0"	},
		 * 	@param State.noah_unconnected	    => 未接続
         * 	@param State.noah_failurse			=> errno:エラーメッセージ
		 * 	@param State.noah_success			=> success
		 * 	@param State.noah_ok				=> はい
		 * 	@param State.noah_close				=> いいえ
		 */
		private void OnReviewCallback(Hashtable hashTable)
		{
			if( hashTable == null )
			{
				return;
			}
			
			string result = hashTable["result"].ToString();
			switch (Noah.ConvertResultState(int.Parse(result))) {
				case Noah.ResultState.Unconnect:
					Debug.Log("[I] OnReviewCallback: Unconnected");
					
					// リトライ実行
					if( !Retry(RetryTopix.REVIEW) )
					{
						// 通信エラー 
					}
					break;
				case Noah.ResultState.Failure:
					Debug.Log("[I] OnReviewCallback: Failure");
					
					// リトライ実行
					if( !Retry(RetryTopix.REVIEW) )
					{
						// 通信エラー 
					}
					break;
				case Noah.ResultState.Success:
					Debug.Log("[I] OnReviewCallback: Success");
					break;
				case Noah.ResultState.Ok:
					Debug.Log("[I] OnReviewCallback: Ok");
					break;
				case Noah.ResultState.Close:
					Debug.Log("[I] OnReviewCallback: Close");
					break;
			}
		}
		
		
		// -----------------------------------------------------------------------------------
		// BannerWall
		
		/// <summary>
		/// バナーウォールを表示する。
		/// </summary>
		public void ShowBannerWall()
		{
			// 接続状態をみて、接続されていなければ処理しない
			if( !IsConnecting() )
			{
				return;
			}
			
			if( Noah.Instance.GetBannerWallFlag() == false )
			{
				return;
			}
			
			// Passes the enum's zero value. Unlike the other views, no result callback is given.
			Noah.Instance.BannerWall(default(Noah.Orientation));
		}
		
		private void OnCloseBannerWallCallback(string arg)
		{
		}
		
		// -----------------------------------------------------------------------------------
		// Shop
		
		/// <summary>
		/// Shopを表示する。
		/// </summary>
		public void ShowShop()
		{
			// 接続状態をみて、接続されていなければ処理しない
			if( !IsConnecting() )
			{
				return;
			}
			
			if( Noah.Instance.GetShopFlag() == false )
			{
				return;
			}
			
			Noah.Instance.Shop(GUID, Noah.Orientation.PORTRAIT_UPRIGHT, OnShopCallback);
		}
		
		public void CloseShop()
		{
			Noah.Instance.CloseShop();
		}
		
		/*!	@param hashTable
		 * 	{"result", "0"	},
		 * 	@param State.noah_success			=> キャプチャ成功
		 * 	@param State.noah_unconnected	    => 未接続
         * 	@param State.noah_failurse			=> errno:エラーメッセージ
		 * 	@param State.noah_close				=> 閉じる
		 */
		private void OnShopCallback(Hashtable hashTable)
		{
			if( hashTable == null )
			{
				return;
			}
			
			string result = hashTable["result"].ToString();
			switch (Noah.ConvertResultState(int.Parse(result))) {
				case Noah.ResultState.Success:
					break;
				case Noah.ResultState.Close:
					break;
			}
		}
		
		// -----------------------------------------------------------------------------------
		// Use Point
		
		/// <summary>
		///　仮想通貨の減算処理をする。
		/// </summary>
		/// <param name="isRetry">WebView閉じた後のリトライの場合はtrue</param>
		public void UsePoint(int usePoint, bool isRetry=false)
		{
			// 接続状態をみて、接続されていなければ処理しない
			if( !IsConnecting() )
			{
				return;
			}
			
			// Stored before delegating so that a later retry through UsePoint(bool) repeats this
			// amount. It is stored only when connected, since the check above returns first.
			m_useVM = usePoint;
			
			// The connection is checked again inside, and isRetry is passed through unchanged.
			UsePoint(isRetry);
		}
		
		/// <summary>
		///　仮想通貨の減算処理をする。
		/// </summary>
		/// <param name="isRetry">WebView閉じた後のリトライの場合はtrue</param>
		public void UsePoint(bool isRetry=false)
		{
			// 接続状態をみて、接続されていなければ処理しない
			if( !IsConnecting() )
			{
				return;
			}
			
			// ポイント使用リクエストのリトライ情報の初期化
			if( !isRetry )
			{
				RetryInfo retryInfo = m_retryList[(int)RetryTopix.USE_POINT];
				retryInfo.Reset();
			}
			
			// Calling UsePoint(bool) directly sends whatever m_useVM last held, which is 0 before
			// any amount has been set.
			Noah.Instance.UsePoint(m_useVM, OnUsePoint);
		}
		
		/*!	@param hashTable
		 * 	{"result", "0"	},
		 * 	{"vm", 1000}
		 * 	@param State.noah_unconnected	    => 未接続
         * 	@param State.noah_failurse			=> errno:エラーメッセージ
		 * 	@param State.noah_success			=> ポイント減算成功
		 * 	@param State.noah_negative_point	=> 所持VMが使用VMよりも少ない
		 */
		private void OnUsePoint(Hashtable hashTable)
		{
			if( hashTable == null )
			{
				return;
			}
			
			string result = hashTable["result"].ToString();
			switch (Noah.ConvertResultState(int.Parse(result))) {
				case Noah.ResultState.Unconnect:
					// Unconnected
					// リトライ処理
					// 成功するまでリトライ（３の場合、エラー）
					if( !Retry(RetryTopix.USE_POINT) )
					{
						// triger/interceptはラグを発生させないためにサーバー突合せ前にVMの減算処理をしています。
						// 通信エラーが発生してVM減算処理に失敗した場合はエラー要315
					}
					break;
				case Noah.ResultState.Failure:
					// Failure
					// リトライ処理
					// 成功するまでリトライ（３の場合、エラー）
					if( !Retry(RetryTopix.USE_POINT) )
					{
						// triger/interceptはラグを発生させないためにサーバー突合せ前にVMの減算処理をしています。
						// 通信エラーが発生してVM減算処理に失敗した場合はエラー要315
					}
					break;
				// The vm entry of the result table is not read here.
				case Noah.ResultState.Success:
					// Success
					// 成功しました
					// vmパラメーターでvmから減算した処理を取得可能です（常に減算処理は成功しているはずです。）
					break;
				// NegativePoint and PaymentFaiulre end the request without a retry, and no state
				// here is changed.
				case Noah.ResultState.NegativePoint:
					// NegativePoint
					// 所持しているvmよりも使用VMが大きい
					break;
				case Noah.ResultState.PaymentFaiulre:
					// 支払い失敗
					// 所持しているRPよりも使用RPが大きい
					break;
			}
		}

		/// <summary>
		/// ユーザIDを取得する
		/// </summary>
		/// <returns>ユーザーIDが取得できなかったら空文字を返す。</returns>
		public string GetNoahId()
		{
			// Returns empty when disconnected or when the SDK returns null or empty, so callers
			// only need to test for string.Empty.
			if( !IsConnecting() )
			{
				return string.Empty;
			}
			string userId = NoahUnity.Noah.Instance.GetNoahID();
			
			return (string.IsNullOrEmpty(userId)) ? string.Empty : userId;
		}

	}
}
