/*
 * Singleton front for the loading screen. It passes open and close requests on to
 * SceneLoadingController, and a lock flag can suppress closing.
 */
using UnityEngine;
using System.Linq;
using General;

namespace General
{
    public class SceneLoadingManager : SingletonMonoBehaviour<SceneLoadingManager>
    {
        [SerializeField]
        private SceneLoadingController controller = null;
        private bool m_IsCloseLock = false;

        private readonly string[] neverOpenScene = new string[] {
            "matching", "versus", "tutorial", "friend", "usernameinput", "rankmatchannounce"
        };

        public void SetCloseLock(bool value)
        {
            m_IsCloseLock = value;
        }

        void Start()
        {
        }

        public void DialogOpen(string sceneName = "")
        {
            // The dialog is skipped only when the scene name is in the list and the lock is off.
            // With the lock on, it opens even for listed scenes. The default empty name is not in
            // the list, so it always opens.
            if (neverOpenScene.Contains(sceneName) && !m_IsCloseLock) return;
            else
                controller.Open();
        }

        public void DialogClose()
        {
            if (!m_IsCloseLock)
            {
                controller.Close();
            }
        }
    }
}
