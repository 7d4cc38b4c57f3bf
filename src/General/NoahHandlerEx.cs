/*
 * Extends NoahHandler with debug toggling, connection and pause handling. Connect passes the
 * static consumer key, secret key and action ID to Noah.Instance.Connect. On pause it runs
 * SuspendCallback, closes the banner and suspends; on resume it runs ResumeCallback, resumes, and
 * connects again with the instance's stored connectCallback. Both callbacks are optional and are
 * skipped when null.
 */
using UnityEngine;
using NoahUnity;

namespace General
{
    public class NoahHandlerEx : NoahHandler
    {
        public delegate void HandlerCallback();

        public HandlerCallback ResumeCallback;
        public HandlerCallback SuspendCallback;

        public static string app_name = "YOUR_APP_NAME";
        public static string consumer_key = "YOUR_CONSUMER_KEY";
        public static string secret_key = "YOUR_SECRET_KEY";
        public static string action_id = "YOUR_ACTION_ID";

        public void Awake()
        {
            base.Awake();
        }

        public void Start()
        {

        }

        public void SetEnableNoahDebug(bool i_flag)
        {
            NoahHandler.NoahDebug = i_flag;
            Noah.Instance.SetDebugMode(NoahHandler.NoahDebug);
        }

        public void Connect(NoahPlugin.ConnectCallback i_cb)
        {
            Noah.Instance.Connect(consumer_key, secret_key, action_id, i_cb);
        }

        public void OnApplicationPause(bool flag)
        {
            if (flag)
            {
				if (SuspendCallback != null)
				{
					SuspendCallback();
				}

				Noah.Instance.CloseBanner();
				Noah.Instance.Suspend();
            }
            else
            {
				if (ResumeCallback != null) {
					ResumeCallback ();
				}

				Noah.Instance.Resume ();
				Connect (Noah.Instance.connectCallback);
            }
        }
    }
}
