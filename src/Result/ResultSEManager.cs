/*
 * Registers the result screen's sound cues: each CueId except kNone is paired with a cue name in
 * the BANK_RESULT bank, built from a fixed prefix plus a suffix.
 */
using General;

namespace Result
{
	/// <summary>
	/// リザルト専用SEマネージャー
	/// </summary>
	public class ResultSEManager : SEManager<ResultSEManager.CueId>
	{
		/// <summary>Cue ID</summary>
		public enum CueId
		{
			/// <summary>無効</summary>
			kNone,
			kPanelIn,
			kCount,
			kRankDisp,
			kTotalRankDisp,
			kTotalRankDispS,
			kTotalRankDispA,
			kTotalRankDispB,
			kTotalRankDispC,
			kTotalRankDispD,
			kRankUpAnimation,
			kDeckOriginality,
			kGaugeAdd,
			kLevelUp,
			kStarDisp,
			kStarMove,
			kStarCount,
			kCardFlash,
			kAchieveExpand,
			kAchieveDisp,
			kAchieveExpand2,
			kNextCardFlash,
		}

		/// <summary>初期化</summary>
		protected override void OnInitialize()
		{
			System.Action<CueId, string> AddCue = (id, cueName) =>
			{
				AddCueID(id, "BANK_RESULT", "bk_result_" + cueName);
			};

			// Suffixes are paired by hand, not by enum order, so a new CueId has no cue until it
			// gets its own AddCue line here.
			AddCue(CueId.kPanelIn, "001");
			AddCue(CueId.kCount, "002");
			AddCue(CueId.kRankDisp, "003");
			AddCue(CueId.kTotalRankDisp, "004");
			AddCue(CueId.kTotalRankDispS, "015");
			AddCue(CueId.kTotalRankDispA, "016");
			AddCue(CueId.kTotalRankDispB, "017");
			AddCue(CueId.kTotalRankDispC, "018");
			AddCue(CueId.kTotalRankDispD, "019");
			AddCue(CueId.kRankUpAnimation, "014");
			AddCue(CueId.kDeckOriginality, "034");
			AddCue(CueId.kGaugeAdd, "028");
			AddCue(CueId.kLevelUp, "029");
			AddCue(CueId.kStarDisp, "020");
			AddCue(CueId.kStarMove, "021");
			AddCue(CueId.kStarCount, "022");
			AddCue(CueId.kCardFlash, "023");
			AddCue(CueId.kAchieveExpand, "024");
			AddCue(CueId.kAchieveDisp, "025");
			AddCue(CueId.kAchieveExpand2, "026");
			AddCue(CueId.kNextCardFlash, "027");
		}
	}
}
