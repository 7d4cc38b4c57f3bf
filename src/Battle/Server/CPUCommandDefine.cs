using Alralin;
using System;

namespace Battle.Server
{
	/// <summary>
	/// Rule tables for the computer opponent are built from these enums, so renaming or reordering
	/// members changes what stored tables and switch cases refer to.
	/// </summary>
	public class CPUCommandDefine
	{
		/// <summary>
		/// 要望時の役割分担
		/// </summary>
		public enum Action
		{
			/// <summary>
			/// Ids entries pick a card by Param; the High and Low entries pick by comparing CP or
			/// BP among candidates.
			/// </summary>
			SummonsId,			//守護者登場、指定ID
			SummonsCpHigh,		//守護者登場、指定CPが一番高い
			SummonsCpLow,		//守護者登場、指定CPが一番低い
			SummonsBpHigh,		//守護者登場、BPが一番高い
			SummonsBpLow,		//守護者登場、BPが一番低い
			SummonsAll,		//守護者登場、すべてのフィールドに置かれた守護者

			EvolveId,			//守護者進化、指定ID
			EvolveCpHigh,		//守護者進化、指定CPが一番高い
			EvolveCpLow,		//守護者進化、指定CPが一番低い
			EvolveToHighBp,		//守護者進化、進化先BPが一番高い
			EvolveToLowBp,		//守護者進化、進化先BPが一番低い

			TriggerZoneSetId,	//とっておきセット、指定ID
			TriggerZoneSetCostDown,	//とっておきセット、コスト軽減効果
			TriggerZoneSetCostDownColor,	//とっておきセット、コスト軽減効果
			TriggerZoneSetTrigger,				//奇跡の組、奇跡
			TriggerZoneSetIntercept,		//とっておきセット、邂逅
			TriggerZoneSetInterceptColor,		//とっておきセット、邂逅
			TriggerZoneSetTriggerOrIntercept,		//とっておきセット、邂逅
			TriggerZoneSetAll,		//とっておきセット、選ばれた中の中からBP値に依存

			AttackId,		//アタック、指定ID
			AttackCommon,	//アタック、そこまで強くないやつ
			AttackAll,		//アタック、全部

			OverrideId,							//オーバーライド、指定ID
			OverrideUnderLv3All,				//オーバーライド、Lv素材

			JokerUse,				//ジョーカー、行う
		}

		/// <summary>
		/// ブロック
		/// </summary>
		public enum Block
		{
			None,		//ブロックしない
			Id,			//指定ID
			BpWin,		//BP勝ち
			BpWinOrDraw,	//BP引き分け
			BpHigh,		//BPが最大
			BpLow,		//BPが最小
		}

		/// <summary>
		/// 手札評価時の対象指定
		/// </summary>
		public enum HandAdjust
		{
			None,
			Unit,			//手札ユニット
			EvoMonster,		//手札進化先の守護者
			Monster,		//手札守護者
			Trigger,		//手札奇跡
			Intercept,		//手札邂逅
			Tactics,		//手札戦術
			Old,			//古い
			New,			//新しい
		}

		/// <summary>
		/// 交戦時
		/// </summary>
		public enum Intercpet
		{
			None,		//交戦にかからない
			Id,			//指定ID
			Use,		//交戦不問
		}

		/// <summary>
		/// 指名時の対象指定
		/// </summary>
		public enum TargetSelect
		{
			BpHigh,		//BPが一番高い
			BpLow,		//BPが一番低い
		}
	}
}
