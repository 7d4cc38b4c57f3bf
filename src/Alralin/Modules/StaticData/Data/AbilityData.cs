/*
 * Serializable records that hold an ability's raw definition as strings and integers. Ability
 * reads an AbilityData once in its constructor and parses these values into typed fields.
 */
using System;
using System.Collections.Generic;

namespace Alralin.Modules.StaticData.Data
{
    [Serializable]
    public class AbilityConditionData
    {
        public AbilityConditionData()
        {

        }

        /// <summary>
        /// One record shape serves triggers, additional conditions, targets and effects, with
        /// condition naming the kind. Ability reads a and b only for targets and effects, and
        /// leaveUnit only for targets.
        /// </summary>
        public string condition { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int z { get; set; }
        public int a { get; set; }
        public int b { get; set; }
        public int leaveUnit { get; set; }
    }

    [Serializable]
    public class AbilityData
    {
        public AbilityData()
        {

        }

        public int id { get; set; }
        public string fieldEffect { get; set; }
        public string triggerTiming { get; set; }
        public List<string> disappearTiming { get; set; }
        public AbilityConditionData trigger { get; set; }
        public List<AbilityConditionData> additional { get; set; }
        public List<AbilityConditionData> target { get; set; }
        public List<AbilityConditionData> effect { get; set; }
        public int triggerEffect2On1Failed { get; set; }
        public string script { get; set; }
        public List<string> scriptPlayback { get; set; }
        public int linkAbilityId { get; set; }

        /// <summary>
        /// Shows only id, fieldEffect and triggerTiming; the list and script fields are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Ability {0}, {1}, {2}]",
                id,
                fieldEffect,
                triggerTiming
                );
        }
    }
}
