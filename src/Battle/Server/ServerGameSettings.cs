/// <summary>
/// ServerGameSettingsバトル中のルール設定
/// </summary>
namespace Battle.Server
{
	/// <summary>
	/// Defaults: mulligan on, 2 cards drawn per turn, and a first hand of 4 for each side.
	/// </summary>
	[System.Serializable]
	public class ServerGameSettings
	{
		private bool m_IsMulligan;
		private int m_TurnDrawNum;
		private int m_FirstHandNumFirst;
		private int m_FirstHandNumSecond;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ServerGameSettings()
		{
			m_IsMulligan = true;
			m_TurnDrawNum = 2;
			m_FirstHandNumFirst = 4;
			m_FirstHandNumSecond = 4;
		}

		/// <summary> マリガン有無を設定 </summary>
		public void SetIsMulligan( bool value ) { m_IsMulligan = value; }
		/// <summary> マリガン有無を取得 </summary>
		public bool IsMulligan { get { return m_IsMulligan; } }

		/// <summary> 1ターンに引く枚数を設定 </summary>
		public void SetTurnDrawNum( int value ) { m_TurnDrawNum = value; }
		/// <summary> 1ターンに引く枚数を取得 </summary>
		public int TurnDrawNum { get { return m_TurnDrawNum; } }

		/// <summary> ゲーム開始時の最初の手札を設定(先攻) </summary>
		public void SetFirstHandNumFirst( int value ) { m_FirstHandNumFirst = value; }
		/// <summary> ゲーム開始時の最初の手札を取得(先攻) </summary>
		public int FirstHandNumFirst { get { return m_FirstHandNumFirst; } }

		/// <summary> ゲーム開始時の最初の手札を設定(後攻) </summary>
		public void SetFirstHandNumSecond( int value ) { m_FirstHandNumSecond = value; }
		/// <summary> ゲーム開始時の最初の手札を取得(後攻) </summary>
		public int FirstHandNumFirstSecond { get { return m_FirstHandNumSecond; } }
	}
}
