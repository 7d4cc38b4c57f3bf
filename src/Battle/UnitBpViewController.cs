/*
 * Shows a unit's BP as a number through a child SimpleNumberViewer and tints every child Image
 * whose name starts with "BP" to show whether the BP is normal, raised or lowered.
 */
#pragma warning disable 219
using UnityEngine;
using UnityEngine.UI;
using General;
using System.Linq;

namespace Battle
{
    public class UnitBpViewController : MonoBehaviour
    {
        /// <summary>
        /// Values index Colors: Normal is white, Up cyan and Down red. Num is only the count of
        /// colours, with no colour of its own.
        /// </summary>
        public enum EBpColor
        {
            Normal = 0,
            Up,
            Down,

            Num,
        }

        private static readonly string ObjPath_Number = "BpNumber";

        private SimpleNumberViewer m_Viewer;

        private Image[] bpImages;

        private static readonly Color[] Colors = new Color[]
        {
            Color.white,
            Color.cyan,
            Color.red,
        };

        void Awake()
        {
            // Collected once; GetComponentsInChildren without includeInactive skips inactive
            // children, so images that are inactive at Awake are never tinted.
            this.bpImages =  this.GetComponentsInChildren<Image>().Where(img=>img.gameObject.name.StartsWith("BP")).ToArray();
            m_Viewer = transform.FindChild(ObjPath_Number).GetComponent<SimpleNumberViewer>();
        }

        public void UpdateBp(int bp)
        {
            m_Viewer.OnValueChange(bp);
        }

        public void UpdateBpColor(EBpColor color)
        {
            for(var i=0;i<this.bpImages.Length;++i)
            {
                this.bpImages[i].color = Colors[(int)color];
            }
        }
    }
}
