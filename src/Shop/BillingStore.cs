/*
 * Gives the game one platform-neutral front for in-app billing. Init adds the Android listener and
 * controller components to this singleton's object, and the item-list and purchase request methods
 * check a State field before forwarding to the controller. A request is sent only while its state
 * is Idle or Done; the state is then expected to move through the working values to Done, Cancel
 * or Error, which callers poll with the Is... methods before resetting it with the Done or Clear
 * methods. Store item details land in m_itemList, and SortItemList reorders them to match the id
 * order of the last request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
	/// <summary>
	/// プラットフォームを共通化するクラス
	/// 
	/// 購入処理に関する消費などの面倒な処理は
	/// 「BillingStoreController」に任せる
	/// </summary>
	public class BillingStore : SingletonMonoBehaviour<BillingStore>
	{
		/// <summary>
		/// ストア状態
		/// </summary>
		public enum State
		{
			/// <summary>
			/// Idle and Done are the only states that allow a new request; Done, Cancel and Error
			/// count as finished.
			/// </summary>
			Idle,		// 待機中
			Process,	// 通信中
			Consume,	// 消費処理中
			GameServer,	// サーバに状態更新依頼中

			// 以下終了状態
			Done,       // 正常終了
			Cancel,     // 中断終了
			Error,      // エラー終了
		}

		/// <summary>
		/// Created in Init, destroyed in Final and exposed read-only through EventListner.
		/// </summary>
		private BillingStoreListener m_lisner;
		public BillingStoreListener EventListner { get { return m_lisner; } }

		/// <summary>
		/// IsCanMakePayment and RequestConsume reach it without any state check.
		/// </summary>
		private BillingStoreController m_controller;

		//--------------------------------------------------------
		// コントローラのメソッドを呼び出した際のレスポンスを受け取るのに使う状態
		//--------------------------------------------------------
		[HideInInspector]
		public State m_stateRequestItemList;
		[HideInInspector]
		public State m_stateRequestPurchase;
		//--------------------------------------------------------


		//--------------------------------------------------------
		// アイテム情報
		//--------------------------------------------------------
		[HideInInspector]
		public List<string> m_codeList = new List<string>();		// 購入可能オブジェクトの順序
		/// <summary>
		/// Items for the last request; SortItemList sets each SortIndex and drops items whose id is
		/// not in m_codeList.
		/// </summary>
		[HideInInspector]
		public List<BillingStoreItem> m_itemList = new List<BillingStoreItem>();
		/// <summary>
		/// Cleared together with m_itemList on each item-list request and searched by
		/// FindUnConsumedItem.
		/// </summary>
		[HideInInspector]
		public List<BillingStoreItem> m_unConsumedItemList = new List<BillingStoreItem>();
		//--------------------------------------------------------

		private string logText = string.Empty;
		public bool LogUpdate { get; set; }

		public bool InitializeBillingStore { get; set; }

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Init()
		{
			InitializeBillingStore = false;
			m_lisner = gameObject.AddComponent<BillingStoreListener_Android>();
			m_controller = gameObject.AddComponent<BillingStoreController_Android>();
		}

		private void OnEnable()
		{

		}

		private void OnDisable()
		{

		}

		/// <summary>
		/// 開始処理
		/// </summary>
		void Start()
		{
		}

		/// <summary>
		/// 解体
		/// </summary>
		protected override void Final()
		{
			// Removes both components added in Init and clears the references, so requests must
			// not be made after Final.
			Destroy(m_lisner);
			m_lisner = null;
			Destroy(m_controller);
			m_controller = null;
		}

		private void OnApplication()
		{
			
		}

		/// <summary>
		/// デバイス起因の支払い可否判定(Android)
		/// </summary>
		/// <returns> </returns>
		public bool IsCanMakePayment()
		{
			return m_controller.IsCanMakePayments();
		}

		/// <summary>
		/// アイテム情報取得を要求
		/// 送信済みの場合は要求しない
		/// </summary>
		public void RequestItemList(List<string> i_list)
		{
			// A state of Process, Consume or GameServer, or Cancel or Error left uncleared, blocks
			// a new item request.
			if (!IsEnableRequestItemList())
			{
				LogText = "[Info] - Can't ItemRequest - state" + m_stateRequestItemList;
				return;
			}

			m_itemList.Clear();
			m_unConsumedItemList.Clear();
			// A copy of the requested ids, kept so SortItemList can restore this order later.
			m_codeList = new List<string>(i_list);
			m_controller.RequestItemList(i_list.ToArray());
		}

		/// <summary>
		/// アイテム情報取得が処理可能か
		/// </summary>
		/// <returns></returns>
		public bool IsEnableRequestItemList()
		{
			return IsEnableRequest(m_stateRequestItemList);
		}

		/// <summary>
		/// アイテム情報取得が処理終了したかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsEndRequestItemList()
		{
			return IsEndRequest(m_stateRequestItemList);
		}

		/// <summary>
		/// アイテム情報取得がエラー終了したかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsErrorRequestItemList()
		{
			return IsErrorRequest(m_stateRequestItemList);
		}

		/// <summary>
		/// 終了したとき
		/// </summary>
		public void DoneStateRequestItemList()
		{
			// Done still counts as able to accept a new request.
			DoneState(ref m_stateRequestItemList);
			LogText = "reqitemlist: " + m_stateRequestItemList;
		}

		/// <summary>
		/// 終了状態のアイテム状態をクリア
		/// </summary>
		public void ClearStateRequestItemList()
		{
			ClearState(ref m_stateRequestItemList);
		}

		/// <summary>
		/// 商品の購入を要求
		/// </summary>
		public void RequestPurchase(string i_productId)
		{
			if (!IsEnableRequestPurchase())
			{
				LogText = "[Info] - Can't RequestPurchase - state:" + m_stateRequestPurchase;
				return;
			}

			// Only forwards the id; m_stateRequestPurchase is not changed here.
			m_controller.RequestPurchase(i_productId);
		}

		/// <summary>
		/// 商品の購入が要求できるかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsEnableRequestPurchase()
		{
			return IsEnableRequest(m_stateRequestPurchase);
		}

		/// <summary>
		/// 処理が終了したかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsEndRequestPurchase()
		{
			return IsEndRequest(m_stateRequestPurchase);
		}

		/// <summary>
		/// 処理がエラー終了したかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsErrorRequestPurchase()
		{
			return IsErrorRequest(m_stateRequestPurchase);
		}

		/// <summary>
		/// 処理がキャンセルされたかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsCancelRequestPurchase()
		{
			return IsCancelRequest(m_stateRequestPurchase);
		}

		/// <summary>
		/// 終了フラグ
		/// </summary>
		public void DoneStateRequestPurchase()
		{
			// Resets the purchase state to Idle, the same as ClearStateRequestPurchase.
			ClearState(ref m_stateRequestPurchase);
			LogText = "reqPurchase: " + m_stateRequestPurchase;
		}

		/// <summary>
		/// 終了状態のPurchase状態をクリア
		/// </summary>
		public void ClearStateRequestPurchase()
		{
			ClearState(ref m_stateRequestPurchase);
		}

		/// <summary>
		/// 消費依頼
		/// </summary>
		/// <param name="i_productId"></param>
		public void RequestConsume(string i_productId)
		{
			m_controller.RequestConsume(i_productId);
		}

		/// <summary>
		/// 消費依頼が通ってるかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsConsumeRequestPurchase()
		{
			return IsConsumeRequest(m_stateRequestPurchase);
		}

		/// <summary>
		/// ゲームサーバの反映依頼が通ってるかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsGameServerRequestPurchase()
		{
			return IsGameServerRequest(m_stateRequestPurchase);
		}
			
		/// <summary>
		/// デバイス起因のコントローラ共通処理
		/// 
		/// 要求送信出来るか
		/// </summary>
		private static bool IsEnableRequest(State i_state)
		{
			switch (i_state)
			{ 
			case State.Idle:
			case State.Done:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// デバイス起因のコントローラ共通処理
		/// 
		/// 終了しているかどうか
		/// </summary>
		private static bool IsEndRequest(State i_state)
		{
			switch (i_state)
			{
			case State.Done:
			case State.Cancel:
			case State.Error:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// デバイス起因のコントローラ共通処理
		/// 
		/// キャンセルされたかどうか
		/// </summary>
		private static bool IsCancelRequest(State i_state)
		{
			State t_state = i_state;
			if (t_state == State.Cancel) { return true; }
			return false;
		}
			
		/// <summary>
		/// デバイス起因のコントローラ共通処理
		/// 
		/// エラー終了したかどうか
		/// </summary>
		private static bool IsErrorRequest(State i_state)
		{
			State t_state = i_state;
			if (t_state == State.Error) { return true; }
			return false;
		}

		/// <summary>
		/// デバイス起因のコントローラ共通処理
		/// 
		/// 消費依頼中かどうか
		/// </summary>
		private static bool IsConsumeRequest(State i_state)
		{
			State t_state = i_state;
			if (t_state == State.Consume) { return true; }
			return false;
		}

		/// <summary>
		/// デバイス起因のコントローラ共通処理
		/// 
		/// ゲームサーバの反映依頼が通っているかどうか
		/// </summary>
		private static bool IsGameServerRequest(State i_state)
		{
			State t_state = i_state;
			if (t_state == State.GameServer) { return true; }
			return false;
		}

		/// <summary>
		/// リクエストに関する状態値をクリア
		/// </summary>
		/// <param name="state"></param>
		private static void ClearState(ref State state)
		{
			state = State.Idle;
		}

		/// <summary>
		/// リクエストに関する状態値を終了にする
		/// </summary>
		/// <param name="state"></param>
		private static void DoneState(ref State state)
		{
			state = State.Done;
		}

		/// <summary>
		/// サーバから取得した、ストアのアイテム情報を並び替える
		/// 
		/// 送られてきたアイテム情報を送った時のIDのリストで
		/// 並び替えます
		/// </summary>
		public void SortItemList()
		{
			// Example: with m_codeList [a, b, c] and items [c, x, a], the indices become 2, -1, 0;
			// x is removed and sorting leaves [a, c].
			int count = m_itemList.Count;
			for (int i = 0; i < count; ++i)
			{
				// FindIndex runs at once, so the captured loop variable still refers to the
				// current item.
				m_itemList[i].SortIndex = m_codeList.FindIndex((string p) => { return p == m_itemList[i].ProductId; });
			}

			m_itemList.RemoveAll((BillingStoreItem p) => { return p.SortIndex == -1; });
			m_itemList.Sort((BillingStoreItem r, BillingStoreItem l) =>
			{
				// Subtracting list positions gives ascending order; the values are small, so the
				// difference cannot overflow.
				return r.SortIndex - l.SortIndex;
			});
		}

		public BillingStoreItem FindItem(string productId)
		{
			// List.Find returns null when no item has the id.
			return m_itemList.Find((BillingStoreItem p) => { return p.ProductId == productId; });
		}

		public BillingStoreItem FindUnConsumedItem(string productId)
		{
			return m_unConsumedItemList.Find((BillingStoreItem p) => { return p.ProductId == productId; });
		}

		public string LogText
		{
			get { return logText; }
			set { logText = string.Empty; }
		}

		public void ClearLog()
		{
			logText = string.Empty;
		}
	}
}
