/*
 * Serializable sub-line entry filled by JsonUtility: a title shown on the clickable row and a
 * message shown in the object that row expands.
 */
namespace Option
{
    [System.Serializable]
    public class OptionAccordionMenuSubLineData
    {
        [UnityEngine.SerializeField]
        private string title;
        [UnityEngine.SerializeField]
        private string message;

        public string Title
        {
            get
            {
                return this.title;
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }
        }
    }
}
