namespace Battle
{
	/// <summary>
	/// バトル定義.
	/// </summary>
	public sealed class BattleDefine
	{
		/// <summary>
		/// 手札上限.
		/// </summary>
		public const int NumHandCards = 7;

		/// <summary>
		/// ゲーム開始時に捲るカード枚数.
		/// </summary>
		public const int NumFirstHandCards = 4;

		/// <summary>
		/// ターン開始時に捲るカード枚数.
		/// </summary>
		public const int NumHandCardDrawEveryTurn = 2;

		/// <summary>
		/// LP上限 ※使いそうなので残しておく.
		/// </summary>
		public const int MaxLp = 7;

		/// <summary>
		/// CP上限 ※使いそうなので残しておく.
		/// </summary>
		public const int MaxCp = 7;

		/// <summary>
		/// CP限界値 - デバッグ用 非公開値.
		/// </summary>
		public const int LimitCp = 12;

		/// <summary>
		/// ユニットのレベル上限.
		/// </summary>
		public const int MaxUnitLevel = 3;

		/// <summary>
		/// 場に並ぶユニット最大数.
		/// </summary>
		public const int NumMaxUnit = 5;

		/// <summary>
		/// BP 表示桁数.
		/// </summary>
		public const int BpDigitMax = 5;

		/// <summary>
		/// トリガーカードゾーンに置いておける最大枚数.
		/// </summary>
		public const int MaxTriggerCardNum = 4;

		/// <summary>
		/// ターン制限時間 [sec].
		/// </summary>
		public const int RoundTimeSec = 60;

		/// <summary>
		/// マリガン制限時間 [sec].
		/// </summary>
		public const int MulliganTimeSec = 5;

		/// <summary>
		/// トリガー配置制限時間 [sec].
		/// </summary>
		public const int TriggerSelectTimeSec = 6;

		/// <summary>
		/// カード選択（ハンドカード選択も）の制限時間 [sec].
		/// </summary>
		public const int CardSelectTimeSec = 10;

		/// <summary>
		/// AIの選択行動　シンボル選択の制限時間 [sec].
		/// </summary>
		public const int BlockSelectTimeSec = 10;

		/// <summary>
		/// AIの選択行動　対象決定の制限時間 [sec].
		/// </summary>
		public const int TargetSelectTimeSec = 10;

		/// <summary>
		/// ジョーカーレベルの上限.
		/// </summary>
		public const int JokerLvMax = 10;

		/// <summary>
		/// バトル画面表示上のBPの上限値.
		/// </summary>
		public const int ViewBPMax = 99999;

		/// <summary>
		/// 計算上のBPの上限値.
		/// </summary>
		public const int InnerBPMax = 99999999;

		/// <summary>
		/// 計算上のBPの下限値.
		/// </summary>
		public const int InnerBPMin = -99999999;

		/// <summary>
		/// Number of the last round; nothing shown reads it, so its effect on end-of-game rules
		/// depends on the callers.
		/// </summary>
		public const int FinalRound = 10;

		/// <summary>
		/// Private constructor: the class only holds constants and is never instantiated.
		/// </summary>
		private BattleDefine()
		{
		}
	}
}
