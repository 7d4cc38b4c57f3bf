/*
 * Shows or hides the title panel's own GameObject and a separate touch-screen object. The panel
 * reference is cached in Awake, so SetVisible does nothing if it is called before Awake; both
 * setters skip a null reference.
 */
using UnityEngine;

namespace Title
{
    public class UiTitle : MonoBehaviour
    {
        private GameObject parent;


		[SerializeField][Tooltip("タッチスクリーン")]
		private GameObject TouchScreen;

        void Awake ()
        {
            parent = this.gameObject; 
        }

        void Start () {
	
	    }

        public void SetVisible(bool i_visible)
        {
            if (parent != null)
            {
                parent.SetActive(i_visible);
            }
        }

		public void SetVisibleTouchScreen(bool i_visible)
		{
			if (TouchScreen != null)
			{
				TouchScreen.SetActive(i_visible);
			}
		}
    }
} // end namespace Title
