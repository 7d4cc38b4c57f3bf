/*
 * Watches two kinds of connection health during a battle and turns a long silence into a
 * disconnect result. MyNetwork polls the device's internet reachability and, while it stays
 * unreachable, steps through timed states until DisConnect. RivalConnection times the opponent's
 * silence, pinging and retrying until a response or pong arrives or its limits run out. Both keep
 * their current state in a CheckInfo whose countdown fires a callback that installs the next
 * state, and both refuse any change once in DisConnect. The MonoBehaviour drives them from Update,
 * runs the rival check only while the own network is in Wait with no pending network error, and
 * turns their callbacks into viewer, debug text and disconnect reports.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Battle.Server
{
public class ConnectionCheck : MonoBehaviour
{
	public class MyNetwork
	{
		/// <summary>
		/// 自身のNetwork状態
		/// </summary>
		public enum EState
		{
			Wait,				//待機
			ConnectionCheck,	//接続チェック中
			ConnectionWait,		//接続状態待ち中
			DisConnect,			//切断
		}
		public enum EType
		{
			None,
		}
		/// <summary>
		/// Null means no check is running; otherwise it holds the current state, wait type and
		/// remaining time, and it is replaced on every state change.
		/// </summary>
		private CheckInfo<EState, EType> m_CheckInfo;
		private UnityAction m_ConnectinOkCallBack;
		private UnityAction m_ConnectinCheckCallBack;
		private UnityAction m_ConnectinWaitCallBack;
		private UnityAction m_DisConnectCallBack;

		/// <summary>
		/// Unreachable for 15 seconds moves from ConnectionWait to ConnectionCheck and shows the
		/// own-network viewer; 20 more seconds lead to DisConnect, so about 35 seconds of
		/// continuous unreachability ends the battle.
		/// </summary>
		private static readonly float Timer_ConnectionWait = 15f;
		private static readonly float Timer_ConnectionCheck = 20f;

		public MyNetwork(UnityAction connectionOkCallBack, UnityAction connectionCheckCallBack, UnityAction connectionWaitCallBack, UnityAction disConnectCallBack)
		{
			m_ConnectinOkCallBack = connectionOkCallBack;
			m_ConnectinCheckCallBack = connectionCheckCallBack;
			m_ConnectinWaitCallBack = connectionWaitCallBack;
			m_DisConnectCallBack = disConnectCallBack;
			m_CheckInfo = null;
		}

		public NetworkReachability MyConnection
		{
			get { return Application.internetReachability; }
		}

		public bool IsConnection
		{
			get
			{
				// After DisConnect the check info is never cleared, so this stays false for good.
				return m_CheckInfo == null;
			}
		}

		public EState GetState()
		{
			if (m_CheckInfo != null)
			{
				return m_CheckInfo.GetState();
			}
			return EState.Wait;
		}

		public EType GetWaitType()
		{
			if (m_CheckInfo != null)
			{
				return m_CheckInfo.GetWaitType();
			}
			return EType.None;
		}

		public float GetTime()
		{
			if (m_CheckInfo != null)
			{
				return m_CheckInfo.GetTime();
			}
			return 0;
		}

		public void Update()
		{
			if (MyConnection == NetworkReachability.NotReachable)
			{
				// Starting the check here makes sure m_CheckInfo is non-null before the Update
				// below, so the first unreachable frame already counts down.
				if (m_CheckInfo == null)
				{
					ConnectinCheckStart();
				}
				m_CheckInfo.Update();
			}
			else
			{
				if (m_CheckInfo != null)
				{
					Init();
				}
			}
		}

		/// <summary>
		/// 初期化(切断時は行わない)
		/// </summary>
		private void Init()
		{
			// Once disconnected the state is final: restored reachability no longer clears it or
			// reports OK.
			if (GetState() == EState.DisConnect)
			{
				return;
			}

			m_CheckInfo = null;
			m_ConnectinOkCallBack();
		}

		private void ConnectinCheckStart()
		{
			if (StateChange(EState.ConnectionWait, EType.None, Timer_ConnectionWait, ConnectinWaitStart))
			{
				m_ConnectinCheckCallBack();
			}
		}

		private void ConnectinWaitStart()
		{
			if (StateChange(EState.ConnectionCheck, EType.None, Timer_ConnectionCheck, DisConnect))
			{
				m_ConnectinWaitCallBack();
			}
		}

		private void DisConnect()
		{
			if (StateChange(EState.DisConnect, EType.None, 0f, null))
			{
				m_DisConnectCallBack();
			}
		}

		/// <summary>
		/// Returns false and keeps the current CheckInfo when already in DisConnect, so callers
		/// fire their notification only on a real transition.
		/// </summary>
		private bool StateChange(EState state, EType type, float time, UnityAction callBack)
		{
			if (GetState() == EState.DisConnect)
			{
				return false;
			}

			m_CheckInfo = new CheckInfo<EState, EType>(state, type, time, callBack);
			return true;
		}
	}

	public class RivalConnection
	{
		/// <summary>
		/// 相手の接続状態
		/// </summary>
		public enum EState
		{
			Wait,					//待機
			BaseTime,				//基準時間確認待ち
			ResponseWait,			//通信確認開始
			ResponseWaitMidstream,	//通信確認ミッドストリーム
			PongWait,				//Pong待ち
			PongRetry,              //pongリトライ
			DisConnect,				//切断
		}
		/// <summary>
		/// 相手の接続状態チェックの種別
		/// </summary>
		public enum EType
		{
			None,			// 無し
			Mulligan,		// マリガン
			TurnEnd,		// ターンエンド
			SelectBlock,	// シールド選択
			SelectTarget,	// アタック対象選択
			SelectIntercept,// 交戦他対象選択
		}
		private CheckInfo<EState, EType> m_CheckInfo;
		private UnityAction m_ResponseOkCallBack;
		private UnityAction m_ResponseWaitCallBack;
		private UnityAction m_ResponseWaitMidstreamCallBack;
		private UnityAction m_PongWaitCallBack;
		private UnityAction m_DisConnectCallBack;

		// 再送処理追加案件で追加
		private int m_PingPongRetryCount;
		/// <summary>
		/// Grows only in the four waiting states (see Update) and is reset only by Init, so pongs
		/// do not reset it; once it reaches 120 seconds, the next midstream step leads to
		/// disconnect instead of another ping.
		/// </summary>
		private float ElapsedTime { get; set; }			// 最後にコミュニケーションが取れてからの経過時間
		/// <summary>
		/// True after at least two pong timeouts in one retry run and more than 30 seconds of
		/// tracked silence.
		/// </summary>
		public bool IsVisibleStatus { get { return m_PingPongRetryCount > 1 && ElapsedTime > Timer_VisibleInfo; } }
		private static readonly float Timer_Respose = 10f;
		private static readonly float Timer_ResposeMidstream = 5f;
		private static readonly float Timer_Pong = 3f;
		private static readonly float Timer_Pong_Retry = 1f;
		private static readonly float Elapsed_Limit = 120f;	// 最後の通信から経過時間　120
		private static readonly float Timer_VisibleInfo = 30f;	// リトライ中の表示を行うまでの時間
		/// <summary>
		/// PongWaitRetry increments before comparing, so at most 19 retries run; with no pong at
		/// all the rival is dropped after about 10+5+20×3+19×1+1 = 95 seconds of timers.
		/// </summary>
		private static readonly int Pong_Retry_Max = 20;

		public RivalConnection(UnityAction responseOkCallBack, UnityAction responseWaitCallBack, UnityAction responseWaitMidstream, UnityAction pongWaitCallBack, UnityAction disConnectCallBack)
		{
			m_ResponseOkCallBack = responseOkCallBack;
			m_ResponseWaitCallBack = responseWaitCallBack;
			m_ResponseWaitMidstreamCallBack = responseWaitMidstream;
			m_PongWaitCallBack = pongWaitCallBack;
			m_DisConnectCallBack = disConnectCallBack;
			m_CheckInfo = null;
		}

		public EState GetState()
		{
			if (m_CheckInfo != null)
			{
				return m_CheckInfo.GetState();
			}
			return EState.Wait;
		}

		public EType GetWaitType()
		{
			if (m_CheckInfo != null)
			{
				return m_CheckInfo.GetWaitType();
			}
			return EType.None;
		}

		public float GetTime()
		{
			if (m_CheckInfo != null)
			{
				return m_CheckInfo.GetTime();
			}
			return 0;
		}
		public void Update()
		{
			// The countdown runs first, so when it fires a transition, this frame's deltaTime is
			// added under the new state; BaseTime and Wait add nothing.
			if (m_CheckInfo != null)
			{
				m_CheckInfo.Update();
			}
			switch (GetState())
			{
				case EState.ResponseWait:
				case EState.ResponseWaitMidstream:
				case EState.PongWait:
				case EState.PongRetry:
					ElapsedTime += Time.deltaTime;
					break;
			}
		}

		/// <summary>
		/// 相手からの反応を受ける
		/// </summary>
		public void ReceiveResponse()
		{
			Init();
		}

		/// <summary>
		/// 相手からのPongを受ける
		/// </summary>
		public void ReceivePong()
		{
			// Pongs are ignored unless a ping is outstanding; an accepted pong returns to the
			// midstream wait, which resets the retry count but not ElapsedTime.
			if (GetState() != EState.PongWait && GetState() != EState.PongRetry)
			{
				return;
			}
			ResponseWaitMidstreamStart();
		}

		/// <summary>
		/// 初期化(切断時は行わない)
		/// </summary>
		private void Init()
		{
			if (GetState() == EState.DisConnect)
			{
				return;
			}

			// A response clears the whole check, including ElapsedTime, so the next wait starts
			// its limits from zero.
			m_CheckInfo = null;
			m_ResponseOkCallBack();
			// 再送用
			m_PingPongRetryCount = 0;
			ElapsedTime = 0f;
		}

		public void BaseTimeWaitStart(EType type, float time)
		{
			// After the given base time, enters ResponseWait with the same wait type, read back
			// from the current CheckInfo.
			StateChange(EState.BaseTime, type, time,
			() =>
			{
				ResponseWaitStart(GetWaitType());
			});
		}

		/// <summary>
		/// ターン終了通知を行った時かHPが移動に渡ってなかった時のイベント
		/// </summary>
		public void ResponseWaitStart(EType type = EType.None)
		{
			// Waits 10 seconds for a response, then moves to the midstream wait; calling this
			// again replaces the running wait and restarts its timer without resetting
			// ElapsedTime.
			if (StateChange(EState.ResponseWait, type, Timer_Respose, ResponseWaitMidstreamStart))
			{
				m_ResponseWaitCallBack();
			}
		}

		/// <summary>
		/// 規定の時間を経過した通信待ちミッドストリーム
		/// </summary>
		public void ResponseWaitMidstreamStart()
		{
			m_PingPongRetryCount = 0;
			// Both branches wait 5 seconds; only the follow-up differs: disconnect when 120
			// seconds of silence are already tracked, otherwise start a ping.
			if (ElapsedTime >= Elapsed_Limit)
			{
				if (StateChange(EState.ResponseWaitMidstream, GetWaitType(), Timer_ResposeMidstream, DisConnect))
				{
					m_ResponseWaitMidstreamCallBack();
				}
			}
			else
			{
				if (StateChange(EState.ResponseWaitMidstream, GetWaitType(), Timer_ResposeMidstream, PongWaitStart))
				{
					m_ResponseWaitMidstreamCallBack();
				}
			}
		}

		private void PongWaitStart()
		{
			if (StateChange(EState.PongWait, GetWaitType(), Timer_Pong, PongWaitRetry))
			{
				m_PongWaitCallBack();
			}
		}

		private void PongWaitRetry()
		{
			// Under both limits it retries after a 1-second gap; otherwise it still waits 1 second
			// in PongRetry and then disconnects.
			if (ElapsedTime < Elapsed_Limit && ++m_PingPongRetryCount < Pong_Retry_Max)
			{
				if (StateChange(EState.PongRetry, GetWaitType(), Timer_Pong_Retry, PongWaitStart))
				{
					Debug.LogWarning("Pong Retry " + m_PingPongRetryCount);
				}
			}
			else
			{
				StateChange(EState.PongRetry, GetWaitType(), Timer_Pong_Retry, DisConnect);
			}
		}

		private void DisConnect()
		{
			if (StateChange(EState.DisConnect, GetWaitType(), 0f, m_DisConnectCallBack))
			{
				m_DisConnectCallBack();
			}
		}

		private bool StateChange(EState state, EType type, float time, UnityAction callBack)
		{
			if (GetState() == EState.DisConnect)
			{
				return false;
			}

			m_CheckInfo = new CheckInfo<EState, EType>(state, type, time, callBack);
			return true;
		}
	}

	/// <summary>
	/// Per-state countdown shared by both trackers: T1 is the state enum and T2 the wait-type enum,
	/// both stored unchanged for the getters.
	/// </summary>
	private class CheckInfo<T1,T2>
	{
		private T1 m_State;
		private T2 m_Type;
		private float m_Time;
		private UnityAction m_CallBack;
		private bool m_IsEnd;

		public CheckInfo(T1 state, T2 type, float time, UnityAction callBack)
		{
			m_State = state;
			m_Type = type;
			m_Time = time;
			m_CallBack = callBack;
			m_IsEnd = false;
		}

		public T1 GetState()
		{
			return m_State;
		}
		public T2 GetWaitType()
		{
			return m_Type;
		}

		public float GetTime()
		{
			return m_Time;
		}

		/// <summary>
		/// Counts down to zero or below and invokes the callback once, guarded by m_IsEnd; a zero
		/// time fires on the first Update. Most callbacks install a new CheckInfo in the owner,
		/// leaving this instance unused.
		/// </summary>
		public void Update()
		{
			if (m_Time > 0f)
			{
				m_Time -= Time.deltaTime;
			}
			if (m_Time <= 0f && m_IsEnd == false)
			{
				m_IsEnd = true;
				if (m_CallBack != null)
				{
					m_CallBack();
				}
			}
		}
	}

	public NetworkReachability MyConnection
	{
		get { return m_MyNetwork.MyConnection; }
	}

	public bool IsConnection
	{
		get
		{
			return m_MyNetwork.IsConnection;
		}
	}

	/// <summary>
	/// Joins each tracker's status text with its remaining seconds to two decimals, plus the rival
	/// wait type; the texts are null, and so print empty, until the first matching callback.
	/// </summary>
	public string DebugText
	{
		get
		{
			return
                m_DebugTextMyNetwork + ":" + m_MyNetwork.GetTime().ToString("F2") +	"\n" +
                m_DebugTextRivalConnection + ":" + m_RivalConnection.GetTime().ToString("F2") + "\n" +
                m_RivalConnection.GetWaitType();
		}
	}
	private MyNetwork m_MyNetwork;
	private RivalConnection m_RivalConnection;
	private ConnectionStateViewer m_Viewer;
	private string m_DebugTextMyNetwork;
	private string m_DebugTextRivalConnection;
	/// <summary>
	/// Once set, Update stops driving both trackers; it is set by SetDisconnect or by either
	/// disconnect callback.
	/// </summary>
	private bool m_IsDisConnect;
	/// <summary>
	/// Set by the SDK network-error event; while it is set, the rival check pauses and Update calls
	/// Resend once more than 3 seconds have passed.
	/// </summary>
	private bool m_IsNetworkError;
	private float m_ResendTimer;
	private static readonly float MageCommandResendTime = 3f;

	
	public void SetDisconnect()
	{
		m_IsDisConnect = true;
	}

	private void Awake()
	{
		// Callbacks are passed in constructor order: OK, check, wait, disconnect for the own
		// network; OK, response wait, midstream, pong wait, disconnect for the rival.
		m_MyNetwork = new MyNetwork(MyNetworkConnectinOk,MyNetworkConnectinCheck, MyNetworkConnectinWait, MyNetworkDisConnect);
		m_RivalConnection = new RivalConnection(RivalConnectinOk, RivalResponseWait, RivalResponseWaitMidstream, RivalPongWait, RivalDisConnect);
		m_Viewer = BattleObjects.Get<ConnectionStateViewer>(EObject.ConnectionStateViewer);

		if (Alralin.Modules.Managers.GameManager.Instance.MageNetwork)
		{
			Alralin.Modules.Managers.GameManager.Instance.PongReceived += ReceivePong;
		}
		m_IsNetworkError = false;
		m_ResendTimer = 0f;
		SetErrorHandle();
	}
	
	private void Update()
	{
		if(!Alralin.Modules.Managers.GameManager.Instance.MageNetwork)
		{
			return;
		}
		if(m_IsDisConnect)
		{	// 切断状態ならそうさいしない
			return;
		}
		m_MyNetwork.Update();

		// Rival timers advance only while the own network is in Wait, so opponent silence is not
		// counted during own outages or pending resends.
		if (m_MyNetwork.GetState() == MyNetwork.EState.Wait)
		{
			if (m_IsNetworkError)
			{
				m_ResendTimer += Time.deltaTime;
				if (m_ResendTimer > MageCommandResendTime)
				{
					Resend();
				}
			}
			else
			{
				m_RivalConnection.Update();
			}
		}
	}

	private void OnDestroy()
	{
		if (Alralin.Modules.Managers.GameManager.Instance.MageNetwork)
		{
			Alralin.Modules.Managers.GameManager.Instance.PongReceived -= ReceivePong;
		}
		RemoveErrorHandle();
	}

	/// <summary>
	/// A null or empty actor id in the Mage session counts as a lost session.
	/// </summary>
	private bool IsSessionDisConnect()
	{
		return String.IsNullOrEmpty(Dortario.MageSDK.Utils.Singleton<Dortario.MageSDK.MageClient.Mage>.Instance.Session.GetActorId());
	}


	private void SetErrorHandle()
	{
		Alralin.Modules.Managers.AuthManager.Instance.Mage.SetupNetworkError += OnNetworkError;
		Alralin.Modules.Managers.AuthManager.Instance.Mage.SetupAuthError += OnAuthError;
	}

	private void RemoveErrorHandle()
	{
		Alralin.Modules.Managers.AuthManager.Instance.Mage.SetupNetworkError -= OnNetworkError;
		Alralin.Modules.Managers.AuthManager.Instance.Mage.SetupAuthError -= OnAuthError;
	}

	private void OnAuthError(object sender, System.EventArgs e)
	{
		SingletonMonoBehaviour<BattleSceneManager>.Instance.LoadScene("Title");
	}

	private void OnNetworkError(object sender, System.EventArgs e)
	{
		m_IsNetworkError = true;
	}

	/// <summary>
	/// Does nothing unless a network error is pending. With a session it clears the error and timer
	/// and asks the SDK command center to resend; without one it returns to the Title scene.
	/// </summary>
	public void Resend()
	{
		Debug.LogWarning("Connection : Mage Resend");
		if (m_IsNetworkError)
		{
			if (!IsSessionDisConnect())
			{
				m_IsNetworkError = false;
				m_ResendTimer = 0f;
				Debug.LogWarning("Connection : Mage Resend required.");
				Dortario.MageSDK.Utils.Singleton<Dortario.MageSDK.MageClient.Mage>.Instance.CommandCenter.Resend();
			}
			else
			{
				SingletonMonoBehaviour<BattleSceneManager>.Instance.LoadScene("Title");
			}
		}
	}

	/// <summary>
	/// Forwards to the rival tracker; the base time is a grace period before the 10-second response
	/// wait begins.
	/// </summary>
	public void RivalBaseTimeCheckStart(RivalConnection.EType type, float time)
	{
		m_RivalConnection.BaseTimeWaitStart(type, time);
	}

	public void RivalResponseCheckStart(RivalConnection.EType type)
	{
		m_RivalConnection.ResponseWaitStart(type);
	}

	public void ReceiveResponse()
	{
		m_RivalConnection.ReceiveResponse();
	}

	/// <summary>
	/// ピンポンを受けたとき
	/// </summary>
	public void ReceivePong(object sender, EventArgs e)
	{
		m_RivalConnection.ReceivePong();
	}

	private void MyNetworkConnectinOk()
	{
		m_DebugTextMyNetwork = "通信中";
		m_Viewer.SetMyView(false);
		// Handles a pending network error as soon as reachability returns, instead of waiting for
		// the 3-second timer.
		Resend();
	}

	private void MyNetworkConnectinCheck()
	{
		m_DebugTextMyNetwork = "通信状況が不安定です";
	}

	private void MyNetworkConnectinWait()
	{
		m_DebugTextMyNetwork = "通信状況確認中";
		m_Viewer.SetMyView(true);
	}

	private void MyNetworkDisConnect()
	{
		m_DebugTextMyNetwork = "自分の通信ができなかったので負け";
		m_Viewer.SetMyView(false);
		// Reports this player's own index to the local listener, with the turn timer's remaining
		// centiseconds, and to the sender; the debug text marks it as a loss.
		int myIndex = BattleServer.Instance.BattleInfo.MyPlayer.Index;
		BattleServer.Instance.Listener.OnDisConnectionResult(myIndex, myIndex, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond);
		BattleServer.Instance.Sender.SendDisConnectionResult(myIndex);
		m_IsDisConnect = true;
	}

	private void RivalConnectinOk()
	{
		m_DebugTextRivalConnection = string.Empty;
		m_Viewer.SetRivalView(false);
	}

	private void RivalResponseWait()
	{
		m_DebugTextRivalConnection = "相手からの通信待ち";
		m_Viewer.SetRivalView(false);
	}

	public void RivalResponseWaitMidstream()
	{
		m_DebugTextRivalConnection = "通信待ち一定時間経過";
	}

	private void RivalPongWait()
	{
		m_DebugTextRivalConnection = "相手の生存確認開始";
		// The rival indicator appears only once IsVisibleStatus holds. Ping errors are only
		// logged, and the pong timers alone decide retries and disconnect.
		m_Viewer.SetRivalView(m_RivalConnection.IsVisibleStatus);
		Alralin.Modules.Managers.GameManager.Instance.Ping((error) =>
		{
			if (error != null) Debug.Log(error.Message);
			// 失敗したら今はなにもしない。
		});
	}

	private void RivalDisConnect()
	{
		m_DebugTextRivalConnection = "相手が切断したので勝ち";
		m_Viewer.SetRivalView(false);
		// Sends the opponent's index as the disconnected player and stops all further checks.
		BattleServer.Instance.Sender.SendDisConnectionResult(BattleServer.Instance.BattleInfo.OpponentPlayer.Index);
		m_IsDisConnect = true;
	}
}
}
