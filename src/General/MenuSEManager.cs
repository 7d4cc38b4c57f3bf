/*
 * In OnInitialize, registers each menu cue id with AddCueID under "BANK_MENU", using a cue name
 * built from a prefix plus a three-digit number; kNone gets no entry.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace General {
	public class MenuSEManager : SEManager<MenuSEManager.CueId>
    {
        /// <summary>cueid名の共通部分</summary>
        private readonly string BANK_NAME_MENU = "se_menu_";
        private readonly string BANK_NAME_TM_MENU = "se_tm_menu_";

		protected override void OnInitialize ()
		{
			// Joins prefix and number before registering, e.g. "se_menu_" + "010" gives
			// "se_menu_010".
			System.Action<CueId, string, string, string> AddDictionary =
				(id , bankName, prefix, cueName) => {
					// cue idを登録
					AddCueID (id, bankName, prefix + cueName);
				};
			// Fixes the second AddCueID argument to "BANK_MENU", so the bankName passed here ends
			// up only as the cue-name prefix.
			System.Action<CueId, string, string> AddMenuDictionary =
				(id , bankName, cueName) => {
					AddDictionary(id, "BANK_MENU", bankName, cueName);
				};
			// 共通
			AddMenuDictionary(CueId.kSortCard, BANK_NAME_MENU, "010");
			AddMenuDictionary(CueId.kStartMainMenu, BANK_NAME_MENU, "026");
			AddMenuDictionary(CueId.kSelectMainMenu, BANK_NAME_MENU, "027");
			AddMenuDictionary(CueId.kScrollCodeName, BANK_NAME_MENU, "031");
			AddMenuDictionary (CueId.kOpenInfoWindow, BANK_NAME_MENU, "035");
			AddMenuDictionary (CueId.kChangePage, BANK_NAME_MENU, "041");
			AddMenuDictionary (CueId.kChangeDeckOriginarity, BANK_NAME_MENU, "042");
			AddMenuDictionary(CueId.kSelectCharacter, BANK_NAME_MENU, "058");
			// Uses the other prefix, so this id registers as "se_tm_menu_037" under the same
			// "BANK_MENU".
			AddMenuDictionary(CueId.kSelectSummitShowdown, BANK_NAME_TM_MENU, "037");
			// キャラボイス
			AddMenuDictionary(CueId.kVoiceJin, BANK_NAME_MENU, "016");
			AddMenuDictionary(CueId.kVoiceAyaka, BANK_NAME_MENU, "017");
			AddMenuDictionary(CueId.kVoiceKouhei, BANK_NAME_MENU, "018");
			AddMenuDictionary(CueId.kVoiceMarine, BANK_NAME_MENU, "019");
			AddMenuDictionary(CueId.kVoiceGunshi, BANK_NAME_MENU, "020");
			AddMenuDictionary(CueId.kVoiceSay, BANK_NAME_MENU, "021");
			AddMenuDictionary(CueId.kVoiceTokiya, BANK_NAME_MENU, "022");
			// ランクチャレンジ
			AddMenuDictionary(CueId.kRankReward, BANK_NAME_MENU, "064");
		}

		#region CueID enum
		public enum CueId
        {
            /// <summary>
            /// Values after kNone follow declaration order; the trailing numbers note the cue-name
            /// suffix registered in OnInitialize, not the enum value.
            /// </summary>
            kNone = 0,
            kSortCard,//010
            kStartMainMenu,//026
            kSelectMainMenu,//027
            kScrollCodeName,//031
            kOpenInfoWindow,//035
            kChangePage,//041
            kChangeDeckOriginarity,//042
			kSelectCharacter,//058
			kSelectSummitShowdown,//TM_menu_037

			//キャラクターボイス
			kVoiceJin,//016
			kVoiceAyaka,//017
			kVoiceKouhei,//018
			kVoiceMarine,//019
			kVoiceGunshi,//020
			kVoiceSay,//021
			kVoiceTokiya,//022

			// ランクチャレンジ
			kRankReward,//064
		}
		#endregion
    }
}
