/*
 * Holds ability effect handlers for the battle server. Each takes the ability info, the efficacy
 * with its parameter array, an effect span and a timing, and returns whether the effect took hold.
 * Most handlers read shared state set outside them: TarUnitList (the unit targets), TarCardList,
 * m_tarPlayer1 and m_RandomSelectNum. Many return false when TarUnitList is empty. They then pass
 * an amount built from EfficacyParams to shared helpers such as AddBP, MulBP, AddSpEffect,
 * Activate, LvUp or AddCp, and call SetEffType to record the effect kind for the span. Several
 * handlers rewrite TarUnitList in place, so whatever reads it afterwards sees the narrowed list.
 */
using UnityEngine;
using System.Collections.Generic;
using Alralin.Modules.Game;
using Alralin.Modules.StaticData;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using Battle.Server;
using Battle.Server.Ability;
namespace Battle.Server.Ability
{
    public partial class BattleServerAbilityManager
    {
        //-----CopyTriggerMonsterBp--------------
        //変数TarUnitList使用
        private bool CopyTriggerMonsterBp(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span,
            Ability_Timing timing)
        {
            // The trigger unit is looked up on the field of the player recorded in the trigger
            // info, using the triggering card handle; its BP is the value every target is pulled
            // toward.
            var triggerUnit =
                BattleServer.Instance.BattleInfo.GetTurnPlayer(ablInfo.m_TriggerInfo.Player).FieldInfo.GetUnit(
                    ablInfo.m_TriggerInfo.CardHandle);

            // If the triggering card is no longer on that field, no unit supplies a BP value, so
            // the effect is skipped.
            if (triggerUnit == null) { return false; }
            var bpDataList = new List<int>();

            // The targets are copied before TarUnitList is cleared so they can be read while the
            // shared list is rebuilt to hold only the units that actually change.
            var unitList = new List<ServerUnitInfo>(TarUnitList);

            TarUnitList.Clear();
            int bpValue = 0;

            foreach (var item in unitList)
            {
                // The delta is the trigger's BP minus the target's, so adding it gives the target
                // the trigger's BP. For example, trigger 5000 and target 3000 give +2000; trigger
                // 2000 and target 3000 give -1000.
                bpValue = triggerUnit.GetBp(true) - item.GetBp(true);
                // Targets already at the trigger's BP would get a zero delta, so they are dropped
                // from both lists; bpDataList and TarUnitList stay index-aligned.
                if (bpValue != 0)
                {
                    bpDataList.Add(bpValue);
                    TarUnitList.Add(item);
                }
            }

            if (bpDataList.Count > 0) {
                // The effect type follows the sign of bpValue, which holds the delta from the last
                // unit in the loop, not a per-unit sign.
                if (bpValue > 0) {
                    SetEffType(Ability_EffectType.AddBp, span);
                } else {
                    SetEffType(Ability_EffectType.WeakenBp, span);
                }

                // This overload takes a list of per-unit amounts instead of one shared amount;
                // parameter 0 is passed as the next argument.
                return AddBP(ablInfo, bpDataList, efficacy.EfficacyParams[0], 0, efficacy.EfficacyType, span);
            }
            return false;
        }
        //---------DrawCard_XCountSuccession-----------
        private bool DrawCard_XCountSuccession(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            var tarHandCard = new List<ServerCardInfo>();
            // Hand cards of m_tarPlayer1 are gathered only to count them.
            GetCardInfoList(m_tarPlayer1, Ability_TargetType.Hand, tarHandCard, true, true);
            if (tarHandCard.Count == 0)
            {
                return false;
            }
            // The draw count is the hand size minus parameter 0. For example, a hand of 5 with
            // parameter 2 draws 3; a hand at or below the parameter draws nothing and the effect
            // fails.
            int tarint = tarHandCard.Count - efficacy.EfficacyParams[0];
            if (tarint > 0)
            {
                SetEffType(Ability_EffectType.DeckCardDraw, span);
                return DrawHandCard(m_tarPlayer1, GetDrawCardList(ablInfo, m_tarPlayer1,
                 CardCategory.Dummy, tarint));
            }
            return false;
        }
        //-----NotSelectBlock_XField_TargetBpY-------
        private bool NotSelectBlock_XField_TargetBpY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            // The triggering unit's BP is the reference value for the comparison below, so the
            // effect cannot run without it.
            var triggerUnit =
               BattleServer.Instance.BattleInfo.GetTurnPlayer(ablInfo.m_TriggerInfo.Player).FieldInfo.GetUnit(
                   ablInfo.m_TriggerInfo.CardHandle);
            if (triggerUnit == null) {
                return false;
            }
            var unitInfos = new List<ServerUnitInfo>();
            // Parameter 0 selects the field: 0 is own, 1 is opponent, 2 fails at once. Any other
            // value leaves the candidate list empty.
            if (efficacy.EfficacyParams[0] == 0)
            {
                GetUnitInfoList(m_SelfPlayer.FieldInfo.UnitList, unitInfos);
            }
            else if (efficacy.EfficacyParams[0] == 1)
            {
                GetUnitInfoList(m_OppoPlayer.FieldInfo.UnitList, unitInfos);
            }
            else if (efficacy.EfficacyParams[0] == 2)
            {
                return false;
            }

            TarUnitList.Clear();
            // Parameter 1 is cast to a comparison operator, and candidates are kept when their BP
            // compares against the trigger's BP under that operator; the matches become the new
            // shared targets.
            GetUnitListByBP(unitInfos, TarUnitList,  triggerUnit.GetBp(true),(Op)efficacy.EfficacyParams[1]);
            if (TarUnitList.Count > 0)
            {
                SetEffType(Ability_EffectType.NotBlock, span);
                // The whole parameter array is passed to the NotBlock special effect along with
                // the chosen targets.
                return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.NotBlock, efficacy.EfficacyType, span, efficacy.EfficacyParams);
            }

            return false;
        }
        //-----AddBp_XFieldRaceNumY------
        private bool AddBp_XFieldRaceNumY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            var tarUnitList = new List<ServerUnitInfo>();
            // Parameter 0 selects whose units are counted: 0 is own field, 1 is opponent, 2 is
            // both; other values count nothing and the effect fails. The units collected here are
            // only counted and are not the BP targets.
            if (efficacy.EfficacyParams[0] == 0)
            {
                GetUnitInfoList(m_SelfPlayer.FieldInfo.UnitList, tarUnitList);
            }
            else if (efficacy.EfficacyParams[0] == 1)
            {
                GetUnitInfoList(m_OppoPlayer.FieldInfo.UnitList, tarUnitList);
            }
            else if (efficacy.EfficacyParams[0] == 2)
            {
                GetUnitInfoList(m_SelfPlayer.FieldInfo.UnitList, tarUnitList);
                GetUnitInfoList(m_OppoPlayer.FieldInfo.UnitList, tarUnitList);
            }

            // The BP is applied to the shared TarUnitList, while the local list only supplies the
            // multiplier, so both must be non-empty.
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            if (tarUnitList.Count == 0)
            {
                return false;
            }

            // The BP bonus is the race count times parameter 1; for example, 3 with parameter 1 at
            // 500 gives +500 each → 1500. Parameter 2 is passed as AddBP's next argument.
            int tarRaceCount = GetCountByRaceNum(tarUnitList);
            SetEffType(Ability_EffectType.AddBp, span);
            return AddBP(ablInfo, tarRaceCount * efficacy.EfficacyParams[1],
                efficacy.EfficacyParams[2],0, efficacy.EfficacyType, span);
        }
        //-----TargetKill_XPlayer__YLifeDamage------
        //変数TarUnitList使用
        private bool TargetKill_XPlayer_YLifeDamage(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            // Parameter 0 is turned into a player and stored in the shared m_tarPlayer1 before the
            // destruction and life calls run.
            m_tarPlayer1 = GetPlayerInfoFromId(efficacy.EfficacyParams[0]);

            // Life loss happens only when the destruction succeeds. Parameter 1 is negated so
            // AddLife receives a loss, for example 2 → -2.
            if (UnitDestroy(ablInfo, efficacy.EfficacyType, span, efficacy.ParamX))
            {
                SetEffType(Ability_EffectType.PlayerDamage, span);
                AddLife(ablInfo, -efficacy.EfficacyParams[1], efficacy.EfficacyType, span, timing);
                return true;
            }
            return false;

        }
        //-----AddMana_XFieldLvYZ-----
        //変数TarUnitList使用
        private bool AddMana_XFieldLvYZ(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            var tarUnitList = new List<ServerUnitInfo>();
            // Parameter 0 selects the field as elsewhere: 0 own, 1 opponent, 2 both.
            if (efficacy.EfficacyParams[0] == 0)
            {
                GetUnitInfoList(m_SelfPlayer.FieldInfo.UnitList, tarUnitList);
            }
            else if (efficacy.EfficacyParams[0] == 1)
            {
                GetUnitInfoList(m_OppoPlayer.FieldInfo.UnitList, tarUnitList);
            }
            else if (efficacy.EfficacyParams[0] == 2)
            {
                GetUnitInfoList(m_SelfPlayer.FieldInfo.UnitList, tarUnitList);
                GetUnitInfoList(m_OppoPlayer.FieldInfo.UnitList, tarUnitList);
            }

            // The candidates are filtered in place by level against parameter 1, using parameter 2
            // cast to a comparison operator.
            GetUnitListByLevel(tarUnitList, tarUnitList, efficacy.EfficacyParams[1], (Op)efficacy.EfficacyParams[2]);
            GetUnitInfoList(tarUnitList, tarUnitList);

            if (tarUnitList.Count == 0)
            {
                return false;
            }
            // One mana per matching unit. Parameter 3 equal to 1 flips the sign, so 4 matches give
            // +4, or -4 as a current-mana decrease.
            int tarint = tarUnitList.Count;

            if (efficacy.EfficacyParams[3] == 1)
            {
                tarint = -tarint;
            }
            // The effect type is chosen from the final sign, so a negative count is recorded as a
            // current-mana decrease rather than an addition.
            SetEffType(tarint > 0 ? Ability_EffectType.AddMana : Ability_EffectType.DecNowMana, span);
            AddCp(tarint, efficacy.EfficacyType, span);
            return true;
        }
        //-----AllMana__TargetKill_addMana_TargetCost------
        //変数TarUnitList使用
        private bool TargetKill_addMana_TargetCost(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            // The target count is taken before UnitDestroy runs, so the reward reflects the
            // targets present on entry.
            int unitCount = TarUnitList.Count;
            if (UnitDestroy(ablInfo, efficacy.EfficacyType, span, efficacy.ParamX))
            {
                SetEffType(Ability_EffectType.AddMana, span);
                // Each destroyed target grants a fixed 2 mana, so 3 targets give 6.
                AddCp(unitCount * 2, efficacy.EfficacyType, span);
                return true;
            }

            return false;
        }
        //-----SwitchBp-----
        //tarUnit使用
        private bool SwitchBp(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            // The unit whose BP is swapped is looked up on m_tarPlayer1's field by the handle of
            // the card being used.
            var handUnit = m_tarPlayer1.FieldInfo.GetUnit(ablInfo.m_UseCardHandle);
            if (handUnit == null)
            {
                return false;
            }
            var bpList = new List<int>();
            var unitList = new List<ServerUnitInfo>(TarUnitList);

            TarUnitList.Clear();
            // Only the first target takes part. The delta is its BP minus the used unit's BP.
            int bpValue = unitList[0].GetBp(true) - handUnit.GetBp(true);
            // Equal BP means nothing would change, so the effect fails; note that TarUnitList has
            // already been cleared by then.
            if (bpValue == 0)
            {
                return false;
            }
            // The used unit gains the delta and the target loses it, so their values trade places.
            // For example, used 3000 and target 5000 give +2000 and -2000, ending at 5000 and
            // 3000.
            TarUnitList.Add(handUnit);
            bpList.Add(bpValue);
            TarUnitList.Add(unitList[0]);
            bpList.Add(-bpValue);
            SetEffType(bpValue > 0 ? Ability_EffectType.AddBp : Ability_EffectType.WeakenBp, span);
            return AddBP(ablInfo, bpList, efficacy.EfficacyParams[0], 0, efficacy.EfficacyType, span);

        }
        //-----AmpBp_XPlayer_YCard_ZValue-----
        private bool AddBp_XPlayer_YCard_ZValue(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0) { return false; }
            // Parameter 0 names the player whose trash is counted.
            var tarPlayer = GetPlayerInfoFromId(efficacy.EfficacyParams[0]);
            var tarCardList = new List<ServerCardInfo>();
            GetCardInfoList(tarPlayer, Ability_TargetType.Trash, tarCardList, true, true);
            // The trash list is filtered in place to cards whose category equals parameter 1.
            GetCardInfoListByCategory(tarCardList, tarCardList, (CardCategory)efficacy.EfficacyParams[1], Op.Equal);
            if (tarCardList.Count == 0) { return false; }
            SetEffType(Ability_EffectType.AddBp, span);
            // The bonus is the matching trash count times parameter 2, for example 4 cards × 300 =
            // 1200; parameter 3 goes to AddBP's next argument.
            return AddBP(ablInfo, tarCardList.Count * efficacy.EfficacyParams[2],
                efficacy.EfficacyParams[3], 0, efficacy.EfficacyType, span);
        }
        //-----DrawCard_XSelect-----
        private bool DrawCard_XSelect(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            SetEffType(Ability_EffectType.DeckCardDraw, span);
            var tarPlayer = m_tarPlayer1;
            // Parameter 0 is the number of cards to draw for m_tarPlayer1; no precondition on
            // targets or hand size is checked here.
            return DrawHandCard(tarPlayer, GetDrawCardList(ablInfo, tarPlayer,
                CardCategory.Dummy, efficacy.EfficacyParams[0]));
        }

        //-----PowerInflation_Tgt-----
        private bool SpeedAttackTgt(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.SpeedAttackTgt, span);
            // The SpeedMove label is added first, and the movement is applied for the current
            // timing only if the label was attached.
            if (AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.SpeedMove, efficacy.EfficacyType, span, null))
            {
                return ApplyEfficacySpeedMove(timing);
            }
            return false;

        }
        //-----PowerSurging_Tgt-----
        //変数TarUnit使用(Tgt)
        private bool AddBpTgt(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.AddBp, span);
            // Parameter 0 is the flat BP added to every target and parameter 1 is passed along
            // with it.
            return AddBP(ablInfo, efficacy.EfficacyParams[0], efficacy.EfficacyParams[1],0, efficacy.EfficacyType, span);
        }
        //-----PowerFailure_Tgt-----
        //変数TarUnit使用(All/Random/Tgt)
        private bool SubBpTgt(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            bool isAdd = false;
            if (TarUnitList.Count == 0)
            {
                return isAdd;
            }
            // A zero m_RandomSelectNum hits every target; otherwise TarUnitList is replaced with
            // that many units chosen at random from a copy of itself.
            if (m_RandomSelectNum == 0)
            {
                // Parameter 0 is negated into a reduction; parameters 1 and 2 are passed through
                // unchanged.
                isAdd = AddBP(ablInfo, -efficacy.EfficacyParams[0], efficacy.EfficacyParams[1], efficacy.EfficacyParams[2], efficacy.EfficacyType, span);
            }
            else
            {
                var TempList = new List<ServerUnitInfo>(TarUnitList);
                TarUnitList.Clear();
                GetRandomChoiceUnit(TempList, TarUnitList, m_RandomSelectNum, false);
                isAdd = AddBP(ablInfo, -efficacy.EfficacyParams[0], efficacy.EfficacyParams[1], efficacy.EfficacyParams[2], efficacy.EfficacyType, span);
            }
            if (isAdd)
            {
                // Parameter 2 set to 0 records the change as BP damage; any other value records it
                // as weakening.
                if (efficacy.EfficacyParams[2] == 0)
                {
                    SetEffType(Ability_EffectType.DamageBp, span);
                }
                else
                {
                    SetEffType(Ability_EffectType.WeakenBp, span);
                }
            }

            return isAdd;
        }
        //-----MultiplyBp_Tgt-----
        //変数TarUnit使用
        private bool MulBpTgt(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            // Parameter 0 is the multiplier for each target; parameters 1 and 2 are passed
            // through.
            if (MulBP(ablInfo, efficacy.EfficacyParams[0], efficacy.EfficacyParams[1], efficacy.EfficacyParams[2], efficacy.EfficacyType, span))
            {
                SetEffType(Ability_EffectType.AddBp, span);
                return true;
            }
            return false;
        }
        //-----DivisionBp_Tgt-----
        private bool DivBpTgt(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {

            if (TarUnitList.Count == 0)
            {
                return false;
            }
            // Division is a multiplication by the reciprocal of parameter 0, so 2 gives a factor
            // of 0.5 and a 4000 BP unit ends at 2000.
            if (MulBP(ablInfo, 1f / efficacy.EfficacyParams[0], efficacy.EfficacyParams[1], efficacy.EfficacyParams[2], efficacy.EfficacyType, span))
            {
                // As in the subtraction handler, parameter 2 of 0 records BP damage and anything
                // else records weakening.
                if (efficacy.EfficacyParams[2] == 0)
                {
                    SetEffType(Ability_EffectType.DamageBp, span);
                }
                else
                {
                    SetEffType(Ability_EffectType.WeakenBp, span);
                }
                return true;
            }
            return false;
        }
        //-----AddBpXorYorZ-----
        //変数TarUnit使用
        private bool AddBpXorYorZ(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.AddBp, span);
            // The random result indexes the parameter array, picking one of parameters 0, 1 or 2
            // as the BP added to all targets.
            int choice = SingletonMonoBehaviour<BattleRandom>.Instance.Next(3);
            return AddBP(ablInfo, efficacy.EfficacyParams[choice], 0,0, efficacy.EfficacyType, span);
        }
        //-----AddHandXBp-----
        //変数tarHandCard使用
        private bool AddHandXBp(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            var tarPlayer = m_tarPlayer1;
            var tarHandCard = new List<ServerCardInfo>();
            // The hand is read before the target check only to count it.
            GetCardInfoList(tarPlayer, Ability_TargetType.Hand, tarHandCard, true, true);

            if (TarUnitList.Count == 0)
            {
                return false;
            }
            if (tarHandCard.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.AddBp, span);
            // The bonus scales with hand size: parameter 0 of 500 with 4 cards gives 2000.
            return AddBP(ablInfo, efficacy.EfficacyParams[0] * tarHandCard.Count, efficacy.EfficacyParams[1],
                0, efficacy.EfficacyType, span);
        }
        //-----AddTrash1CBp-----
        //変数tarTrashCard使用
        private bool AddTrashXBp(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            {
                var tarPlayer = m_tarPlayer1;
                var tarTrashCard = new List<ServerCardInfo>();
                // Trash cards of m_tarPlayer1 are counted without any filter.
                GetCardInfoList(tarPlayer, Ability_TargetType.Trash, tarTrashCard, true, true);

                if (TarUnitList.Count == 0)
                {
                    return false;
                }
                if (tarTrashCard.Count == 0)
                {
                    return false;
                }
                SetEffType(Ability_EffectType.AddBp, span);
                // The bonus is parameter 0 per trash card, so 6 cards × 200 give 1200.
                return AddBP(ablInfo, efficacy.EfficacyParams[0] * tarTrashCard.Count,
                 efficacy.EfficacyParams[1], 0, efficacy.EfficacyType, span);
            }
        }
        //-----TrashRedMulXBp-----
        //変数tarTrashCard使用
        private bool AddBp_TrashXElementMulY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            {
                var tarPlayer = m_tarPlayer1;
                var tarTrashCard = new List<ServerCardInfo>();
                GetCardInfoList(tarPlayer, Ability_TargetType.Trash, tarTrashCard, true, true);
                // The trash list is narrowed in place to cards whose colour equals parameter 0.
                GetCardInfoListByElem(tarTrashCard, tarTrashCard,
                  (CardColor)efficacy.EfficacyParams[0], Op.Equal);
                if (TarUnitList.Count == 0)
                {
                    return false;
                }
                if (tarTrashCard.Count == 0)
                {
                    return false;
                }
                SetEffType(Ability_EffectType.AddBp, span);
                // Parameter 1 is the bonus per matching card and parameter 2 is passed along.
                return AddBP(ablInfo, efficacy.EfficacyParams[1] * tarTrashCard.Count,
                    efficacy.EfficacyParams[2], 0, efficacy.EfficacyType, span);
            }
        }
        //-----AddBp_TrashMonsterMulX-----
        //変数TarUnit使用
        private bool AddBp_TrashMonsterMulX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            {
                var tarPlayer = m_tarPlayer1;
                var tarTrashCard = new List<ServerCardInfo>();
                GetCardInfoList(tarPlayer, Ability_TargetType.Trash, tarTrashCard, true, true);
                // Only trash cards in the Monster category are counted.
                GetCardInfoListByCategory(tarTrashCard, tarTrashCard,CardCategory.Monster, Op.Equal);

                if (TarUnitList.Count == 0)
                {
                    return false;
                }
                if (tarTrashCard.Count == 0)
                {
                    return false;
                }
                SetEffType(Ability_EffectType.AddBp, span);
                return AddBP(ablInfo, efficacy.EfficacyParams[0] * tarTrashCard.Count,
                     efficacy.EfficacyParams[1], 0, efficacy.EfficacyType, span);
            }
        }
        //-----AddBp_LostLifeMulX-----
        private bool AddBp_LostLifeMulX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            var tarPlayer = m_tarPlayer1;
            // The bonus is the life already lost times parameter 0; for example, a maximum of 7
            // and a current of 4 with 1000 give 3000.
            var tarint = (tarPlayer.LpMax - tarPlayer.Lp) * efficacy.EfficacyParams[0];

            if (TarUnitList.Count == 0)
            {
                return false;
            }
            // A zero bonus fails the effect, except when the ability's field effect is
            // SelfEnhance, in which case AddBP is still called with 0.
            if (m_Ability.FieldEfficacy != Ability_FieldEffectType.SelfEnhance && tarint == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.AddBp, span);
            return AddBP(ablInfo, tarint, (int)efficacy.EfficacyParams[1],0,
                efficacy.EfficacyType, span);
        }
        //-----DareToDamage_X_AddBp_Y------
        private bool PlayerDamageX_AndAddBpY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            // Parameter 0 picks the player stored as m_tarPlayer1, who takes exactly 1 life
            // damage.
            m_tarPlayer1 = GetPlayerInfoFromId(efficacy.EfficacyParams[0]);
            SetEffType(Ability_EffectType.PlayerDamage, span);
            // BP is added only after the life loss succeeds; if there are no targets the damage
            // has still been applied and false is returned.
            if (AddLife(ablInfo, -1, efficacy.EfficacyType, span, timing))
            {
                if (TarUnitList.Count == 0)
                {
                    return false;
                }
                SetEffType(Ability_EffectType.AddBp, span);
                return AddBP(ablInfo, efficacy.EfficacyParams[1], efficacy.EfficacyParams[2],0,
                        efficacy.EfficacyType, span);
            }
            return false;
        }
        //-----DisCardRandomX_Addbpy-----
        private bool DisCardRandomX_AndAddBpY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            var tarHandCard = new List<ServerCardInfo>();
            GetCardInfoList(m_tarPlayer1, Ability_TargetType.Hand, tarHandCard, true, true);
            // An index table over the hand is shuffled down to parameter 0 random entries, and the
            // hand list is replaced in place with those cards before they are discarded.
            ReplaceIdList(tarHandCard, CreateRandomTable(CreateIndexTable(tarHandCard), efficacy.EfficacyParams[0], true), tarHandCard);
            // The discard runs before the target check, so the cards are gone even when there are
            // no targets and the method returns false.
            if (BreakHandCard(m_tarPlayer1, tarHandCard, tarHandCard.Count, false))
            {
                SetEffType(Ability_EffectType.DisCardHand, span);
                // When TarUnitList is empty the DisCardHand type has already been recorded and the
                // cards discarded, but false is returned.
                if (TarUnitList.Count == 0)
                {
                    return false;
                }
                if (AddBP(ablInfo, efficacy.EfficacyParams[1], efficacy.EfficacyParams[2],0, efficacy.EfficacyType, span))
                {
                    SetEffType(Ability_EffectType.AddBp, span);
                    return true;
                }
            }
            return false;
        }
        //-----ReproBp_AndAddBp-----
        private bool DisCardAll_AndAddBpXTgt(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            var tarHandCard = new List<ServerCardInfo>();
            // The whole hand of m_tarPlayer1 is discarded, and an empty hand fails the effect.
            GetCardInfoList(m_tarPlayer1, Ability_TargetType.Hand, tarHandCard, true, true);
            if (tarHandCard.Count == 0)
            {
                return false;
            }
            if (BreakHandCard(m_tarPlayer1, tarHandCard, tarHandCard.Count, false))
            {
                SetEffType(Ability_EffectType.DisCardHand, span);
                // This handler does not check TarUnitList; the result of AddBP alone decides the
                // return value after the discard.
                if (AddBP(ablInfo, efficacy.EfficacyParams[0], efficacy.EfficacyParams[1],0, efficacy.EfficacyType, span))
                {
                    SetEffType(Ability_EffectType.AddBp, span);
                    return true;
                }
            }
            return false;

        }
        //-----PowerEraseBp_AndPowerSurge_Tgt-----
        private bool DisCardX_AndAddBpY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            // The discarded cards are the shared TarCardList selection, so it must be filled
            // before this handler runs.
            if (BreakHandCard(m_tarPlayer1, TarCardList, TarCardList.Count, false))
            {
                SetEffType(Ability_EffectType.DisCardHand, span);
                // Parameter 0 is not read; parameters 1 and 2 drive the BP change.
                if (AddBP(ablInfo, efficacy.EfficacyParams[1], efficacy.EfficacyParams[2],0, efficacy.EfficacyType, span))
                {
                    SetEffType(Ability_EffectType.AddBp, span);
                    return true;
                }
            }
            return false;

        }
        //-----ChangeDiscard_UseBp------
        private bool AddBp_ChoiceCardBp(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            int tarBp = 0;
            // Each chosen card contributes its base BP at its own level, so two cards with 3000
            // and 2000 give +5000 to the targets.
            foreach (var item in TarCardList)
            {
                tarBp += item.BaseCardInfo.GetBP(item.Lv);
            }
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            if (tarBp == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.AddBp, span);
            return AddBP(ablInfo, tarBp, efficacy.EfficacyParams[0],0, efficacy.EfficacyType, span);
        }
        //-----Rage_BpAddEffX_AndSelfBpY-----(移行中)
        private bool AddBpAndAddAbilityY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.AddBp, span);

            // Parameter 0 is the BP added and parameter 2 is passed with it, skipping parameter 1,
            // which names the special-effect label below.
            if (AddBP(ablInfo, efficacy.EfficacyParams[0], efficacy.EfficacyParams[2],0, efficacy.EfficacyType, span))
            {
                // The label gets a five-slot parameter array in which only the first two come from
                // parameters 3 and 4; the rest are zero.
                int[] nParam = new int[5];
                nParam[0] = efficacy.EfficacyParams[3];
                nParam[1] = efficacy.EfficacyParams[4];
                nParam[2] = 0;
                nParam[3] = 0;
                nParam[4] = 0;
                return AddSpEffect(ablInfo, (ServerUnitLabelDefine.SpEffectLabel)efficacy.EfficacyParams[1],
                    efficacy.EfficacyType, span, nParam);
            }

            return false;
        }
        //-----BpIncrease_AndSelect------
        //変数TarUnitList使用
        private bool AddBp_AndCanSelectActiveMonster(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {

            if (TarUnitList.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.AddBp, span);

            // The AttackSelectActive label is added only when the BP change succeeds, and it
            // receives the full parameter array.
            if (AddBP(ablInfo, efficacy.EfficacyParams[0], efficacy.EfficacyParams[1],0, efficacy.EfficacyType, span))
            {
                return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.AttackSelectActive,
                     efficacy.EfficacyType, span, efficacy.EfficacyParams);
            }

            return false;
        }
        //-----bpAdd_TgtAndNextTurn-----
        private bool AddBptgt_AndTurnEnd(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            // The player is captured before the BP change so the turn end below uses
            // m_tarPlayer1's index.
            var tarPlayer = m_tarPlayer1;
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.AddBp, span);

            if (AddBP(ablInfo, efficacy.EfficacyParams[0], efficacy.EfficacyParams[1],0, efficacy.EfficacyType, span))
            {
                // After a successful BP change, the turn ends for that player through the server
                // listener.
                BattleServer.Instance.Listener.OnServerTurnEnd(tarPlayer.Index, 0, null);
                return true;
            }

            return false;
        }
        //-----TacticsBp_Tgt&Tactics-----
        //変数TarUnit使用
        private bool AddBpAndEndTactics(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            // BP is added only for a positive parameter 0, and failure there does not stop the
            // rest.
            if (efficacy.EfficacyParams[0] > 0)
            {
                if (AddBP(ablInfo, efficacy.EfficacyParams[0], efficacy.EfficacyParams[1],0, efficacy.EfficacyType, span))
                {
                    SetEffType(Ability_EffectType.AddBp, span);
                }
            }
            // Tactics phase end is set for the LevelUp, BattleDeath and PostDuel timings, and the
            // trigger zone is switched off; the method then returns true whether or not BP was
            // added.
            SetTacticsFaseEnd(Ability_Timing.LevelUp);
            SetTacticsFaseEnd(Ability_Timing.BattleDeath);
            SetTacticsFaseEnd(Ability_Timing.PostDuel);
            SetTriggerZoneState(false);

            return true;
        }
        //---------bpDivAndSetActive-------------
        private bool SubBp_AndSetNonActive(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.WeakenBp, span);

            // Parameter 0 is negated into a reduction, and the targets lose their active state
            // only after it succeeds.
            if (AddBP(ablInfo, -efficacy.EfficacyParams[0], efficacy.EfficacyParams[1], efficacy.EfficacyParams[2], efficacy.EfficacyType, span))
            {
                SetEffType(Ability_EffectType.ExpendActive, span);
                // The recorded type is changed to ExpendActive before deactivating, so it replaces
                // the WeakenBp type set above.
                Activate(ablInfo, false, efficacy.EfficacyType, span);
                return true;
            }
            return false;
        }
        //---------激流も---------
        private bool SubBpTgt_NoUseActright(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.DamageBp, span);

            // Only BP is reduced; the targets' active state is left as it is.
            if (AddBP(ablInfo, -efficacy.EfficacyParams[0], efficacy.EfficacyParams[1], efficacy.EfficacyParams[2], efficacy.EfficacyType, span))
            {
                return true;
            }
            return false;
        }
        //----------又の名を丑三つ時&一休寺----------
        //BpAdd_ActivatedMonsterByElement
        private bool SubBp_MyFieldXElementMonsterMulY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            var tarPlayer = m_SelfPlayer;
            var tarUnit = new List<ServerUnitInfo>();
            // Own-field units are filtered by colour equal to parameter 0 and then by the Monster
            // category; only this count is used, while the BP change hits TarUnitList.
            GetUnitListByElem(tarPlayer.FieldInfo.UnitList, tarUnit, (CardColor)efficacy.EfficacyParams[0],
                      Op.Equal);
            GetUnitInfoList(tarUnit, tarUnit);

            GetUnitListByCategory(tarUnit, tarUnit, CardCategory.Monster, Op.Equal, true);
            GetUnitInfoList(tarUnit, tarUnit);
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            if (tarUnit.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.DamageBp, span);
            // The reduction scales with the count, so 3 matching monsters with parameter 1 at 500
            // give -1500; parameters 2 and 3 are passed through.
            return AddBP(ablInfo, -efficacy.EfficacyParams[1] * tarUnit.Count,
                                efficacy.EfficacyParams[2], efficacy.EfficacyParams[3], efficacy.EfficacyType, span);
        }
        /// <summary>
        /// 行動権を再開する
        /// </summary>
        private bool ReActive(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.ReActive, span);
            // Activate with true restores the targets' active state.
            return Activate(ablInfo, true, efficacy.EfficacyType, span);
        }
        /// <summary>
        /// 行動権を失わせる
        /// </summary>
        //変数TarUnit使用
        private bool DeleteActRight(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            bool isAdd = false;
            if (TarUnitList.Count == 0)
            {
                return isAdd;
            }
            // A zero m_RandomSelectNum deactivates all targets; otherwise a random subset replaces
            // TarUnitList first. The extra flag here is true, whereas the BP subtraction handler
            // passes false.
            if (m_RandomSelectNum == 0)
            {
                isAdd = Activate(ablInfo, false, efficacy.EfficacyType, span);
            }
            else
            {
                var tempList = new List<ServerUnitInfo>();
                tempList.AddRange(TarUnitList);
                TarUnitList.Clear();
                GetRandomChoiceUnit(tempList, TarUnitList, m_RandomSelectNum, true);
                isAdd = Activate(ablInfo, false, efficacy.EfficacyType, span);
            }

            if (isAdd)
            {
                SetEffType(Ability_EffectType.ExpendActive, span);
            }
            return isAdd;
        }
        //-----SelfSelect-----
        //変数TarUnit使用
        private bool CanSelectActiveMonster(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {


            if (TarUnitList.Count == 0)
            {
                return false;
            }
            // NoEffect is recorded because only a label is attached; the full parameter array is
            // passed to it.
            SetEffType(Ability_EffectType.NoEffect, span);
            return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.AttackSelectActive,
                 efficacy.EfficacyType, span, efficacy.EfficacyParams);
        }
        //-----CanAttackAginActive-----
        //変数TarUnit使用
        private bool ReactiveReattackable(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.ReActive, span);
            // The targets are reactivated and then allowed to attack again. The results of both
            // calls are ignored, so the method returns true whenever there are targets.
            Activate(ablInfo, true, efficacy.EfficacyType, span);
            Attack(ablInfo, true, efficacy.EfficacyType, span);
            return true;
        }

        //-----LevelUp-----
        //変数TarUnit使用
        private bool LevelUpX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            bool isAdd = false;
            if (TarUnitList.Count == 0)
            {
                return isAdd;
            }

            if (m_RandomSelectNum == 0)
            {
                //オーバークロック縛りかつ、オーバークロック
                if (efficacy.EfficacyParams[1] != 0)
                {
                    int[] nParam = new int[5];
                    nParam[0] = efficacy.EfficacyParams[2];
                    nParam[1] = efficacy.EfficacyParams[3];
                    nParam[2] = efficacy.EfficacyParams[4];
                    nParam[3] = 0;
                    nParam[4] = 0;
                    isAdd = AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.UnableAbilityOverClock, efficacy.EfficacyType, Ability_EffectSpan.OverClockAfter, nParam);
                }
                // In this branch either a successful label or a successful level-up counts as
                // success.
                isAdd |= LvUp(ablInfo, efficacy.EfficacyParams[0], true, efficacy.EfficacyType, span);
            }
            else
            {
                var TempList = new List<ServerUnitInfo>(TarUnitList);
                TarUnitList.Clear();
                // The random branch first narrows TarUnitList to m_RandomSelectNum units, so only
                // those get the label and the level-up.
                GetRandomChoiceUnit(TempList, TarUnitList, m_RandomSelectNum, true);
                if (efficacy.EfficacyParams[1] != 0)
                {
                    int[] nParam = new int[5];
                    nParam[0] = efficacy.EfficacyParams[2];
                    nParam[1] = efficacy.EfficacyParams[3];
                    nParam[2] = efficacy.EfficacyParams[4];
                    nParam[3] = 0;
                    nParam[4] = 0;
                    // Here the label result is not kept, so only the level-up result decides
                    // success.
                    AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.UnableAbilityOverClock, efficacy.EfficacyType, Ability_EffectSpan.OverClockAfter, nParam);
                }
                // Parameter 0 is the number of levels added.
                isAdd = LvUp(ablInfo, efficacy.EfficacyParams[0], true, efficacy.EfficacyType, span);
            }

            if (isAdd)
            {
                SetEffType(Ability_EffectType.LevelUp, span);
            }
            return isAdd;
        }
        //-----Trample------
        private bool Trample(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            if (TarUnitList.Count == 0)
            {
                return false;
            }
            SetEffType(Ability_EffectType.Trample, span);
            // The Trample label is attached to every target with no parameters.
            return AddSpEffect(ablInfo, global::Battle.Server.ServerUnitLabelDefine.SpEffectLabel.Trample,
                efficacy.EfficacyType, span, null);
        }
    }
}
