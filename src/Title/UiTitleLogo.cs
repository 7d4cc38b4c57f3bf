/*
 * Toggles the logo's own GameObject; the reference is cached in Awake, so SetVisible before Awake
 * does nothing.
 */
using UnityEngine;

namespace Title
{
    public class UiTitleLogo : MonoBehaviour
    {
        private GameObject parent;

        void Awake()
        {
            parent = this.gameObject;
        }

        public void SetVisible(bool i_visible)
        {
            if (parent != null)
            {
                parent.SetActive(i_visible);
            }
        }
    }
} // end namespace Title
