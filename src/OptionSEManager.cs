///Option専用のSEManager


using General;
using UnityEngine;

/// <summary>
/// Sound-effect manager for the options screen. OnInitialize maps each CueId to a bank and a cue
/// name.
/// </summary>
public class OptionSEManager : SEManager<OptionSEManager.CueId>
{

    //BANK名
    private readonly string BANK_NAME_MENU = "se_menu_";

    /// <summary>
    /// Values follow declaration order: kNone 0, kPageChange 1, kVoiceSetting 2, kMovieSetting 3.
    /// </summary>
    public enum CueId
    {
        kNone = 0,
     
        kPageChange,
        //サウンド設定音声音量調整
        kVoiceSetting,
        //サウンド設定ムービー音量調整
        kMovieSetting

    }

    public OptionSEManager():base()
    {

    }

    protected override void OnInitialize()
    {
        // If the cue sheet cannot be added, the method returns and no cue IDs are registered.
        if (CriAtomWrapper.AddCueSheet ("BANK_MENU", "BANK_MENU.acb", "BANK_MENU.awb", SingletonMonoBehaviour<SoundBindManager>.Instance.BinderInfo) == null)
            return;

        //登録
        System.Action<OptionSEManager.CueId, string, string, string> AddDictionary = (OptionSEManager.CueId id, string bankName, string prefix, string cueName) =>
        {
            // Joins prefix and cue name into the registered cue; for example, se_menu_ and 041
            // give se_menu_041.
            AddCueID(id, bankName, (prefix + cueName));
        };

        // add_common registers into BANK_COMMON and add_each into BANK_MENU. Their middle
        // argument, named bankName, is used as the cue name prefix, so volume_ and voice give
        // volume_voice.
        System.Action<OptionSEManager.CueId, string, string> add_common = (OptionSEManager.CueId id, string bankName, string cueName) =>
        {
            AddDictionary(id, "BANK_COMMON", bankName, cueName);
        };

        System.Action<OptionSEManager.CueId, string, string> add_each = (OptionSEManager.CueId id, string bankName, string cueName) =>
        {
            AddDictionary(id, "BANK_MENU", bankName, cueName);
        };

        //ページ切り替え
        add_each(CueId.kPageChange, BANK_NAME_MENU, "041");

        //サウンド設定音声音量調整
        add_common(CueId.kVoiceSetting, "volume_", "voice");

        //サウンド設定ムービー音量調整
        add_common(CueId.kMovieSetting, "volume_", "movie");
    }
}
