/*
 * Read-only contract for an ability definition: its id, names and description text, the field
 * effect, when it activates and under what condition, and, as read-only collections, the disappear
 * timings, extra conditions, targets and effects. It also carries an int switch for the second
 * effect, battle script tags with playback scripts for other modes, and a linked ability id.
 */
using Alralin.Modules.StaticData.Types;
using System.Collections.ObjectModel;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// Ability のインターフェース定義
	/// </summary>
	public interface IAbility {
		int Id { get; }
		string Name { get; }				// 能力の技名
		string DisplayName { get; }			// デバッグ用名称
		string Description { get; }			// 能力の説明文
		AbilityField FieldEfficacy { get; }				// フィールドエフェクト
		AbilityTiming ActivateTiming { get; }			// 発動タイミング
		AbilityConditionEntry ActivateCondition { get; }	// 発動条件

		// 消滅タイミング
		ReadOnlyCollection<AbilityEffectSpan> DisappearTimings { get; }

		// 追加条件
		ReadOnlyCollection<AbilityConditionEntry> Additional { get; }

		// 対象者/対象条件
		ReadOnlyCollection<AbilityTargetEntry> Target { get; }

		// 効果
		ReadOnlyCollection<AbilityEffect> Effect { get; }

		// effect2の発動のオン/オフ
		int TriggerEffect2On1Failed { get; }

		// 戦闘時の演出タグ
		string Script { get; }

		// 他のゲームモードでの演出内容
		ReadOnlyCollection<string> ScriptPlayback { get; }

		// リンク能力
		int LinkAbility { get; }
	}
}
