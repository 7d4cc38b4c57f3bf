/*
 * Serializable headline entry for the help accordion, filled by JsonUtility from the private title
 * and subLine fields; each headline holds a list of sub-line entries, returned by reference.
 */
using System.Collections.Generic;

namespace Option
{
    [System.Serializable]
    public class OptionAccordionMenuHeadLineData
    {
        [UnityEngine.SerializeField]
        private string title;
        [UnityEngine.SerializeField]
        private List<OptionAccordionMenuSubLineData> subLine;

        public string Title
        {
            get
            {
                return this.title;
            }
        }

        public List<OptionAccordionMenuSubLineData> SubLineList
        {
            get
            {
                return this.subLine;
            }
        }
    }
}
