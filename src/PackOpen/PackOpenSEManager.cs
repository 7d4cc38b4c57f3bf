/*
 * Registers the sound cues for pack opening. When the SEManager base calls OnInitialize, each
 * CueId except kNone is mapped under the bank key "BANK_PACK_OPEN" to a cue name built from one of
 * two prefixes plus a three-digit suffix. Other code plays the cues through the SEManager
 * singleton by CueId.
 */
using UnityEngine;
using System;

namespace PackOpen
{
	public class PackOpenSEManager : SEManager<PackOpenSEManager.CueId>
	{
		//!< CueID
		public enum CueId
		{
			/// <summary>
			/// kNone is never registered below.
			/// </summary>
			kNone,
			kRareOpen,
			kStoneMove,
			kStoneSet,
			kStoneComplete,
			kOpenFlash,
			kSpinOpen01,
			kSpinOpen02,
			kSpinOpen02_SR,
			kSpinOpen03,
			kOmenActis,
			kOmenManeki,
			kOmenManekiAll,
			kOmenMaya,
			kOmenArian,
			kOmenArianSRF,
		}

		readonly string BANK_NAME_MENU = "se_tm_menu_";
		readonly string BANK_NAME_PACK_OPEN = "se_pack_open_";

		override protected void OnInitialize ()
		{
			// Joins the prefix and cue number into the full cue name before registering it.
			Action<CueId, string, string, string> AddDictionary = (CueId id, string bankName, string prefix, string cueName) => 
			{
				AddCueID(id, bankName, prefix + cueName);
			};
			// Fixes the bank key, so each call below supplies only a prefix and a number. Its
			// parameter named bankName is actually passed on as the prefix; for example kRareOpen
			// becomes "se_tm_menu_017".
			Action<CueId, string, string> AddCueDictionary = (id, bankName, cueName) => 
			{
				AddDictionary(id, "BANK_PACK_OPEN", bankName, cueName);
			};

			AddCueDictionary(CueId.kRareOpen, BANK_NAME_MENU, "017");
			AddCueDictionary(CueId.kStoneMove, BANK_NAME_MENU, "018");
			AddCueDictionary(CueId.kStoneSet, BANK_NAME_MENU, "019");
			AddCueDictionary(CueId.kStoneComplete, BANK_NAME_MENU, "020");
			AddCueDictionary(CueId.kOpenFlash, BANK_NAME_PACK_OPEN, "001");			
			AddCueDictionary(CueId.kSpinOpen01, BANK_NAME_PACK_OPEN, "002");			
			AddCueDictionary(CueId.kSpinOpen02, BANK_NAME_PACK_OPEN, "003");			
			AddCueDictionary(CueId.kSpinOpen02_SR, BANK_NAME_PACK_OPEN, "004");			
			AddCueDictionary(CueId.kSpinOpen03, BANK_NAME_PACK_OPEN, "005");			
			AddCueDictionary(CueId.kOmenActis, BANK_NAME_PACK_OPEN, "006");			
			AddCueDictionary(CueId.kOmenManeki, BANK_NAME_PACK_OPEN, "007");			
			AddCueDictionary(CueId.kOmenManekiAll, BANK_NAME_PACK_OPEN, "008");			
			AddCueDictionary(CueId.kOmenMaya, BANK_NAME_PACK_OPEN, "009");			
			AddCueDictionary(CueId.kOmenArian, BANK_NAME_PACK_OPEN, "010");			
			AddCueDictionary(CueId.kOmenArianSRF, BANK_NAME_PACK_OPEN, "011");			
		}
	}
}
