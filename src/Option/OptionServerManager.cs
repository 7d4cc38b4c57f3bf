/*
 * Static loaders for option texts. User policy, license and one help variant read JSON from
 * Resources synchronously, while GetHelpText loads the help JSON from an asset bundle through
 * AssetLoader and returns an observable. All of them parse with JsonUtility, so the JSON field
 * names must match the serialized fields.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine.Networking;
using UnityEngine.UI;
using General;

namespace Option
{
    public class OptionServerManager : MonoBehaviour
    {
        public static List<string> GetUserPolicyTexts()
        {
            return GetTexts ("Texts/Option/UserPolicy");
        }

        public static List<OptionAccordionMenuHeadLineData> GetHelpTexts()
        {
            var jsonObj = Resources.Load<TextAsset>("Texts/Option/help");
            return JsonUtility.FromJson<OptionHelpDatas>(jsonObj.text).List;
        }
        public static IObservable<List<OptionAccordionMenuHeadLineData>> GetHelpText()
        {
            return SingletonMonoBehaviour<AssetLoader>
                .Instance
                .GetAsset<TextAsset>("resources/texts/option/help.json.asset", "help.json")
                .Select(asset =>
                {
                    var json = asset.text;
                    return JsonUtility.FromJson<OptionHelpDatas>(json).List;
                })
            ;
        }

        public static List<string> GetLicenseTexts()
        {
            return GetTexts ("Texts/Option/license");
        }

        private static List<string> GetTexts(string path)
        {
            // The asset must exist at this Resources path, since its text is read with no null
            // check.
            var jsonObj = Resources.Load<TextAsset>(path);
            return JsonUtility.FromJson<OptionTexts> (jsonObj.text).Texts;
        }
    }
}
