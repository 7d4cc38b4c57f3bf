/*
 * Root object of the help JSON. JsonUtility fills the help array, and List returns it as the
 * accordion headlines.
 */
using System.Collections.Generic;

namespace Option
{
    [System.Serializable]
    public class OptionHelpDatas
    {
        [UnityEngine.SerializeField]
        private List<OptionAccordionMenuHeadLineData> help;

        public List<OptionAccordionMenuHeadLineData> List
        {
            get
            {
                return this.help;
            }
        }
    }
}
