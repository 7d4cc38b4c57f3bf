/*
 * Opens the app's store page and fetches the store's published version to compare with the running
 * client. GetStoreVersion clears StoreVersion, then requests JSON from a per-platform URL. It
 * takes "version" on Android, or the first "results" entry's version on iOS. CheckLatestVersion is
 * true only when that version encodes higher than AppVersion.GetVersion(). On other platforms,
 * Open and GetStoreVersion both return without doing anything, leaving StoreVersion empty.
 */
using UnityEngine;
using System;
using System.Collections;

using Newtonsoft.Json.Linq;

using General;

namespace Title
{
    public class PlatformStore : MonoBehaviour
    {
        [Tooltip("iOSのAppId")]
        private string m_appId = "YOUR_IOS_APP_ID";
        [Tooltip("AndroidのPackageName")]
        private string m_packageName = "YOUR_ANDROID_PACKAGE_NAME";

        public static readonly string TEXT_STORE_URL = "market://details?id={0}";
        public static readonly string TEXT_STORE_VERSION_URL = "https://androidquery.appspot.com/api/market?app={0}&locale=ja";

        public void Open()
        {
            string url = string.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                url = string.Format(TEXT_STORE_URL, m_packageName);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                url = string.Format(TEXT_STORE_URL, m_appId);
            }
			else {
				return;
			}

            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            Application.OpenURL(url);
        }

        public IEnumerator GetStoreVersion()
        {
            StoreVersion = string.Empty;

            string url = string.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                url = string.Format(TEXT_STORE_VERSION_URL, m_packageName);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                url = string.Format(TEXT_STORE_VERSION_URL, m_appId);
            }
			else {
				yield break;
			}

            using (WWW www = new WWW(url))
            {
                yield return www;

                // On a request error the message is only logged, and StoreVersion stays empty.
                if (www.error != null)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    JObject json = JObject.Parse(www.text);
					if( Application.platform == RuntimePlatform.Android ) {
						if (string.IsNullOrEmpty(json["version"].ToString()))
						{
							yield break;
						}
	                    StoreVersion = json["version"].ToString();
					}
                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        // A resultCount of 0 leaves StoreVersion empty.
                        if (int.Parse(json["resultCount"].ToString()) == 0) 
                        {
                            yield break;
                        }
                        StoreVersion = json["results"][0]["version"].ToString();
                    }
                }
            }
        }

        //-------------------------------------------------
        public string StoreVersion { get; set; }
        public bool IsExistStoreVersion()
        {
            return string.IsNullOrEmpty(StoreVersion) ? false : true;
        }

		//-----------------------------

		public bool CheckLatestVersion(bool isTitle = false)
		{
			// An empty StoreVersion, as after a failed or skipped fetch, never reports a newer
			// version.
			if (string.IsNullOrEmpty(StoreVersion)) {
				return false;
			}

			long clientVersion = GetVersionCode( AppVersion.GetVersion() );
			long storeVersion = GetVersionCode( StoreVersion );
			
			return storeVersion > clientVersion;
		}

		// ex.) 1.0.3 -> 10003
		private long GetVersionCode( string version )
		{
			long ret = 0;
			// Each dot-separated part shifts the total by 100: "1.0.3" gives ((1×100+0)×100)+3 =
			// 10003. The comparison holds only when both strings have the same number of parts,
			// each below 100. A non-numeric part makes long.Parse throw.
			foreach( string n in version.Split( '.' ) )
			{
				ret *= 100;
				ret += long.Parse( n );
			}
			return ret;
		}
    }
}
