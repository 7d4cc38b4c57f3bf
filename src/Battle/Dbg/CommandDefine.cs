using UnityEngine;


namespace Battle.Dbg
{
	/// <summary>
	/// Values are implicit and sequential, so inserting or reordering entries shifts every later
	/// number sent to the server; the client and server lists must match.
	/// </summary>
	public class CommandDefine : MonoBehaviour
	{
		/// Client -> Server.
		public enum ECommand : int
		{
			/// マリガン.
			Mulligan = 0,

			/// 降参.
			Surrender,

			/// ユニット召喚.
			UnitSummons,

			/// ユニット進化.
			UnitEvolve,

			/// ユニットアタック.
			UnitAttack,

			/// 退却.
			UnitEvacuation,

			/// 手札からカード破棄.
			HandDiscard,

			/// 手札からカード使用.
			HandUse,

			/// 手札へ強制ドローをセット.
			HandOverride,

			/// トリガーエリアにカードセット.
			TriggerZoneSet,
			
			/// 自動アタック設定.
			AutoAttack,
			
			/// ターンエンド.
			TurnEnd,
			
			// ユニットブロック.
			UnitBlock,
			
			// 迎撃カード使用/使用しない宣言.
			InterceptIsUse,
			
			/// ユニットターゲット.
			UnitTarget,

			/// カードセレクト応答.
			CardSelect,
			
			/// 報酬演出中でデッキ情報請求要求.
			DeckEntry,
			
			/// 演出完了問い合わせ.
			DirectionEnd,

			/// 切断.
			DisConnection,



			/// ユニット召喚（デバッグ）.
			DebugUnitSummons,

			/// カード獲得.
			DebugAddCard,

			/// トリガーカード追加.
			DebugAddTrigger,
			
			/// ジョーカー追加.
			DebugAddJoker,

			/// ユニットアクティブ.
			DebugUnitActivate,

			/// ユニットアタック.
			DebugUnitAttack,

			/// ユニットBP.
			DebugUnitBpChange,

			/// ユニットBaseBP.
			DebugUnitBaseBpChange,

			/// 手札ドロー.
			DebugHandDraw,

			/// 手札ドロー(Max).
			DebugMaxDraw,
			
			/// 手札捨てる.
			DebugHandClear,
			
			/// ユニット捨てる.
			DebugUnitClear,
			
			/// トリガー捨て.
			DebugTriggerZoneClear,
			
			/// CP回復.
			DebugCpMax,

			/// CP減少.
			DebugCpZero,

			/// LP回復.
			DebugLPMax,

			/// LPダメージ
			DebugLpDamage,


			/// ジョーカー回復.
			DebugJokerMax,		

			/// ジョーカーダメージ
			DebugJokerZero,
			
			/// ジョーカーレベルアップ.
			DebugJokerLv,

			/// タイマー停止.
			DebugTimerStop,

			/// ジョーカーID変更.
			DebugAddJokerId,
			
			/// ジョーカーID変更.
			DebugDecJokerId,

			/// 現在のジョーカーを変更.
			DebugJokerId,
			
			/// ジョーカーカスタム変更.
			DebugJokerCustomId,
			


			/// <summary>
			/// Count of commands; it must stay last so it equals the number of defined entries.
			/// </summary>
			Num,
		};
	}
}
