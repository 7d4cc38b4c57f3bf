using General;
using DG.Tweening;

namespace Battle
{
    /// <summary>
    /// 骸導士名
    /// </summary>
    public enum ECPU
    {
        /// <summary>
        /// デフォルトキャラ
        /// </summary>
        Default = 0,
        /// <summary>
        /// チュートリアルの骸導士
        /// </summary>
        Tutorial01,
        /// <summary>
        /// Tutorial02 to Tutorial04 follow on from Tutorial01 = 1. Reordering any of these
        /// characters changes the numeric IDs that come after them.
        /// </summary>
        Tutorial02,
        Tutorial03,
        Tutorial04,
        /// <summary>
        /// 引上ジン
        /// </summary>
        HikamiZin01,
        /// <summary>
        /// 御願萬彩花
        /// </summary>
        MikanagiAyaka01,
        /// <summary>
        /// 星候平
        /// </summary>
        HoshiKohei01,
        /// <summary>
        /// 爾存鞠流
        /// </summary>
        SuzumoriMarine01,
        /// <summary>
        /// 山舗軍師
        /// </summary>
        YamashiroGunji01,
        /// <summary>
        /// 境極院沙弥
        /// </summary>
        KyogokuinSaya01,
        /// <summary>
        /// 九呂末斗哉
        /// </summary>
        KuronoTokiya01,
        /// <summary>
        /// Story entries are numbered after all the named characters, starting at 12.
        /// </summary>
        Story_00_01,
        Story_00_Boss,

    }

    /// <summary>
    /// Win is zero, so a default Result value reads as Win.
    /// </summary>
    public enum Result {
        Win = 0,
        Lose,
    };
    //=========================================================================
    //!
    //!	ゲームの進行状況
    //!
    //=========================================================================
    
    /// <summary>
    /// ゲームの進行状況
    /// </summary>
    public enum EGamePhase {
        /// <summary>
        /// The phases are declared in progress order, from setup through result to end. Any
        /// comparison by numeric order relies on this sequence.
        /// </summary>
        Setup = 0,			//セットアップ
        Mulligan,			//マリガン
        Battle_Start,		//バトル開始
        Battle_Stundby,		//バトルスタンバイフェイズ
        Battle_Main,		//メインフェイズ
        Battle_Battle,		//バトルフェイズ
        Battle_TurnEnd,		//ターン終了フェイズ
        Battle_Tactics,		//展開のおめくりフェイズ
        Result,				//結果表示
        End,				//終了
        /// <summary>
        /// EndDisConnect is placed after End as a separate way to finish the game. Num remains the
        /// count of phases.
        /// </summary>
        EndDisConnect,      //切断などによって最初から画面に移動
        Num,
    }

    //==========================================================================
    //!
    //!     操作しているタスクの変更要求
    //!
    //==========================================================================
    public enum TaskChangeRequest
    {
        /// <summary>
        /// Zero is Keep, so a default value requests no task change.
        /// </summary>
        Keep = 0,                          // 変更なし
        Initialize,                        // 初期化
        /// <summary>
        /// The "To...Phase" requests follow the turn order: setup, CP recovery, draw, unit
        /// activation, main, and turn end.
        /// </summary>
        ToMulliganPhase,            // マリガンフェイズへ
        ToTurnSetupPhase,           // ターンセットアップフェイズへ
        ToCapacityPointRecoveryPhase,    // CP回復フェイズへ
        ToCardDrawPhase,            // カードドローフェイズへ
        ToUnitActivatePhase,        // ユニットアクティベートフェイズへ
        ToMainPhase,                // メインフェイズへ
        ToTurnEndPhase,             // ターンエンドフェイズへ
        ToResultSetupPhase,         // リザルトのセットアップへ
        ToResultPhase,              // リザルトフェイズへ
    };
}
