/*
 * Registers the matching screen's sound cues in bank "BANK_MATCH_MAKING": kDispWindow plays
 * "se_menu_013" and kActisNavi plays "menu_navi_029", and kNone gets no cue.
 */
using General;

namespace Matching
{
    public class MatchingSEManager : SEManager<MatchingSEManager.CueId>
    {
		public enum CueId
		{
			kNone = 0,
			kDispWindow,
			kActisNavi,
		}

		protected override void OnInitialize()
		{
			// Each cue name is a prefix joined with a number, so the two helpers below differ only
			// in their prefix.
			System.Action<CueId, string, string> AddDictionary = (id, prefix, cueName) =>{
				AddCueID(id, "BANK_MATCH_MAKING", prefix + cueName);
			};

			System.Action<CueId, string> AddDic = (id, cueName) =>{
				AddDictionary(id, "se_menu_", cueName);
			};

			AddDic(CueId.kDispWindow, "013");
			System.Action<CueId, string> AddDicT = (id, cueName) =>{
				AddDictionary(id, "menu_navi_", cueName);
			};

			AddDicT(CueId.kActisNavi, "029");
		}
    }
}
