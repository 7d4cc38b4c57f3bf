/*
 * Toggles the warning panel's own GameObject; the reference is cached in Awake, so SetVisible
 * before Awake does nothing.
 */
using UnityEngine;

namespace Title
{
    public class UiTitleWarning : MonoBehaviour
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
