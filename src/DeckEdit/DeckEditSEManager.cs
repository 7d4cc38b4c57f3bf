/*
 * Registers the deck-edit screen's sound cues with the SEManager base when it initializes. Every
 * cue except kNone is registered under the bank name BANK_DECK_EDIT. Each cue name is a prefix
 * field followed by a three-digit suffix.
 */
using System;
using UnityEngine;

namespace DeckEdit
{
    public class DeckEditSEManager : SEManager<DeckEditSEManager.CueId>
    {
        readonly string BANK_NAME_COMMON = "se_com_";
        readonly string BANK_NAME_MENU = "se_menu_";
        public enum CueId
        {
            kNone,

            kBtnGPBuy,
            kCredit,
            kOpenCardDetail,
            kSetCard,
            kSetCardNG,
            kRemoveCard,
            kBtnChangeDisplay,
            kSortCard,

            kBtnCommand,

            kOpenJokerCustomize,
            kAnimJokerCustomize,
        }

		protected override void OnInitialize()
		{
            // AddDictionary joins the prefix and cue name before calling AddCueID. AddMenu fixes
            // the bank to BANK_DECK_EDIT and passes its own parameter named bankName on as that
            // prefix. For example, AddMenu(CueId.kSetCard, BANK_NAME_MENU, "002") calls
            // AddCueID(kSetCard, "BANK_DECK_EDIT", "se_menu_002").
            Action<CueId, string, string, string> AddDictionary = (id, bankName, prefix, cueName) => AddCueID(id, bankName, prefix + cueName);
            Action<CueId, string, string> AddMenu = (id, bankName, cueName) => AddDictionary(id, "BANK_DECK_EDIT", bankName, cueName);

            AddMenu(CueId.kBtnGPBuy, BANK_NAME_COMMON, "006");  //"se_com_006";
            AddMenu(CueId.kCredit, BANK_NAME_COMMON, "008");  //"se_com_008";
            AddMenu(CueId.kOpenCardDetail, BANK_NAME_MENU, "001");  //"se_menu_001";
            AddMenu(CueId.kSetCard, BANK_NAME_MENU, "002");  //"se_menu_002";
            AddMenu(CueId.kSetCardNG, BANK_NAME_MENU, "003");  //"se_menu_003";
            AddMenu(CueId.kRemoveCard, BANK_NAME_MENU, "004");  //"se_menu_004";
            AddMenu(CueId.kBtnChangeDisplay, BANK_NAME_MENU, "005");  //"se_menu_005";
            AddMenu(CueId.kSortCard, BANK_NAME_MENU, "009");  //"se_menu_009";
            AddMenu(CueId.kBtnCommand, BANK_NAME_MENU, "028");  //"se_menu_028";
            AddMenu(CueId.kOpenJokerCustomize, BANK_NAME_MENU, "038");  //"se_menu_038";
            AddMenu(CueId.kAnimJokerCustomize, BANK_NAME_MENU, "039");  //"se_menu_039";
        }
    }
}
