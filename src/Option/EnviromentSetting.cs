/*
 * Serializable data types: OptionText and OptionTexts wrap description strings edited in the
 * inspector, and EnviromentSetting is the shape that EnviromentManager stores as JSON. A new
 * EnviromentSetting has every flag false except permissionMascotActis and every volume at 0 until
 * the SetDefault methods run.
 */
using System.Linq;
using UnityEngine;

namespace Option
{
    /// <summary>
    /// オプションの説明
    /// </summary>
    [System.Serializable]
    public class OptionText
    {
        [SerializeField]
        private string text;

        public string Text { get { return text; } }
    }

    [System.Serializable]
    public class OptionTexts
    {
        [SerializeField]
        private System.Collections.Generic.List<OptionText> texts;

        /// <summary>
        /// Builds a new list of plain strings on each read; changes to it do not reach the stored
        /// texts.
        /// </summary>
        public System.Collections.Generic.List<string> Texts { get { return texts.Select(t => t.Text).ToList(); } }
    }


    /// <summary>
    /// 環境設定情報
    /// </summary>
    [System.Serializable]
    public class EnviromentSetting
    {
        // 通知情報
        public bool push;
        public bool permissionFriendBattle;
        public bool permissionWatching;
        public bool permissionChat;
        public bool permissionMascotActis = true;

        // 音量情報
        public float masterVolume;
        public float bgmVolume;
        public float seVolume;
        public float voiceVolume;
        public float movieVolume;

        /// <summary>
        /// EnviromentManager.SetVolume multiplies these with master, so 1.0 everywhere leaves each
        /// category at 1.0.
        /// </summary>
        public void SetDefaultVolume()
        {
            masterVolume = 1.0f;
            bgmVolume = 1.0f;
            seVolume = 1.0f;
            voiceVolume = 1.0f;
            movieVolume = 1.0f;
        }

        public void SetDefaultNotification()
        {
            push = true;
            permissionFriendBattle = true;
            permissionWatching = true;
            permissionChat = true;
            permissionMascotActis = true;
        }
    }
}
