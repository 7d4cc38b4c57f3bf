/*
 * Registers the versus scene's sound cues with the base sound manager on initialization, pairing
 * each cue id with a bank and a cue name.
 */
using System;

namespace Versus {
	public class VersusSEManager : SEManager<VersusSEManager.CueId> {
		public enum CueId {
			kNone,
			kStart,
			kRankBonus,
			kOut,
			kAttackEffect,
			kOut2,
		}

		public VersusSEManager() {

		}

		protected override void OnInitialize() {
			// Versus-bank cues get the se_vs_ prefix, so kStart becomes se_vs_001, while the other
			// two helpers pass names unchanged. kNone is never registered.
			Action<CueId, string> AddCueID = (CueId id, string cueName) => {
				this.AddCueID(id, "BANK_VS", "se_vs_" + cueName);
			};
			Action<CueId, string> AddCueIDTutorialBank = (CueId id, string cueName) => {
				this.AddCueID(id, "BANK_TUTORIAL", cueName);
			};
			Action<CueId, string> AddCueIDBankResult = (CueId id, string cueName) => {
				this.AddCueID(id, "BANK_RESULT", cueName);
			};
			AddCueID(CueId.kStart,"001");
			AddCueID(CueId.kRankBonus, "002");
			AddCueID(CueId.kOut, "003");

			AddCueIDTutorialBank(CueId.kAttackEffect, "se_menu_063");
			AddCueIDBankResult(CueId.kOut2, "bk_result_004");

		}
	}
}
