using Alralin.Modules.Game.Network;
using Battle.Server;

namespace Battle.Network
{
    /// <summary>
    /// ゲーム中のイベントを送信する処理
    /// 本来であれば、サーバーに対してイベントを送信するが、現在は送信データを確認できるようにする
    /// </summary>
    public class NetworkEventSender : IEventSender, IEventSenderDebug
    {
        #region Field

        #endregion

        #region Method

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NetworkEventSender()
        {
        }

        /// <summary>
        /// イベントのクリーンナップ
        /// </summary>
        public void CleanUpEvents()
        {
        }

        /// <summary>
        /// Stored value only; none of the sends below read it, since they take the self index from
        /// BattleContext on each call.
        /// </summary>
        public int PlayerId { get; set; }

        public void FreezeTime()
        {
        }

        public void UnFreezeTime()
        {
            // Goes straight to the local server listener; FreezeTime has no matching call, so only
            // the unfreeze side reaches the server.
            BattleServer.Instance.Listener.OnUnFreezeTime();
        }

        public void UnFreezeResponse()
        {
            BattleServer.Instance.Listener.OnUnFreezeResponse();
        }

        /// <summary>
        /// 自分のプレイヤーインデックスを取得する
        /// </summary>
        private int GetSelfPlayer()
        {
            // Read on every send, so a send made before BattleContext has its self player set will
            // fail here rather than post a wrong index.
            return BattleContext.Instance.PlayerSelf.PlayerInfo.Index;
        }

        /// <summary>
		/// ユニットのドライブを送信する
		/// </summary>
		/// <param name="remainingSecond">タイマー残り秒数</param>
		/// <param name="cardIndex">インデックス</param>
		public void UnitDrive(int remainingSecond, int cardIndex)
        {
            // The last argument is always null from this sender. Input is locked only after the
            // listener call returns, so anything the listener does at once still sees input
            // unlocked.
            BattleServer.Instance.Listener.OnServerUnitDrive(GetSelfPlayer(), remainingSecond, cardIndex, null);
            // Every player action locks input until the controller is unlocked again; in spectator
            // mode Lock does nothing.
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// ユニットの進化を送信する
        /// </summary>
        /// <param name="remainingSecond">タイマー残り秒数</param>
        /// <param name="cardIndex">インデックス</param>
        /// <param name="unitIndex">ユニットインデックス</param>
        public void UnitEvolve(int remainingSecond, int cardIndex, int unitIndex)
        {
            BattleServer.Instance.Listener.OnServerUnitEvolve(GetSelfPlayer(), remainingSecond, cardIndex, unitIndex, null);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// ユニットのアタックを送信する
        /// </summary>
        /// <param name="remainingSecond">タイマー残り秒数</param>
        /// <param name="unitIndex">ユニットインデックス</param>
        public void UnitAttack(int remainingSecond, int unitIndex)
        {
            BattleServer.Instance.Listener.OnServerUnitAttack(GetSelfPlayer(), remainingSecond, unitIndex, null);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// ユニットのブロックを送信する
        /// </summary>
        /// <param name="remainingSecond">タイマー残り秒数</param>
        /// <param name="unitIndex">ユニットインデックス</param>
        public void UnitBlock(int remainingSecond, int unitIndex)
        {
            // Block, intercept, mulligan, surrender and auto attack take no trailing null
            // argument, unlike the other actions.
            BattleServer.Instance.Listener.OnServerUnitBlock(GetSelfPlayer(), remainingSecond, unitIndex);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// ユニットの撤退を送信する
        /// </summary>
        /// <param name="remainingSecond">タイマー残り秒数</param>
        /// <param name="unitIndex">ユニットインデックス</param>
        public void UnitEvacuation(int remainingSecond, int unitIndex)
        {
            BattleServer.Instance.Listener.OnServerUnitEvacuation(GetSelfPlayer(), remainingSecond, unitIndex, null);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// ユニットの指定を送信する
        /// </summary>
        /// <param name="remainingSecond">タイマー残り秒数</param>
        /// <param name="unitIndexes">ユニットインデックスのリスト</param>
        public void UnitTarget(int remainingSecond, int[] unitIndexes)
        {
            BattleServer.Instance.Listener.OnServerUnitTarget(GetSelfPlayer(), remainingSecond, unitIndexes, null);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
		/// インターセプトのタイミングを送信する
		/// </summary>
		/// <param name="remainingSecond">タイマー残り秒数</param>
		/// <param name="index">インデックス</param>
		public void InterceptIsUse(int remainingSecond, int index)
        {
            BattleServer.Instance.Listener.OnServerInterceptIsUse(GetSelfPlayer(), remainingSecond, index);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// 手札の捨てを送信する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="remainingSecond">タイマー残り秒数</param>
        public void HandDiscard(int index, int remainingSecond)
        {
            // Argument order differs from the public signature: the method takes index first, the
            // listener takes remainingSecond first.
            BattleServer.Instance.Listener.OnServerHandDiscard(GetSelfPlayer(), remainingSecond, index, null);
            OperationControllerBase.Instance.Lock();
        }
        
        /// <summary>
        /// 手札の使用を送信する
        /// </summary>
        /// <param name="remainingSecond">タイマー残り秒数</param>
        /// <param name="index">インデックス</param>
        public void HandUse(int index, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnServerHandUse(GetSelfPlayer(), remainingSecond, index, null);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
		/// 手札のユニットオーバーライドを送信する
		/// </summary>
		/// <param name="remainingSecond">タイマー残り秒数</param>
		/// <param name="baseIndex">元ユニットをリストのインデックス</param>
		/// <param name="moveIndex">手札インデックス</param>
		public void HandOverride(int baseIndex, int moveIndex, int remainingSecond)
        {
            // Unlike HandUse and HandDiscard, override and trigger zone set leave input unlocked
            // after sending.
            BattleServer.Instance.Listener.OnServerHandOverride(GetSelfPlayer(), remainingSecond, baseIndex, moveIndex, null);
        }

        /// <summary>
        /// トリガーゾーンセットを送信する
        /// </summary>
        /// <param name="remainingSecond">タイマー残り秒数</param>
        /// <param name="index">インデックス</param>
        public void TriggerZoneSet(int remainingSecond, int index)
        {
            BattleServer.Instance.Listener.OnServerTriggerZoneSet(GetSelfPlayer(), remainingSecond, index, null);
        }

        /// <summary>
        /// ターンエンドを送信する
        /// </summary>
        /// <param name="remainingSecond">タイマー残り秒数</param>
        public void TurnEnd(int remainingSecond)
        {
            // DirectionEnd below has an overload with the same name that sends nothing.
            BattleServer.Instance.Listener.OnServerTurnEnd(GetSelfPlayer(), remainingSecond, null);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// 延長のターンエンドを送信する
        /// </summary>
        /// <param name="remainingSecond">タイマー残り秒数</param>
        public void DirectionEnd(int remainingSecond)
        {
        }

        /// <summary>
        /// マリガン結果を送信する
        /// </summary>
        /// <param name="isDone">tureは完了、falseはマリガン操作</param>
        /// <param name="remainingSecond">タイマー残り秒数</param>　
        public void Mulligan(bool isDone, int remainingSecond)
        {
            // isDone true means the mulligan is finished, false means a single mulligan step; both
            // lock input.
            BattleServer.Instance.Listener.OnServerMulligan(GetSelfPlayer(), remainingSecond, isDone);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// 降参を送信する
        /// </summary>
        /// <param name="remainingSecond">タイマー残り秒数</param>　
        public void Surrender(int remainingSecond)
        {
            BattleServer.Instance.Listener.OnServerSurrender(GetSelfPlayer(), remainingSecond);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// カード選択を送信する
        /// </summary>
        /// <param name="indexes">カードインデックスのリスト</param>
        /// <param name="remainingSecond">タイマー残り秒数</param>　
        public void CardSelect(int[] indexes, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnServerCardSelect(GetSelfPlayer(), remainingSecond, indexes, null);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// オートアタックを送信する
        /// </summary>
        /// <param name="remainingSecond">タイマー残り秒数</param>　
        public void AutoAttack(int remainingSecond)
        {
            BattleServer.Instance.Listener.OnServerAutoAttack(GetSelfPlayer(), remainingSecond);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
		/// 演出中の行動を送信する
		/// </summary>
		public void DirectionEnd()
        {
        }

        /// <summary>
        /// デッキエントリー
        /// </summary>
        /// <param name="playerName">プレイヤー名</param>
        /// <param name="agentId">代理アイコンID</param>
        /// <param name="customId">装飾ID</param>
        /// <param name="jokerLv">ジョーカーレベル</param>
        /// <param name="deckName">デッキ名</param>
        /// <param name="deck">デッキ情報</param>
        /// <param name="goldCards">ゴールドカードのインデックス</param>
        public void DeckEntry(string playerName, int agentId, int customId, int jokerLv, string deckName, int[] deck, int[] goldCards)
        {
            // Enters the deck for the self player index.
            BattleServer.Instance.Listener.OnServerDeckEntry(GetSelfPlayer(), playerName, agentId, customId, jokerLv, deckName, deck, goldCards);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// Single play reuses the same listener call but files the deck under the opponent's index,
        /// so one client supplies both decks.
        /// </summary>
        public void DeckEntrySingleMode(string playerName, int agentId, int customId, int jokerLv, string deckName, int[] deck, int[] goldCards)
        {
            var no = BattleContext.Instance.PlayerOpponent.PlayerInfo.Index;
            BattleServer.Instance.Listener.OnServerDeckEntry(no, playerName, agentId, customId, jokerLv, deckName, deck, goldCards);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// パラメータ比較用データ送信
        /// </summary>
        /// <param name="commandIndex"></param>
        /// <param name="data"></param>
        public void ParameterCheck(int commandIndex, string data)
        {
        }

        /// <summary>
		/// パラメータ比較チェック結果受信
		/// </summary>
		/// <param name="result">1:OK  2:エラー(排出)</param>
		public void ParameterCheckResult(int result)
        {
        }

        /// <summary>
		/// 切断時の結果
		/// </summary>
		/// <param name="disConnectionPlayer">切断したプレイヤー</param>
		/// <param name="remainingSecond">タイマー残り秒数</param>
		public void DisConnectionResult(int disConnectionPlayer, int remainingSecond)
        {
            // The self index is passed as well as the disconnected player's index, so the listener
            // can tell whose disconnect it is.
            BattleServer.Instance.Listener.OnDisConnectionResult(GetSelfPlayer(), disConnectionPlayer, remainingSecond);
            OperationControllerBase.Instance.Lock();
        }

        /// <summary>
        /// デバッグ用ユニット召喚
        /// </summary>
        /// <param name="playerIndex">どっち？</param>
        /// <param name="cardId">カードID</param>
        /// <param name="lv">カードLv</param>
        /// <param name="isGold">ゴールドか?</param>
        /// <param name="isFoil">ホイルか?</param>
        /// <param name="isToken">トークンか?</param>
        /// <param name="remainingSecond"></param>
        public void DebugUnitSummons(int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken, int remainingSecond)
        {
            // Debug calls pass remainingSecond first, the reverse of the public parameter order,
            // and never lock input.
            BattleServer.Instance.Listener.OnDebugUnitSummons(remainingSecond, playerIndex, cardId, lv, isGold, isFoil, isToken);
        }

        /// <summary>
        /// デバッグ用手札カード追加
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="cardId"></param>
        /// <param name="lv"></param>
        /// <param name="isGold"></param>
        /// <param name="isFoil"></param>
        /// <param name="isToken"></param>
        /// <param name="remainingSecond"></param>
        public void DebugAddCard(int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugAddCard(remainingSecond, playerIndex, cardId, lv, isGold, isFoil, isToken);
        }

        /// <summary>
        /// デバッグ用トリガーセット
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="cardId"></param>
        /// <param name="lv"></param>
        /// <param name="isGold"></param>
        /// <param name="isFoil"></param>
        /// <param name="isToken"></param>
        /// <param name="remainingSecond"></param>
        public void DebugTriggerSet(int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugTriggerSet(remainingSecond, playerIndex, cardId, lv, isGold, isFoil, isToken);
        }

        /// <summary>
		/// デバッグ用ユニット起動切り替え
		/// </summary>
		/// <param name="playerIndex"></param>
		/// <param name="listIndex"></param>
		/// <param name="isActivate"></param>
		/// <param name="remainingSecond"></param>
		public void DebugUnitActivate(int playerIndex, int listIndex, bool isActivate, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugUnitActivate(remainingSecond, playerIndex, listIndex, isActivate);
        }

        /// <summary>
		/// デバッグ用ユニット攻撃状態切り替え
		/// </summary>
		/// <param name="playerIndex"></param>
		/// <param name="listIndex"></param>
		/// <param name="isAttack"></param>
		/// <param name="remainingSecond"></param>
		public void DebugUnitAttack(int playerIndex, int listIndex, bool isAttack, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugUnitAttack(remainingSecond, playerIndex, listIndex, isAttack);
        }

        /// <summary>
        /// デバッグ用BP増加
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="listIndex"></param>
        /// <param name="value"></param>
        /// <param name="remainingSecond"></param>
        public void DebugUnitBpChange(int playerIndex, int listIndex, int value, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugUnitBpChange(remainingSecond, playerIndex, listIndex, value);
        }

        /// <summary>
        /// デバッグ用ベースBP増加
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="listIndex"></param>
        /// <param name="value"></param>
        /// <param name="remainingSecond"></param>
        public void DebugUnitBaseBpChange(int playerIndex, int listIndex, int value, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugUnitBaseBpChange(remainingSecond, playerIndex, listIndex, value);
        }

        /// <summary>
        /// デバッグ用ジョーカー追加
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="remainingSecond"></param>
        public void DebugAddJoker(int playerIndex, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugAddJoker(remainingSecond, playerIndex);
        }

        /// <summary>
        /// デバッグ用ジョーカーアイコン変更
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="value"></param>
        /// <param name="remainingSecond"></param>
        public void DebugJokerId(int playerIndex, int value, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugJokerId(remainingSecond, playerIndex, value);
        }

        /// <summary>
        /// デバッグ用ジョーカーカスタムID変更
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="value"></param>
        /// <param name="remainingSecond"></param>
        public void DebugJokerCustomId(int playerIndex, int value, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugJokerCustomId(remainingSecond, playerIndex, value);
        }

        /// <summary>
        /// デバッグ用ドロー
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="num"></param>
        /// <param name="remainingSecond"></param>
        public void DebugHandDraw(int playerIndex, int num, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugHandDraw(remainingSecond, playerIndex, num);
        }

        /// <summary>
        /// デバッグ用手札クリア
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="remainingSecond"></param>
        public void DebugHandClear(int playerIndex, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugHandClear(remainingSecond, playerIndex);
        }

        /// <summary>
        /// デバッグ用ユニットクリア
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="remainingSecond"></param>
        public void DebugUnitClear(int playerIndex, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugUnitClear(remainingSecond, playerIndex);
        }

        /// <summary>
        /// Same pattern as the other debug clears: sends to the listener and leaves input unlocked.
        /// </summary>
        public void DebugTriggerZoneClear(int playerIndex, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugTriggerZoneClear(remainingSecond, playerIndex);
        }

        /// <summary>
        /// デバッグ用CP最大値
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="remainingSecond"></param>
        public void DebugCpMax(int playerIndex, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugCpMax(remainingSecond, playerIndex);
        }

        /// <summary>
        /// デバッグ用CP0
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="remainingSecond"></param>
        public void DebugCpZero(int playerIndex, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugCpZero(remainingSecond, playerIndex);
        }

        /// <summary>
        /// デバッグ用LP回復
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="remainingSecond"></param>
        public void DebugLPMax(int playerIndex, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugLPMax(remainingSecond, playerIndex);
        }

        /// <summary>
        /// デバッグ用LPダメージ
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="remainingSecond"></param>
        public void DebugLpDamage(int playerIndex, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugLpDamage(remainingSecond, playerIndex);
        }

        /// <summary>
        /// デバッグ用ジョーカー回復
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="remainingSecond"></param>
        public void DebugJokerMax(int playerIndex, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugJokerMax(remainingSecond, playerIndex);
        }

        /// <summary>
        /// デバッグ用ジョーカーダメージ
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="remainingSecond"></param>
        public void DebugJokerZero(int playerIndex, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugJokerZero(remainingSecond, playerIndex);
        }

        /// <summary>
        /// デバッグ用タイマーロック
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="remainingSecond"></param>
        public void DebugTimerLock(int playerIndex, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDebugTimerLock(remainingSecond, playerIndex);
        }
        /// <summary>
        /// ParameterCheck and ParameterCheckResult above send nothing; these CheckXxx methods are
        /// the ones that reach the listener.
        /// </summary>
        public void CheckParameter(int commandIndex, string data)
        {
            BattleServer.Instance.Listener.OnParameterCheck(commandIndex, data);
        }

        public void CheckParameterResult(int result)
        {
            BattleServer.Instance.Listener.OnParameterCheckResult(result);
        }

        public void CheckFirstSeed(int firstSeed)
        {
            BattleServer.Instance.Listener.OnCheckFirstSeed(firstSeed);
        }

        public void CheckMulliganNum(int num)
        {
            BattleServer.Instance.Listener.OnCheckMulliganNum(num);
        }
        #endregion
    }
}
