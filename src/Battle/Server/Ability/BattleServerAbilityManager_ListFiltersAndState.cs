/*
 * Filters lists of units and cards by race, cost, colour, category, per-card flags, handle, card
 * id and special effects. It also reads a player's cards from each zone, picks entries at random,
 * and holds the per-instance state used while abilities resolve. Each filter gathers its matches
 * into a new list and passes input, output and matches to SetOutputList, so filters can be chained
 * over shared lists. Zone reads go through GetCardInfoList, which also records on the singleton's
 * ability manager whether the last read came from the trash. The instance members hold attacker,
 * intercept and tactics-cancel state, map turns to players and battle handles, fill target lists
 * from chosen indices topped up at random, and queue unit, trigger or intercept ability checks.
 */
using System;
using System.Collections.Generic;
using static Battle.Dbg.CommandDefine;
using Alralin.Modules.StaticData.Types;
using Alralin.Modules.Managers;
using UnityEngine;

namespace Battle.Server.Ability
{
    //--------------------------------------------------------------------
    /// <summary>
    /// アビリティ管理サーバー
    /// </summary>
    public partial class BattleServerAbilityManager
    {
        #region フィールド

        /// <summary>
        /// SetAttacker looks up the attacking unit on the field at this handle, so it must be set
        /// before SetAttacker(true) is called.
        /// </summary>
        public CardHandle                          OrgAtkIndex { get; set; }        //! 元々アタック側
        public CardHandle                          OrgBlkIndex { get; set; }        //! 元々ブロック側
        /// <summary>
        /// SetAttacker passes this player index to GetPlayerInfo and dereferences the result
        /// without a null check, so it must name an existing player.
        /// </summary>
        public int                                 OrgPlayerId { get; set; }        //! 元々プレイヤー
        public int                                 InterceptTurn { get; set; }      //! 迎撃したターン

        #endregion

        //--------------------------------------------------------------------

        #region 条件指定

        /// <summary>
        /// 種族(Race)参照
        /// </summary>
        private static void GetUnitListByRace(
            List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList,
            CardRace race, Op op)
        {
            // Matches go into a new list, and outputList is not written during the loop. The same
            // list can therefore be passed as both input and output without changing while it is
            // iterated. Everything is then handed to SetOutputList.
            List<ServerUnitInfo> listTemp = new List<ServerUnitInfo>();
            // Dummy means no race filter. Null entries are still dropped and op is ignored.
            if (race == CardRace.Dummy) {
                foreach(ServerUnitInfo unit in inputList) {
                    if (unit == null) continue;
                    listTemp.Add(unit);
                }
            }
            else {
                foreach(ServerUnitInfo unit in inputList) {
                    if (unit == null) continue;
                    // Base race and requested race are compared as ints through CheckType with op.
                    // With Op.Equal only units of exactly that race survive.
                    if (CheckType(op, (int)unit.CardInfo.BaseCardInfo.Race, (int)race)) {
                        listTemp.Add(unit);
                    }
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }

        /// <summary>
        /// コスト(Cost)参照
        /// </summary>
        private static void GetUnitListByCost(
            List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList,
            int cost, Op op)
        {
            List<ServerUnitInfo> listTemp = new List<ServerUnitInfo>();
            foreach(ServerUnitInfo unit in inputList) {
                if (unit == null) continue;
                // Uses the base cost from BaseCardInfo, so any change to the unit card's current
                // cost does not affect this filter.
                if (CheckType(op, unit.CardInfo.BaseCardInfo.Cost, cost)) {
                    listTemp.Add(unit);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }

        /// <summary>
        /// 持っている効果かを判定する
        /// </summary>
        /// <param name="unit">効果を持っているか判定するユニット</param>
        /// <returns>持っていたらtrue</returns>
        private static bool IsHaveAbility(ServerUnitInfo unit)
        {
            // A unit with at least one special effect counts as having an ability before its
            // static ability strings are even checked.
            if (unit.SpEffects.Count > 0) {
                return true;
            }

            // The loop returns true at the first entry that is not the literal marker string. For
            // example, Abilities holding only the marker and zero SpEffects gives false, while the
            // marker plus any other entry gives true. An empty Abilities list with no SpEffects
            // also gives false.
            foreach (string ability in unit.CardInfo.BaseCardInfo.Abilities) {
                if (ability == "ダミー") {
                    continue;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 効果参照(Ability)
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetUnitListByAbility(
            List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList,
            bool isHave = true)
        {
            List<ServerUnitInfo> listTemp = new List<ServerUnitInfo>();
            foreach(ServerUnitInfo unit in inputList) {
                if (unit == null) continue;
                // isHave picks which side is kept. True keeps units with effects or real
                // abilities, and false keeps the units with neither.
                if (IsHaveAbility(unit) == isHave){
                    listTemp.Add(unit);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }

        /// <summary>
        /// 特殊効果参照(SpEffect)
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetUnitListBySpEffect(
            List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList,
            Op op)
        {
            List<ServerUnitInfo> listTemp = new List<ServerUnitInfo>();
            foreach(ServerUnitInfo unit in inputList) {
                if (unit == null) continue;
                // The special-effect count is compared against zero with op. With Op.Equal only
                // units carrying no special effects at all are kept.
                if (CheckType(op, unit.SpEffects.Count, 0)) {
                    listTemp.Add(unit);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// This overload is keyed on one effect label. isEq true keeps units for which FindSpEffect
        /// finds that label, and false keeps units lacking it. Null entries are skipped either way.
        /// </summary>
        private static void GetUnitListBySpEffect(
            List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList,
            ServerUnitLabelDefine.SpEffectLabel label, bool isEq = true)
        {
            List<ServerUnitInfo> listTemp = new List<ServerUnitInfo>();
            foreach(ServerUnitInfo unit in inputList) {
                if (unit == null) continue;
                if (isEq) {
                    if (unit.FindSpEffect(label) != null) {
                        listTemp.Add(unit);
                    }
                }
                else {
                    if (unit.FindSpEffect(label) == null) {
                        listTemp.Add(unit);
                    }
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }

        /// <summary>
        /// 発動対象にならないアビリティ効果発動限定
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetUnitListByNoElementAbilitySelected(
            ServerCardInfo card, List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList)
        {
            List<ServerUnitInfo> listTemp = new List<ServerUnitInfo>();
            // Unlike the other unit filters, entries here are not null-checked, so inputList must
            // contain no nulls.
            foreach(ServerUnitInfo unit in inputList) {
                List<ServerBaseUnitSpEffect> listEffect = unit.FindSpEffects(ServerUnitLabelDefine.SpEffectLabel.NoElementAbilitySelected);
                // A unit without any effect of this label is always eligible.
                if (listEffect.Count == 0) {
                    listTemp.Add(unit);
                    continue;
                }
                // A unit carrying the effect is kept as soon as one effect does not mark card as a
                // non-target. For example, with two effects where the first's IsNotTarget(card) is
                // true and the second's is false, the unit is kept. When card is null, a unit
                // carrying a non-null effect of this label is dropped.
                foreach(ServerBaseUnitSpEffect effect in listEffect) {
                    ServerUnitSpEffectNoElementAbilitySelected notSelect = (ServerUnitSpEffectNoElementAbilitySelected)effect;
                    if (notSelect == null || (card != null && !notSelect.IsNotTarget(card))) {
                        listTemp.Add(unit);
                        break;
                    }
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }

        /// <summary>
        /// カード属性数を取得
        /// </summary>
        /// <param name="inputList"></param>
        private static int GetCountByElementNum(
            List<ServerUnitInfo> inputList)
        {
            int ret = 0;

            List<ServerUnitInfo> unitList = new List<ServerUnitInfo>();
            // GetUnitListByElem is called with Op.Equal for each colour value cast from 0 through
            // 5. The method counts the values for which unitList is non-empty afterwards. One
            // unitList is reused for every pass.
            for (int elemCnt = 0; elemCnt < 6; ++elemCnt) {
                GetUnitListByElem(inputList, unitList, (CardColor)elemCnt, Op.Equal);
                if (unitList.Count > 0){
                    ++ret;
                }
            }

            return ret;
        }

        /// <summary>
        /// 種族数を取得
        /// </summary>
        /// <param name="inputList"></param>
        private static int GetCountByRaceNum(
            List<ServerUnitInfo> inputList)
        {
            int num = 0;

            List<ServerUnitInfo> unitList = new List<ServerUnitInfo>();
            // Uses the same counting scheme as GetCountByElementNum, calling GetUnitListByRace
            // with Op.Equal for each race value cast from 0 through 25 and counting the passes
            // that leave unitList non-empty.
            for (int raceCnt = 0; raceCnt < 26; ++raceCnt) {
                GetUnitListByRace(inputList, unitList, (CardRace)raceCnt, Op.Equal);
                if (unitList.Count > 0){
                    ++num;
                }
            }

            return num;
        }

        /// <summary>
        /// ターンごとに分ける
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="turn"></param>
        private static List<ServerUnitInfo> GetUnitInfoByTurn(
            List<ServerUnitInfo> inputList, Turn turn)
        {
            // Builds and returns a new list of the entries whose Turn equals turn, keeping input
            // order. inputList is not modified, and its entries must be non-null.
            List<ServerUnitInfo> outputList = new List<ServerUnitInfo>();
            foreach (ServerUnitInfo info in inputList) {
                if (info.Turn == turn) {
                    outputList.Add(info);
                }
            }
            return outputList;
        }

        //--------
        //ServerCardInfoList用

        /// <summary>
        /// カード情報一覧
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoList(List<ServerCardInfo> inputList, List<ServerCardInfo> outputList)
        {
            // Appends without clearing. Callers that build one combined list from several zones
            // rely on outputList keeping whatever it already held.
            foreach (ServerCardInfo card in inputList) {
                outputList.Add(card);
            }
        }
        /// <summary>
        /// 領域ごとに分ける
        /// </summary>
        /// <param name="player"></param>
        /// <param name="type"></param>
        /// <param name="outputList"></param>
        /// <param name="isClr"></param>
        /// <param name="isRandom"></param>
        private static void GetCardInfoList(
            ServerPlayerInfo player, Ability_TargetType type, List<ServerCardInfo> outputList,
            bool isClr = true, bool isRandom = true)
        {
            // A null player clears outputList even when isClr is false, so it also wipes anything
            // earlier calls in an append chain put there.
            if (player == null) {
                outputList.Clear();
                return;
            }

            // Passing isClr false lets several zones be appended into one list, as GetCardInfo
            // does for the Dummy type.
            if (isClr) {
                outputList.Clear();
            }
            // This method is static, so the flag is written on the singleton's ability manager. It
            // is reset on every call with a player and set again only in the Trash case, so it
            // always reflects the last zone read.
            BattleServer.Instance.AbilityManager.m_FromCemetary = false;
            if (player != null) {
                // Target types not handled by the switch add nothing, leaving outputList either
                // cleared or as it was, depending on isClr.
                switch (type) {
                    case Ability_TargetType.Trash:
                        GetCardInfoList(player.CemeteryInfo.GetCardList(false), outputList);
                        BattleServer.Instance.AbilityManager.m_FromCemetary = true;
                        break;
                    case Ability_TargetType.Hand:
                        GetCardInfoList(player.HandInfo.CardList, outputList);
                        break;
                    case Ability_TargetType.Reserve:
                        //セットゾーンは発動済みのみ
                        List<ServerCardInfo> tempList = new List<ServerCardInfo>();
                        // Trigger-zone cards are first copied into a temporary list, and only
                        // those with IsActivate are appended. Cards in the zone without IsActivate
                        // never reach the caller.
                        GetCardInfoList(player.TriggerZoneInfo.CardList, tempList);
                        foreach (ServerCardInfo card in tempList){
                            if (card.IsActivate){
                                outputList.Add(card);
                            }
                        }
                        break;
                    case Ability_TargetType.Exclusion:
                        // Reads the same cemetery source as the Trash case but with
                        // GetCardList(true). This path leaves the trash flag false.
                        GetCardInfoList(player.CemeteryInfo.GetCardList(true), outputList);
                        break;
                    case Ability_TargetType.Deck:
                        GetCardInfoList(player.LibraryInfo.CardIdList, outputList);
                        // The index table is built over the whole of outputList, not just the deck
                        // cards. When earlier zones were appended with isClr false, those cards
                        // also pass through CreateRandomTable and ReplaceIdList together with the
                        // deck.
                        if (isRandom) {
                            ReplaceIdList(outputList,
                                CreateRandomTable(CreateIndexTable(outputList), outputList.Count, true), outputList);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// カード枚数を取得
        /// </summary>
        /// <param name="player"></param>
        /// <param name="type"></param>
        private static int GetCardNum(ServerPlayerInfo player, Ability_TargetType type)
        {
            List<ServerCardInfo> outputList = new List<ServerCardInfo>();
            // Reads into a throw-away list. The isRandom reordering does not change the count. A
            // null player yields 0 because the list is cleared and left empty.
            GetCardInfoList(player, type, outputList, true, true);
            return outputList.Count;
        }

        /// <summary>
        /// リストからデックに戻す
        /// </summary>
        /// <param name="cardList"></param>
        private static void ReIndexDeckCard(ServerPlayerInfo player, List<ServerCardInfo> cardList)
        {
            // With no player, the cards in cardList are left exactly as they are.
            if (player == null) {
                return;
            }
            //デックに戻す
            foreach(ServerCardInfo card in cardList) {
                card.SetIndex(player.HandInfo.Index);
                player.HandInfo.SetIndex(player.HandInfo.Index + 1);
            }
        }
        /// <summary>
        /// デックからカードを削除
        /// </summary>
        /// <param name="card"></param>
        private static bool DeleteDeckCard(ServerPlayerInfo player, ServerCardInfo card, bool isExclusion = false)
        {
            if (player == null) {
                return false;
            }
            //衝突対策
            List<ServerCardInfo> deleteList = player.DeleteDeckCard(card, isExclusion);
            if (deleteList.Count > 0) {
                if (isExclusion) {
                    // Only the first removed card is added to the cemetery, with the exclusion
                    // flag. Without isExclusion, removed cards are not placed anywhere by this
                    // method.
                    player.CemeteryAddCard(deleteList[0], isExclusion);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 個体IDからカード情報のカードを取得
        /// </summary>
        /// <param name="player"></param>
        /// <param name="type"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private static ServerCardInfo GetCardInfo(ServerPlayerInfo player, Ability_TargetType type, int index)
        {
            List<ServerCardInfo> outputList = new List<ServerCardInfo>();
            // Dummy searches every zone. The first read clears outputList, and the rest append in
            // the order trash, hand, trigger zone, exclusion, deck. The final deck read passes the
            // whole combined list through CreateRandomTable and ReplaceIdList, so which of several
            // same-id cards is returned depends on the resulting order. It also leaves
            // m_FromCemetary false.
            if (type == Ability_TargetType.Dummy) {
                GetCardInfoList(player, Ability_TargetType.Trash, outputList, true, true);
                GetCardInfoList(player, Ability_TargetType.Hand, outputList, false, true);
                GetCardInfoList(player, Ability_TargetType.Reserve, outputList, false, true);
                GetCardInfoList(player, Ability_TargetType.Exclusion, outputList, false, true);
                GetCardInfoList(player, Ability_TargetType.Deck, outputList, false, true);
            }
            else {
                GetCardInfoList(player, type, outputList, true, true);
            }

            foreach(ServerCardInfo card in outputList) {
                // index is compared with the card's CardId value cast to int, so it is a card id,
                // not a position. The first match in list order is returned, and null is returned
                // when nothing matches, including for a null player.
                if ((int)card.BaseCardInfo.CardId.Val == index) {
                    return card;
                }
            }
            return null;
        }

        //----
        //ServerCardInfo用

        /// <summary>
        /// 位置参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByIndex(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            int idx, Op op)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            foreach(ServerCardInfo card in inputList) {
                // Card filters do no null check, so every entry in inputList must be non-null.
                // Here the card's Index is compared with idx through op.
                if (CheckType(op, card.Index, idx)) {
                    listTemp.Add(card);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// CardID参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByCardId(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            CardID id, Op op)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            foreach(ServerCardInfo card in inputList) {
                // This CardID overload compares the two underlying Val values as ints. The int
                // overload below does the same with a raw id, so both give the same result for the
                // same numeric id.
                if (CheckType(op, (int)card.BaseCardInfo.CardId.Val, (int)id.Val)) {
                    listTemp.Add(card);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// CardID参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByCardId(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            int id, Op op)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            foreach(ServerCardInfo card in inputList) {
                if (CheckType(op, (int)card.BaseCardInfo.CardId.Val, id)) {
                    listTemp.Add(card);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// ハンドル参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByHandle(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            CardHandle handle, Op op)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            foreach(ServerCardInfo card in inputList) {
                // Handles are compared as CardHandle values through a CheckType overload for
                // handles, not as ints.
                if (CheckType(op, card.CardHandle, handle)) {
                    listTemp.Add(card);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// コスト参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByNowCost(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            int cost, Op op)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            foreach(ServerCardInfo card in inputList) {
                // Uses the card's current Cost, which can differ from the BaseCardInfo.Cost
                // checked by GetCardInfoListByBaseCost and GetCardInfoListByCost.
                if (CheckType(op, card.Cost, cost)) {
                    listTemp.Add(card);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// コスト参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByBaseCost(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            int cost, Op op)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            foreach(ServerCardInfo card in inputList) {
                // Base cost from the card's static data. This gives the same result as
                // GetCardInfoListByCost for the same arguments.
                if (CheckType(op, card.BaseCardInfo.Cost, cost)) {
                    listTemp.Add(card);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// レベル参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByLevel(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            int level, Op op)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            foreach(ServerCardInfo card in inputList) {
                // Compares the card's Lv with level through op. For example, Op.Equal with level 3
                // keeps only level-3 cards.
                if (CheckType(op, card.Lv, level)) {
                    listTemp.Add(card);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// 常駐判定参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByIsSummon(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            bool isSummon = true)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            foreach(ServerCardInfo card in inputList) {
                // Like the other flag filters below, this keeps cards whose flag equals the
                // argument. Passing false selects the complementary set from the same input.
                if (card.IsSummons == isSummon) {
                    listTemp.Add(card);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// セットフラグ参照(ゾーン参照はセット済み前提なので任意セットを見る場合はこれ)
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByIsTriggerZoseSet(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            bool isZoneSet = true)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            foreach(ServerCardInfo card in inputList) {
                // Reads the IsTriggerZoneSet flag on each card directly, so it works on any list
                // handed in, not only on trigger-zone reads.
                if (card.IsTriggerZoneSet == isZoneSet) {
                    listTemp.Add(card);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// カード使用後墓地判定参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByIsDiscard(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            bool isDiscard = true)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            foreach(ServerCardInfo card in inputList) {
                // Keeps cards whose IsDiscard matches isDiscard. The default true keeps the cards
                // flagged for discard.
                if (card.IsDiscard == isDiscard) {
                    listTemp.Add(card);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// 使用してるかの参考
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByIsUse(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            bool isUse = true)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            foreach(ServerCardInfo card in inputList) {
                // Keeps cards whose IsUse matches isUse. Together with the filters above, it can
                // be chained on the same lists.
                if (card.IsUse == isUse) {
                    listTemp.Add(card);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }

        /// <summary>
        /// カテゴリ参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByCategory(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            CardCategory category, Op op)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            // Dummy means no category filter: every card passes and op is ignored.
            if (category == CardCategory.Dummy) {
                foreach(ServerCardInfo card in inputList) {
                    listTemp.Add(card);
                }
            }
            else if (category == CardCategory.Monster) {
                foreach(ServerCardInfo card in inputList) {
                    // Monster also admits EvoMonster, because a card passes if CheckType holds
                    // against either Monster or EvoMonster. With Op.Equal, an EvoMonster card is
                    // kept when Monster is requested.
                    if (CheckType(op, (int)card.BaseCardInfo.Category, (int)category)) {
                        listTemp.Add(card);
                    }
                    else if (CheckType(op, (int)card.BaseCardInfo.Category, (int)CardCategory.EvoMonster)) {
                        listTemp.Add(card);
                    }
                }
            }
            else {
                foreach(ServerCardInfo card in inputList) {
                    // Any category other than Dummy or Monster is a single int comparison through
                    // op, with no extra categories admitted.
                    if (CheckType(op, (int)card.BaseCardInfo.Category, (int)category)) {
                        listTemp.Add(card);
                    }
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// 色参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByElem(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            CardColor elem, Op op)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            // Dummy means no colour filter: every card passes and op is ignored.
            if (elem == CardColor.Dummy) {
                foreach(ServerCardInfo card in inputList) {
                    listTemp.Add(card);
                }
            }
            else {
                foreach(ServerCardInfo card in inputList) {
                    // The card's base Element is compared as an int with elem through op. With
                    // Op.Equal only cards of exactly that colour survive.
                    if (CheckType(op, (int)card.BaseCardInfo.Element, (int)elem)) {
                        listTemp.Add(card);
                    }
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// 種族参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByRace(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            CardRace race, Op op)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            // Dummy means no race filter: every card passes and op is ignored.
            if (race == CardRace.Dummy) {
                foreach(ServerCardInfo card in inputList) {
                    listTemp.Add(card);
                }
            }
            else {
                foreach(ServerCardInfo card in inputList) {
                    // Same scheme as the unit race filter, applied to the card's base race. Unlike
                    // that filter, null entries are not skipped.
                    if (CheckType(op, (int)card.BaseCardInfo.Race, (int)race)) {
                        listTemp.Add(card);
                    }
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }
        /// <summary>
        /// コスト参照
        /// </summary>
        /// <param name="inputList"></param>
        /// <param name="outputList"></param>
        private static void GetCardInfoListByCost(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            int cost, Op op)
        {
            List<ServerCardInfo> listTemp = new List<ServerCardInfo>();
            foreach(ServerCardInfo card in inputList) {
                // Compares BaseCardInfo.Cost, the same source GetCardInfoListByBaseCost uses, not
                // the card's current Cost.
                if (CheckType(op, card.BaseCardInfo.Cost, cost)) {
                    listTemp.Add(card);
                }
            }
            SetOutputList(inputList, outputList, listTemp);
        }

        //------
        //オプション

        /// <summary>
        /// ユニットリストからランダム
        /// </summary>
        private static void GetRandomChoiceUnit(
            List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList,
            int cnt = 1, bool dchk = true)
        {
            // An index table over inputList is handed to CreateRandomTable with cnt and dchk, and
            // ReplaceIdList maps the resulting indices back to entries written into outputList.
            // The defaults request one entry.
            ReplaceIdList(inputList,
                CreateRandomTable(CreateIndexTable(inputList), cnt, dchk),
                outputList);
        }
        /// <summary>
        /// カードリストからランダム
        /// </summary>
        private static void GetRandomChoiceCard(
            List<ServerCardInfo> inputList, List<ServerCardInfo> outputList,
            int cnt = 1, bool dchk = true)
        {
            // Same picking scheme as GetRandomChoiceUnit, applied to card lists.
            ReplaceIdList(inputList,
                CreateRandomTable(CreateIndexTable(inputList), cnt, dchk),
                outputList);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 現在進行中のタスク
        /// </summary>
        public ServerTaskBase CurrentTask
        {
            get
            {
                return m_CurrentTask;
            }
        }
        /// <summary>
        /// 現在進行中のタスクを設定
        /// </summary>
        /// <param name="task">タスク</param>
        public void SetCurrentTask(ServerTaskBase task)
        {
            // No validation is done: CurrentTask returns exactly the last task passed here,
            // including null.
            m_CurrentTask = task;
        }

        /// <summary>
        /// フィールド常時効果を適用管理クラス
        /// </summary>
        /// <returns></returns>
        public FieldAbilityEffectManager FieldAbilityEffectManager
        {
            get
            {
                return m_FieldAbilityEffectManager;
            }
        }

        /// <summary>
        /// カードIDをセット
        /// </summary>
        /// <param name="id">カードID番号</param>
        public void SetCardId(int id)
        {
            // Each Check*Only entry point below overwrites this value with -1.
            m_CardId = id;
        }

        /// <summary>
        /// ターゲットが複数ある場合のリスト保存用（ユニット情報のリスト）
        /// </summary>
        public List<ServerUnitInfo> TarUnitList
        {
            get
            {
                // Returns the stored list itself, not a copy, so additions or clears by callers
                // are seen by every later reader.
                return m_tarUnitList;
            }
        }
        /// <summary>
        /// ターゲットが複数ある場合のリスト保存用（BP値のリスト）
        /// </summary>
        public List<int> TarBpList
        {
            get
            {
                return m_tarBpList;
            }
        }
        /// <summary>
        /// BPターゲットが複数ある場合のリスト保存用（ユニット情報のリスト）
        /// </summary>
        public List<ServerUnitInfo> TarBpUnitList
        {
            get
            {
                return m_tarBpUnitList;
            }
        }
        /// <summary>
        /// ターゲットが複数ある場合のリスト保存用(カード情報のリスト）
        /// </summary>
        public List<ServerCardInfo> TarCardList
        {
            get
            {
                return m_tarCardList;
            }
        }

        /// <summary>
        /// アビリティコンディションを満たしたか
        /// </summary>
        public bool IsAbilityCondition
        {
            get
            {
                return m_IsAbilityCondition;
            }
        }

        public ServerPlayerInfo AttackPlayerInfo
        {
            get
            {
                return m_AttackPlayerInfo;
            }
        }

        public ServerUnitInfo AttackUnitInfo
        {
            get
            {
                return m_AttackUnitInfo;
            }
        }
        /// <summary>
        /// アタック情報からアタッカーをセットするアビリティ用
        /// </summary>
        public void SetAttacker(bool isSet = true)
        {
            if (isSet) {
                // Reads OrgPlayerId and OrgAtkIndex, so these must be set first. The looked-up
                // player is dereferenced directly to reach its field.
                m_AttackPlayerInfo = GetPlayerInfo(OrgPlayerId);
                m_AttackUnitInfo = m_AttackPlayerInfo.FieldInfo.GetUnit(OrgAtkIndex);
            }
            else {
                // With isSet false only the unit is cleared. AttackPlayerInfo keeps the player
                // from the last SetAttacker(true).
                m_AttackUnitInfo = null;
            }
        }

        /// <summary>
        /// アビリティコンディションを満たしたか処理
        /// </summary>
        /// <param name="isOk"></param>
        public void SetAbilityCondition(bool isOk = true)
        {
            m_IsAbilityCondition = isOk;
            // Setting the condition also empties TarBpUnitList, whatever isOk is, so BP targets
            // gathered before this call are discarded.
            TarBpUnitList.Clear();
        }
        #endregion

        //--------------------------------------------------------------------

        #region アビリティ発動アルゴリズム

        /// <summary>
        /// ユニットハンドル取得
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private CardHandle GetOpponent(CheckInfo info)
        {
            // Resolves the opposing battle unit handle from the check's user turn and its battle
            // info.
            return GetOpponentUnitHandle(info.UserPlayerTurn, info.BattleInfo);
        }

        private CardHandle GetOpponentUnitHandle(Turn selfPlayer, BtlInfo info)
        {
            // When the user turn's player index equals info.PlayerId, that player is treated as
            // the attacking side, so the opponent is the blocker. For example, with user player 0
            // and info.PlayerId 0 the result is BlkHandle, and with info.PlayerId 1 it is
            // AtkHandle.
            if (GetPlayerId(selfPlayer) == info.PlayerId) {
                return info.BlkHandle;
            }
            return info.AtkHandle;
        }

        private CardHandle GetProponent(CheckInfo info)
        {
            return GetProponentUnitHandle(info.UserPlayerTurn, info.BattleInfo);
        }

        private CardHandle GetProponentUnitHandle(Turn selfPlayer, BtlInfo info)
        {
            // Mirror of GetOpponentUnitHandle. The same id match selects AtkHandle instead, so the
            // two methods always return different handles for the same inputs.
            if (GetPlayerId(selfPlayer) == info.PlayerId) {
                return info.AtkHandle;
            }
            return info.BlkHandle;
        }

        /// <summary>
        /// ターンのプレイヤーIDの取得
        /// </summary>
        /// <param name="turn">ターン</param>
        /// <returns>プレイヤーID</returns>
        private static int GetPlayerId(Turn turn)
        {
            // Maps a Turn to the Index of the player BattleInfo reports for that turn. Other
            // methods compare this index with BtlInfo.PlayerId.
            return BattleServer.Instance.BattleInfo.GetTurnPlayer(turn).Index;
        }
        
        /// <summary>
        /// 相手プレイヤーのIDの取得
        /// </summary>
        /// <param name="turn">ターン</param>
        /// <returns>プレイヤーID</returns>
        private static int GetOpponentId(Turn turn)
        {
            return BattleServer.Instance.BattleInfo.GetRivalTurnPlayer(turn).Index;
        }

        /// <summary>
        /// ターンのプレイヤーからアタック側プレイヤーを取得
        /// </summary>
        /// <param name="selfPlayer">ターン</param>
        /// <param name="info">参照情報</param>
        /// <returns>アタック側プレイヤー情報</returns>
        private ServerPlayerInfo GetAttackPlayer(Turn selfPlayer, BtlInfo info)
        {
            //戦闘情報がない場合ターンプレイヤー

            if (info == null){
                // Without battle info the attack side falls back to the turn player from
                // BattleInfo. Otherwise the choice is between the cached m_SelfPlayer and
                // m_OppoPlayer by id match.
                return BattleServer.Instance.BattleInfo.GetTurnPlayer(selfPlayer);
            }

            return (GetPlayerId(selfPlayer) == info.PlayerId ? m_SelfPlayer : m_OppoPlayer);
        }

        /// <summary>
        /// ターンのプレイヤーからブロック側プレイヤーを取得
        /// </summary>
        /// <param name="selfPlayer">ターン</param>
        /// <param name="info">参照情報</param>
        /// <returns>ブロック側プレイヤー情報</returns>
        private ServerPlayerInfo GetBlockPlayer(Turn selfPlayer, BtlInfo info)
        {
            // Has no null branch, unlike GetAttackPlayer, so info must be non-null here.
            return (GetPlayerId(selfPlayer) == info.PlayerId ? m_OppoPlayer : m_SelfPlayer);
        }

        /// <summary>
        /// プレイヤーIDからプレイヤー情報を取得
        /// </summary>
        /// <param name="playerId">プレイヤーID</param>
        /// <returns>プレイヤー情報</returns>
        private ServerPlayerInfo GetPlayerInfo(int playerId)
        {
            return BattleServer.Instance.BattleInfo.PlayerInfo(playerId);
        }

        /// <summary>
        /// 相手プレイヤー情報を取得
        /// </summary>
        /// <param name="playerId">自プレイヤーID</param>
        /// <returns>プレイヤー情報</returns>
        private ServerPlayerInfo GetRivalPlayer(int playerId)
        {
            return BattleServer.Instance.BattleInfo.GetRivalPlayer(playerId);
        }

        /// <summary>
        /// ターンのプレイヤーからプレイヤー情報を取得
        /// </summary>
        /// <param name="turn">ターン</param>
        /// <returns>プレイヤー情報</returns>
        private ServerPlayerInfo GetPlayerInfo(Turn turn)
        {
            return BattleServer.Instance.BattleInfo.GetTurnPlayer(turn);
        }

        /// <summary>
        /// 自分のターンのプレイヤーから敵のプレイヤー情報を取得
        /// </summary>
        /// <param name="turn">ターン</param>
        /// <returns>プレイヤー情報</returns>
        private ServerPlayerInfo GetRivalPlayerInfo(Turn turn)
        {
            return BattleServer.Instance.BattleInfo.GetRivalTurnPlayer(turn);
        }

        /// <summary>
        /// プレイヤーIDからプレイヤー情報を取得
        /// </summary>
        /// <param name="playerId">プレイヤーID</param>
        /// <returns>プレイヤー情報</returns>
        private ServerPlayerInfo GetPlayerInfoFromId(int playerId)
        {
            // Uses a fixed mapping: index 0 gives the cached m_SelfPlayer, 1 gives m_OppoPlayer,
            // and any other value gives null. GetPlayerInfo(int), by contrast, asks BattleInfo.
            if (playerId == 0) {
                return m_SelfPlayer;
            }
            else if (playerId == 1) {
                return m_OppoPlayer;
            }
            return null;
        }

        #endregion

        //--------------------------------------------------------------------

        #region 効果実行

        /// <summary>
        /// 攻撃側に迎撃キャンセルフラグをセット
        /// </summary>
        /// <param name="flg">セットフラグ</param>
        public void SetInterceptCancelAtk(bool flg)
        {
            m_InterceptCancelAtk = flg;
        }
        /// <summary>
        /// 防御側に迎撃キャンセルの指定フラグをセット
        /// </summary>
        /// <param name="flg"></param>
        public void SetInterceptCancelDef(bool flg)
        {
            m_InterceptCancelDef = flg;
        }
        /// <summary>
        /// 攻撃側に迎撃キャンセルフラグを取得
        /// </summary>
        public bool InterceptCancelAtk
        {
            get { return m_InterceptCancelAtk; }
        }
        /// <summary>
        /// 防御側に迎撃キャンセルの指定フラグを取得
        /// </summary>
        public bool InterceptCancelDef
        {
            get { return m_InterceptCancelDef; }
        }
        /// <summary>
        /// アタック側かそうでないか
        /// </summary>
        public bool IsAtkSide
        {
            get { return m_IsAtkSide; }
        }

        /// <summary>
        /// 戦局の道標に基づくアビリティキャンセルリストをクリア
        /// </summary>
        public void ClearTacticsFaseEnd()
        {
            // Clearing resets both the flag and the collected timings, so the next
            // IsTacticsFaseEnd returns false until SetTacticsFaseEnd is called again.
            m_CancelTactics = false;
            m_CancelTacticsPhase.Clear();
        }
        /// <summary>
        /// 戦局の道標に基づくアビリティキャンセルリスト設定
        /// </summary>
        public void SetTacticsFaseEnd(Ability_Timing timing)
        {
            m_CancelTactics = true;
            // Timings accumulate across calls until cleared. Adding the same timing twice stores
            // it twice.
            m_CancelTacticsPhase.Add(timing);
        }
        /// <summary>
        /// 戦局の道標に基づくアビリティキャンセル
        /// </summary>
        public bool IsTacticsFaseEnd(Ability_Timing timing)
        {
            // A match sets the trigger zone state and clears the cancel list. The return value is
            // read after the clear, so a matching timing yields false, while a non-matching timing
            // with the flag set yields true. For example, after SetTacticsFaseEnd(A), asking B
            // returns true, and then asking A returns false and resets everything.
            if (m_CancelTactics && m_CancelTacticsPhase.Contains(timing)) {
                SetTriggerZoneState(true);
                ClearTacticsFaseEnd();
            }
            return m_CancelTactics;
        }

        #endregion

        /// <summary>
        /// 影響範囲
        /// </summary>
        /// <param name="span"></param>
        public void SpanSetting(Ability_EffectSpan span)
        {
            switch (span) {
                case Ability_EffectSpan.DamageRefreshTiming:
                break;
                case Ability_EffectSpan.NextMyTurnStart:
                break;
                case Ability_EffectSpan.TurnStart:
                break;
                case Ability_EffectSpan.TurnEnd:
                break;
                case Ability_EffectSpan.DuelEnd:
                break;
                case Ability_EffectSpan.LevelUpOrTurnEnd:
                break;
                case Ability_EffectSpan.ReleaseOverClock:
                break;
                case Ability_EffectSpan.RestLevel:
                break;
                case Ability_EffectSpan.OverClockAfter:
                break;
            }
        }

        /// <summary>
        /// ターゲットリストセット
        /// </summary>
        public void SetTargetList(int playerIdx,
            AbilityInfo ability, bool isSeound,
            List<ServerUnitInfo> baseUnitList,
            List<ServerCardInfo> baseCardList,
            int selectNum, List<int> tarList)
        {
            // The player passed on is the rival of playerIdx. The unit and card helpers take the
            // rival of that again when deciding on the debug command.
            ServerPlayerInfo playerInfo = GetRivalPlayer(playerIdx);

            // IsUnitTargetUiNecessary decides whether the unit list or the card list is rewritten.
            // The other base list is left untouched.
            if (IsUnitTargetUiNecessary(ability, isSeound)) {
                //ユニット情報
                SetTargetUnitList(playerInfo, baseUnitList, selectNum, tarList);
            }
            else {
                //カード情報
                SetTargetCardList(playerInfo, baseCardList, selectNum, tarList);
            }
        }

        /// <summary>
        /// ターゲットリストセット(ユニット情報用)
        /// </summary>
        private void SetTargetUnitList(ServerPlayerInfo playerInfo,
            List<ServerUnitInfo> baseList, int selectNum, List<int> tarList)
        {
            // 入力リストのインデクスリスト
            List<int> baseIndex = CreateIndexTable(baseList);
            // returnIndex records the chosen positions in the order they were taken, first the
            // requested ones and then the random ones.
            List<int> returnIndex = new List<int>();
            // 元の配列保存
            List<ServerUnitInfo> copyBase = new List<ServerUnitInfo>();
            // baseList is rewritten in place. A copy keeps the original order for lookups, and
            // baseList is emptied, so the caller's list ends up holding only the selected entries.
            copyBase.AddRange(baseList);

            //ベース配列から削除
            baseList.Clear();

            // 戻り値
            foreach ( int index in tarList ) {
                // -1 はノーチョイス対策
                if ( index != -1 ) {
                    // Requested indices are used directly as positions in the copy. An
                    // out-of-range index throws ArgumentOutOfRangeException, and a repeated index
                    // adds the same entry twice while selectNum drops for each.
                    if ( copyBase[index] != null ) {
                        baseList.Add( copyBase[index] );
                        baseIndex.Remove( index );
                        returnIndex.Add( index );
                        selectNum--;
                    }
                }
            }

            // The shortfall is filled from indices not already requested, in the order
            // CreateRandomTable returns them. For example, with base [A,B,C,D], tarList [2,-1] and
            // selectNum 2, C is taken, -1 is skipped, and one more entry comes from positions 0, 1
            // or 3. A selectNum of zero or below skips the fill.
            if ( selectNum > 0 ) {
                // かぶりチェック租戻り値を元リストからランダムに追加
                List<int> tempTable = CreateRandomTable( baseIndex, 0, true );
                foreach ( int index in tempTable ) {
                    if ( copyBase[index] != null ) {
                        baseList.Add( copyBase[index] );
                        returnIndex.Add( index );
                        selectNum--;
                        if ( selectNum == 0 ) {
                            break;
                        }
                    }
                }
            }

            // Because playerInfo is already the rival of playerIdx, this compares playerIdx's own
            // player with BattleInfo.OpponentPlayer. It records the chosen indices as a debug
            // command only outside MageNetwork.
            if (!GameManager.Instance.MageNetwork && GetRivalPlayer(playerInfo.Index).Index == BattleServer.Instance.BattleInfo.OpponentPlayer.Index) {
                SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddCommand(ECommand.UnitTarget, GetRivalPlayer(playerInfo.Index).Index, 10, returnIndex.ToArray());
            }
        }

        /// <summary>
        /// ターゲットリストセット(カード情報用)
        /// </summary>
        private void SetTargetCardList(ServerPlayerInfo playerInfo,
            List<ServerCardInfo> baseList, int selectNum, List<int> tarList)
        {
            // 入力リストのインデクスリスト
            List<int> baseIndex = CreateIndexTable(baseList);
            // Same flow as SetTargetUnitList, but over card lists. The caller's baseList is
            // replaced by the selected cards in selection order.
            List<int> returnIndex = new List<int>();
            // 元の配列保存
            List<ServerCardInfo> copyBase = new List<ServerCardInfo>();
            copyBase.AddRange(baseList);

            //ベース配列から削除
            baseList.Clear();

            // 戻り値
            foreach ( int index in tarList ) {
                // -1 はノーチョイス対策
                if ( index != -1 ) {
                    // Requested indices index the copy directly. Out-of-range values throw, and
                    // repeats add the same card again.
                    if ( copyBase[index] != null ) {
                        baseList.Add( copyBase[index] );
                        baseIndex.Remove( index );
                        returnIndex.Add( index );
                        selectNum--;
                    }
                }
            }

            // Missing picks are topped up at random from indices not requested, stopping once
            // selectNum reaches zero or the candidates run out.
            if ( selectNum > 0 ) {
                // かぶりチェック租戻り値を元リストからランダムに追加
                List<int> tempTable = CreateRandomTable( baseIndex, 0, true );
                foreach ( int index in tempTable ) {
                    if ( copyBase[index] != null ) {
                        baseList.Add( copyBase[index] );
                        returnIndex.Add( index );
                        selectNum--;
                        if ( selectNum == 0 ) {
                            break;
                        }
                    }
                }
            }

            // Same condition as the unit version, but records a CardSelect command instead of
            // UnitTarget.
            if (!GameManager.Instance.MageNetwork && GetRivalPlayer(playerInfo.Index).Index == BattleServer.Instance.BattleInfo.OpponentPlayer.Index) {
                SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddCommand(ECommand.CardSelect, GetRivalPlayer(playerInfo.Index).Index, 10, returnIndex.ToArray());
            }
        }

        /// <summary>
        /// アビリティをユニットだけ調査
        /// </summary>
        public ServerTaskBase CheckUnitOnly( ServerTaskBase task, Ability_Timing timing, Ability_TriggerType trigger, Turn player,
            CardHandle cardHandle, CardHandle trigUnitHandle, BtlInfo btlInfo, Turn trgPlayer )
        {
            // Resets the card id and forces the attack side before queueing, so values left by an
            // earlier check do not carry into this one.
            m_CardId = -1;
            m_IsAtkSide = true;

            BattleServerAbilityManager.CheckInfo checkInfo = new BattleServerAbilityManager.CheckInfo(
                timing, trigger, player, cardHandle, trigUnitHandle, trgPlayer, btlInfo);

            ServerTaskBase preTask = new ServerTaskCheckAbilityUnit( checkInfo );
            // The unit check runs later as its own task, placed by AddTaskInterruptBehind relative
            // to task, and the new task is returned to the caller.
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( task, preTask );

            return preTask;
        }
        public ServerTaskBase CheckTriggerOnly( ServerTaskBase task, Ability_Timing timing, Ability_TriggerType trigger, Turn trgPlayer,
            CardHandle trgCardHandle, Turn player, BtlInfo btlInfo )
        {
            m_CardId = -1;
            m_IsAtkSide = true;

            // trgCardHandle fills both handle slots of CheckInfo. The trigger check is queued the
            // same way as CheckUnitOnly.
            CheckInfo info = new CheckInfo(timing, trigger, player,
                trgCardHandle, trgCardHandle, trgPlayer, btlInfo);

            ServerTaskBase preTask = new ServerTaskCheckAbilityTrigger( info );
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( task, preTask );

            return preTask;
        }
        /// <summary>
        /// 迎撃専用アビリティ実行
        /// </summary>
        /// <param name="trigger"></param>
        public void CheckInterceptOnly( ServerTaskBase task, Ability_Timing timing, Ability_TriggerType trigger, Turn trgPlayer,
            CardHandle triggerCardHandle, Turn userPlayer, BtlInfo btlInfo, bool isAtkSide, ServerTaskCheckIntercept.CheckInterceptIsUse checkInfo )
        {
            m_CardId = -1;
            // Unlike the other entry points, the side comes from the caller, and the first
            // CheckInfo handle is CardHandle.None.
            m_IsAtkSide = isAtkSide;
            BattleServerAbilityManager.CheckInfo info = new BattleServerAbilityManager.CheckInfo( timing, trigger, userPlayer,
                CardHandle.None, triggerCardHandle, trgPlayer, btlInfo );

            // Runs CheckIntercept directly with the built info and the caller's checkInfo, without
            // creating a task here or returning one.
            CheckIntercept(task, info, checkInfo);
        }

    }
}
