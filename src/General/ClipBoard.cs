/*
 * Copies a string to the Android system clipboard through the Unity player's current activity. The
 * clipboard work is posted to the activity's UI thread, so the copy happens asynchronously after
 * Copy returns.
 */
using UnityEngine;

namespace General{

    public class ClipBoard : MonoBehaviour {

        public static void Copy(string i_str){

            var unityPlayerClass=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity=unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
             
            activity.Call("runOnUiThread",new AndroidJavaRunnable(()=> {
                AndroidJavaObject clipboardManager = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
                const string DATA_CLASS = "android.content.ClipData";
                var clipData = new AndroidJavaClass(DATA_CLASS);
                var data = clipData.CallStatic<AndroidJavaObject>("newPlainText", "clip text", i_str);
                clipboardManager.Call("setPrimaryClip", data);

            }));
        }
    }
}
