/*
 * Gives the common sound-effect IDs and, when SEManager's initialisation runs, maps each ID to a
 * cue. Every mapping uses the cue sheet name "BANK_COMMON", and the cue name is a bank prefix
 * joined to a three-digit number. kNone is never mapped, so playing it logs "CueId Not Found" and
 * returns null.
 */
using UnityEngine;
using General;

namespace General{
	//=========================================================================
	// [class]
	//=========================================================================
    public class CommonSEManager : SEManager<CommonSEManager.CueId> {
		
		//=====================================================================
		// enum
		//=====================================================================
        public enum CueId {
            /// <summary>
            /// kNone is left out of OnInitialize, which makes it a silent default for Inspector
            /// fields.
            /// </summary>
            kNone = 0
            ,kTouch //選択音
            ,kDecide //決定音
            ,kCancele //キャンセル音
            ,kDialogOpen //ポップアップを表示する時の音
            ,kScreenTransition//A画面からB画面に移行するトランジションに使われる音
            ,kNG //ストップ音
            ,kGetCard //獲得音
            ,kSparkleEffect //きらめく音
            ,kActisJumpEffect //ジャンプする音
            ,kActisRewardDetail //報酬表示時の音
        }
		
		//=====================================================================
		// [fields]
		//=====================================================================
        readonly private string BANK_NAME_COMMON = "se_com_"; //共通バンク名
        /// <summary>
        /// The two prefixes split cues between the common bank and the menu bank. Each prefix
        /// becomes the start of the cue name, not the sheet name.
        /// </summary>
        readonly private string BANK_NAME_MENU = "se_menu_"; //メニュー内バンク名
		
		//=====================================================================
		// [events]
		//=====================================================================
        protected override void OnInitialize() {
            // CueIdとのマッピングを追加
            System.Action<CueId, string, string, string> AddDictionary = ( id, bankName, prefix, cueName ) => this.AddCueID ( id, bankName, prefix + cueName );
            // Worked trace: Func(kTouch, "se_com_", "001") calls AddCueID(kTouch, "BANK_COMMON",
            // "se_com_001"). Adding the same CueId twice would throw, because AddCueID uses
            // Dictionary.Add.
            System.Action<CueId, string, string> Func = ( id, bankName, cueName ) => { AddDictionary ( id, "BANK_COMMON", bankName, cueName ); };

            Func ( CueId.kTouch, this.BANK_NAME_COMMON, "001" ); 
            Func ( CueId.kDecide, this.BANK_NAME_COMMON, "002" ); 
            Func ( CueId.kCancele, this.BANK_NAME_COMMON, "003" ); 
            Func ( CueId.kDialogOpen, this.BANK_NAME_COMMON, "004" ); 
            Func ( CueId.kScreenTransition, this.BANK_NAME_COMMON, "007" ); 
            Func ( CueId.kNG, this.BANK_NAME_COMMON, "009" ); 
            Func ( CueId.kGetCard, this.BANK_NAME_MENU, "036" ); 
            Func ( CueId.kSparkleEffect, this.BANK_NAME_MENU, "037" ); 
            Func ( CueId.kActisJumpEffect, this.BANK_NAME_MENU, "047" ); 
            Func ( CueId.kActisRewardDetail, this.BANK_NAME_MENU, "062" ); 
        }
    }
}
