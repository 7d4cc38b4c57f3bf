/*
 * Forwards Unity's application pause and resume notifications to whatever handler is assigned to
 * OnAppStateChanged, with true meaning paused and false resumed.
 */
using Dortario.MageSDK.Utils;

namespace Dortario.MageSDK.Unity
{
    public class UnityApplicationState : MonoSingleton<UnityApplicationState>
    {
        public delegate void AppStateChanged(bool pauseStatus);
        public AppStateChanged OnAppStateChanged;

        void OnApplicationPause(bool pauseStatus)
        {
            // With no handler assigned, the notification is dropped.
            if (OnAppStateChanged != null)
            {
                OnAppStateChanged(pauseStatus);
            }
        }
    }
}
