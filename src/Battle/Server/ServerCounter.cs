/// <summary>
/// ServerCounterサーバー情報クラス
/// </summary>

namespace Battle.Server
{
	/// <summary>
	/// 各種カウンタ
	/// </summary>
	[System.Serializable]
	public class ServerCounter
	{
		/// <summary> コンストラクタ </summary>
		public ServerCounter()
		{
			// Counters start at zero and ResultAbilityNum is a new empty list, so
			// ResultAbilityNumAdd can grow it.
			RefreshEventCount();
			RefreshResultCount();
		}

		// 以下は発生した回数がキーになる
		/// <summary> ユニットが召喚された後に発生した回数 </summary>
		public int UnitSummmonAfter{ get; set; }
		/// <summary> ユニットが召喚された後に発生した回数(プレイヤー問わない) </summary>
		public int UnitSummmonAfterAll { get; set;}
		/// <summary> ユニットが進化された後に発生した回数 </summary>
		public int UnitEvolveAfter{ get; set; }
		/// <summary> ユニットが進化された後に発生した回数(プレイヤー問わない) </summary>
		public int UnitEvolveAfterAll { get; set;}
		/// <summary> ユニットバトル終了後(撃破数に使用) </summary>
		public int UnitBattleEndAfter{ get; set; }
		/// <summary> ユニットがブロックされる前 </summary>
		public int UnitBlockBefore{ get; set; }
		/// <summary> ユニットがブロックされた後 </summary>
		public int UnitBlockAfter{ get; set; }
		/// <summary> ユニットがクロックアップ宣言した後に発生した回数 </summary>
		public int UnitClockupAfter{ get; set; }
		/// <summary> ユニットがオーバークロックした後に発生した回数 </summary>
		public int UnitOverClockAfter{ get; set; }
		/// <summary> ハンドのカードを合成した後に発生した回数 </summary>
		public int HandOverrideAfter{ get; set; }
		/// <summary> トリガーゾーンにカードをセットした後に発生 </summary>
		public int TriggerSetAfter{ get; set; }
		/// <summary> ジョーカーカードがドローされた時に発生 </summary>
		public int DrawJoker{ get; set; }
		/// <summary> ジョーカーカードが使用された後に発生 </summary>
		public int UseJokerAfter{ get; set; }
		/// <summary> 対象選択能力の対象選択前 </summary>
		public int TargetSelectBefore{ get; set; }
		/// <summary> 対象選択能力の対象選択後 </summary>
		public int TargetSelectAfter{ get; set;}
		/// <summary> 迎撃カード選択時 </summary>
		public int InterceptSelect{ get; set; }

		/// <summary> イベントカウンタを初期化 </summary>
		public void RefreshEventCount()
		{
			UnitSummmonAfter = 0;
			UnitSummmonAfterAll = 0;
			UnitEvolveAfter = 0;
			UnitEvolveAfterAll = 0;
			UnitBattleEndAfter = 0;
			UnitBlockBefore = 0;
			UnitBlockAfter = 0;
			UnitClockupAfter = 0;
			UnitOverClockAfter = 0;
			HandOverrideAfter = 0;
			TriggerSetAfter = 0;
			DrawJoker = 0;
			UseJokerAfter = 0;
			TargetSelectBefore = 0;
			TargetSelectAfter = 0;
			InterceptSelect = 0;
		}

		// 以下はバトル結果で使用する
		/// <summary> 残り時間 </summary>
		public int ResultRemainSecond{ get; set; }
		/// <summary> 敵ユニット撃破数(倒した数) </summary>
		public int ResultKillNum{ get; set; }
		/// <summary> バトル回数(基本は自分のユニットが攻撃したらカウンタ) </summary>
		public int ResultBattleNum{ get; set; }
		/// <summary> ユニットが敵本体に与えたダメージ </summary>
		public int ResultDamage{ get; set; }
		/// <summary> ジョーカーカードを使用したか </summary>
		public bool ResultUseJokerCard{ get; set; }
		/// <summary> クロックした回数 </summary>
		public int ResultOverClockNum{ get; set; }
		/// <summary> 能力効果の発動回数 </summary>
		public System.Collections.Generic.List<int> ResultAbilityNum{ get; private set;}

		/// <summary> 能力効果の発動回数加算 </summary>
		public void ResultAbilityNumAdd( int num )
		{
			// The list has one slot per round, indexed round - 1, and missing slots fill with 0;
			// e.g. at round 3 with an empty list it becomes [0,0,num]. The round must be 1 or
			// more.
			int round = BattleServer.Instance.BattleInfo.ProgressInfo.Round;
			if( round > ResultAbilityNum.Count )
			{
				for( int i=ResultAbilityNum.Count; i<round; ++i   )
				{
					ResultAbilityNum.Add( 0 );
				}
			}
			ResultAbilityNum[round-1] += num;
		}

		/// <summary> バトル結果の情報を初期化 </summary>
		public void RefreshResultCount()
		{
			ResultRemainSecond = 0;
			ResultKillNum = 0;
			ResultBattleNum = 0;
			// A new list is made, so lists read out earlier keep the old values.
			ResultAbilityNum = new System.Collections.Generic.List<int>();
			ResultDamage = 0;
			ResultUseJokerCard = false;
			ResultOverClockNum = 0;
		}
	}
}
