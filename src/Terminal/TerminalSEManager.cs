/*
 * Maps the terminal's voice cue IDs to sound bank cues through the SEManager base. OnInitialize
 * registers each voice ID with bank "BANK_MENU" and a cue name joined from "se_menu_" and a
 * number.
 */
using System;

/// <summary>
/// ターミナル版SEマネージャー
/// </summary>
namespace Terminal
{
    public class TerminalSEManager : SEManager<TerminalSEManager.CueId> {

        public enum CueId {
            /// <summary>
            /// No cue is registered for kNone.
            /// </summary>
            kNone,

            kVoiceJin,
            kVoiceAyaka,
            kVoiceKouhei,
            kVoiceMarine,
            kVoiceGunshi,
            kVoiceSay,
            kVoiceTokiya,
        }

        readonly string BANK_NAME_MENU       = "se_menu_";
        
        protected override void OnInitialize() {
            // Joins prefix and cueName; kVoiceJin becomes "se_menu_016" in "BANK_MENU".
            Action<CueId, string, string, string> AddDictionary = (id, bankName, prefix, cueName) => {
                AddCueID(id, bankName, prefix + cueName);
            };
            
            // Fixes the bank to "BANK_MENU"; the argument passed as bankName is used as the cue
            // prefix.
            Action<CueId, string, string> AddDictionaryMenu = (id, bankName, cueName) => {
                AddDictionary(id, "BANK_MENU", bankName, cueName);
            };

            //--------------------------------------
            // Voice
            //--------------------------------------
            AddDictionaryMenu(CueId.kVoiceJin,         BANK_NAME_MENU, "016");
            AddDictionaryMenu(CueId.kVoiceAyaka,       BANK_NAME_MENU, "017");
            AddDictionaryMenu(CueId.kVoiceKouhei,      BANK_NAME_MENU, "018");
            AddDictionaryMenu(CueId.kVoiceMarine,      BANK_NAME_MENU, "019");
            AddDictionaryMenu(CueId.kVoiceGunshi,      BANK_NAME_MENU, "020");
            AddDictionaryMenu(CueId.kVoiceSay,         BANK_NAME_MENU, "021");
            AddDictionaryMenu(CueId.kVoiceTokiya,      BANK_NAME_MENU, "022");
        }
    }
}
