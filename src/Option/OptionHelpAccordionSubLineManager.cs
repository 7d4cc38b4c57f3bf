/*
 * Builds the content of one expanded help panel. For each sub-line entry it creates a title row
 * and a message object and passes both to an OptionAccordionSubLineCell. Index holds the headline
 * position given by the accordion view, which finds the panel through it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Option
{
    public class OptionHelpAccordionSubLineManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject content;
        [SerializeField]
        private GameObject headLineMessageObject;
        [SerializeField]
        private GameObject cellPrefab;
        [SerializeField]
        private GameObject messagePrefab;

        private List<OptionAccordionMenuSubLineData> datas;
        private int index;

        private List<OptionAccordionSubLineCell> cells = new List<OptionAccordionSubLineCell> ();

        public int Index
        {
            get
            {
                return this.index;
            }
        }

        public IEnumerator Initialize(int index, List<OptionAccordionMenuSubLineData> datas, System.Action onDestroy)
        {
            this.index = index;
            this.datas = new List<OptionAccordionMenuSubLineData> (datas);
            for (int i = 0; i < datas.Count; i++) 
            {
                // Row and message are created back to back, so each message sits right below its
                // title; entries A and B give row A, message A, row B, message B.
                var cell = content.CreateAddChild (cellPrefab, false);
                var messageCell = content.CreateAddChild (messagePrefab, false);

                var cellObj = cell.GetComponentInChildren<OptionAccordionSubLineCell> (true);
                yield return StartCoroutine (cellObj.Init (i, messageCell, datas [i]));
                cells.Add (cellObj);
            }
            // The content is revealed only after every row is built, and it needs a CanvasGroup.
            content.GetComponent<CanvasGroup> ().alpha = 1f;
            yield break;
        }

        void DestroyAccordion(OptionAccordionSubLineCell cell)
        {
            Destroy (cell.gameObject);
        }
    }
}
