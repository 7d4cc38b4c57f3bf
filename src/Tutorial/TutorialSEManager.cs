/*
 * Registers the tutorial sound cues with the SEManager base when it initializes. Each CueId except
 * kNone is mapped to a cue name built from a prefix and a three-digit number.
 */
using UnityEngine;

namespace Tutorial
{
	public class TutorialSEManager : SEManager<TutorialSEManager.CueId>
	{
		readonly string BANK_NAME_TUTORIAL = "bk_tuto_";
		readonly string BANK_NAME_MENU = "se_menu_";

		public enum CueId
		{
			kNone = 0,
			kTipRelease,
			kTipClear1,
			kSelectFromCasual,
			kComplete1,
			kComplete2,
			kTipClear2,
			kActisIntro1,
			kActisIntro2,
		}

		protected override void OnInitialize()
		{
			// Combines prefix and number into the cue name, for example kTipRelease becomes
			// AddCueID(kTipRelease, "BANK_TUTORIAL", "se_menu_036").
			System.Action<CueId, string, string, string> AddDictionary = (id, bankName, prefix, cueName) =>
			{
				AddCueID(id, bankName, prefix + cueName);
			};

			System.Action<CueId, string, string> _AddDictionary = (id, bankName, cueName) =>
			{
				// Every cue uses the literal "BANK_TUTORIAL" as its bank, and the BANK_NAME_*
				// strings become the cue-name prefix.
				AddDictionary(id, "BANK_TUTORIAL", bankName, cueName);
			};

			// メニュー
			_AddDictionary(CueId.kTipRelease, BANK_NAME_MENU, "036");
			_AddDictionary(CueId.kTipClear1, BANK_NAME_MENU, "057");
			_AddDictionary(CueId.kSelectFromCasual, BANK_NAME_MENU, "058");
			_AddDictionary(CueId.kComplete1, BANK_NAME_MENU, "063");
			_AddDictionary(CueId.kComplete2, BANK_NAME_MENU, "064");
			_AddDictionary(CueId.kTipClear2, BANK_NAME_MENU, "070");

			// チュートリアル
			_AddDictionary(CueId.kActisIntro1, BANK_NAME_TUTORIAL, "001");
			_AddDictionary(CueId.kActisIntro2, BANK_NAME_TUTORIAL, "002");
		}
	}
}
