/*
 * Defines the battle event vocabulary: the Timing enum naming the points in a battle at which
 * something can fire, a lookup from text labels to those Timing values, the Command, GameEffect
 * and Processing enums, and an Event record that carries a timing, turn, round, count and command.
 */
using System.Collections.Generic;


namespace Battle
{
	public class EventDefine
	{
		/// <summary>
		/// Each of the 23 Timing members has exactly one label here, so any label can be turned
		/// back into a Timing. Looking up an unlisted label throws KeyNotFoundException with the
		/// indexer, while TryGetValue returns false.
		/// </summary>
		public static readonly Dictionary<string,Timing> TimingName = new Dictionary<string, Timing>()
		{
			{"バトル開始時",Timing.BattleStart},
            {"リザルト",Timing.Result},
			{"マリガン開始時",Timing.MulliganStart},
			{"マリガン終了時",Timing.MulliganEnd},
            {"ターン開始時",Timing.TurnStart},
			{"ターン終了時",Timing.TurnEnd},
			{"ターン切り替わり時",Timing.TurnChange},
			{"召喚直後",Timing.UnitSummmonAfter},
			{"召喚後",Timing.UnitSummmonAfterAll},
			{"進化直後",Timing.UnitEvolveAfter},
			{"進化後",Timing.UnitEvolveAfterAll},
			{"戦闘後",Timing.UnitBattleEndAfter},
			{"ブロック選択前",Timing.UnitBlockBefore},
			{"ブロック選択後",Timing.UnitBlockAfter},
			{"クロックアップ後",Timing.UnitClockupAfter},
			{"ユニットオーバークロック後",Timing.UnitOverClockAfter},
			{"オーバーライド後",Timing.HandOverrideAfter},
			{"トリガーゾーンセット後",Timing.TriggerSetAfter},
			{"ジョーカー入手時",Timing.DrawJoker},
			{"ジョーカー使用後",Timing.UseJokerAfter},
			{"ターゲット選択前",Timing.TargetSelectBefore},
			{"ターゲット選択後",Timing.TargetSelectAfter},
			{"インターセプトセレクト時",Timing.InterceptSelect},
		};

		public class Event
		{
			public Timing Timing{ get; private set; }
			public Turn Turn{ get; private set; }
			public int Round{ get; private set; }
			public int Count{ get; private set; }
			public Command Command{ get; private set; }
		}

		public enum Command
		{
			UnitSummons,
			AddCard,
			AddTrigger,
			ChooseEffect,
		}

		public enum GameEffect
		{
			EveryTurnCp7,
			EveryTurnDraw3,
			FirstLife3,
			JokerUsed2,
		}

		public enum Processing
		{
			Order,
			NotOrder,
		}

		/// <summary>
		/// Text labels reach these members only through TimingName above, so a member added here
		/// without a label there cannot be found by label.
		/// </summary>
		public enum Timing
		{
			BattleStart,
			Result,
			MulliganStart,
			MulliganEnd,
			TurnStart,
			TurnEnd,
			TurnChange,
			UnitSummmonAfter,
			UnitSummmonAfterAll,
			UnitEvolveAfter,
			UnitEvolveAfterAll,
			UnitBattleEndAfter,
			UnitBlockBefore,
			UnitBlockAfter,
			UnitClockupAfter,
			UnitOverClockAfter,
			HandOverrideAfter,
			TriggerSetAfter,
			DrawJoker,
			UseJokerAfter,
			TargetSelectBefore,
			TargetSelectAfter,
			InterceptSelect,
		}
	}
}
