/*
 * Plugs ADX2 into the asset and sound managers. Awake subscribes FindAsset, so that each looked-up
 * path whose setting is of Sound type becomes an Adx2AssetFile. OnCreateSoundSystem installs a
 * system built from this component.
 */
using UnityEngine;

namespace Utage
{
    /// <summary>
    /// 汎用音素材管理クラスを、ADX2に対応させるUnity用の拡張クラス
    /// </summary>
    public class Adx2LeForUtage : MonoBehaviour
    {
        [SerializeField]
        bool ignoreConfigMasterVolume;

        [SerializeField]
        bool debugLog;

        [SerializeField]
        bool enableFadeOnData = true;

        /// <summary>
        /// This sheet is used for sound assets whose row data names none.
        /// </summary>
        [SerializeField]
        string defaultQueSheet = string.Empty;

        public bool EnableFadeOnData { get { return enableFadeOnData; } }

        public bool IgnoreConfigMasterVolume  { get { return ignoreConfigMasterVolume; } }
        public bool DebugLog { get { return debugLog; } }

        public string DefaultQueSheet { get { return defaultQueSheet; } }

        public void OnCreateSoundSystem(SoundManager soundManager)
        {
            soundManager.BgmVolumeFilterOfPlayingVoice = 1.0f;
            soundManager.System = new Adx2LeSoundManagerSystem(this);
        }

        void Awake()
        {
            // Only lookups made after this component wakes are routed through FindAsset.
            AssetFileManager.GetCustomLoadManager().OnFindAsset += FindAsset;
        }

        // 指定したパスのアセットを作る
        void FindAsset(string filePath, AssetFileManagerSettings settings, StringGridRow rowData, ref AssetFile asset)
        {
            AssetFileSetting setting = settings.FindSettingFromPath(filePath);
            // For other file types the ref is left unchanged, so an asset set elsewhere stays in
            // place.
            if (setting.FileType == AssetFileType.Sound) {
                asset = new Adx2AssetFile(filePath, setting, rowData, this);
            }
        }

  }
}
