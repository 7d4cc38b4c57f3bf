/*
 * Holds the latest draw-pile data, from a local copy or a server conversion, and passes its card
 * count through an int event to the count display.
 */
using UnityEngine;
using UnityEngine.Events;
using Battle.Server;

namespace Battle
{
    public class LibraryController : MonoBehaviour
    {
        [SerializeField]
        private LibraryCountViewController countViewController;

        private LibraryInfo m_Info;

        [HideInInspector]
        public UnityEngine.Events.Custom.UnityEventInt onNumChange =
			new UnityEngine.Events.Custom.UnityEventInt();

        void Awake()
        {
            // The info is created once and then overwritten in place by each update.
            m_Info = new LibraryInfo();

            // Registered before any update, so every count change reaches the view.
            onNumChange.AddListener(OnLibraryNumChange);
        }

		public void ParameterUpdate(LibraryInfo info)
		{
			m_Info.Copy(info);

			// The event carries the count from the incoming info, not from the stored copy.
			onNumChange.Invoke(info.Num);
		}
		
		public void ParameterUpdate(ServerLibraryInfo info)
		{
			m_Info.Convert(info);

			onNumChange.Invoke(info.Num);
		}

        /// <summary>
        /// 山札の枚数を変更したときに実行
        /// </summary>
        /// <param name="value"></param>
        private void OnLibraryNumChange(int value)
        {
            countViewController.OnLibraryNumChange(value);
        }
    }
}
