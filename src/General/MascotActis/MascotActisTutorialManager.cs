/*
 * Stores whether the mascot tutorial has been completed in PlayerPrefs. HasMascotActisTutorial is
 * true while the key is absent or stored as 0, and CompleteTutorial writes 1 and saves, so the
 * property reads false afterward.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using UniRx.Triggers;
using General.MascotActis;
using Option;

namespace General.MascotActis
{
    public class MascotActisTutorialManager
    {
        static readonly string mascotActisTutorialCheckKey = "mascotActisTutorial";

        public static bool HasMascotActisTutorial
        {
            get { return !PlayerPrefs.HasKey(mascotActisTutorialCheckKey) || PlayerPrefs.GetInt(mascotActisTutorialCheckKey) == 0; }
        }

        /// <summary>
        /// チュートリアルを終了する。
        /// </summary>
        public void CompleteTutorial()
        {
            PlayerPrefs.SetInt(mascotActisTutorialCheckKey, 1);
            PlayerPrefs.Save();
        }
    }
}
