/*
 * Sets up a room-match battle on the server. OnInitialize runs GameSetting, which writes the rules
 * into BattleServer.Instance.BattleInfo and then initializes both players through
 * PlayerInitialize. The class stores no CPU info, and every other battle hook is empty.
 */
using Alralin.Modules.Managers;
using General;
using UnityEngine;

namespace Battle.Server
{
    public class BattleManagerRoomMatch : MonoBehaviour, IBattleManager
    {

        /// <summary>
        /// Ignores the given value, because this manager has no CPU field or CPU property.
        /// </summary>
        public void SetCPU(CPUInfo value)
        {

        }

        /// <summary>
        /// GameSetting reads BattleServer.Instance.BattleInfo directly, so the battle server must
        /// be ready before this runs.
        /// </summary>
        public void OnInitialize()
        {
            GameSetting();
        }

        public void OnBattleStart()
        {

        }

        public void OnResult(bool isWin)
        {

        }
        public void OnMulliganStart()
        {

        }
        public void OnMulliganEnd()
        {

        }
        public void OnTurnStart()
        {

        }
        public void OnTurnEnd()
        {

        }

        public void OnTurnChange()
        {

        }

        public void OnUnitSummmonAfter(int count)
        {

        }


        public void OnUnitSummmonAfterAll(int count)
        {

        }

        public void OnUnitEvolveAfter(int count)
        {

        }

        public void OnUnitEvolveAfterAll(int count)
        {

        }

        public void OnUnitBattleEndAfter(int count)
        {

        }

        public void OnUnitBlockBefore(int count)
        {

        }

        public void OnUnitBlockAfter(int count)
        {

        }

        public void OnUnitClockupAfter(int count)
        {

        }

        public void OnUnitOverClockAfter(int count)
        {

        }
        public void OnHandOverrideAfter(int count)
        {

        }

        public void OnTriggerSetAfter(int count)
        {

        }

        public void OnDrawJoker(int count)
        {

        }

        public void OnUseJokerAfter(int count)
        {

        }

        public void OnTargetSelectBefore(int count)
        {

        }

        public void OnTargetSelectAfter(int count)
        {

        }

        public void OnInterceptSelect(int count)
        {

        }

        void GameSetting()
        {

            var battleInfo = BattleServer.Instance.BattleInfo;

            //ゲーム設定
            var settings = battleInfo.Settings;
            // Turns mulligan on, sets the turn draw to two, and gives four cards in each side's
            // opening hand.
            settings.SetIsMulligan(true);
            settings.SetTurnDrawNum(2);
            settings.SetFirstHandNumFirst(4);
            settings.SetFirstHandNumSecond(4);


            //プレイヤー情報作成
            var player1 = battleInfo.FirstPlayerInfo;

            // The first player is index 0 with a CP cap of 2, and the second is index 1 with a cap
            // of 3. Both start at 0 CP.
            PlayerInitialize(player1, 0, Turn.First, 2);

            var player2 = battleInfo.SecondPlayerInfo;
            PlayerInitialize(player2, 1, Turn.Second, 3);

        }

        /// <summary>
        /// Gives one player the shared opening state: operation on, LP 7 of 7, CP 0 of cpMax, joker
        /// power 0.0 of 100.0.
        /// </summary>
        void PlayerInitialize(ServerPlayerInfo player, int index, Turn Turn, int cpMax)
        {
            player.SetIsOperation(true);
            player.SetIndex(index);
            player.SetTurn(Turn);
            player.SetCp(0);
            player.SetCpMax(cpMax);
            player.SetLp(7);
            player.SetLpMax(7);
            player.JokerInfo.SetJokerPower(0.0f);
            player.JokerInfo.SetJokerPowerMax(100.0f);
        }
    }
}
