/*
 * Carries out card ability effects for the battle server: deck draws filtered by element, race and
 * category; power boosts and cuts computed from counts on the field, in the trash or from life;
 * grants of special-effect labels; player damage, summons, discards and deck removals. Each effect
 * method takes the ability info, the efficacy whose EfficacyParams array holds its numeric
 * settings, the span and the timing, and returns a bool result. The methods read shared manager
 * state, namely the targeted player m_tarPlayer1, m_SelfPlayer, m_OppoPlayer and the selected
 * TarUnitList and TarCardList, so these are set before a call. Most record an effect type through
 * SetEffType and then pass the work to shared helpers such as BreakDeckCard, AddHandCard, AddBP
 * and AddSpEffect. Each CalcBp_ method only computes a value and is called by the AddBp_ method of
 * the same name.
 */
using UnityEngine;
using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;

namespace Battle.Server.Ability
{
    public partial class BattleServerAbilityManager
    {
        // ドローXエレメントYレースZカテゴリーカードカードディッキー (技)
        private bool DrawXElementYRaceZCategoryCardsA(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            ServerPlayerInfo player = m_tarPlayer1;
            // The number of cards to draw starts as the free hand slots, which is the hand limit
            // minus the current hand size. A full hand gives 0 and the effect fails before the
            // deck is searched.
            int setCount = BattleDefine.NumHandCards - GetCardNum(player, Ability_TargetType.Hand);
            if (setCount == 0) { return false; }
            // EfficacyParams[3] caps the draw. For example, 3 free slots and a cap of 2 give
            // setCount 2; 1 free slot and a cap of 2 leave setCount at 1.
            if (efficacy.EfficacyParams[3] < setCount) { setCount = efficacy.EfficacyParams[3]; }

            List<ServerCardInfo> cardList = new List<ServerCardInfo>();
            GetCardInfoList(player, Ability_TargetType.Deck, cardList, true, true);

            // The deck candidates are narrowed by element from EfficacyParams[0] and then by race
            // from EfficacyParams[1]; the same list is passed as both source and destination.
            GetCardInfoListByElem(cardList, cardList, (CardColor)efficacy.EfficacyParams[0], Op.Equal);
            GetCardInfoListByRace(cardList, cardList, (CardRace)efficacy.EfficacyParams[1], Op.Equal);

            // EfficacyParams[2] below 6 is used directly as a category. 6 selects monsters and 7
            // selects triggers plus intercepts. Any value above 7 applies no category filter.
            if (efficacy.EfficacyParams[2] < 6) { GetCardInfoListByCategory(cardList, cardList, (CardCategory)efficacy.EfficacyParams[2], Op.Equal); }
            else if (efficacy.EfficacyParams[2] == 6)
            {
                // Monsters are collected into a separate list, which then replaces cardList.
                List<ServerCardInfo> tempList = new List<ServerCardInfo>();
                GetCardInfoListByCategory(cardList, tempList, CardCategory.Monster, Op.Equal);
                cardList.Clear();
                cardList.AddRange(tempList);
            }
            else if (efficacy.EfficacyParams[2] == 7)
            {
                List<ServerCardInfo> tempList = new List<ServerCardInfo>();
                // Both category filters read the same element- and race-filtered cardList and
                // write into tempList, so tempList can hold cards of both categories before it
                // replaces cardList.
                GetCardInfoListByCategory(cardList, tempList, CardCategory.Trigger, Op.Equal);
                GetCardInfoListByCategory(cardList, tempList, CardCategory.Intercept, Op.Equal);
                cardList.Clear();
                cardList.AddRange(tempList);
            }

            // Fails when no deck card passes the filters, so nothing is removed from the deck.
            if (cardList.Count == 0) { return false; }

            ServerPlayerInfo selfPlayer = null;
            ServerPlayerInfo oppoPlayer = null;
            // Exactly one of selfPlayer and oppoPlayer is set, depending on whether the target is
            // the ability's owner; BreakDeckCard receives the player in the matching slot.
            if (m_tarPlayer1 == m_SelfPlayer) { selfPlayer = m_tarPlayer1; }
            else { oppoPlayer = m_tarPlayer1; }

            // Up to setCount matching cards come out of the deck first; the effect type and the
            // hand addition happen only when that step succeeds.
            if (BreakDeckCard(selfPlayer, oppoPlayer, cardList, setCount, false))
            {
                SetEffType(Ability_EffectType.DeckCardDraw, span);
                // Moves the same cards into the target's hand, passing along whether the ability
                // came from the cemetery.
                AddHandCard(player, cardList, setCount, true, ablInfo.m_FromCemetary);
                return true;
            }
            return false;
        }

        // ドローXYZレースカード (技)
        private bool DrawXYZRaceCardsA(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            ServerPlayerInfo player = m_tarPlayer1;
            // Uses the same free-slot count and EfficacyParams[3] cap as the draw above.
            int setCount = BattleDefine.NumHandCards - GetCardNum(player, Ability_TargetType.Hand);
            if (setCount == 0) { return false; }
            if (efficacy.EfficacyParams[3] < setCount) { setCount = efficacy.EfficacyParams[3]; }
            List<ServerCardInfo> cardList = new List<ServerCardInfo>();
            GetCardInfoList(player, Ability_TargetType.Deck, cardList, true, true);

            List<ServerCardInfo> tempList1 = new List<ServerCardInfo>();
            List<ServerCardInfo> tempList2 = new List<ServerCardInfo>();
            List<ServerCardInfo> tempList3 = new List<ServerCardInfo>();

            // Each of EfficacyParams[0] to [2] names a race, and 0 switches that slot off. Each
            // race fills its own list, so the candidates are the concatenation of up to three race
            // groups.
            if (efficacy.EfficacyParams[0] != 0) { GetCardInfoListByRace(cardList, tempList1, (CardRace)efficacy.EfficacyParams[0], Op.Equal); }
            if (efficacy.EfficacyParams[1] != 0) { GetCardInfoListByRace(cardList, tempList2, (CardRace)efficacy.EfficacyParams[1], Op.Equal); }
            if (efficacy.EfficacyParams[2] != 0) { GetCardInfoListByRace(cardList, tempList3, (CardRace)efficacy.EfficacyParams[2], Op.Equal); }

            cardList.Clear();
            cardList.AddRange(tempList1);
            cardList.AddRange(tempList2);
            cardList.AddRange(tempList3);

            //カード数が少ない場合はランダムシャッフル
            ReplaceIdList(cardList, CreateRandomTable(CreateIndexTable(cardList), setCount, true), cardList);
            // The empty check follows the random reordering, so an empty deck match or zero races
            // configured ends here with no change.
            if (cardList.Count == 0) { return false; }

            ServerPlayerInfo selfPlayer = null;
            ServerPlayerInfo oppoPlayer = null;
            if (m_tarPlayer1 == m_SelfPlayer) { selfPlayer = m_tarPlayer1; }
            else { oppoPlayer = m_tarPlayer1; }

            // Draws setCount cards from the reordered candidates, with the same self or opponent
            // slot rule as the draw above.
            if (BreakDeckCard(selfPlayer, oppoPlayer, cardList, setCount, false))
            {
                SetEffType(Ability_EffectType.DeckCardDraw, span);
                AddHandCard(player, cardList, setCount, true, ablInfo.m_FromCemetary);
                return true;
            }

            return false;
        }

        // バトレイゾーンにあるXレースのトラッシュ枚数にy乗じたパワーを増加 (技)
        bool AddBp_TrashXRaceMulY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            var tarPlayer = m_tarPlayer1;
            List<ServerCardInfo> cardList = new List<ServerCardInfo>();
            // Collects every card in the target player's trash; the race in EfficacyParams[0] then
            // keeps only the matching ones.
            GetCardInfoList(tarPlayer, Ability_TargetType.Trash, cardList, true, true);

            GetCardInfoListByRace(cardList, cardList, (CardRace)efficacy.EfficacyParams[0], Op.Equal);

            // The trash count is taken whatever its size, but the boost needs at least one
            // selected unit to apply to.
            if (TarUnitList.Count == 0) { return false; }
            SetEffType(Ability_EffectType.AddBp, span);
            // Bonus is the matching trash count times EfficacyParams[1]. For example, 4 matching
            // cards and a multiplier of 100 give 400. EfficacyParams[2] is passed through as
            // AddBP's next argument.
            return AddBP(ablInfo, cardList.Count * efficacy.EfficacyParams[1], efficacy.EfficacyParams[2], 0, efficacy.EfficacyType, span);
        }

        // 自分の場のXYZレースのモンスターの数にAを乗じたパワーを減らす (技)
        private bool SubBp_MyFieldXYZRaceMonstersMulA(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            // Always counts the ability owner's field, whatever m_tarPlayer1 is.
            var selfPlayer = m_SelfPlayer;
            List<ServerUnitInfo> tempList1 = new List<ServerUnitInfo>();
            List<ServerUnitInfo> tempList2 = new List<ServerUnitInfo>();

            // Only monster-category units on the owner's field are considered.
            GetUnitListByCategory(selfPlayer.FieldInfo.UnitList, tempList1, CardCategory.Monster, Op.Equal, true);
            GetUnitInfoList(tempList1, tempList1);

            foreach (var list in tempList1)
            {
                if (list == null) { continue; }

                // A monster counts when its base race equals any nonzero race among
                // EfficacyParams[0] to [2]. When all three are 0, nothing matches and the method
                // fails, which differs from the Calc version below.
                if ((efficacy.EfficacyParams[0] != 0 && list.CardInfo.BaseCardInfo.Race == (CardRace)efficacy.EfficacyParams[0]) ||
                    (efficacy.EfficacyParams[1] != 0 && list.CardInfo.BaseCardInfo.Race == (CardRace)efficacy.EfficacyParams[1]) ||
                    (efficacy.EfficacyParams[2] != 0 && list.CardInfo.BaseCardInfo.Race == (CardRace)efficacy.EfficacyParams[2]))
                {
                    tempList2.Add(list);
                }
            }

            if (tempList2.Count == 0) { return false; }

            SetEffType(Ability_EffectType.DamageBp, span);
            // The reduction is the match count times EfficacyParams[3], negated. For example, 2
            // matching monsters and a multiplier of 300 give -600.
            return AddBP(ablInfo, -tempList2.Count * efficacy.EfficacyParams[3], 0, 0, efficacy.EfficacyType, span);
        }

        // 自分の場の(指定勢力の)モンスターの数を数える(技)
        int CalcBp_MyFieldXYZRaceMonstersMulA(AblInfo ablInfo, CEfficacy efficacy)
        {
            // Reads the target player from ablInfo and not from the manager field.
            var player = ablInfo.m_tarPlayer1;
            List<ServerUnitInfo> tempList1 = new List<ServerUnitInfo>();
            List<ServerUnitInfo> tempList2 = new List<ServerUnitInfo>();

            GetUnitListByCategory(player.FieldInfo.UnitList, tempList1, CardCategory.Monster, Op.Equal, true);

            foreach (var list in tempList1)
            {
                if (list == null) { continue; }

                // When all three race slots are 0, every monster on the field counts; otherwise
                // only monsters whose base race equals a nonzero slot count.
                if (efficacy.EfficacyParams[0] == 0 &&
                    efficacy.EfficacyParams[1] == 0 &&
                    efficacy.EfficacyParams[2] == 0)
                {
                    tempList2.Add(list);
                }
                else
                {
                    if ((efficacy.EfficacyParams[0] != 0 && list.CardInfo.BaseCardInfo.Race == (CardRace)efficacy.EfficacyParams[0]) ||
                        (efficacy.EfficacyParams[1] != 0 && list.CardInfo.BaseCardInfo.Race == (CardRace)efficacy.EfficacyParams[1]) ||
                        (efficacy.EfficacyParams[2] != 0 && list.CardInfo.BaseCardInfo.Race == (CardRace)efficacy.EfficacyParams[2]))
                    {
                        tempList2.Add(list);
                    }
                }
            }

            // For example, 3 counted monsters and EfficacyParams[3] of 500 return 1500; no counted
            // monsters return 0.
            return tempList2.Count * efficacy.EfficacyParams[3];
        }

        // 自分の場のXYZ勢力のモンスターの数にAを乗じたパワーを増加 (技)
        private bool AddBp_MyFieldXYZRaceMonstersMulA(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            int count = CalcBp_MyFieldXYZRaceMonstersMulA(ablInfo, efficacy);

            // A zero bonus fails, except for a self-enhance field effect, which still calls AddBP
            // with 0 and records no AddBp effect type.
            if (count == 0) { return (m_Ability.FieldEfficacy == Ability_FieldEffectType.SelfEnhance) ? AddBP(ablInfo, count, efficacy.EfficacyParams[4], 0, efficacy.EfficacyType, span) : false; }

            SetEffType(Ability_EffectType.AddBp, span);
            // EfficacyParams[4] is passed as AddBP's next argument after the bonus.
            return AddBP(ablInfo, count, efficacy.EfficacyParams[4], 0, efficacy.EfficacyType, span);
        }

        // Bエレメントのモンスターは能力を使えないX (パッシブ)
        private bool ElementBLessXYZAB(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            // The label grants need a selected unit. Each passes the whole EfficacyParams array on
            // to AddSpEffect for the label to use.
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.UnTargeted, span);
            return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.NoElementAbilitySelected, efficacy.EfficacyType, span, efficacy.EfficacyParams);
        }

        // 能動ガードX (パッシブ)
        private bool ActiveGuardX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            // Grants the ActiveGuard label to the selected units, with the efficacy's parameters
            // attached.
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.ActiveGuard, span);
            return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.ActiveGuard, efficacy.EfficacyType, span, efficacy.EfficacyParams);
        }

        //  Ｘエレメント、Ｙレース、Ｚカテゴリーの自分の場のモンスターはブロックされない (パッシブ)
        private bool UnBlockAbleXYZ(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            // Grants the UnBlockable label to the selected units; any filtering by element, race
            // or category is left to the parameters passed through.
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.UnBlocked, span);
            return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.UnBlockable, efficacy.EfficacyType, span, efficacy.EfficacyParams);
        }

        // 【リフレッシュ】効果 (パッシブ)
        private bool NoTurnStartActiveRefresh(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.NoTurnStartActiveRefresh, span);
            // This label is added with no parameter array.
            return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.NoTurnstartActiveRefresh, efficacy.EfficacyType, span, null);
        }

        // 自Lpの値✕Xのパワー加算値 (パッシブ)
        int CalcBp_LifeMulX(AblInfo ablInfo, CEfficacy efficacy)
        {
            var player = ablInfo.m_tarPlayer1;
            // Bonus is the target player's life times EfficacyParams[0]. For example, life 5 and a
            // multiplier of 200 give 1000.
            return player.Lp * efficacy.EfficacyParams[0];
        }

        // 自Lpの値✕Xのパワー加算 (パッシブ)
        private bool AddBp_LifeMulX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }
            // EfficacyParams[1] is the argument passed along with the life-based bonus.
            return AddBP(ablInfo, CalcBp_LifeMulX(ablInfo, efficacy), efficacy.EfficacyParams[1], 0, efficacy.EfficacyType, span);
        }

        // ドローXレースｙカウントマックスZ(技)
        private bool DrawXRaceYCountMaxZ(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            ServerPlayerInfo player = m_tarPlayer1;
            int setCount = BattleDefine.NumHandCards - GetCardNum(player, Ability_TargetType.Hand);
            if (setCount == 0) { return false; }
            // The total draw is the free hand slots capped by EfficacyParams[2].
            if (efficacy.EfficacyParams[2] < setCount) { setCount = efficacy.EfficacyParams[2]; }

            List<ServerCardInfo> cardList = new List<ServerCardInfo>();
            List<ServerCardInfo> tempList = new List<ServerCardInfo>();
            List<ServerCardInfo> setList = new List<ServerCardInfo>();

            GetCardInfoList(player, Ability_TargetType.Deck, cardList, true, true);
            // Deck cards are first narrowed to the race in EfficacyParams[0].
            GetCardInfoListByRace(cardList, cardList, (CardRace)efficacy.EfficacyParams[0], Op.Equal);

            // Element values 1 through 5 are each visited in turn. Each element group is reordered
            // randomly on its own, so every element gets a fair pick.
            for (int i = 1; i < 6; i++)
            {
                tempList.Clear();
                GetCardInfoListByElem(cardList, tempList, (CardColor)i, Op.Equal);
                //カード数が少ない場合はランダムシャッフル
                ReplaceIdList(tempList, CreateRandomTable(CreateIndexTable(tempList), tempList.Count, true), tempList);

                // EfficacyParams[1] limits how many cards each element adds. Because the card is
                // added before the limit is checked, a limit of 0 or less still takes one card
                // from each non-empty element. For example, a limit of 2 over three elements with
                // enough cards gives 6 candidates.
                int max = efficacy.EfficacyParams[1];  //最大抽出数
                foreach (var c in tempList)
                {
                    setList.Add(c);
                    max--;
                    if (max <= 0) { break; }
                }
            }
            if (setList.Count == 0) { return false; }

            ServerPlayerInfo selfPlayer = null;
            ServerPlayerInfo oppoPlayer = null;
            if (m_tarPlayer1 == m_SelfPlayer) { selfPlayer = m_tarPlayer1; }
            else { oppoPlayer = m_tarPlayer1; }

            //カード数が少ない場合はランダムシャッフル
            ReplaceIdList(setList, CreateRandomTable(CreateIndexTable(setList), setCount, true), setList);

            // The draw count is setList.Count after the reordering that used setCount, so the size
            // of setList at this point decides how many cards leave the deck and reach the hand.
            if (BreakDeckCard(selfPlayer, oppoPlayer, setList, setList.Count, false))
            {
                SetEffType(Ability_EffectType.DeckCardDraw, span);
                AddHandCard(player, setList, setList.Count, true, ablInfo.m_FromCemetary);
                return true;
            }

            return false;
        }

        // 現在エナジー値を減らす (技)
        private bool DecNowMana(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            SetEffType(Ability_EffectType.DecNowMana, span);
            // The current energy is lowered by EfficacyParams[0]; no target selection is needed.
            return AddCp(-efficacy.EfficacyParams[0], efficacy.EfficacyType, span);
        }

        // 選択モンスターのコスト値にＸプレイヤーにダメージ (技)
        private bool XPlayerDamage_TargetCost(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            int damage = 0;
            // Damage is the sum of the base costs of every selected unit. For example, targets of
            // cost 3 and 4 give 7.
            foreach (var u in TarUnitList)
            {
                damage += u.CardInfo.BaseCardInfo.Cost;
            }

            // Zero-cost targets or no targets give no damage and the method fails.
            if (damage == 0) { return false; }

            SetEffType(Ability_EffectType.PlayerDamage, span);

            // EfficacyParams[0] picks who is hit: 0 is the owner, 1 is the opponent and 2 is both.
            // Any other value leaves m_tarPlayer1 as it already was. These assignments change the
            // shared target fields that the other methods here also read.
            if (efficacy.EfficacyParams[0] == 0)
            {
                //自分にダメージ
                m_tarPlayer1 = m_SelfPlayer;
            }
            else if (efficacy.EfficacyParams[0] == 1)
            {
                //相手にダメージ
                m_tarPlayer1 = m_OppoPlayer;
            }
            else if (efficacy.EfficacyParams[0] == 2)
            {
                //両方にダメージ
                m_tarPlayer1 = m_SelfPlayer;
                // Both mode puts the opponent in the second target slot alongside the owner in the
                // first.
                m_tarPlayer2 = m_OppoPlayer;
            }

            // Applies the summed cost as a negative life change, for example -7 for the costs
            // above.
            return AddLife(ablInfo, -damage, efficacy.EfficacyType, span, timing);
        }

        // 強制ブロック (技)
        private bool ForceBlock(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.ForceBlock, span);
            // Grants the ForceBlock label to the selected units.
            return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.ForceBlock, efficacy.EfficacyType, span, efficacy.EfficacyParams);
        }

        // 現在Bpがｘのモンスターは破壊されない (パッシブ)
        private bool BpGuardX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.DamageGuard, span);
            // This guard uses the NowBpGuard label; BpDamageGuard below records the same
            // DamageGuard effect type with the BpGuard label.
            return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.NowBpGuard, efficacy.EfficacyType, span, efficacy.EfficacyParams);
        }

        // 自分の場の(指定勢力の)モンスターの数を数える(技) + 使用したモンスター除く
        int CalcBp_MyFieldXYZRaceMonstersmula_TargetOutside(AblInfo ablInfo, CEfficacy efficacy)
        {
            var player = ablInfo.m_tarPlayer1;
            List<ServerUnitInfo> tempList1 = new List<ServerUnitInfo>();
            // Every field unit except the one whose handle matches the used card is kept. Unlike
            // the Calc sibling above, no monster category filter is applied.
            GetUnitListByIndex(player.FieldInfo.UnitList, tempList1, ablInfo.m_UseCardHandle, Op.Not);

            List<ServerUnitInfo> tempList2 = new List<ServerUnitInfo>();
            foreach (var list in tempList1)
            {
                if (list == null) { continue; }

                // Uses the same race rule as above: all three slots at 0 counts every remaining
                // unit, otherwise a unit counts when any nonzero slot matches its base race.
                if (efficacy.EfficacyParams[0] == 0 &&
                    efficacy.EfficacyParams[1] == 0 &&
                    efficacy.EfficacyParams[2] == 0)
                {
                    tempList2.Add(list);
                }
                else
                {
                    if ((efficacy.EfficacyParams[0] != 0 && list.CardInfo.BaseCardInfo.Race == (CardRace)efficacy.EfficacyParams[0]) ||
                        (efficacy.EfficacyParams[1] != 0 && list.CardInfo.BaseCardInfo.Race == (CardRace)efficacy.EfficacyParams[1]) ||
                        (efficacy.EfficacyParams[2] != 0 && list.CardInfo.BaseCardInfo.Race == (CardRace)efficacy.EfficacyParams[2]))
                    {
                        tempList2.Add(list);
                    }
                }
            }

            // For example, 2 counted units times an EfficacyParams[3] of 400 give 800.
            return tempList2.Count * efficacy.EfficacyParams[3];
        }

        // 自分の場のXYZ勢力のモンスターの数にAを乗じたパワーを増加 (技) + 使用したモンスター除く
        bool AddBp_MyFieldXYZRaceMonstersmula_TargetOutside(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            int count = CalcBp_MyFieldXYZRaceMonstersmula_TargetOutside(ablInfo, efficacy);
            // Zero follows the same self-enhance exception as the other count-based boosts.
            if (count == 0) { return (m_Ability.FieldEfficacy == Ability_FieldEffectType.SelfEnhance) ? AddBP(ablInfo, count, efficacy.EfficacyParams[4], 0, efficacy.EfficacyType, span) : false; }

            SetEffType(Ability_EffectType.AddBp, span);
            return AddBP(ablInfo, count, efficacy.EfficacyParams[4], 0, efficacy.EfficacyType, span);
        }

        // 召喚 (技)
        private bool Summon(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            // Needs at least one selected card; a check-only pass reports success without
            // summoning anything.
            if (TarCardList.Count == 0) { return false; }

            if (m_IsCheckOnly)
            {
                if (TarCardList.Count > 0) { return true; }
                return false;
            }
            SetEffType(Ability_EffectType.NoEffect, span);

            // Each selected card goes through the summon check for the target player's index first
            // and is then removed from that player by its handle.
            foreach (var c in TarCardList)
            {
                CheckAbilitySummon(m_tarPlayer1.Index, c);
                m_tarPlayer1.RemoveCard(c.CardHandle);
            }

            return true;
        }

        // バウンスガードX (パッシブ)
        private bool BounceGuardX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.BounceGuard, span);
            // Grants the BounceGuard label to the selected units.
            return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.BounceGuard, efficacy.EfficacyType, span, efficacy.EfficacyParams);
        }

        // デスガードX (パッシブ)
        private bool DeathGuardX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.DeathGuard, span);
            // Grants the DestroyGuard label to the selected units.
            return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.DestroyGuard, efficacy.EfficacyType, span, efficacy.EfficacyParams);
        }

        // ターゲットをトラッシュ (技)
        private bool TargetToTrash(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarCardList.Count == 0) { return false; }

            // Discards every selected card from the target player's hand; the discard effect type
            // is recorded only if that succeeds.
            if (BreakHandCard(m_tarPlayer1, TarCardList, TarCardList.Count, false))
            {
                SetEffType(Ability_EffectType.DisCardHand, span);
                return true;
            }
            return false;
        }

        // 相手の行動をキャンセル (技)
        private bool DuelSkip(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            SetEffType(Ability_EffectType.NoEffect, span);
            // Skips the current battle and always reports success.
            SkipBattle();
            return true;
        }

        // ターゲットと発動者の現在Bpをそれぞれダメージ (技)
        private bool TriggerAndTargetEachBpDamage(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.DamageBp, span);
            int nowTargetBp = 0;
            var tarTurn = Turn.First;

            // Only the first selected unit is used as the target. Its current Bp and its turn side
            // are read before anything else.
            var targetMonster = TarUnitList[0];
            if (targetMonster != null)
            {
                nowTargetBp = targetMonster.GetBp(true);
                tarTurn = targetMonster.Turn;
            }

            // A missing target or a target at 0 Bp ends the effect.
            if (nowTargetBp == 0) { return false; }
            // The trigger monster is looked up on the side rival to the target's turn, by the
            // trigger card's handle.
            var useMonsterPlayerInfo = BattleServer.Instance.BattleInfo.GetRivalTurnPlayer(tarTurn);
            var useMonster = useMonsterPlayerInfo.FieldInfo.GetUnit(ablInfo.m_TriggerInfo.CardHandle);

            // TarUnitList now holds the target first and the trigger monster second.
            TarUnitList.Add(useMonster);
            int useMonsterBp = useMonster.GetBp(true);
            List<int> bpList = new List<int>();
            // bpList holds the trigger monster's negated Bp first and the target's negated Bp
            // second, which is the reverse of the order in TarUnitList.
            bpList.Add(-useMonsterBp);
            bpList.Add(-nowTargetBp);

            return AddBP(ablInfo, bpList, efficacy.EfficacyParams[0], efficacy.EfficacyParams[1], efficacy.EfficacyType, span);
        }

        // ターゲットが発動したモンスターと同じBpになるようにXのBp増加 (技)
        private bool DuelMonsterSameBpAndAddXBp(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.AddBp, span);

            // The dueling monster is found on the side rival to the user, by the opponent unit
            // handle for this battle.
            var DuelMonster = BattleServer.Instance.BattleInfo.GetRivalTurnPlayer(ablInfo.m_UsePlayer).FieldInfo.GetUnit(GetOpponentUnitHandle(ablInfo.m_UsePlayer, ablInfo.m_BattleInfo));
            var targetMonster = TarUnitList[0];

            // The change is the dueling monster's Bp plus EfficacyParams[0] minus the target's Bp.
            // For example, target 3000, dueling monster 5000 and X 1000 give Bp -3000, so AddBP
            // adds 3000 and the target ends at 6000. A target already above that value is lowered.
            int Bp = targetMonster.GetBp(true) - DuelMonster.GetBp(true) - efficacy.EfficacyParams[0];

            return AddBP(ablInfo, -Bp, efficacy.EfficacyParams[1], 0, efficacy.EfficacyType, span);
        }

        // 選択したモンスターをレベルダウンX (技)
        private bool LevelDownX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            int lv = efficacy.EfficacyParams[0];
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.LevelDown, span);
            // The level in EfficacyParams[0] goes to LvUp with the flag set to false, which
            // LevelDown uses for this effect.
            return LvUp(ablInfo, lv, false, efficacy.EfficacyType, span);
        }

        // デッキからX枚ドローする (技)
        private bool DeckDraw(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarCardList.Count == 0) { return false; }

            // A check-only pass reports success once target cards exist.
            if (m_IsCheckOnly) { return true; }

            SetEffType(Ability_EffectType.DeckCardDraw, span);
            ServerPlayerInfo player = m_tarPlayer1;
            // The selected cards are taken from the target player's deck and then handed to
            // DrawHandCard.
            return DrawHandCard(player, player.DrawCardList(TarCardList, TarCardList.Count));
        }

        // Xプレイヤーの自分のデッキから、ターゲットのカードIDをデリート (技)
        private bool TargetCardid_XPlayerDeckDelete(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }

            ServerPlayerInfo[] tarPlayer = new ServerPlayerInfo[2];
            // EfficacyParams[0] picks the decks: 1 is the opponent only, 2 is both, and 0 or any
            // other value is the owner only. Slot 0 holds the owner and slot 1 the opponent, in
            // the same order as BreakDeckCard's arguments.
            switch (efficacy.EfficacyParams[0])
            {
                default:
                case 0:
                    tarPlayer[0] = m_SelfPlayer;
                    tarPlayer[1] = null;
                    break;
                case 1:
                    tarPlayer[0] = null;
                    tarPlayer[1] = m_OppoPlayer;
                    break;
                case 2:
                    tarPlayer[0] = m_SelfPlayer;
                    tarPlayer[1] = m_OppoPlayer;
                    break;
            }

            List<ServerCardInfo> tarCardList = new List<ServerCardInfo>();
            List<ServerCardInfo> tempList = new List<ServerCardInfo>();

            for (int playerFlag = 0; playerFlag < 2; playerFlag++)
            {
                if (tarPlayer[playerFlag] != null)
                {
                    GetCardInfoList(tarPlayer[playerFlag], Ability_TargetType.Deck, tempList, true, true);

                    foreach (var card in tempList)
                    {
                        foreach (var unit in TarUnitList)
                        {
                            // A deck card is chosen when its base card ID equals that of any
                            // selected unit.
                            if (unit.CardInfo.BaseCardInfo.CardId.Val == card.BaseCardInfo.CardId.Val)
                            {
                                tarCardList.Add(card);
                            }
                        }
                    }
                }
            }

            // The final true argument differs from the draw paths, which pass false.
            if (BreakDeckCard(tarPlayer[0], tarPlayer[1], tarCardList, tarCardList.Count, true))
            {
                SetEffType(Ability_EffectType.NoEffect, span);
                return true;
            }

            return false;
        }

        // 武蔵 (技)
        private bool Musashi(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }

            // Records the effect types for all five abilities before any of them is granted.
            SetEffType(Ability_EffectType.Fortitude, span);
            SetEffType(Ability_EffectType.Trample, span);
            SetEffType(Ability_EffectType.SpeedAttack, span);
            SetEffType(Ability_EffectType.ActiveGuard, span);
            SetEffType(Ability_EffectType.BounceGuard, span);

            bool result = false;
            // m_IsAction stays false for the first four grants and is set back to true just before
            // the last grant.
            m_IsAction = false;

            result |= AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.Fortitude, efficacy.EfficacyType, span, null);
            result |= AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.Trample, efficacy.EfficacyType, span, null);
            // When SpeedMove is granted, its speed move is applied at once for the current timing.
            if (AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.SpeedMove, efficacy.EfficacyType, span, null))
            {
                ApplyEfficacySpeedMove(timing);
                result = true;
            }

            // ActiveGuard and BounceGuard are each granted with a parameter array of 1.
            result |= AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.ActiveGuard, efficacy.EfficacyType, span, new int[] { 1 });
            m_IsAction = true;
            result |= AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.BounceGuard, efficacy.EfficacyType, span, new int[] { 1 });

            // Success means at least one of the five grants succeeded.
            return result;
        }

        // 現在Bpがxのモンスターは破壊されない (パッシブ)
        private bool BpDamageGuard(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.DamageGuard, span);
            // Grants the BpGuard label, with the efficacy's parameters attached, to the selected
            // units.
            return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.BpGuard, efficacy.EfficacyType, span, efficacy.EfficacyParams);
        }

        // フォーティテュード除外効果
        private bool Fortitude(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }

            SetEffType(Ability_EffectType.Fortitude, span);
            // Grants the Fortitude label with no parameter array.
            return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.Fortitude, efficacy.EfficacyType, span, null);
        }

        // 相手の場の待機中のモンスターの数にXを乗じた値を数える (技)
        int CalcBp_RivalFieldNonActiveMonstersMulX(AblInfo ablInfo, CEfficacy efficacy)
        {
            // The counted side is the rival of the turn side of m_tarPlayer1, read from the
            // manager field and not from ablInfo.
            var player = BattleServer.Instance.BattleInfo.GetRivalTurnPlayer(m_tarPlayer1.Turn);
            List<ServerUnitInfo> tempList1 = new List<ServerUnitInfo>();
            GetUnitListByActive(player.FieldInfo.UnitList, tempList1, false, true);
            // Counts the units that are not active on that field. For example, 3 such units times
            // an EfficacyParams[0] of 200 give 600.
            return tempList1.Count * efficacy.EfficacyParams[0];
        }

        // 相手の場の待機中のモンスターの数にXを乗じたパワーを増加 (技)
        private bool AddBp_RivalFieldNonActiveMonstersMulX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            int count = CalcBp_RivalFieldNonActiveMonstersMulX(ablInfo, efficacy);
            // Zero follows the same self-enhance exception, with EfficacyParams[1] as AddBP's next
            // argument.
            if (count == 0) { return (m_Ability.FieldEfficacy == Ability_FieldEffectType.SelfEnhance) ? AddBP(ablInfo, count, efficacy.EfficacyParams[1], 0, efficacy.EfficacyType, span) : false; }

            SetEffType(Ability_EffectType.AddBp, span);
            return AddBP(ablInfo, count, efficacy.EfficacyParams[1], 0, efficacy.EfficacyType, span);
        }

        /// <summary>
        /// Discards the target player's whole hand and draws as many new cards as were thrown away.
        /// For example, a hand of 4 draws 4. An empty hand fails at once, and the draw happens only
        /// when the discard succeeds.
        /// </summary>
        private bool DisCardAll_AndDrawSameNum(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            List<ServerCardInfo> tarCardList = new List<ServerCardInfo>();
            GetCardInfoList(m_tarPlayer1, Ability_TargetType.Hand, tarCardList, true, true);

            if (tarCardList.Count == 0)
            {
                return false;
            }

            if (BreakHandCard(m_tarPlayer1, tarCardList, tarCardList.Count, false))
            {
                SetEffType(Ability_EffectType.DisCardHand, span);
                // The draw count is the size of the discarded list, and Dummy is given as the
                // category to GetDrawCardList; the draw effect type is recorded only when the draw
                // succeeds.
                if (DrawHandCard(m_tarPlayer1, GetDrawCardList(ablInfo, m_tarPlayer1, CardCategory.Dummy, tarCardList.Count)))
                {
                    SetEffType(Ability_EffectType.DeckCardDraw, span);
                    return true;
                }
            }
            return false;
        }
    }
}
