/*
 * Serializable record of a joker's localized strings, identified by id and customId;
 * Joker.SetTranslation copies name, battleText, customizeText, characterEffectText and
 * achievementText1 from it onto a Joker.
 */
using System;

namespace Alralin.Modules.StaticData.Data
{
    [Serializable]
    public class JokerTextData
    {
        #region Properties

        public int id { get; set; }

        public int customId { get; set; }

        public string name { get; set; }

        public string battleText { get; set; }

        public string customizeText { get; set; }

        public string characterEffectText { get; set; }

        public string flavorText { get; set; }

		public string achievementText1 { get; set; }

		public string achievementText2 { get; set; }

        #endregion

        public override string ToString()
        {
            return string.Format("[JokerTextData {0}, {1}, {2}]", id, name, battleText);
        }
    }
}
