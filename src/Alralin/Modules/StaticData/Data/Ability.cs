/*
 * Builds a read-only ability definition from a raw AbilityData record. The constructor hands each
 * string field to AbilityHelpers for typed parsing, and turns each AbilityConditionData into an
 * entry that pairs a parsed kind with a dictionary of named integer arguments. Name, DisplayName
 * and Description stay null until SetTranslation is called with matching text data.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Types;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Alralin.Modules.StaticData.Data
{
    public class Ability : IAbility
    {
        public Ability(AbilityData data)
        {
            // The lists disappearTiming, additional, target, effect and scriptPlayback must be
            // non-null: each parse loop reads Count, and so does AsReadOnly, so a null list throws
            // NullReferenceException during construction.
            Id = data.id;

            FieldEfficacy = AbilityHelpers.ParseField(data.fieldEffect);
            ActivateTiming = AbilityHelpers.ParseTiming(data.triggerTiming);
            // data.trigger is an AbilityConditionData, so this call resolves to the Parse overload
            // that returns a single AbilityConditionEntry. On the next line, the List<string>
            // argument selects the overload that returns a span list.
            ActivateCondition = Parse(data.trigger);
            // AsReadOnly wraps the newly built list rather than copying it, and since no other
            // reference to that list escapes, the exposed collection cannot change.
            DisappearTimings = Parse(data.disappearTiming).AsReadOnly();
            Additional = ParseAdditionnal(data.additional).AsReadOnly();
            Target = ParseTarget(data.target).AsReadOnly();
            Effect = ParseEffect(data.effect).AsReadOnly();

            TriggerEffect2On1Failed = data.triggerEffect2On1Failed;

            Script = data.script;
            // Unlike the parsed lists, this wraps the caller's own list, so later edits to
            // data.scriptPlayback show through ScriptPlayback.
            ScriptPlayback = data.scriptPlayback.AsReadOnly();
            LinkAbility = data.linkAbilityId;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public string Description { get; private set; }

        public AbilityField FieldEfficacy { get; private set; }
        public AbilityTiming ActivateTiming { get; private set; }

        public AbilityConditionEntry ActivateCondition { get; private set; }
        public ReadOnlyCollection<AbilityEffectSpan> DisappearTimings { get; private set; }
        public ReadOnlyCollection<AbilityConditionEntry> Additional { get; private set; }
        public ReadOnlyCollection<AbilityTargetEntry> Target { get; private set; }
        public ReadOnlyCollection<AbilityEffect> Effect { get; private set; }

        public int TriggerEffect2On1Failed { get; private set; }
        public string Script { get; private set; }
        public ReadOnlyCollection<string> ScriptPlayback { get; private set; }
        public int LinkAbility { get; private set; }

        /// <summary>
        /// These are the only assignments to the three text properties; a later call overwrites the
        /// earlier values.
        /// </summary>
        public void SetTranslation(AbilityTextData data)
        {
            Name = data.name;
            DisplayName = data.displayName;
            Description = data.description;
        }

        /// <summary>
        /// Each disappear-timing string is converted in order, so the result has exactly one span
        /// per input string; an empty input yields an empty list.
        /// </summary>
        private List<AbilityEffectSpan> Parse(List<string> data)
        {
            var list = new List<AbilityEffectSpan>();
            for (int i = 0; i < data.Count; i++)
            {
                var src = data[i];
                list.Add(AbilityHelpers.ParseEffectSpan(src));
            }
            return list;
        }

        private AbilityConditionEntry Parse(AbilityConditionData data)
        {
            var condition = AbilityHelpers.ParseCondition(data.condition);

            // Trigger and additional conditions carry only x, y and z, and every key is present
            // even when its value is 0. For example, x=3 with y and z unset gives {x:3, y:0, z:0}.
            var args = new Dictionary<string, int>
            {
                { "x", data.x },
                { "y", data.y },
                { "z", data.z }
            };

            return new AbilityConditionEntry(condition, args);
        }

        private List<AbilityConditionEntry> ParseAdditionnal(List<AbilityConditionData> data)
        {
            var additionals = new List<AbilityConditionEntry>();
            for (int i = 0; i < data.Count; i++)
            {
                var src = data[i];
                additionals.Add(Parse(src));
            }
            return additionals;
        }

        /// <summary>
        /// Targets take the widest argument set: x, y, z, a, b plus leaveUnit, each copied as-is
        /// with no range check. A new dictionary per entry keeps the entries independent of one
        /// another.
        /// </summary>
        private List<AbilityTargetEntry> ParseTarget(List<AbilityConditionData> conditions)
        {
            var targets = new List<AbilityTargetEntry>();
            for (int i = 0; i < conditions.Count; i++)
            {
                var src = conditions[i];
                var type = AbilityHelpers.ParseTarget(src.condition);

                var args = new Dictionary<string, int>
                {
                    { "x", src.x },
                    { "y", src.y },
                    { "z", src.z },
                    { "a", src.a },
                    { "b", src.b },
                    { "leaveUnit", src.leaveUnit }
                };

                targets.Add(new AbilityTargetEntry(type, args));
            }
            return targets;
        }

        /// <summary>
        /// Effects take x, y, z, a and b but not leaveUnit, which is ignored here even if the
        /// source record sets it.
        /// </summary>
        private List<AbilityEffect> ParseEffect(List<AbilityConditionData> data)
        {
            var effects = new List<AbilityEffect>();
            for (int i = 0; i < data.Count; i++)
            {
                var src = data[i];
                var eff = AbilityHelpers.ParseEffect(src.condition);

                var args = new Dictionary<string, int>
                {
                    { "x", src.x },
                    { "y", src.y },
                    { "z", src.z },
                    { "a", src.a },
                    { "b", src.b }
                };

                effects.Add(new AbilityEffect(eff, args));
            }
            return effects;
        }

        /// <summary>
        /// string.Format renders null as empty text, so before SetTranslation this gives, e.g.,
        /// "[Ability Id:5, Name:, Display:, Description:]".
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Ability Id:{0}, Name:{1}, Display:{2}, Description:{3}]",
                Id,
                Name,
                DisplayName,
                Description
                );
        }
    }
}
