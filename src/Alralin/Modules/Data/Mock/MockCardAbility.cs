/*
 * Turns one ability entry of the ability JSON into an immutable IAbility. The constructor maps
 * named keys to fields and converts coded strings into enums through AbilityHelpers. It packs
 * indexed parameter arrays into dictionaries keyed by letters, so each condition, target and
 * effect carries its own parameters. Collections have fixed lengths and are exposed read-only.
 * Script-related fields and the link ability get fixed defaults.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;

using SimpleJSON;

namespace Alralin.Modules.Data.Mock
{
	public class MockCardAbility : IAbility
	{
		#region Properties

		private int id;
		public int Id
		{ get { return id; } }

		private string name;
		public string Name
		{ get { return name; } }

		private string displayName;
		public string DisplayName
		{ get { return displayName; } }

		private string description;
		public string Description
		{ get { return description; } }
		
		private AbilityField fieldEfficacy;
		public AbilityField FieldEfficacy
		{ get { return fieldEfficacy; } }
		
		private AbilityTiming activateTiming;
		public AbilityTiming ActivateTiming
		{ get { return activateTiming; } }
		
		private AbilityConditionEntry activateCondition;
		public AbilityConditionEntry ActivateCondition
		{ get { return activateCondition; } }
		
		private ReadOnlyCollection<AbilityEffectSpan> disappearTimings;
		public ReadOnlyCollection<AbilityEffectSpan> DisappearTimings
		{ get { return disappearTimings; } }
		
		/// <summary>
		/// Three entries, in the order of the first, second and third additional condition keys.
		/// </summary>
		private ReadOnlyCollection<AbilityConditionEntry> additional;
		public ReadOnlyCollection<AbilityConditionEntry> Additional
		{ get { return additional; } }
		
		private ReadOnlyCollection<AbilityTargetEntry> target;
		public ReadOnlyCollection<AbilityTargetEntry> Target
		{ get { return target; } }
		
		/// <summary>
		/// Two effects, in the order of the first and second effect keys.
		/// </summary>
		private ReadOnlyCollection<AbilityEffect> effect;
		public ReadOnlyCollection<AbilityEffect> Effect
		{ get { return effect; } }

		private int triggerEffect2On1Failed;
		public int TriggerEffect2On1Failed
		{ get { return triggerEffect2On1Failed; } }

		private string script;
		public string Script
		{ get { return script; } }

		private ReadOnlyCollection<string> scriptPlayback;
		public ReadOnlyCollection<string> ScriptPlayback
		{ get { return scriptPlayback; } }
		
		private int linkAbility;
		public int LinkAbility
		{ get { return linkAbility; } }
		#endregion

		#region Constructors
		
		/// <summary>
		/// MockCardAbilities.Load catches any exception thrown here and skips the entry.
		/// </summary>
		public MockCardAbility(JSONNode data)
		{
			id = data["ID"].AsInt;
			name = data["アビリティ名"];
			displayName = data["アビリティ表示名"];
			description = data["効果説明"];

			fieldEfficacy = AbilityHelpers.ParseField(data["フィールド効果フラグ"]);
			activateTiming = AbilityHelpers.ParseTiming(data["発動タイミング"]);

			// Always exactly two disappear timings, parsed from indices 0 and 1 of one array.
			List<AbilityEffectSpan> tempDisappearTimings = new List<AbilityEffectSpan>() { AbilityHelpers.ParseEffectSpan(data["消失タイミング"][0]), 
				AbilityHelpers.ParseEffectSpan(data["消失タイミング"][1]) };
			disappearTimings = tempDisappearTimings.AsReadOnly();

			// The activate condition's parameters map indices 0, 1 and 2 of its parameter array to
			// the keys x, y and z; for example an array [3, 0, 1] gives x=3, y=0, z=1.
			activateCondition = new AbilityConditionEntry(AbilityHelpers.ParseCondition(data["発動条件"]), 
			                                              new Dictionary<string, int>()
			{ {"x", data["発動条件パラメータ"][0].AsInt}, {"y", data["発動条件パラメータ"][1].AsInt}, {"z", data["発動条件パラメータ"][2].AsInt} });

			// Always three additional conditions, each built from its condition key and the
			// matching parameter array with the same x, y, z mapping.
			List<AbilityConditionEntry> tempAdditional = new List<AbilityConditionEntry>() { 
				new AbilityConditionEntry(AbilityHelpers.ParseCondition(data["追加条件"]), 
				new Dictionary<string, int>()
				{ {"x", data["追加条件パラメータ"][0].AsInt}, {"y", data["追加条件パラメータ"][1].AsInt}, {"z", data["追加条件パラメータ"][2].AsInt} }),				
				new AbilityConditionEntry(AbilityHelpers.ParseCondition(data["追加条件2"]), 
				new Dictionary<string, int>()
				{ {"x", data["追加条件パラメータ2"][0].AsInt}, {"y", data["追加条件パラメータ2"][1].AsInt}, {"z", data["追加条件パラメータ2"][2].AsInt} }),
				new AbilityConditionEntry(AbilityHelpers.ParseCondition(data["追加条件3"]), 
				new Dictionary<string, int>()
				{ {"x", data["追加条件パラメータ3"][0].AsInt}, {"y", data["追加条件パラメータ3"][1].AsInt}, {"z", data["追加条件パラメータ3"][2].AsInt} }) };				
			additional = tempAdditional.AsReadOnly();

			// Always two targets; their parameters add a and b for indices 3 and 4, plus a
			// leaveUnit entry fixed at 0 that is not read from the data.
			List<AbilityTargetEntry> tempTarget = new List<AbilityTargetEntry>() { 
				new AbilityTargetEntry(AbilityHelpers.ParseTarget(data["対象"]), 
				new Dictionary<string, int>()
				{ {"x", data["対象パラメータ"][0].AsInt}, {"y", data["対象パラメータ"][1].AsInt}, {"z", data["対象パラメータ"][2].AsInt}, {"a", data["対象パラメータ"][3].AsInt}, {"b", data["対象パラメータ"][4].AsInt}, {"leaveUnit", 0} }),
				new AbilityTargetEntry(AbilityHelpers.ParseTarget(data["対象2"]), 
				new Dictionary<string, int>()
				{ {"x", data["対象パラメータ2"][0].AsInt}, {"y", data["対象パラメータ2"][1].AsInt}, {"z", data["対象パラメータ2"][2].AsInt}, {"a", data["対象パラメータ2"][3].AsInt}, {"b", data["対象パラメータ2"][4].AsInt}, {"leaveUnit", 0} }) };				
			target = tempTarget.AsReadOnly();


			// Always two effects, each with x, y, z, a and b from indices 0 to 4 of its parameter
			// array and no leaveUnit key.
			List<AbilityEffect> tempEffect = new List<AbilityEffect>() { 
				new AbilityEffect(AbilityHelpers.ParseEffect(data["効果"]), 
				new Dictionary<string, int>()
				{ {"x", data["効果パラメータ"][0].AsInt}, {"y", data["効果パラメータ"][1].AsInt}, {"z", data["効果パラメータ"][2].AsInt}, {"a", data["効果パラメータ"][3].AsInt}, {"b", data["効果パラメータ"][4].AsInt} }),
			new AbilityEffect(AbilityHelpers.ParseEffect(data["効果2"]), 
			                  new Dictionary<string, int>()
				{ {"x", data["効果パラメータ2"][0].AsInt}, {"y", data["効果パラメータ2"][1].AsInt}, {"z", data["効果パラメータ2"][2].AsInt}, {"a", data["効果パラメータ2"][3].AsInt}, {"b", data["効果パラメータ2"][4].AsInt} }) };				
			effect = tempEffect.AsReadOnly();

			// None of these come from the JSON: TriggerEffect2On1Failed and LinkAbility are 0,
			// Script is empty and ScriptPlayback is an empty read-only list.
			triggerEffect2On1Failed = 0;
			script = string.Empty;
			scriptPlayback = new List<string>().AsReadOnly();
			linkAbility = 0;
		}
		
		#endregion
	}
}
