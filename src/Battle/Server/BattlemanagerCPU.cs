/*
 * Sets up a CPU battle with fixed starting rules. OnInitialize turns the mulligan on, sets two
 * cards drawn per turn and four-card opening hands for both sides, and gives both players the same
 * LP and joker values in the BattleServer's battle info. The first slot gets index 0 and a CP
 * maximum of 2; the second gets index 1 and a CP maximum of 3. The timer flag is set to false
 * unless GameManager reports MageNetwork. Every battle timing hook is empty, so no scripted events
 * are queued.
 */
using Battle.Network;
using Alralin.Modules.Game.Network;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using General;
using System;
using System.Linq;
using UnityEngine;

namespace Battle.Server
{
    /// <summary>
    /// バトルマネージャーCPU用
    /// </summary>
    public class BattlemanagerCPU : MonoBehaviour, IBattleManager
    {
        /// <summary>
        /// CPU種類.
        /// </summary>
        public enum ESelectCPU : int
        {
            /// <summary>
            /// Random is 0 and each later member takes the next integer, so the last member is 8.
            /// </summary>
            Random = 0,       // ランダム.
            Starter,          // 初心者.
            HikamiZin,        // 氷上寧.
            MikanagiAyaka,    // 御神楽彩香.
            HoshiKohei,       // 星光平.
            SuzumoryMarine,   // 煤守マリン.
            YamashiroGunji,   // 山城軍司.
            KyogokuinSaya,    // 京極院早夜.
            KuronoTokiya,     // クロノ時夜.
        }

        // CPU情報.
        private CPUInfo m_CPUInfo;


        #region プロパティ.
        /// <summary>
        /// CPU情報セット.
        /// </summary>
        public void SetCPU(CPUInfo value) { m_CPUInfo = value; }
        public CPUInfo CPU { get { return m_CPUInfo; } }
        #endregion

        #region メソッド.
        /// <summary>
        /// Only GameSetting runs here; SetCPU stores m_CPUInfo, and in this class it is read only
        /// through the CPU property.
        /// </summary>
        public void OnInitialize()
        {
            GameSetting();
        }
        public void OnBattleStart() { }
        public void OnResult(bool isWin) { }
        public void OnMulliganStart() { }
        public void OnMulliganEnd() { }
        public void OnTurnStart() { }
        public void OnTurnEnd() { }
        public void OnTurnChange() { }
        public void OnUnitSummmonAfter(int count) { }
        public void OnUnitSummmonAfterAll(int count) { }
        public void OnUnitEvolveAfter(int count) { }
        public void OnUnitEvolveAfterAll(int count) { }
        public void OnUnitBattleEndAfter(int count) { }
        public void OnUnitBlockBefore(int count) { }
        public void OnUnitBlockAfter(int count) { }
        public void OnUnitClockupAfter(int count) { }
        public void OnUnitOverClockAfter(int count) { }
        public void OnHandOverrideAfter(int count) { }
        public void OnTriggerSetAfter(int count) { }
        public void OnDrawJoker(int count) { }
        public void OnUseJokerAfter(int count) { }
        public void OnTargetSelectBefore(int count) { }
        public void OnTargetSelectAfter(int count) { }
        public void OnInterceptSelect(int count) { }
        #endregion

        #region ゲーム内情報設定
        /// <summary>
        /// ゲームの初期化.
        /// </summary>
        private void GameSetting()
        {
            // ゲーム開始データの取得.
            var battleInfo = BattleServer.Instance.BattleInfo;
            var settings = battleInfo.Settings;

            settings.SetIsMulligan(true);
            settings.SetTurnDrawNum(2);

            settings.SetFirstHandNumFirst(4);
            settings.SetFirstHandNumSecond(4);

            // 自分情報の設定.
            var playerFirst = battleInfo.FirstPlayerInfo;
            PlayerInitialize(playerFirst, 0, Turn.First, 2);

            // 相手情報の設定.
            var playerSecond = battleInfo.SecondPlayerInfo;
            PlayerInitialize(playerSecond, 1, Turn.Second, 3);

            if(!GameManager.Instance.MageNetwork)
            {
                FunctionLockController.Instance.Timer = false;
            }
        }

        /// <summary>
        /// プレイヤー情報の設定
        /// </summary>
        /// <param name="player"></param>
        /// <param name="index"></param>
        /// <param name="Turn"></param>
        private void PlayerInitialize(ServerPlayerInfo player, int index, Turn Turn, int cpMax)
        {
            player.SetIsOperation(true);
            player.SetIndex(index);
            player.SetTurn(Turn);
            player.SetCp(0);

            // cpMax is the only value that differs per player; everything else set here is the
            // same for both slots.
            player.SetCpMax(cpMax);

            // LP starts at 7 with a fixed maximum of 7.
            player.SetLp(7);
            player.SetLpMax(7);
            // Joker power starts at 0 against an explicit maximum of 100. Unlike the tutorial
            // manager, this sets no gauge-up value.
            player.JokerInfo.SetJokerPower(0f);
            player.JokerInfo.SetJokerPowerMax(100f);
        }
        #endregion
    }
}
